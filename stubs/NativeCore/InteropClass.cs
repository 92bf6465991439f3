// Stand-in for the native half of dfsInterop.Server (a mixed-mode assembly whose native code is not
// rebuilt): the native database manager type that Class.cs points at, and the subsystem shutdown that
// Class.TermCRT calls. Compiled into dfsInterop.Server.
namespace dfsDb
{
	/// <summary>The native database manager; the stand-in core keeps no native state.</summary>
	public struct DDbMgr
	{
	}
}

namespace dfsInterop.Server
{
	public partial class Class
	{
		/// <summary>
		/// Stops the native subsystems: the stand-in core has nothing running natively, so this
		/// only marks them stopped.
		/// </summary>
		private static unsafe void TerminateUnmanagedSubsystems()
		{
			lock (ms_DummyLock)
			{
				ms_bSubsystemsInitialized = false;
				ms_poDbMgr = null;
			}
		}
	}
}
