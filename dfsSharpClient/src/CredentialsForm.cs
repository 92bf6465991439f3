/*
 * Shows a small dialog with user name and password boxes and OK/Cancel buttons. The caller sets
 * Username and Password before showing it, which stores them as baselines, and after it closes
 * reads the text back and compares it with those baselines.
 */
using System;
using System.Windows.Forms;

namespace dfsSharpClient
{
	/// <summary>
	/// Asks for the account the selected agents run as. The Changed flags tell whether the user
	/// altered the values the dialog was opened with.
	/// </summary>
	public class CredentialsForm : System.Windows.Forms.Form
	{
		#region private members

		private System.Windows.Forms.Label labelUsername;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private string m_strUsername = "";
		private string m_strPassword = "";

		#endregion

		public CredentialsForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelUsername = new System.Windows.Forms.Label();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelUsername.Location = new System.Drawing.Point(8, 12);
			this.labelUsername.Size = new System.Drawing.Size(72, 16);
			this.labelUsername.Text = "&User name:";
			this.textBoxUsername.Location = new System.Drawing.Point(88, 10);
			this.textBoxUsername.Name = "textBoxUsername";
			this.textBoxUsername.Size = new System.Drawing.Size(184, 20);
			this.labelPassword.Location = new System.Drawing.Point(8, 40);
			this.labelPassword.Size = new System.Drawing.Size(72, 16);
			this.labelPassword.Text = "&Password:";
			this.textBoxPassword.Location = new System.Drawing.Point(88, 38);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(184, 20);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(116, 72);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(196, 72);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(280, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelUsername, this.textBoxUsername, this.labelPassword, this.textBoxPassword, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CredentialsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Set Credentials";
			this.ResumeLayout(false);
		}

		#region public members

		public string Username
		{
			get { return textBoxUsername.Text; }
			// Stores the baseline that UsernameChanged compares against. If this is never called
			// the baseline stays empty, so any typed name reads as changed.
			set { m_strUsername = value; textBoxUsername.Text = value; }
		}

		public string Password
		{
			get { return textBoxPassword.Text; }
			set { m_strPassword = value; textBoxPassword.Text = value; }
		}

		public bool UsernameChanged
		{
			get { return textBoxUsername.Text != m_strUsername; }
		}

		public bool PasswordChanged
		{
			// This is a plain string comparison, so clearing the box and retyping the same
			// password counts as unchanged.
			get { return textBoxPassword.Text != m_strPassword; }
		}

		#endregion
	}
}
