/*
 * Lets a host-installed delegate drop a database by name.
 */
using System.Runtime.InteropServices;

namespace dfsInterop.Server
{
	public delegate bool DropDatabaseMethod([In] string strDatabaseName);

	public class ReportingManagementWrapper
	{
		public static DropDatabaseMethod m_DropDatabaseMethod;

		public ReportingManagementWrapper()
		{
			Class.InitCRT();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool DropDatabase([In] string strDatabaseName)
		{
			// The handler's own bool result is discarded; true only means a handler was installed
			// and returned.
			if (m_DropDatabaseMethod != null)
			{
				m_DropDatabaseMethod(strDatabaseName);
				return true;
			}
			return false;
		}
	}
}
