using talsaTro;
using talsaTro.ErrorHandling;

namespace RemotingTypes
{
	/// <summary>
	/// Holds the shared enums and cannot be instantiated, since it is abstract and its only
	/// constructor is private.
	/// </summary>
	public abstract class Enums
	{
		private Enums()
		{ }
		
		/// <summary>
		/// Values are sent as integers and written into agent address strings by UriHelpers, so
		/// existing numbers must never be reused or renumbered.
		/// </summary>
		public enum AgentType: int
		{
			Unknown = 0,
			/// <summary>
			/// Kept as a placeholder so that value 1 is not given to a new type.
			/// </summary>
			Unused0 = 1,	// was Replayer, which is no longer supported 
			Server = 2,
			Replication = 3,	// was Duplication, now called Replication
			Unused1 = 4,	// was Protection, which will no longer be supported
			DatabaseDeployment = 5,
			Database = 6
		}

		/// <summary>
		/// Used in AgentManagementException messages through ToString, so renaming a member changes
		/// the logged text.
		/// </summary>
		public enum AgentOperation: int
		{
			Install=0, Uninstall=1,Upgrade=2,HealthCheck=3,Pause=4,Resume=5,Start=6,
				Shutdown=7,ConfigChange=8,CancelJob=9,GetJobCount=10,GetMetrics=11,
				GetAgentInfo=12
		}

		/// <summary>
		/// Values are powers of two, which lets roles be combined as bit flags; Undefined is zero
		/// and so sets no bit.
		/// </summary>
		public enum AgentRole: int
		{
			Undefined=0,
			Primary = 1,
			Secondary = 2,
			PolicyAgent = 4,
			Public = 8,
			StandBy = 16
		}

		public enum AgentStatus: int
		{ 
            /// <summary>
            /// Unknown = Server has never received any communications from this agent
            /// and does not know if it is running or not.
            /// </summary>
            Unknown = 0, 
            /// <summary>
            /// NotStarted = Server knows for a fact that agent has either never been started
            /// or that it has been shut down.
            /// </summary>
            NotStarted = 1, 
            /// <summary>
            /// NotResponding = Server either knows for a fact the agent is not running
            /// -OR- a certain period of time has passed without there being any
            /// communications sent to the server from the agent( or the agent not 
            /// replying to a specific request from the server. This situation can arise due to a variety
            /// of reasons, such as shutting down the agent without the
            /// server knowing, a hardware failure, or a network problem.
            /// </summary>
            NotResponding = 2,
            /// <summary>
            /// Running = Server knows the Agent is running and able to process management
            /// and data operations(i.e. replication/protection)
            /// </summary>
            Running = 3,
            /// <summary>
            /// ManagementOperationInProcess = Server knows the agent is running and is currently
            /// processing a "non-duplication" request (see operations). This status will
            /// persist until the "status" of the agent returns to running, not responding, or
            /// not started.  During this the agent will be "busy" doing management operations
            /// and will not be able to serve any other type of request (i.e. no replication/protection activity
            /// and no management operations)
            /// </summary>
            ManagementOperationInProcess = 4,
            /// <summary>
            /// Paused = Server knows the agent is running, but has been paused and
            /// will not process any request except for start.  
            /// </summary>
            Paused = 5
        }

		public enum Brand: int 
		{
			Unknown = 0,
			Allator	= 1,
			NetApp  = 2
		}
		
		/// <summary>
		/// Numbers are sent across the wire and stored, so gaps such as 1, 2, 8 and 9 must stay
		/// unused rather than be filled.
		/// </summary>
		public enum PlatformType : int
		{
			PlatformUndecided					= 0,
			PlatformIdUnused1					= 1,	// placeholders that keep the unused numbers unused
			PlatformIdUnused2					= 2,

			PlatformIdDOS						= 3,
			PlatformIdOS2						= 4,
			PlatformIdNT						= 5,
			PlatformIdOSF						= 6,
			PlatformIdVMS						= 7,
			PlatformIdUnused8					= 8,
			PlatformIdUnused9					= 9,

			PlatformIdWin						= 10,
			PlatformIdUnix						= 11,
			PlatformIdNetAppVFiler 				= 12,

			PlatformIdNetAppFiler 				= 13,		// Should no longer get used
			PlatformIdBlueArcFiler 				= 14,
			PlatformIdSolaris					= 15,
			PlatformIdLinux						= 16,
			PlatformIdEMCCelerra				= 17,
			/// <summary>
			/// The client's DFSRA: besides Windows, the platform on which a replication agent's
			/// credentials can be set.
			/// </summary>
			PlatformIdRA						= 18,
			/// <summary>
			/// Returned by UriHelpers when an agent type address holds no separator.
			/// </summary>
			PlatformIdUnknown					= -1
		};
		
		public enum ShellType : int
		{
			Default = 0,
			RSH = 1,
			SSL = 2
		}

		public enum SnapshotProvider: int
		{
			Default	= 0,
			MSShadowCopy = 1,
			NetApp  = 2,
			LVM = 3		// Linux logical volume snapshots, of NFS exports
		}

		public enum SnapshotState: int	// snapshot state
		{
			Unknown			= 0,
			Processing		= 1,
			Created			= 2,
			Deleted			= 3,
			Aborted			= 4
		}
	}
}
