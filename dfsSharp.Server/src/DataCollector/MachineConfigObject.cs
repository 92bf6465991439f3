/*
 * Holds one machine's configuration row from the Machines table, loaded lazily and edited in
 * memory until Commit persists it. Each property getter and setter calls CollectProperties first,
 * which reads the row once per collection cycle under a lock on the object and decrypts the stored
 * shell credentials; ResetCollectionStatus makes the next access read it again. Setters set a
 * dirty flag, and the throttle setters also set a second flag. Commit encrypts the credentials
 * and, when that second flag is set, pushes throttle settings to the machine's server agent; it
 * then updates the existing row or inserts a new one. Several getters return configured defaults
 * for empty or -1 values without storing them.
 */
using System;
using dfsInterop.Server;
using dfsSharp.Server.ADO.StoredProcedures;
using dfsSharp.Server.ADO.Tables;
using renvaTix.Server.DataCollector;
using talsaTro;
using talsaTro.ErrorHandling;
using RemotingTypes;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
	#region Class MachineConfigObject

	public class MachineConfigObject : BaseObject, IMachineConfigObject
	{
		/// <summary>
		/// Dirty flag, set by every setter and by a load that finds no row. Commit writes only when
		/// it is true and clears it after a successful write.
		/// </summary>
		internal bool m_bHasChanged = false;
		/// <summary>
		/// Set by the throttling setters and by a load that finds no row. It tells Commit to send
		/// the throttle values to the agent before the database write.
		/// </summary>
		internal bool m_bThrottleHasChanged = false;
		/// <summary>
		/// True once a row for this machine has been loaded or inserted. Commit uses it to choose
		/// between update and insert.
		/// </summary>
		internal bool m_bExists = false;

		public bool Exists
		{
			get
			{
				return m_bExists;
			}
		}

		#region Private Variables

		int				m_iMachineId;
		bool m_bChangeJournalEnabled;
		string m_strExtendedInfo;
		int m_FileSystemsSupported;
		string m_HostingFiler;
		bool m_IsImpossibleToDeploy;
		bool m_IsReplAgentDeployable;
		DateTime m_LastModification;
		string m_ShellPassword;
		string m_ShellUser;
		Enums.PlatformType m_PlatformId;
		string m_PPKFile;
		Enums.ShellType m_ShellType;
		int m_NfsUserId;
		int m_NfsGroupId;
		string m_SNMPCommunity;
		bool m_TriedToDeploy;
		bool m_bWeekdayBusinessHourThrottlingEnabled;
		bool m_bWeekdayNonBusinessHourThrottlingEnabled;
		bool m_bWeekendBusinessHourThrottlingEnabled;
		bool m_bWeekendNonBusinessHourThrottlingEnabled;
		int m_WeekdayBusinessHourValue;
		int m_WeekdayNonBusinessHourValue;
		int m_WeekendBusinessHourValue;
		int m_WeekendNonBusinessHourValue;
		ulong m_WeekdayEnd;
		ulong m_WeekdayStart;
		ulong m_WeekendEnd;
		ulong m_WeekendStart;

		#endregion

		#region Public Properties

		/// <summary>
		/// This getter does not collect. It holds 0 before the first collection, and for a machine
		/// with no row it stays 0 until Commit's insert returns the new id.
		/// </summary>
		[PropertyGroup("MachineConfig")]
		public int MachineId
		{
			get
			{
				return m_iMachineId;
			}
		}

		/// <summary>
		/// Taken from the URI instance data, not from the table. CollectProperties and Commit
		/// resolve it through StoredMachineName before they query or write.
		/// </summary>
		[PropertyGroup("MachineConfig")]
		public string MachineName
		{
			get
			{
				return Id.InstanceData;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public bool ChangeJournalEnabled
		{
			get
			{
				CollectProperties();
				return m_bChangeJournalEnabled;
			}
			set
			{
				// Every setter collects first and then marks the object dirty, so a later
				// CollectProperties cannot overwrite the value set.
				CollectProperties();
				m_bHasChanged = true;
				m_bChangeJournalEnabled = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public string ExtendedInfo
		{
			get
			{
				CollectProperties();
				return m_strExtendedInfo;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_strExtendedInfo = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public int FileSystemsSupported
		{
			get
			{
				CollectProperties();
				return m_FileSystemsSupported;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_FileSystemsSupported = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public string HostingFiler
		{
			get
			{
				CollectProperties();
				return m_HostingFiler;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_HostingFiler = value;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public bool IsImpossibleToDeploy
		{
			get
			{
				CollectProperties();
				return m_IsImpossibleToDeploy;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_IsImpossibleToDeploy = value;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public bool IsReplAgentDeployable
		{
			get
			{
				CollectProperties();
				return m_IsReplAgentDeployable;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_IsReplAgentDeployable = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public DateTime LastModification
		{
			get
			{
				CollectProperties();
				return m_LastModification;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_LastModification = value;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public string ShellPassword
		{
			get
			{
				CollectProperties();

				// Both null and empty fall back to the configured default password for the
				// effective shell type, as ShellUser does.
				if (m_ShellPassword == null || m_ShellPassword == "")
				{
					ConfigurationObject config = (ConfigurationObject)Factory.GetObject(new Uri(typeof(ConfigurationObject), ConfigurationObject.ms_ObjectName));
					Enums.ShellType type = m_ShellType;

					// A Default shell type is replaced by the configured DefaultCommandShellType
					// before the code chooses which default to read.
					if (type == Enums.ShellType.Default)
						type = (Enums.ShellType)Convert.ToInt32(config.GetValue(ConfigurationObject.DefaultCommandShellType));

					string password = null;
					// RSH and every type without its own case read the RSH default; only SSL reads
					// the SSH default. The default is returned but not stored, so Commit still
					// encrypts the stored empty string.
					switch(type)
					{
						case Enums.ShellType.RSH:
						default:
							password = (string)config.GetValue(ConfigurationObject.DefaultRSHPassword);
							break;
						case Enums.ShellType.SSL:
							password = (string)config.GetValue(ConfigurationObject.DefaultSSHPassword);
							break;
					}

					return password;
				}
				else
				{
					return m_ShellPassword;
				}
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_ShellPassword = value;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public string ShellUser
		{
			get
			{
				CollectProperties();

				if (m_ShellUser == null || m_ShellUser == "")
				{
					ConfigurationObject config = (ConfigurationObject)Factory.GetObject(new Uri(typeof(ConfigurationObject), ConfigurationObject.ms_ObjectName));
					Enums.ShellType type = m_ShellType;

					// Uses the same shell-type resolution as ShellPassword. For example, a Default
					// type with SSL configured as the default command shell yields the SSH
					// username.
					if (type == Enums.ShellType.Default)
						type = (Enums.ShellType)Convert.ToInt32(config.GetValue(ConfigurationObject.DefaultCommandShellType));

					string user = null;
					switch(type)
					{
						case Enums.ShellType.RSH:
						default:
							user = (string)config.GetValue(ConfigurationObject.DefaultRSHUsername);
							break;
						case Enums.ShellType.SSL:
							user = (string)config.GetValue(ConfigurationObject.DefaultSSHUsername);
							break;
					}

					return user;
				}
				else
				{
					return m_ShellUser;
				}
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_ShellUser = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public Enums.PlatformType PlatformId
		{
			get
			{
				CollectProperties();
				return m_PlatformId;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_PlatformId = value;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public string PPKFile
		{
			get
			{
				CollectProperties();

				// A null or empty stored path returns the configured DefaultPPKFile without
				// storing it.
				if (m_PPKFile == null || m_PPKFile == "")
				{
					ConfigurationObject config = (ConfigurationObject)Factory.GetObject(new Uri(typeof(ConfigurationObject), ConfigurationObject.ms_ObjectName));
					return (string)config.GetValue(ConfigurationObject.DefaultPPKFile);
				}
				else
				{
					return m_PPKFile;
				}
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_PPKFile = value;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public Enums.ShellType ShellType
		{
			get
			{
				CollectProperties();
				return m_ShellType;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_ShellType = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public int NfsUserId
		{
			get
			{
				CollectProperties();

				// -1 is the sentinel for using the configured default NFS user id; a machine with
				// no record loads it.
				if (m_NfsUserId == -1)
				{
					ConfigurationObject config = (ConfigurationObject)Factory.GetObject(new Uri(typeof(ConfigurationObject), ConfigurationObject.ms_ObjectName));
					return Convert.ToInt32(config.GetValue(ConfigurationObject.DefaultNFSUserId));
				}
				else
				{
					return m_NfsUserId;
				}
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_NfsUserId = value;
			}
		}

		[PropertyWritable]
		[PropertyGroup("MachineConfigSets")]
		public int NfsGroupId
		{
			get
			{
				CollectProperties();

				// As with NfsUserId, -1 selects the configured DefaultNFSGroupId.
				if (m_NfsGroupId == -1)
				{
					ConfigurationObject config = (ConfigurationObject)Factory.GetObject(new Uri(typeof(ConfigurationObject), ConfigurationObject.ms_ObjectName));
					return Convert.ToInt32(config.GetValue(ConfigurationObject.DefaultNFSGroupId));
				}
				else
				{
					return m_NfsGroupId;
				}
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_NfsGroupId = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public string SNMPCommunity
		{
			get
			{
				CollectProperties();
				return m_SNMPCommunity;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_SNMPCommunity = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public bool TriedToDeploy
		{
			get
			{
				CollectProperties();
				return m_TriedToDeploy;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_TriedToDeploy = value;
			}
		}
		/// <summary>
		/// Enabling a flag does not change its value. CollectProperties derives each flag from its
		/// value, so the flag survives a commit and reload only if the value is also set to
		/// something other than -1.
		/// </summary>
		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public bool WeekdayBusinessHourThrottlingEnabled
			{
				get
				{
					CollectProperties();
					return m_bWeekdayBusinessHourThrottlingEnabled;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_bWeekdayBusinessHourThrottlingEnabled = value;
					
					// Disabling throttling sets the value to -1
					if(!m_bWeekdayBusinessHourThrottlingEnabled)	m_WeekdayBusinessHourValue	=	-1;
				}
			}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public bool WeekdayNonBusinessHourThrottlingEnabled
			{
				get
				{
					CollectProperties();
					return m_bWeekdayNonBusinessHourThrottlingEnabled;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_bWeekdayNonBusinessHourThrottlingEnabled = value;
					
					// Disabling throttling sets the value to -1
					if(!m_bWeekdayNonBusinessHourThrottlingEnabled)	m_WeekdayNonBusinessHourValue	=	-1;
				}
			}
			
		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public bool WeekendBusinessHourThrottlingEnabled
			{
				get
				{
					CollectProperties();
					return m_bWeekendBusinessHourThrottlingEnabled;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_bWeekendBusinessHourThrottlingEnabled = value;
					
					// Disabling throttling sets the value to -1
					if(!m_bWeekendBusinessHourThrottlingEnabled)	m_WeekendBusinessHourValue	=	-1;
				}
			}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public bool WeekendNonBusinessHourThrottlingEnabled
			{
				get
				{
					CollectProperties();
					return m_bWeekendNonBusinessHourThrottlingEnabled;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_bWeekendNonBusinessHourThrottlingEnabled = value;	
					
					// Disabling throttling sets the value to -1
					if(!m_bWeekendNonBusinessHourThrottlingEnabled)	m_WeekendNonBusinessHourValue	=	-1;				
				}
			}


		/// <summary>
		/// Setting a value leaves the enabled flag alone. The two are reconciled only when a reload
		/// derives the flag from the stored value, so writing -1 here reads back as disabled after
		/// a reload.
		/// </summary>
		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
		public int WeekdayBusinessHourValue
		{
			get
			{
				CollectProperties();
				return m_WeekdayBusinessHourValue;
			}
			set
			{
				CollectProperties();
				m_bHasChanged = true;
				m_bThrottleHasChanged = true;
				m_WeekdayBusinessHourValue = value;
			}
		}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public int WeekdayNonBusinessHourValue
			{
				get
				{
					CollectProperties();
					return m_WeekdayNonBusinessHourValue;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_WeekdayNonBusinessHourValue = value;
				}
			}
			
		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public int WeekendBusinessHourValue
			{
				get
				{
					CollectProperties();
					return m_WeekendBusinessHourValue;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_WeekendBusinessHourValue = value;
				}
			}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public int WeekendNonBusinessHourValue
			{
				get
				{
					CollectProperties();
					return m_WeekendNonBusinessHourValue;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_WeekendNonBusinessHourValue = value;
				}
			}

		/// <summary>
		/// The start and end bounds are held as ulong and cast from the table's values on load.
		/// Their setters mark both flags, so Commit sends them to the agent again.
		/// </summary>
		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public ulong WeekdayEnd
			{
				get
				{
					CollectProperties();
					return m_WeekdayEnd;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_WeekdayEnd = value;
				}
			}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public ulong WeekdayStart
			{
				get
				{
					CollectProperties();
					return m_WeekdayStart;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_WeekdayStart = value;
				}
			}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public ulong WeekendEnd
			{
				get
				{
					CollectProperties();
					return m_WeekendEnd;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_WeekendEnd = value;
				}
			}

		[PropertyGroup("MachineConfigSets")]
		[PropertyWritable]
			public ulong WeekendStart
			{
				get
				{
					CollectProperties();
					return m_WeekendStart;
				}
				set
				{
					CollectProperties();
					m_bHasChanged = true;
					m_bThrottleHasChanged = true;
					m_WeekendStart = value;
				}
			}

		#endregion

		#region Class Methods

		public MachineConfigObject(ObjectFactory owningFactory, Uri uri)
			: base(owningFactory, uri)
		{
		}
		/// <summary>
		/// Loads the row at most once per collection cycle and returns whether it has been loaded.
		/// The load runs under lock(this), the same lock that ResetCollectionStatus and Commit
		/// take. An exception is logged (an ApplicationException as a warning, others with details)
		/// and leaves the collected flag false. The method then returns false and the next property
		/// access tries again; getters ignore the result and return whatever the fields hold.
		/// </summary>
		protected override bool CollectProperties()
		{
			string strProcedure = "dfsSharp.Server.DataCollector.MachineConfigObject.CollectProperties";
			string strFailed = string.Format("{0}: Error retrieving properties for object: {1}", strProcedure, Id);
			if (!m_bHavePropertiesBeenCollected)
			{
				try
				{
					LegacySubSystemsWrapper factoryLegacyWrapper = new LegacySubSystemsWrapper();
					string strMachineName;
					lock(this)
					{
						strMachineName = StoredMachineName();

						using (Machines Machines = new Machines())
						{
							Machines.Top = 1;
							// Quotes are doubled inside the N'...' literal, so a name lab'01
							// becomes machine_name = N'lab''01'. Top = 1 limits the result to one
							// row.
							Machines.Criteria = string.Format("{0} = N'{1}'", "machine_name", strMachineName.Replace("'", "''"));

							Machines.Query();
							// Any count other than 1 takes the no-row branch.
							if (Machines.RecordCount == 1)
							{
								m_iMachineId = Machines.Id;
								m_bChangeJournalEnabled = Machines.ChangeJournalEnabled;
								m_strExtendedInfo = Machines.ExtendedInfo;
								m_FileSystemsSupported = Machines.FileSystemsSupported;
								m_HostingFiler = Machines.HostingFiler;
								m_IsImpossibleToDeploy = Machines.IsImpossibleToDeploy;
								m_IsReplAgentDeployable = Machines.IsReplAgentDeployable;
								m_LastModification = Machines.LastModification;
								string shellUser;
								string shellPassword;
								string encrypted = Machines.ShellCredentials;

								// Credentials start empty, so a row with null ShellCredentials
								// leaves both blank and ShellUser and ShellPassword fall back to
								// the configured defaults.
								m_ShellUser = "";
								m_ShellPassword = "";

								if (encrypted != null)
								{
									// Both parts are decrypted from the one stored string that
									// Commit produces with Encrypt.
									factoryLegacyWrapper.DecryptUsername(encrypted, out shellUser);
									factoryLegacyWrapper.DecryptPassword(encrypted, out shellPassword);

									m_ShellUser = shellUser;
									m_ShellPassword = shellPassword;
								}

								m_PlatformId = (Enums.PlatformType)Machines.PlatformId;
								m_PPKFile = Machines.PPKFile;
								m_ShellType = (Enums.ShellType)Machines.ShellType;
								m_NfsUserId = Machines.NfsUserId;
								m_NfsGroupId = Machines.NfsGroupId;
								m_SNMPCommunity = Machines.SNMPCommunity;
								m_TriedToDeploy = Machines.TriedToDeploy;
								m_WeekdayBusinessHourValue = Machines.WeekdayBusinessHourValue;
								// The enabled flags are not stored; each is derived from its
								// value, with -1 meaning disabled. A stored 40 gives enabled with
								// 40, and a stored -1 gives disabled.
								m_bWeekdayBusinessHourThrottlingEnabled = (m_WeekdayBusinessHourValue != -1);
								m_WeekdayEnd = (ulong)Machines.WeekdayEnd;
								m_WeekdayNonBusinessHourValue = Machines.WeekdayNonBusinessHourValue;
								m_bWeekdayNonBusinessHourThrottlingEnabled = (m_WeekdayNonBusinessHourValue != -1);
								m_WeekdayStart = (ulong)Machines.WeekdayStart;
								m_WeekendBusinessHourValue = Machines.WeekendBusinessHourValue;
								m_bWeekendBusinessHourThrottlingEnabled = (m_WeekendBusinessHourValue != -1);
								m_WeekendEnd = (ulong)Machines.WeekendEnd;
								m_WeekendNonBusinessHourValue = Machines.WeekendNonBusinessHourValue;
								m_bWeekendNonBusinessHourThrottlingEnabled = (m_WeekendNonBusinessHourValue != -1);
								m_WeekendStart = (ulong)Machines.WeekendStart;
								// The loaded state matches the database, so both dirty flags are
								// cleared. A setter that triggered this load sets them again right
								// after.
								m_bHasChanged = false;
								m_bThrottleHasChanged = false;
								m_bExists = true;
							}
							else //record count 0
							{
								// No row was found, so the fields get new-machine defaults: -1 NFS
								// ids select the configured defaults, and empty credentials select
								// the default shell credentials. The change-journal flag,
								// supported file systems and the four throttling-enabled flags are
								// not assigned here and keep their current values.
								m_iMachineId = 0;
								m_strExtendedInfo = "";
								m_HostingFiler = "";
								m_IsImpossibleToDeploy = false;
								m_IsReplAgentDeployable = true;
								m_LastModification = System.DateTime.Now;
								m_PPKFile = "";
								m_ShellType = Enums.ShellType.Default;
								m_NfsUserId = -1;
								m_NfsGroupId = -1;
								m_SNMPCommunity = "";
								m_ShellPassword = "";
								m_ShellUser = "";
								m_TriedToDeploy = false;
								m_PlatformId = Enums.PlatformType.PlatformUndecided;
								m_WeekdayBusinessHourValue = 0;
								m_WeekdayEnd = 0;
								m_WeekdayNonBusinessHourValue = 0;
								m_WeekdayStart = 0;
								m_WeekendBusinessHourValue = 0;
								m_WeekendEnd = 0;
								m_WeekendNonBusinessHourValue = 0;
								m_WeekendStart = 0;
								m_bExists = false;
								// Both dirty flags are set, so the next Commit inserts these
								// defaults and sends throttle values to the agent.
								m_bThrottleHasChanged = true;
								m_bHasChanged = true;
							}
						}

						// Reached only when the load completes; an exception skips it.
						m_bHavePropertiesBeenCollected = true;
					}
				}
				catch (ApplicationException)
				{
					Logging.LogPrintf(0, Logging.LogSeverity.NV_SEV_WARN, strFailed);
				}
				catch (Exception e)
				{
					Logging.LogException(e, strFailed);
				}
			}
			return m_bHavePropertiesBeenCollected;
		}

		/// <summary>
		/// The network name resolved to the name stored in the table. An empty result falls back
		/// to the raw URI name so the lookup still runs.
		/// </summary>
		private string StoredMachineName()
		{
			INetworkNamesObject oNames = (INetworkNamesObject)Factory.GetObject(new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
			string strMachineName = oNames.ResolveNetworkName(MachineName);

			if (strMachineName == null || strMachineName.Length == 0)
				strMachineName = MachineName;
			return strMachineName;
		}

		/// <summary>
		/// Clears the collected flag under the same lock as the load. The next property access
		/// rereads the row, which overwrites any uncommitted edits.
		/// </summary>
		protected override void ResetCollectionStatus()
		{
			lock(this)
			{
				m_bHavePropertiesBeenCollected = false;
			}
		}

		/// <summary>
		/// Persists pending edits under lock(this) and does nothing when there are none. If
		/// encryption, the agent update or the database write fails, it calls Rollback, logs the
		/// error and rethrows it wrapped in AllatorApplicationException, so callers see one
		/// exception type.
		/// </summary>
		public override void Commit ()
		{
			string strProcedure = "dfsSharp.Server.DataCollector.MachineConfigObject.Commit";
			string strFailed = string.Format("{0}: Error persisting properties for object: {1}", strProcedure, Id);
			lock(this)
			{
				if(m_bHasChanged)
				{
					try
					{
						LegacySubSystemsWrapper factoryLegacyWrapper = new LegacySubSystemsWrapper();
						string	credentialString = "";

						// The stored user and password are encrypted into the single credentials
						// column, not the configured defaults that their getters may return.
						factoryLegacyWrapper.Encrypt(m_ShellUser, m_ShellPassword, out credentialString);
						
						//Get the Agent which has changed the configuration of Throttling.
						if(m_bThrottleHasChanged)
						{						
							// The agent is addressed as a Server agent under this object's name.
							// The password for its username comes from the credentials manager.
							Uri agentUri = new Uri(typeof(AgentObject), UriHelpers.CreateAgentUriInstanceData(Enums.AgentType.Server, this.m_strName));
							AgentObject agentObject = (AgentObject)Factory.GetObject(agentUri);
							
							// If the agent or the credentials manager cannot be obtained, the
							// throttle push is skipped without an error.
							if(agentObject	!=	null){ 
							//Get the password of the Agent	
							Uri credMgrUri = new Uri(typeof(CredentialsManagerObject), CredentialsManagerObject.ms_ObjectName);
							CredentialsManagerObject credMgrObject = (CredentialsManagerObject)Factory.GetObject(credMgrUri);
							
								if(credMgrObject	!=	null){								
									string pwd	=	null;
									credMgrObject.GetPasswordForUser(agentObject.Username, out pwd);
									
									//Call the method to set the new Throttle values to agent.
									AgentManagementWrapper agentMangementClass	= new AgentManagementWrapper();
									// Passes the platform and the agent account, plus the weekday
									// and weekend start and end and each business and non-business
									// enabled flag and value.
									agentMangementClass.SetThrottleValues
												(Enums.AgentType.Server,
												this.m_strName,
												this.m_PlatformId,
												agentObject.Username,
												pwd,
												this.m_WeekdayStart,
												this.m_WeekdayEnd,
												this.m_bWeekdayBusinessHourThrottlingEnabled,
												this.m_WeekdayBusinessHourValue,
												this.m_bWeekdayNonBusinessHourThrottlingEnabled,
												this.m_WeekdayNonBusinessHourValue,
												this.m_WeekendStart,
												this.m_WeekendEnd,
												this.m_bWeekendBusinessHourThrottlingEnabled,
												this.m_WeekendNonBusinessHourValue,
												this.m_bWeekendNonBusinessHourThrottlingEnabled,
												this.m_WeekendBusinessHourValue
												);
									
								}
							}
							// Cleared once the push has been attempted or skipped, before the
							// database write below runs.
							m_bThrottleHasChanged = false;
							}
						if (m_bExists)
						{					
							// The name is resolved again here, so the row stores the name as it
							// currently resolves.
							bool bReturnValue = sx_Update_Machines.Execute(m_iMachineId, StoredMachineName(), 
								m_strExtendedInfo, m_FileSystemsSupported, m_HostingFiler, 
								m_bChangeJournalEnabled, m_IsImpossibleToDeploy, m_IsReplAgentDeployable, m_LastModification, 
								m_PPKFile, m_ShellType, m_NfsUserId, m_NfsGroupId, m_SNMPCommunity, credentialString, 
								m_WeekdayBusinessHourValue, m_WeekdayEnd, m_WeekdayNonBusinessHourValue, m_WeekdayStart, 
								m_WeekendBusinessHourValue,	m_WeekendEnd, m_WeekendNonBusinessHourValue, m_WeekendStart, 
								m_TriedToDeploy, m_PlatformId);
							// A false result is logged and an exception is thrown. The catch below
							// rolls back, logs and rethrows it.
							if(!bReturnValue)
							{
								Logging.LogPrintf(0, Logging.LogSeverity.NV_SEV_WARN, strFailed);
								throw new SingleRecordUpdateException("Error updating Machine record for " + Id.ToString());
							}
						}
						else
						{
							// The insert returns the new row id into m_iMachineId, so a later Commit
							// updates that row.
							bool bReturnValue = sx_Insert_Machines.Execute(StoredMachineName(), m_strExtendedInfo, 
								m_FileSystemsSupported, m_HostingFiler, m_bChangeJournalEnabled,
								m_IsImpossibleToDeploy, m_IsReplAgentDeployable, m_LastModification, m_PPKFile, m_ShellType, 
								m_NfsUserId, m_NfsGroupId, m_SNMPCommunity, credentialString, m_WeekdayBusinessHourValue, 
								m_WeekdayEnd, m_WeekdayNonBusinessHourValue, m_WeekdayStart, m_WeekendBusinessHourValue, 
								m_WeekendEnd, m_WeekendNonBusinessHourValue, m_WeekendStart, m_TriedToDeploy, m_PlatformId,
								out m_iMachineId);
							if(!bReturnValue)
							{
								Logging.LogPrintf(0, Logging.LogSeverity.NV_SEV_WARN, strFailed);
								throw new SingleRecordInsertionException("Error inserting Machine record for " + Id.ToString());
							}
							// Later commits now update the inserted row instead of inserting
							// again.
							m_bExists = true;
						}
						// Cleared only after a successful write; any exception skips this line and
						// leaves the edits pending.
						m_bHasChanged = false;
					}
					catch (Exception e)
					{
						// Rollback runs before the failure is logged and rethrown.
						Rollback();
						Logging.LogException(e, strFailed);
						throw new AllatorApplicationException(e);
					}
				}
			}
		}

		#endregion
	}

	#endregion
}
