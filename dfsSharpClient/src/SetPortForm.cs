/*
 * Shows one port spinner, limited to 1 through 65535, with OK/Cancel buttons. The caller sets
 * ListeningPort before showing the dialog and reads it back afterwards.
 */
using System;
using System.Windows.Forms;

namespace dfsSharpClient
{
	/// <summary>
	/// Asks for the port the selected agents listen on. A port of 0 stands for agents that listen
	/// on different ports.
	/// </summary>
	public class SetPortForm : System.Windows.Forms.Form
	{
		#region private members

		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.NumericUpDown numericPort;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		#endregion

		public SetPortForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelPort = new System.Windows.Forms.Label();
			this.numericPort = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericPort)).BeginInit();
			this.SuspendLayout();
			this.labelPort.Location = new System.Drawing.Point(8, 12);
			this.labelPort.Size = new System.Drawing.Size(96, 16);
			this.labelPort.Text = "&Listening port:";
			this.numericPort.Location = new System.Drawing.Point(112, 10);
			this.numericPort.Maximum = new decimal(65535);
			this.numericPort.Minimum = new decimal(1);
			this.numericPort.Name = "numericPort";
			this.numericPort.Size = new System.Drawing.Size(96, 20);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(56, 44);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(136, 44);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(220, 76);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelPort, this.numericPort, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetPortForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Set Listening Port";
			((System.ComponentModel.ISupportInitialize)(this.numericPort)).EndInit();
			this.ResumeLayout(false);
		}

		#region public members

		public int ListeningPort
		{
			// The spinner's upper bound of 65535 keeps the cast to int in range.
			get { return (int)numericPort.Value; }
			set { numericPort.Value = value; }
		}

		#endregion
	}
}
