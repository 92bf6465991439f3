/*
 * Collects a deployment request in a modal dialog and hands it back through read-only properties.
 * Target machines come from a BrowseForm filtered to IMachineObject items. Each chosen URI goes
 * into m_Targets and its name into listBoxTargets in the same step, so the list box and the
 * dictionary must stay in the same order. OK closes the dialog only once at least one agent type
 * and one machine are chosen. Cancel closes it through its DialogResult.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharpClient
{
	/// <summary>
	/// Asks which agent types to deploy, to which machines, with which account and on which
	/// listening ports. The machines are picked in BrowseForm on the server.
	/// </summary>
	public class AgentDeployForm : System.Windows.Forms.Form
	{
		#region private members

		private System.Windows.Forms.CheckBox checkBoxMonitoring;
		private System.Windows.Forms.NumericUpDown numericMonitoringPort;
		private System.Windows.Forms.CheckBox checkBoxReplication;
		private System.Windows.Forms.NumericUpDown numericReplicationPort;
		private System.Windows.Forms.Label labelTargets;
		private System.Windows.Forms.ListBox listBoxTargets;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Label labelUsername;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Set through ServerName before the dialog is shown. Browse passes it on to BrowseForm
		/// unchanged.
		/// </summary>
		private string m_strServerName = "";
		/// <summary>
		/// The chosen machines: their URI strings as keys, their names as values.
		/// </summary>
		private ListDictionary m_Targets = new ListDictionary();

		#endregion

		public AgentDeployForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.checkBoxMonitoring = new System.Windows.Forms.CheckBox();
			this.numericMonitoringPort = new System.Windows.Forms.NumericUpDown();
			this.checkBoxReplication = new System.Windows.Forms.CheckBox();
			this.numericReplicationPort = new System.Windows.Forms.NumericUpDown();
			this.labelTargets = new System.Windows.Forms.Label();
			this.listBoxTargets = new System.Windows.Forms.ListBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.labelUsername = new System.Windows.Forms.Label();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericMonitoringPort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericReplicationPort)).BeginInit();
			this.SuspendLayout();
			this.checkBoxMonitoring.Checked = true;
			this.checkBoxMonitoring.Location = new System.Drawing.Point(8, 8);
			this.checkBoxMonitoring.Name = "checkBoxMonitoring";
			this.checkBoxMonitoring.Size = new System.Drawing.Size(200, 20);
			this.checkBoxMonitoring.Text = "&Monitoring agent, on port:";
			this.numericMonitoringPort.Location = new System.Drawing.Point(216, 8);
			this.numericMonitoringPort.Maximum = new decimal(65535);
			this.numericMonitoringPort.Minimum = new decimal(1);
			this.numericMonitoringPort.Name = "numericMonitoringPort";
			this.numericMonitoringPort.Size = new System.Drawing.Size(80, 20);
			this.numericMonitoringPort.Value = new decimal(6001);
			this.checkBoxReplication.Location = new System.Drawing.Point(8, 34);
			this.checkBoxReplication.Name = "checkBoxReplication";
			this.checkBoxReplication.Size = new System.Drawing.Size(200, 20);
			this.checkBoxReplication.Text = "&Replication agent, on port:";
			this.numericReplicationPort.Location = new System.Drawing.Point(216, 34);
			this.numericReplicationPort.Maximum = new decimal(65535);
			this.numericReplicationPort.Minimum = new decimal(1);
			this.numericReplicationPort.Name = "numericReplicationPort";
			this.numericReplicationPort.Size = new System.Drawing.Size(80, 20);
			this.numericReplicationPort.Value = new decimal(6001);
			this.labelTargets.Location = new System.Drawing.Point(8, 64);
			this.labelTargets.Size = new System.Drawing.Size(200, 16);
			this.labelTargets.Text = "&Target machines:";
			this.listBoxTargets.Location = new System.Drawing.Point(8, 82);
			this.listBoxTargets.Name = "listBoxTargets";
			this.listBoxTargets.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxTargets.Size = new System.Drawing.Size(208, 95);
			this.buttonBrowse.Location = new System.Drawing.Point(224, 82);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Text = "&Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			this.buttonRemove.Location = new System.Drawing.Point(224, 112);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Text = "Remo&ve";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			this.labelUsername.Location = new System.Drawing.Point(8, 192);
			this.labelUsername.Size = new System.Drawing.Size(72, 16);
			this.labelUsername.Text = "&User name:";
			this.textBoxUsername.Location = new System.Drawing.Point(88, 190);
			this.textBoxUsername.Name = "textBoxUsername";
			this.textBoxUsername.Size = new System.Drawing.Size(208, 20);
			this.labelPassword.Location = new System.Drawing.Point(8, 220);
			this.labelPassword.Size = new System.Drawing.Size(72, 16);
			this.labelPassword.Text = "&Password:";
			this.textBoxPassword.Location = new System.Drawing.Point(88, 218);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(208, 20);
			this.buttonOK.Location = new System.Drawing.Point(140, 252);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(224, 252);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(308, 284);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.checkBoxMonitoring, this.numericMonitoringPort, this.checkBoxReplication, this.numericReplicationPort, this.labelTargets, this.listBoxTargets, this.buttonBrowse, this.buttonRemove, this.labelUsername, this.textBoxUsername, this.labelPassword, this.textBoxPassword, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AgentDeployForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Deploy Agents";
			((System.ComponentModel.ISupportInitialize)(this.numericMonitoringPort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericReplicationPort)).EndInit();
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

		public bool DeployMonitoringAgent
		{
			get { return checkBoxMonitoring.Checked; }
		}

		public bool DeployReplicationAgent
		{
			get { return checkBoxReplication.Checked; }
		}

		public int MonitoringAgentListeningPort
		{
			// The cast drops any fraction. The control's Minimum and Maximum keep the value
			// between 1 and 65535, the range of TCP ports.
			get { return (int)numericMonitoringPort.Value; }
		}

		public int ReplicationAgentListeningPort
		{
			get { return (int)numericReplicationPort.Value; }
		}

		/// <summary>
		/// The machines to deploy to: URI strings as keys, machine names as values.
		/// </summary>
		public IDictionary Targets
		{
			// Returns the form's own dictionary, not a copy. A caller that changes it also changes
			// m_Targets, and the list box no longer matches.
			get { return m_Targets; }
		}

		public string Username
		{
			get { return textBoxUsername.Text; }
		}

		public string Password
		{
			// Returns the box's plain text. PasswordChar only masks what is displayed.
			get { return textBoxPassword.Text; }
		}

		#endregion

		#region private methods

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			BrowseForm dlg = new BrowseForm();
			dlg.ServerName = m_strServerName;
			dlg.MultiSelect = true;
			BaseObjectFilter filter = new BaseObjectFilter();
			filter.AddTypeConstraint(typeof(IMachineObject), ConstraintTypes.Include);
			dlg.AddFilterDefinition("Machines", filter);
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				foreach (string strUri in dlg.SelectedItems)
				{
					// Skips URIs that are already chosen, so browsing twice doesn't add a machine
					// twice. The key is the full URI, so two different URIs that share a name both
					// appear.
					if (!m_Targets.Contains(strUri))
					{
						// The dictionary and the list box get their entries together, so list item
						// i always matches entry i of m_Targets.
						string strName = new Uri(strUri).InstanceData;
						m_Targets.Add(strUri, strName);
						listBoxTargets.Items.Add(strName);
					}
				}
			}
		}

		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			// SelectedIndices is read again on each pass because each removal shifts later
			// indices. For example, with items 1 and 3 selected, item 1 goes first, the old item 3
			// becomes 2, and it is removed on the next pass.
			while (listBoxTargets.SelectedIndices.Count > 0)
			{
				int iIndex = listBoxTargets.SelectedIndices[0];
				string strKey = null;
				int iPos = 0;
				// ListDictionary enumerates in insertion order, so walking to position iIndex
				// finds the key of the list item at that index.
				foreach (DictionaryEntry de in m_Targets)
				{
					if (iPos++ == iIndex)
					{
						strKey = (string)de.Key;
						break;
					}
				}
				// Removing an entry from a ListDictionary keeps the others in order, so positions
				// stay aligned with the list box after both removals.
				m_Targets.Remove(strKey);
				listBoxTargets.Items.RemoveAt(iIndex);
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Returns without setting DialogResult, so the dialog stays open for the user to
			// correct the choice.
			if (m_Targets.Count == 0 || (!checkBoxMonitoring.Checked && !checkBoxReplication.Checked))
			{
				MessageBox.Show(this, "Choose at least one agent type and one target machine.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// Setting DialogResult on a modal form closes it, and ShowDialog returns OK.
			DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
