/*
 * Offers two radio choices: the agents' existing credentials, or credentials typed in. The user
 * name and password boxes are enabled only while the second choice is checked. After the dialog
 * closes the caller reads UseExisting and, when it is false, Username and Password.
 */
using System;
using System.Windows.Forms;

namespace dfsSharpClient
{
	/// <summary>
	/// Asks which account uninstalls the selected agents: the one they were deployed with, or
	/// the one typed here.
	/// </summary>
	public class UninstallCredForm : System.Windows.Forms.Form
	{
		#region private members

		private System.Windows.Forms.RadioButton radioExisting;
		private System.Windows.Forms.RadioButton radioOther;
		private System.Windows.Forms.Label labelUsername;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		#endregion

		public UninstallCredForm()
		{
			InitializeComponent();
			// radioOther starts unchecked and its CheckedChanged event has not fired yet, so this
			// call disables the boxes to match the initial choice. Without it the boxes would stay
			// enabled while the existing credentials are selected.
			radioOther_CheckedChanged(this, EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			this.radioExisting = new System.Windows.Forms.RadioButton();
			this.radioOther = new System.Windows.Forms.RadioButton();
			this.labelUsername = new System.Windows.Forms.Label();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.radioExisting.Checked = true;
			this.radioExisting.Location = new System.Drawing.Point(8, 8);
			this.radioExisting.Name = "radioExisting";
			this.radioExisting.Size = new System.Drawing.Size(264, 20);
			this.radioExisting.Text = "Use the agents' &existing credentials";
			this.radioOther.Location = new System.Drawing.Point(8, 32);
			this.radioOther.Name = "radioOther";
			this.radioOther.Size = new System.Drawing.Size(264, 20);
			this.radioOther.Text = "Use &these credentials:";
			this.radioOther.CheckedChanged += new System.EventHandler(this.radioOther_CheckedChanged);
			this.labelUsername.Location = new System.Drawing.Point(24, 62);
			this.labelUsername.Size = new System.Drawing.Size(72, 16);
			this.labelUsername.Text = "&User name:";
			this.textBoxUsername.Location = new System.Drawing.Point(104, 60);
			this.textBoxUsername.Name = "textBoxUsername";
			this.textBoxUsername.Size = new System.Drawing.Size(168, 20);
			this.labelPassword.Location = new System.Drawing.Point(24, 90);
			this.labelPassword.Size = new System.Drawing.Size(72, 16);
			this.labelPassword.Text = "&Password:";
			this.textBoxPassword.Location = new System.Drawing.Point(104, 88);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(168, 20);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(116, 120);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(196, 120);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(280, 152);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.radioExisting, this.radioOther, this.labelUsername, this.textBoxUsername, this.labelPassword, this.textBoxPassword, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UninstallCredForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Uninstall Credentials";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The event fires both when radioOther becomes checked and when it becomes unchecked, so
		/// this one handler covers switching in either direction.
		/// </summary>
		private void radioOther_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxUsername.Enabled = radioOther.Checked;
			textBoxPassword.Enabled = radioOther.Checked;
		}

		#region public members

		public bool UseExisting
		{
			get { return radioExisting.Checked; }
		}

		public string Username
		{
			// Returns whatever is typed, even while the box is disabled.
			get { return textBoxUsername.Text; }
		}

		public string Password
		{
			get { return textBoxPassword.Text; }
		}

		#endregion
	}
}
