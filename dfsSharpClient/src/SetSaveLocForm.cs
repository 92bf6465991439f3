/*
 * Lets the user type a snapshot save location or pick one on the server. The Browse button opens
 * BrowseForm on ServerName, limited to Windows share objects, and writes the first selected item's
 * instance data into the box. Setting AppSnapSaveLoc stores a baseline, and AppSnapSaveLocChanged
 * compares the box text with it. ServerName must be set before the user clicks Browse, because the
 * handler reads it at that moment.
 */
using System;
using System.Windows.Forms;
using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharpClient
{
	/// <summary>
	/// Asks where the selected agents save application snapshots. The location is typed, or
	/// picked in BrowseForm on the server.
	/// </summary>
	public class SetSaveLocForm : System.Windows.Forms.Form
	{
		#region private members

		private System.Windows.Forms.Label labelSaveLoc;
		private System.Windows.Forms.TextBox textBoxSaveLoc;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// This stays empty until the caller sets ServerName, and the browse handler passes it on
		/// unchanged.
		/// </summary>
		private string m_strServerName = "";
		private string m_strAppSnapSaveLoc = "";

		#endregion

		public SetSaveLocForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelSaveLoc = new System.Windows.Forms.Label();
			this.textBoxSaveLoc = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelSaveLoc.Location = new System.Drawing.Point(8, 8);
			this.labelSaveLoc.Size = new System.Drawing.Size(300, 16);
			this.labelSaveLoc.Text = "Application snapshot &save location:";
			this.textBoxSaveLoc.Location = new System.Drawing.Point(8, 28);
			this.textBoxSaveLoc.Name = "textBoxSaveLoc";
			this.textBoxSaveLoc.Size = new System.Drawing.Size(256, 20);
			this.buttonBrowse.Location = new System.Drawing.Point(272, 26);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(32, 23);
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(148, 60);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(228, 60);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(312, 92);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelSaveLoc, this.textBoxSaveLoc, this.buttonBrowse, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetSaveLocForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Set Save Location";
			this.ResumeLayout(false);
		}

		#region public members

		/// <summary>
		/// The server whose tree BrowseForm shows.
		/// </summary>
		public string ServerName
		{
			get { return m_strServerName; }
			set { m_strServerName = value; }
		}

		public string AppSnapSaveLoc
		{
			get { return textBoxSaveLoc.Text; }
			set { m_strAppSnapSaveLoc = value; textBoxSaveLoc.Text = value; }
		}

		public bool AppSnapSaveLocChanged
		{
			get { return textBoxSaveLoc.Text != m_strAppSnapSaveLoc; }
		}

		#endregion

		#region private methods

		/// <summary>
		/// Only the first selection is used. Cancelling, or closing with nothing selected, leaves
		/// the typed text as it was.
		/// </summary>
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			BrowseForm dlg = new BrowseForm();
			dlg.ServerName = m_strServerName;
			BaseObjectFilter filter = new BaseObjectFilter();
			// The include constraint on the share interface, registered under the name "Shares",
			// limits what the browser lists to share objects.
			filter.AddTypeConstraint(typeof(IWindowsShareObject), ConstraintTypes.Include);
			dlg.AddFilterDefinition("Shares", filter);
			if (dlg.ShowDialog(this) == DialogResult.OK && dlg.SelectedItems.Count > 0)
			{
				// A share's or a directory's instance data is its path.
				textBoxSaveLoc.Text = new Uri(dlg.SelectedItems[0]).InstanceData;
			}
		}

		#endregion
	}
}
