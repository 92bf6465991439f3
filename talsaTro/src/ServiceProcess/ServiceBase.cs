// From http://msdn2.microsoft.com/en-us/library/system.serviceprocess.servicebase(VS.80).aspx:
//
//      "In addition, you should run the service interactively by 
//      using the start command. You can do this by specifying /console
//      on the command line when you run the service executable."
//      
//This wrapper class enables both approaches. /console tells the app to RunAsConsoleApp.
//Lacking anything, the app attempts RunAsService, which will fail if run interactively.
//
namespace talsaTro.ServiceProcess
{
    using System;
    using System.ServiceProcess;
    using System.Threading;
    using Microsoft.Win32;

    /// <summary>
    /// Represents a service process.
    /// </summary>
    public class ServiceBase : System.ServiceProcess.ServiceBase
    {
        #region Constructors

        public ServiceBase() { }

        #endregion

        #region Methods

        public static void Run( ServiceBase[] ServicesToRun )
        {
            System.ServiceProcess.ServiceBase.Run( ServicesToRun );
        }

        public static void Run( ServiceBase[] ServicesToRun, string[] args )
        {
            const string MODULE = "talsaTro.ServiceProcess.ServiceBase.Run";
            talsaTro.NetUtils.Win32API.SetConsoleCtrlHandlerCallback ctrlHandlerCallback = null;

            int argCount;
            eAction action = eAction.None;
            string user = null;
            string pwd = null;

            try
            {
                for ( argCount = 0; argCount < args.Length; argCount++ )
                {
                    // An empty argument makes the [0] index throw. The catch below then logs it
                    // and returns without running anything. Arguments that start with neither '/'
                    // nor '-' are ignored.
                    if ( '/' == args[ argCount ][ 0 ] || '-' == args[ argCount ][ 0 ] )
                    {
                        string argValue = args[ argCount ].Substring( 1 );

                        if ( String.Compare( argValue, "console", /*IgnoreCase*/true ) == 0 )
                        {
                            // usage: <servicename> /console  
                            if ( eAction.None != action )
                            {
                                // multiple, conflicting actions specified
                                return;
                            }
                            action = eAction.RunAsConsoleApp;
                        }
                        else if ( String.Compare( argValue, "install", /*IgnoreCase*/true ) == 0 )
                        {
                            // usage: <servicename> /install  
                            if ( eAction.None != action )
                            {
                                // multiple, conflicting actions specified
                                return;
                            }
                            action = eAction.Install;
                        }
                        else if ( String.Compare( argValue, "upgrade", /*IgnoreCase*/true ) == 0 )
                        {
                            // usage: <servicename> /upgrade  
                            if ( eAction.None != action )
                            {
                                // multiple, conflicting actions specified
                                return;
                            }
                            action = eAction.Upgrade;
                        }
                        else if ( String.Compare( argValue, "uninstall", /*IgnoreCase*/true ) == 0 )
                        {
                            // usage: <servicename> /uninstall  
                            if ( eAction.None != action )
                            {
                                // multiple, conflicting actions specified
                                return;
                            }
                            action = eAction.Uninstall;
                        }
                        else if ( argValue.StartsWith( "user:", StringComparison.OrdinalIgnoreCase ) )
                        {
                            // optional usage: <servicename> /install /user:login-id [/password:pwd]  
                            user = argValue.Substring( 5 );
                            // An empty name or "system" (any case) is stored as null, which means
                            // no account was given. The switch can repeat, and the last one wins,
                            // the same as /password.
                            if ( user.Length == 0 || String.Compare( user, "system", /*IgnoreCase*/true ) == 0 )
                            {
                                user = null;
                            }
                        }
                        else if ( argValue.StartsWith( "password:", StringComparison.OrdinalIgnoreCase ) )
                        {
                            // optional usage: <servicename> /install /user:login-id /password:pwd  
                            pwd = argValue.Substring( 9 );
                        }
                    }
                }

                // No action switch means the process was started by the service control manager.
                // Run without /console from a plain command line, the Run call below fails.
                if ( eAction.None == action )
                {
                    // by default, assume we're running as a service, so just connect to the service control manager
                    // and leave - it'll manage our lifetime, after actually starting the service.
                    action = eAction.RunAsService;
                }
            }
            catch ( Exception ex )
            {
                Logging.PrintError( "{0}: Error parsing command line - {1}", MODULE, ex.Message );
                return;
            }

            try
            {
                // Install and uninstall are accepted but do nothing here. Upgrade has no branch at
                // all, so it falls through every case and also does nothing.
                if ( eAction.Install == action || eAction.Uninstall == action )
                {
                }
                else if ( eAction.RunAsService == action )
                {
                    // run it as a normal service - this never returns UNTIL the service stops
                    System.ServiceProcess.ServiceBase.Run( ServicesToRun );
                }
                else if ( eAction.RunAsConsoleApp == action )
                {
                    // install the console ctrl-c handler so service os can be terminated interactively
                    ctrlHandlerCallback = new talsaTro.NetUtils.Win32API.SetConsoleCtrlHandlerCallback( ConsoleSignalHandler );
                    talsaTro.NetUtils.Win32API.SetConsoleCtrlHandler( ctrlHandlerCallback, true );

                    bool ServiceStartFailed = false;

                    // start the service
                    foreach ( ServiceBase SvcToRun in ServicesToRun )
                    {
                        if ( null != SvcToRun )
                        {
                            try
                            {
                                Console.WriteLine( "{0} {1} starting", DateTime.Now, SvcToRun.ServiceName );
                                // In console mode the same args array is passed to every service's
                                // OnStart, including the switches such as /console.
                                SvcToRun.OnStart( args );
                                Console.WriteLine( "{0} {1} started", DateTime.Now, SvcToRun.ServiceName );
                            }
                            catch ( Exception ex )
                            {
                                Logging.PrintError( "{0}: Error starting service {1} - {2}", MODULE, SvcToRun.ServiceName, ex.Message );
                                ServiceStartFailed = true;
                            }
                        }
                        if ( ServiceStartFailed )
                        {
                            // Stops at the first service whose OnStart throws, so later services
                            // are never started. The stop loop below still calls OnStop on every
                            // non-null entry, including ones that were never started.
                            break;
                        }
                    }

                    // Skips the wait if any start failed, so the already-started services are
                    // stopped at once instead of waiting for Ctrl-C.
                    if ( !ServiceStartFailed )
                    {
                        try
                        {
                            // wait for someone to signal an interrUPT
                            Console.WriteLine( "{0} Enter CTRL-C to end the application", DateTime.Now );
                            // Blocks until SignalAppShutdown sets the event. The event is
                            // manual-reset and never reset, so once it is set, any later wait in
                            // this process returns at once.
                            m_ShutdownEvent.WaitOne();
                        }
                        catch ( Exception ex )
                        {
                            Logging.PrintError( "{0}: Error waiting for CTRL-C event {1}", MODULE, ex.Message );
                        }
                    }

                    // stop it
                    foreach ( ServiceBase SvcToRun in ServicesToRun )
                    {
                        if ( null != SvcToRun )
                        {
                            try
                            {
                                Console.WriteLine( "{0} {1} stopping", DateTime.Now, SvcToRun.ServiceName );
                                SvcToRun.OnStop();
                                Console.WriteLine( "{0} {1} stopped", DateTime.Now, SvcToRun.ServiceName );
                            }
                            catch ( Exception ex )
                            {
                                Logging.PrintError( "{0}: Error stopping service {1} - {2}", MODULE, SvcToRun.ServiceName, ex.Message );
                            }
                        }
                    }

                    // keep it alive, in case the GC decides prematurely to reclaim the unmanaged c++ signal handler object.
                    System.GC.KeepAlive( ctrlHandlerCallback );
                }
            }
            catch ( Exception ex )
            {
                // Calls a Logging.PrintError overload that takes a leading 0 argument, unlike the
                // parse-error call above.
                Logging.PrintError( 0, "{0}: Error executing action {1} - {2}", MODULE, action, ex.Message );
                return;
            }

            try
            {
                if ( eAction.RunAsService != action )
                {
                    // cleanup
                }
            }
            catch ( Exception ex )
            {
                Logging.PrintError( 0, "{0}: Error exiting - {1}", MODULE, ex.Message );
            }
        }

        /// <summary>
        /// Runs on a thread the system creates for the console signal, not on the thread blocked in
        /// Run. It only sets the shared event, and the main thread does the stopping.
        /// </summary>
        private static bool ConsoleSignalHandler( talsaTro.NetUtils.Win32API.CtrlTypes CtrlType )
        {
            int DelayMS = 0;
            talsaTro.NetUtils.Win32API.ServiceControl ctrlOpc;
            switch ( CtrlType )
            {
                case talsaTro.NetUtils.Win32API.CtrlTypes.CTRL_CLOSE_EVENT:
                case talsaTro.NetUtils.Win32API.CtrlTypes.CTRL_LOGOFF_EVENT:
                    DelayMS = 4500;
                    ctrlOpc = talsaTro.NetUtils.Win32API.ServiceControl.SERVICE_CONTROL_STOP;
                    break;
                case talsaTro.NetUtils.Win32API.CtrlTypes.CTRL_C_EVENT:
                case talsaTro.NetUtils.Win32API.CtrlTypes.CTRL_BREAK_EVENT:
                    ctrlOpc = talsaTro.NetUtils.Win32API.ServiceControl.SERVICE_CONTROL_STOP;
                    break;
                case talsaTro.NetUtils.Win32API.CtrlTypes.CTRL_SHUTDOWN_EVENT:
                    DelayMS = 4500;
                    ctrlOpc = talsaTro.NetUtils.Win32API.ServiceControl.SERVICE_CONTROL_SHUTDOWN;
                    break;
                default:
                    // don't handle - return Win32 false to allow default handler to fire, which should terminate app.
                    return false;
            }
            SignalAppShutdown( ctrlOpc );

            // try to stop service in case os gives time
            System.Threading.Thread.Sleep( DelayMS );

            // return Win32 true to not fire default ctrl handler (so we terminate, not them)
            return true;
        }

        public static void SignalAppShutdown( talsaTro.NetUtils.Win32API.ServiceControl CtrlCode )
        {
            const String MODULE = "talsaTro.ServiceProcess.ServiceBase.SignalAppShutdown";

            String strReason;
            switch ( CtrlCode )
            {
                case talsaTro.NetUtils.Win32API.ServiceControl.SERVICE_CONTROL_STOP:
                    strReason = "process stop";
                    break;
                case talsaTro.NetUtils.Win32API.ServiceControl.SERVICE_CONTROL_SHUTDOWN:
                    strReason = "system shut down";
                    break;
                case talsaTro.NetUtils.Win32API.ServiceControl.NV_SERVICE_ABNORMAL_TERMINATION:
                    strReason = "abnormal termination";
                    break;
                default:
                    strReason = "???";
                    break;
            }

            Logging.PrintInfo( "{0}: terminating app due to '{1}' signal", MODULE, strReason );
            // Anyone may call this, including a service that hits a fatal error, to end the
            // console wait. Under the service control manager nothing waits on this event, so the
            // call only logs.
            m_ShutdownEvent.Set();
        }

        #endregion //methods

        #region Members

        /// <summary>
        /// Static and shared by every service in the process, so one signal ends the wait for all
        /// of them.
        /// </summary>
        private static ManualResetEvent m_ShutdownEvent = new ManualResetEvent( false );

        #endregion //members
    }
}
