using System;

namespace dfsInterop.Server
{
	public partial class Class
	{
		private static object ms_DummyLock;
		private static bool ms_bSubsystemsInitialized;
		/// <summary>
		/// Native pointer starting at null. Declaring it requires unsafe code.
		/// </summary>
		private static unsafe dfsDb.DDbMgr* ms_poDbMgr;

		private Class()
		{
		}

		///<summary>
		/// CRT library initialization, must be performed before any dfsInteropServer managed calls are made.
		///</summary>
		public static void InitCRT()
		{
			// Can run once per wrapper construction, so the native initializer is called
			// repeatedly.
			Module.__crt_dll_initialize();
		}

		public static void TermCRT()
		{
			// Order matters: native subsystems stop first, then finalizers drain so managed
			// objects can release native resources, and the CRT is torn down last.
			TerminateUnmanagedSubsystems();
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Module.__crt_dll_terminate();
		}

		static unsafe Class()
		{
			ms_DummyLock = new object();
			ms_bSubsystemsInitialized = false;
			ms_poDbMgr = null;
		}
	}
}
