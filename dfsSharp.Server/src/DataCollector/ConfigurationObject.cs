/*
 * Keeps named configuration settings in the database and serves them from a cache. GetValue first
 * makes sure m_Values is filled by CollectProperties, then returns the stored value or, for a name
 * with no row, a value worked out by GetDefaultValue. SetValue writes through an insert or update
 * stored procedure, then clears m_bHavePropertiesBeenCollected and reloads, so after a successful
 * write the cache matches the table. Reads and writes of m_Values hold its SyncRoot lock.
 */
using System;

using System.Collections;


using renvaTix;

using talsaTro.ErrorHandling;
using talsaTro;
using static talsaTro.Logging;

using renvaTix.Server.DataCollector;

using dfsInterop.Server;

using Uri = renvaTix.Server.DataCollector.Uri;



namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// Summary description for ConfigurationObject.
	/// </summary>
	public class ConfigurationObject : renvaTix.Server.DataCollector.BaseObject, RemotingTypes.IConfigurationObject
	{

		/// <summary>
		/// Cache from setting name to typed value, rebuilt in full by CollectProperties; each value
		/// is Int32, Int64, UInt32, UInt64 or string, according to the type name stored with its
		/// row.
		/// </summary>
		private System.Collections.Hashtable m_Values = new System.Collections.Hashtable();
		public bool m_bValuesLoaded = false;
		
		
		
		public static string ms_ObjectName		= "Configuration";


		
		
		/// <summary>
		/// Setting names used as keys for GetValue and SetValue; GetDefaultValue compares against
		/// several of them to choose a fallback.
		/// </summary>
		public static string ServerListenPort				= "ServerListenPort";
		public static string ReplicationAgentListenPort		= "ReplicationAgentListenPort";
		public static string DefaultCommandShellType		= "DefaultCommandShellType";
		public static string DefaultPPKFile					= "DefaultPPKFile";
		public static string DefaultRSHUsername				= "DefaultRSHUsername";
		public static string DefaultRSHPassword				= "DefaultRSHPassword";
		public static string DefaultSSHUsername				= "DefaultSSHUsername";
		public static string DefaultSSHPassword				= "DefaultSSHPassword";
		public static string SSHExecutableLocation			= "SSHExecutableLocation";
		public static string RSHExecutableLocation			= "RSHExecutableLocation";
		public static string EMCNasDBExportDirectory		= "EMCNasDBExportDirectory";
		public static string RCPExecutableLocation			= "RCPExecutableLocation";
		public static string SCPExecutableLocation			= "SCPExecutableLocation";
		public static string DefaultNFSUserId				= "DefaultNFSUserId";
		public static string DefaultNFSGroupId				= "DefaultNFSGroupId";

		
		
		public ConfigurationObject( ObjectFactory owningFactory, Uri uri )
			: base( owningFactory, uri )
		{
		
		}
		

		
		/// <summary>
		/// Returns null when the name has neither a stored row nor a case in GetDefaultValue; a
		/// loading failure in CollectProperties is thrown before the lock is taken.
		/// </summary>
		public object	GetValue( string strValueName )	
		{
			CollectProperties();

			object value;
			lock ( m_Values.SyncRoot )
			{
				// The fallback is chosen by Contains, so any stored row wins over the default for
				// that name.
				if (!m_Values.Contains(strValueName))
				{
					value = GetDefaultValue( strValueName );
				}
				else
				{
					value = m_Values[strValueName];
				}
			}

			return value;
		}
		
	
		/// <summary>
		/// eType is stored only as its ToString name, which CollectProperties later matches; for
		/// example typeof(System.Int32) is stored as System.Int32 and read back through
		/// Convert.ToInt32. obj must not be null, since ToString is called on it.
		/// </summary>
		public void		SetValue( string strValueName, System.Type eType, object obj )
		{

            try
			{

				string strValue = obj.ToString();
				

				lock ( m_Values.SyncRoot )
				{

                    // check if the value exists in the database before we insert;
                    using (dfsSharp.Server.ADO.Tables.Configuration dbObj = new dfsSharp.Server.ADO.Tables.Configuration())
                    {
                        // Single quotes in the name are doubled so the name stays one quoted
                        // literal, e.g. a'b becomes a''b.
                        dbObj.Criteria = String.Format("{0}=N'{1}'", "config_name", strValueName == null ? null : strValueName.Replace("'", "''"));
                        dbObj.Query();

                        // Zero matching rows chooses insert; any other count updates the existing
                        // setting.
                        if (dbObj.RecordCount == 0)
                        {
                            dfsSharp.Server.ADO.StoredProcedures.sx_Insert_Configuration.Execute(strValueName, eType.ToString(), strValue);
                        }
                        else
                        {
                            dfsSharp.Server.ADO.StoredProcedures.sx_Update_Configuration.Execute(strValueName, eType.ToString(), strValue);
                        }
                    }

					// Clearing the flag forces CollectProperties to reload the whole table, so the
					// new value and any type change are seen by the next GetValue; the reload runs
					// inside the same lock that readers take.
					m_bHavePropertiesBeenCollected = false;
					CollectProperties();
				}
				
			}
			catch ( Exception e )
			{
				// The failure is logged with the setting name and then rethrown to the caller.
				Logging.LogPrintf( LogType.FILE, LogSeverity.ERROR, "Error setting value for " + strValueName );
				throw e;
			}


		}
		

		protected override bool	CollectProperties()
		{
			// Loads only when the flag is clear; later calls return at once with the cached
			// values.
			if (m_bHavePropertiesBeenCollected == false)
			{
				// Load configuration settings from the database




				try
				{
					using( ADO.Tables.Configuration dbObj = new ADO.Tables.Configuration() )
					{
                        // Note., ConfigName/ConfigValue/SystemType are the database column
                        // names from the database that are stored in the Table variable.
                        // so we store the results
						dbObj.Query();

						lock( m_Values.SyncRoot )
						{
							// Clearing and refilling happen under one lock, so a name deleted from
							// the database also leaves the cache.
							m_Values.Clear();

							while( dbObj.IsEoF() == false )
							{
								// Type names are compared with Type.ToString output such as
								// System.Int32; any other type name keeps the raw value as a
								// string. A value that cannot be converted, or a repeated
								// ConfigName for which Hashtable.Add throws, fails the whole load.
								if( dbObj.SystemType.Equals( typeof(System.Int32).ToString() ) )
								{
									m_Values.Add( dbObj.ConfigName, Convert.ToInt32(dbObj.ConfigValue) );
								}
								else if( dbObj.SystemType.Equals( typeof(System.String).ToString() ) )
								{					
									m_Values.Add( dbObj.ConfigName, dbObj.ConfigValue );
								}
								else if( dbObj.SystemType.Equals( typeof(System.Int64).ToString() ) )
								{
									m_Values.Add( dbObj.ConfigName, Convert.ToInt64(dbObj.ConfigValue) );
								}
								else if( dbObj.SystemType.Equals( typeof(System.UInt32).ToString() ) )
								{
									m_Values.Add( dbObj.ConfigName, Convert.ToUInt32(dbObj.ConfigValue) );
								}
								else if( dbObj.SystemType.Equals( typeof(System.UInt64).ToString() ) )
								{
									m_Values.Add( dbObj.ConfigName, Convert.ToUInt64(dbObj.ConfigValue) );
								}
								else
								{
									// just add them as strings
									m_Values.Add( dbObj.ConfigName, dbObj.ConfigValue );
								}
							

								dbObj.MoveNext();

							}
							// Set only after every row is added; if a row throws, the flag stays
							// false and the next call retries.
							m_bHavePropertiesBeenCollected = true;
						}
					}
				
				}
				catch ( Exception e )
				{
					Logging.LogPrintf( LogType.FILE, LogSeverity.ERROR, "Error collecting configuration properties" );
					throw e;
				}
			}

			// Returns true whenever it returns, since failures are thrown rather than reported.
			return true;
		}
		

		/// <summary>
		/// Computes the fallback for a name with no stored row; names not listed here yield null.
		/// </summary>
		protected object GetDefaultValue( string strValueName )
		{

			if( strValueName.Equals( ConfigurationObject.ServerListenPort ) )
			{
				// Looks up the Windows server agent type object through the factory and uses its
				// DefaultListenPort; the literal is returned only when that lookup yields null.
				Uri agentTypeObjUri = new Uri( typeof(AgentTypeObject), RemotingTypes.UriHelpers.CreateAgentTypeUriInstanceData( RemotingTypes.Enums.AgentType.Server, RemotingTypes.Enums.PlatformType.PlatformIdWin ) );
				RemotingTypes.IAgentTypeObject agentTypeObj = (RemotingTypes.IAgentTypeObject)(base.Factory.GetObject( agentTypeObjUri ));

				if( agentTypeObj == null )
					return 6001;

				return agentTypeObj.DefaultListenPort;
			}
			else if( strValueName.Equals( ConfigurationObject.ReplicationAgentListenPort ) )
			{
				// Same lookup for the Windows replication agent type, with its own literal
				// fallback.
				Uri agentTypeObjUri = new Uri( typeof(AgentTypeObject), RemotingTypes.UriHelpers.CreateAgentTypeUriInstanceData( RemotingTypes.Enums.AgentType.Replication, RemotingTypes.Enums.PlatformType.PlatformIdWin ) );
				RemotingTypes.IAgentTypeObject agentTypeObj = (RemotingTypes.IAgentTypeObject)(base.Factory.GetObject( agentTypeObjUri ));

				if( agentTypeObj == null )
					return 6002;

				return agentTypeObj.DefaultListenPort;
			}
			else if( strValueName.Equals( DefaultCommandShellType ) )
			{
				return RemotingTypes.Enums.ShellType.RSH;
			}
			else if( strValueName.Equals( RSHExecutableLocation ) )
			{
				// The path is offered only if the file exists in the system directory, so the
				// default is null on machines without it.
				string strLocation = Environment.SystemDirectory + @"\rsh.exe";
				if( System.IO.File.Exists( strLocation ) == false )
					return null;

				return strLocation;
			}
			else if( strValueName.Equals( RCPExecutableLocation ) )
			{
				string strLocation = Environment.SystemDirectory + @"\rcp.exe";
				if( System.IO.File.Exists( strLocation ) == false )
					return null;

				return strLocation;
			}
			else if( strValueName.Equals( EMCNasDBExportDirectory ) )
			{
				return @"export NAS_DB=/nas";
			}
			else if( strValueName.Equals( DefaultNFSUserId ) )
			{
				// Both NFS id defaults are the integer 0.
				return 0;
			}
			else if( strValueName.Equals( DefaultNFSGroupId ) )
			{
				return 0;
			}

			return null;

		}


	}
}
