using System;
using System.Runtime.InteropServices;

namespace talsaTro.NetUtils
{
	/// <summary>
	/// Declarations of the Windows API functions the product calls, as on Windows.
	/// </summary>
	public class Win32API
	{
		private Win32API()
		{
		}

		#region kernel32

		public enum CtrlTypes
		{
			CTRL_C_EVENT = 0,
			CTRL_BREAK_EVENT = 1,
			CTRL_CLOSE_EVENT = 2,
			CTRL_LOGOFF_EVENT = 5,
			CTRL_SHUTDOWN_EVENT = 6
		}

		public enum ServiceControl
		{
			SERVICE_CONTROL_STOP = 0x1,
			SERVICE_CONTROL_SHUTDOWN = 0x5,
			/// <summary>Not a Windows code: the product's own, for a service that ends on a fatal error.</summary>
			NV_SERVICE_ABNORMAL_TERMINATION = 0x80
		}

		public delegate bool SetConsoleCtrlHandlerCallback( CtrlTypes CtrlType );

		[DllImport( "kernel32.dll", SetLastError = true )]
		public static extern bool SetConsoleCtrlHandler( SetConsoleCtrlHandlerCallback HandlerRoutine, bool Add );

		#endregion
	}
}
