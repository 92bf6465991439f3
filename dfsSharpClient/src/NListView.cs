using System;
using System.Windows.Forms;

namespace dfsSharpClient
{
	/// <summary>
	/// A ListView whose extended styles are set once the owning dialog is built.
	/// </summary>
	public class NListView : System.Windows.Forms.ListView
	{
		#region public members

		/// <summary>
		/// Sets the extended list view styles: double-buffered drawing and a tip for items whose
		/// text does not fit.
		/// </summary>
		public void SetExStyles()
		{
			DoubleBuffered = true;
			ShowItemToolTips = true;
		}

		#endregion
	}
}
