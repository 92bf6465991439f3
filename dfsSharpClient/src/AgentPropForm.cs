/*
 * Builds a fixed dialog with seven read-only caption and value label rows, user name and password
 * boxes, a port spinner and OK/Cancel buttons, and exposes each field as a property. The caller
 * sets the properties before showing the dialog and reads them back after it closes. Setting
 * Username or Password also stores that value as a baseline, so the Changed properties can later
 * report whether the box text differs from it. The two Enabled properties let the caller lock the
 * credential and port controls.
 */
using System;
using System.Windows.Forms;

namespace dfsSharpClient
{
	/// <summary>
	/// Shows the properties of the selected agents. The credentials and the listening port can be
	/// changed where the caller leaves their controls enabled.
	/// </summary>
	public class AgentPropForm : System.Windows.Forms.Form
	{
		#region private members

		private System.Windows.Forms.Label[] m_arrCaptions;
		private System.Windows.Forms.Label[] m_arrValues;
		private System.Windows.Forms.Label labelUsername;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.NumericUpDown numericPort;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private string m_strUsername = "";
		private string m_strPassword = "";

		// Rows of m_arrValues, in the order they are shown.
		private const int AGENT_NAME = 0;
		private const int TYPE = 1;
		private const int STATUS = 2;
		private const int VERSION = 3;
		private const int PLATFORM = 4;
		private const int DEPLOYED_BY = 5;
		private const int DEPLOYED_ON = 6;
		/// <summary>
		/// Both label arrays are sized from this array, so its length sets the number of rows. Each
		/// caption's index must match the row constant of the property that fills it.
		/// </summary>
		private static readonly string[] ms_arrCaptions = { "Agent:", "Type:", "Status:", "Version:", "Platform:", "Running as:", "Deployed on:" };

		#endregion

		public AgentPropForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rows are laid out 22 pixels apart from y=10, so the last row (index 6) sits at y=142,
		/// just above the user name row at 170. Adding a row means moving every control below it.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelUsername = new System.Windows.Forms.Label();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.numericPort = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericPort)).BeginInit();
			this.SuspendLayout();
			m_arrCaptions = new System.Windows.Forms.Label[ms_arrCaptions.Length];
			m_arrValues = new System.Windows.Forms.Label[ms_arrCaptions.Length];
			for (int iRow = 0; iRow < ms_arrCaptions.Length; iRow++)
			{
				m_arrCaptions[iRow] = new System.Windows.Forms.Label();
				m_arrCaptions[iRow].Location = new System.Drawing.Point(8, 10 + iRow * 22);
				m_arrCaptions[iRow].Size = new System.Drawing.Size(80, 16);
				m_arrCaptions[iRow].Text = ms_arrCaptions[iRow];
				m_arrValues[iRow] = new System.Windows.Forms.Label();
				m_arrValues[iRow].Location = new System.Drawing.Point(96, 10 + iRow * 22);
				m_arrValues[iRow].Size = new System.Drawing.Size(224, 16);
				this.Controls.Add(m_arrCaptions[iRow]);
				this.Controls.Add(m_arrValues[iRow]);
			}
			this.labelUsername.Location = new System.Drawing.Point(8, 170);
			this.labelUsername.Size = new System.Drawing.Size(80, 16);
			this.labelUsername.Text = "&User name:";
			this.textBoxUsername.Location = new System.Drawing.Point(96, 168);
			this.textBoxUsername.Name = "textBoxUsername";
			this.textBoxUsername.Size = new System.Drawing.Size(224, 20);
			this.labelPassword.Location = new System.Drawing.Point(8, 198);
			this.labelPassword.Size = new System.Drawing.Size(80, 16);
			this.labelPassword.Text = "&Password:";
			this.textBoxPassword.Location = new System.Drawing.Point(96, 196);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(224, 20);
			this.labelPort.Location = new System.Drawing.Point(8, 226);
			this.labelPort.Size = new System.Drawing.Size(88, 16);
			this.labelPort.Text = "&Listening port:";
			this.numericPort.Location = new System.Drawing.Point(96, 224);
			this.numericPort.Maximum = new decimal(65535);
			this.numericPort.Minimum = new decimal(0);
			this.numericPort.Name = "numericPort";
			this.numericPort.Size = new System.Drawing.Size(96, 20);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(164, 260);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(244, 260);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(328, 292);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelUsername, this.textBoxUsername, this.labelPassword, this.textBoxPassword, this.labelPort, this.numericPort, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AgentPropForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Agent Properties";
			((System.ComponentModel.ISupportInitialize)(this.numericPort)).EndInit();
			this.ResumeLayout(false);
		}

		#region public members

		public string AgentName
		{
			get { return m_arrValues[AGENT_NAME].Text; }
			set { m_arrValues[AGENT_NAME].Text = value; }
		}

		public string Type
		{
			get { return m_arrValues[TYPE].Text; }
			set { m_arrValues[TYPE].Text = value; }
		}

		public string Status
		{
			get { return m_arrValues[STATUS].Text; }
			set { m_arrValues[STATUS].Text = value; }
		}

		public string Version
		{
			get { return m_arrValues[VERSION].Text; }
			set { m_arrValues[VERSION].Text = value; }
		}

		public string Platform
		{
			get { return m_arrValues[PLATFORM].Text; }
			set { m_arrValues[PLATFORM].Text = value; }
		}

		public string DeployedBy
		{
			get { return m_arrValues[DEPLOYED_BY].Text; }
			set { m_arrValues[DEPLOYED_BY].Text = value; }
		}

		public string DeployedOn
		{
			get { return m_arrValues[DEPLOYED_ON].Text; }
			set { m_arrValues[DEPLOYED_ON].Text = value; }
		}

		public string Username
		{
			get { return textBoxUsername.Text; }
			// The value becomes the baseline for UsernameChanged before it goes into the box. If
			// Username is never set, the baseline stays empty and any typed name counts as a
			// change.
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
			get { return textBoxPassword.Text != m_strPassword; }
		}

		public int ListeningPort
		{
			// The spinner's range is 0 to 65535, so its value always fits the int cast.
			get { return (int)numericPort.Value; }
			set { numericPort.Value = value; }
		}

		public bool CredentialCtrlEnabled
		{
			// Reports only the user name box; the setter enables or disables both boxes together.
			get { return textBoxUsername.Enabled; }
			set { textBoxUsername.Enabled = value; textBoxPassword.Enabled = value; }
		}

		public bool ListeningPortCtrlEnabled
		{
			get { return numericPort.Enabled; }
			set { numericPort.Enabled = value; }
		}

		#endregion
	}
}
