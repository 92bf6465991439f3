using System;
using System.Windows.Forms;

namespace dfsSharpClient
{
	/// <summary>
	/// The client program: opens the agent-management dialog for the server named on the command
	/// line (this machine when none is named).
	/// </summary>
	public class Program
	{
		private Program()
		{
		}

		/// <summary>
		/// Formats an error code and its text the way the messages of talsaTro.ErrorHandling's
		/// exceptions read.
		/// </summary>
		public static string FormatAllaTorMessage(uint hr, string text)
		{
			return text + Environment.NewLine + string.Format("HResult Value: {0}", hr);
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();

			AgentMgmtForm form = new AgentMgmtForm();
			if (args.Length > 0)
			{
				form.ServerName = args[0];
			}
			form.FormatAllaTorMessageFunction = new AgentMgmtForm.FormatAllaTorMessageDelegate(FormatAllaTorMessage);
			Application.Run(form);
		}
	}
}
