using System;
using System.Windows.Forms;

namespace dfsSharpClient
{
	/// <summary>
	/// Base of the client's dialogs that have a help topic. The product's help set is not part of
	/// this project, so ShowHelp names the topic in a message box.
	/// </summary>
	public class NHelpForm : System.Windows.Forms.Form
	{
		#region public members

		/// <summary>
		/// The help topic id of the dialog (from the help set's helpids.h); 0 when it has none.
		/// </summary>
		public int HelpTopicID
		{
			get { return m_iHelpTopicID; }
			set { m_iHelpTopicID = value; }
		}

		/// <summary>
		/// Shows the help topic with the given id.
		/// </summary>
		public void ShowHelp(int iTopicID)
		{
			MessageBox.Show(this, string.Format("Help topic {0}", iTopicID), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		#endregion

		#region private members

		private int m_iHelpTopicID = 0;

		#endregion
	}
}
