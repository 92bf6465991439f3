/*
 * Represents one agent, of one type on one machine, as a server-side data object. Its agent type
 * and machine name come from the object's Id, and every other property loads lazily through
 * CollectProperties. That method reads the Agents table and then asks the agent manager for the
 * live port and platform. Setters only change fields and raise dirty flags. Commit turns those
 * flags into service-level changes (listen port, credentials, snapshot location), restarts the
 * agent when needed, and then inserts or updates the Agents row. The control methods wrap an
 * agent-manager call in Status changes and a Commit, and roll back on failure.
 */
using System;
using System.Collections;

using Microsoft.Win32;

using dfsInteropServer = dfsInterop.Server;
using dfsSharpADO = dfsSharp.Server.ADO;
using dfsSharpServer = dfsSharp.Server;
using nvAppTypes = renvaTix;
using nvAppTypesServer = renvaTix.Server;
using RemotingErrorHandling = RemotingTypes.ErrorHandling;

namespace dfsSharp
{
namespace Server
{
namespace DataCollector
{
	/// <summary>
	/// Every method that changes state takes lock(this). Monitor locks are reentrant, so Commit and
	/// CollectProperties can be called from inside another locked method on the same thread. Two
	/// kinds of flags track pending work: m_bHasChanged drives the row write, while the listen
	/// port, credential and snapshot-location flags drive changes applied to the agent service
	/// itself.
	/// </summary>
	public class AgentObject : nvAppTypesServer.DataCollector.BaseObject, RemotingTypes.IAgentObject
	{
		public AgentObject(nvAppTypesServer.DataCollector.ObjectFactory owningFactory, nvAppTypesServer.DataCollector.Uri uri) : base(owningFactory, uri)
		{
		}

		// **********************************************************
		#region Properties
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public RemotingTypes.Enums.AgentType AgentType
		{
			// Parsed from Id on every read and never stored, so it is available before any
			// collection and cannot be changed by Commit or a reload.
			get { return RemotingTypes.UriHelpers.GetAgentTypeFromAgentUri(Id); }
		}

		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public string MachineName 
		{
			get { return RemotingTypes.UriHelpers.GetMachineNameFromAgentUri(Id); }
		}

		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public string Version 
		{
			// If properties have not been collected yet, the first read reloads every field from
			// the Agents row. That reload overwrites a value set through any of these setters
			// before it.
			get { CollectProperties(); return m_strAgentVersion; }
			set { m_bHasChanged = true; m_strAgentVersion = value; }
		}

		[nvAppTypesServer.DataCollector.PropertyGroup("AgentConfigChange")]
		[nvAppTypesServer.DataCollector.PropertyWritable]
		public string Username 
		{
			get { CollectProperties(); return m_strAgentUsername; }
			// Setting the user raises the credential flag as well as the general one. The next
			// Commit then calls ChangeServiceCredentials, stores the credentials, and restarts the
			// agent.
			set { m_bCredentialHasChanged = true; m_bHasChanged = true; m_strAgentUsername = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("AgentConfigChange")]
		[nvAppTypesServer.DataCollector.PropertyWritable]
		public string Password 
		{
			// shouldn't allow consumers to see password
			// which is why the getter always returns null
			get { return null; }
			// The value is kept only in m_strAgentPassword for Commit and the service calls.
			// Shutdown, Start and SetThrottleValues replace it with the password fetched from the
			// credentials manager.
			set { m_bCredentialHasChanged = true; m_bHasChanged = true; m_strAgentPassword = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public string ServerName 
		{
			get { CollectProperties(); return m_strAgentServer; }
			set { m_bHasChanged = true; m_strAgentServer = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public bool AllowedToTalk 
		{
			get { CollectProperties(); return m_bAmIAllowedToTalk; }
			set { m_bHasChanged = true; m_bAmIAllowedToTalk = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public bool Owner 
		{
			get { CollectProperties(); return m_bAmITheOwner; }
			set { m_bHasChanged = true; m_bAmITheOwner = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public RemotingTypes.Enums.AgentStatus Status 
		{
			get { CollectProperties(); return m_eStatus; }
			set { m_bHasChanged = true; m_eStatus = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public RemotingTypes.Enums.Brand Brand 
		{
			get { CollectProperties(); return m_eBrandValue; }
			set { m_bHasChanged = true; m_eBrandValue = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("AgentConfigChange")]
		[nvAppTypesServer.DataCollector.PropertyWritable]
		public int ListenPort 
		{
			// A read can trigger collection, which takes the port from the Agents row or, for an
			// installed agent, from the agent manager.
			get { CollectProperties(); return m_iListenPort; }
			set 
			{
				m_bListenPortHasChanged = true;
				m_bHasChanged = true; 
				// Only the first set since the last successful row write records the old port. For
				// example, with the port at 5000, setting 6000 and then 7000 keeps
				// m_iOldListenPort at 5000, so Commit asks the service to move from 5000 straight
				// to 7000.
				if (!m_bListenPortChanged)
				{
					m_iOldListenPort = m_iListenPort;
					m_bListenPortChanged = true;
				}
				m_iListenPort = value; 
			}
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public DateTime DateInstalled 
		{
			get { CollectProperties(); return m_dtInstalled; }
			set { m_bHasChanged = true; m_dtInstalled = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public DateTime HealthCheck 
		{
			get { CollectProperties(); return m_dtHealthCheck; }
			set { m_bHasChanged = true; m_dtHealthCheck = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public int EventRecordId 
		{
			get { CollectProperties(); return m_iEventRecordId; }
			set { m_bHasChanged = true; m_iEventRecordId = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public RemotingTypes.Enums.AgentRole Role 
		{
			get { CollectProperties(); return m_eRole; }
			set { m_bHasChanged = true; m_eRole = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public Guid AgentGuid
		{
			get { CollectProperties(); return m_AgentGuid; }
			set { m_bHasChanged = true; m_AgentGuid = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("Agent")]
		public RemotingTypes.Enums.PlatformType Platform
		{
			get { CollectProperties(); return m_ePlatformType; }
			// Unlike the other setters this one leaves m_bHasChanged alone, so a new platform
			// reaches the Agents row only when some other change makes Commit write the row.
			set { m_ePlatformType = value; }
		}
		[nvAppTypesServer.DataCollector.PropertyGroup("AgentConfigChange")]
		[nvAppTypesServer.DataCollector.PropertyWritable]
		public string AppSnapSaveLocation 
		{
			// CollectProperties never fills this field, so the getter returns only a value set on
			// this instance, or null.
			get { CollectProperties(); return m_strAgentAppSnapSaveLoc; }
			// Does not mark the row as changed: Commit sends this value to the legacy subsystem
			// keyed by AgentGuid and never writes it to the Agents table.
			set {m_bAgentAppSnapSaveLocChanged = true; m_strAgentAppSnapSaveLoc = value;}
		}
		#endregion


		// **********************************************************
		#region Methods
		protected override void ResetCollectionStatus() { lock(this) { m_bHavePropertiesBeenCollected=false; } }

		/// <summary>
		/// Loads the agent's row in Agents, then what the agent manager reports for the agent: an
		/// installed agent's listening port and platform come from it. Without a row the defaults
		/// stand and the object is marked changed, so that Commit inserts one.
		/// </summary>
		protected override bool CollectProperties()
		{
			const string METHOD = "dfsSharp.Server.DataCollector.AgentObject.CollectProperties";
			string errorMsg = String.Format("{0}: Error retrieving properties for object: {1}", METHOD, Id);

			// Once a load succeeds, later calls return true at once until ResetCollectionStatus
			// clears the flag. CommitInstalled does that to force a fresh read.
			if (!m_bHavePropertiesBeenCollected)
			{
				try
				{
					lock(this)
					{
						// Both values are parsed from Id, so the table lookup works even before
						// anything has been loaded.
						int iAgentType = (int)AgentType;
						String strMachineName = MachineName;
						m_bExists = false;
						using (dfsSharpADO.Tables.Agents agents = new dfsSharpADO.Tables.Agents())
						{
							// the rows are matched here, so no value goes into the query's text
							agents.Query();
							// Every row is fetched and compared in memory. The machine name match
							// ignores case, so a row for "HOST1" matches an Id naming "host1". The
							// loop stops on the first matching row, because the cursor does not
							// advance once m_bExists is set.
							while (!m_bExists && !agents.IsEoF())
							{
								if (agents.type == iAgentType && String.Compare(agents.agents_machine, strMachineName, true) == 0)
								{
									m_strAgentVersion = agents.agents_version;
									m_strAgentUsername = agents.agents_username;
									m_strAgentServer = agents.agents_servername;
									m_bAmIAllowedToTalk = agents.agents_amIallowedToTalk;
									m_bAmITheOwner = agents.agents_AmITheOwner;
									m_eStatus = (RemotingTypes.Enums.AgentStatus)agents.agents_status;
									m_eBrandValue = (RemotingTypes.Enums.Brand)agents.agents_BrandValue;
									m_iListenPort = agents.agents_listenport;
									m_dtInstalled = agents.agents_DateInstalled;
									m_dtHealthCheck = agents.agents_LastHealthCheck;
									m_iEventRecordId = agents.agents_eventrecordid;
									m_eRole = (RemotingTypes.Enums.AgentRole)agents.agents_role;
									// A null or empty GUID column becomes Guid.Empty. A malformed
									// one makes the Guid constructor throw; the general catch
									// below logs that, and the method returns false with no fields
									// marked collected.
									m_AgentGuid = (agents.agents_GUID == null || agents.agents_GUID.Length == 0) ? Guid.Empty : new Guid(agents.agents_GUID);
									m_ePlatformType = (RemotingTypes.Enums.PlatformType)agents.agents_platformtype;
									m_bExists = true;
								}
								else
								{
									agents.MoveNext();
								}
							}
						}
						// A found row clears m_bHasChanged, so a reload discards any pending row
						// changes. A missing row sets it, so the next Commit takes the insert
						// path.
						m_bHasChanged = !m_bExists;
						if (!m_bExists)
						{
							// Without a row, the agent reads as a new AgentObject starts.
							m_strAgentVersion = m_strAgentUsername = m_strAgentServer = null;
							m_bAmIAllowedToTalk = m_bAmITheOwner = false;
							m_eStatus = RemotingTypes.Enums.AgentStatus.Unknown;
							m_eBrandValue = RemotingTypes.Enums.Brand.Unknown;
							m_iListenPort = m_iEventRecordId = 0;
							m_dtInstalled = m_dtHealthCheck = DateTime.MinValue;
							m_eRole = RemotingTypes.Enums.AgentRole.Undefined;
							m_AgentGuid = Guid.Empty;
							m_ePlatformType = RemotingTypes.Enums.PlatformType.PlatformUndecided;
						}

						dfsInteropServer.AgentInfoHelper agentInfo = new dfsInteropServer.AgentInfoHelper();
						// The port passed in is the one just read from the row, or 0 when there
						// was no row.
						new dfsInteropServer.AgentManagementWrapper().GetAgentInfo(AgentType, strMachineName, m_iListenPort, agentInfo);
						// Only an installed agent overrides port and platform. The override does
						// not mark the object changed, so the new values reach the table only with
						// the next Commit that writes the row.
						if (agentInfo.m_IsInstalled)
						{
							m_iListenPort = agentInfo.m_ListenPort;
							m_ePlatformType = agentInfo.m_Platform;
						}

						// Reached only when everything above succeeded. After an exception the
						// flag stays false, so the next call retries the whole load.
						m_bHavePropertiesBeenCollected = true;
					}
				}
				catch (talsaTro.ErrorHandling.AllatorApplicationException)
				{
					// Application exceptions are logged with the message only and other exceptions
					// with their details. Neither is rethrown, so callers learn of a failure only
					// through the false return.
					talsaTro.Logging.LogPrintf(0, talsaTro.Logging.LogSeverity.Error, errorMsg);
				}
				catch (Exception e)
				{
					talsaTro.Logging.LogException(e, errorMsg);
				}
			}
			return m_bHavePropertiesBeenCollected;
		}

		/// <summary>
		/// Saves the row of an agent just installed: what the agent manager reports for it, the
		/// account it runs under, running since now.
		/// </summary>
		internal void CommitInstalled(string strUsername)
		{
			// Collection runs first, so the row's other fields and the agent manager's port and
			// platform are fresh before the three install-time values are layered on top.
			// m_bHasChanged is forced so that Commit writes even when the row already exists. The
			// install time is taken in UTC.
			lock(this)
			{
				ResetCollectionStatus();
				CollectProperties();
				m_strAgentUsername = strUsername;
				m_eStatus = RemotingTypes.Enums.AgentStatus.Running;
				m_dtInstalled = DateTime.UtcNow;
				m_bHasChanged = true;
				Commit();
			}
		}

		/// <summary>
		/// The steps run in a fixed order: listen port, then credentials, then snapshot location,
		/// then an agent restart if either of the first two ran, and last the row write. The
		/// restart's Status changes mark the object changed, so every restart ends in a row write.
		/// </summary>
		public override void Commit()
		{
			const string METHOD = "dfsSharp.Server.DataCollector.AgentObject.Commit";
			string errorMsg = String.Format("{0}: Error calling sx_Insert_Agent/sx_Update_Agent: {1}", METHOD, Id);

            bool bRetVal = false;

			lock(this)
			{
				try
				{
					RemotingTypes.Enums.AgentType eAgentType = AgentType;
					String strMachineName = MachineName;
					// Reading Username can trigger collection. That runs before any flag is
					// examined, so all fields are loaded by the time the service calls use them.
					String strUsername = Username;

					dfsInteropServer.AgentManagementWrapper pAgentManagementWrapper = new dfsInteropServer.AgentManagementWrapper();

					bool bNeedsRestart = false;

					// if a new listen port is set, only then update service listen port
					if (m_bListenPortHasChanged)
					{
						// throw an exception if there is a problem setting the listen port
						pAgentManagementWrapper.ChangeServiceListenPort(eAgentType, strMachineName, m_iOldListenPort, m_iListenPort);

						// Once the service accepts the new port, that port becomes the baseline
						// for the next change. Clearing the flag afterwards keeps a later Commit
						// from repeating the change.
						m_iOldListenPort = m_iListenPort;
					
						// anything that requires agent restart should go in here
						bNeedsRestart = true;
						m_bListenPortHasChanged = false;
					}

					// if a new password is set, only then update service credentials
					if (m_bCredentialHasChanged)
					{
						// throw an exception if there is a problem changing the credentials
                        pAgentManagementWrapper.ChangeServiceCredentials(eAgentType, strMachineName, m_strAgentUsername, m_strAgentPassword);
						
						// A non-null password is vaulted under the user name. With a null password
						// the credentials manager is only asked for the stored one.
						UpdateCredentialsManager(m_strAgentUsername, m_strAgentPassword);

						// anything that requires agent restart should go in here
						bNeedsRestart = true;
						m_bCredentialHasChanged = false;
					}

					// if a new app snapshot save location is set, only then update it
					if (m_bAgentAppSnapSaveLocChanged)
					{
						dfsInteropServer.LegacySubSystemsWrapper pLegacySubSystems = new dfsInteropServer.LegacySubSystemsWrapper();
						// Keyed by the agent's GUID as text; with no GUID loaded this is
						// Guid.Empty's string.
						pLegacySubSystems.SetMonitoringAgentAppSnapSaveLocation(m_AgentGuid.ToString(), m_strAgentAppSnapSaveLoc);
						m_bAgentAppSnapSaveLocChanged = false;
                        bRetVal = true;
					}

					// if an agent restart is needed, do it now; otherwise, changes wont take
					if (bNeedsRestart)
					{
						// stop the service
						Status = RemotingTypes.Enums.AgentStatus.ManagementOperationInProcess;

						try 
						{ 
							// A failed shutdown only sets Status to Unknown and the restart goes
							// on. Both calls wait for completion and pass ms_DefaultTimeout.
							pAgentManagementWrapper.Shutdown(eAgentType, m_ePlatformType, strMachineName, strUsername, m_strAgentPassword, /*bWaitForCompletion*/true, ms_DefaultTimeout); 

							Status = RemotingTypes.Enums.AgentStatus.NotStarted; 
						}
						catch (Exception) 
						{ 
							Status = RemotingTypes.Enums.AgentStatus.Unknown; 
						}

						// get status for restore later
						RemotingTypes.Enums.AgentStatus oldStatus = Status;
	
						// start the service
						Status = RemotingTypes.Enums.AgentStatus.ManagementOperationInProcess;

						// get password from credentials manager
                        dfsSharpServer.DataCollector.CredentialsManagerObject credMan = (dfsSharpServer.DataCollector.CredentialsManagerObject)Factory.GetObject(new nvAppTypesServer.DataCollector.Uri(typeof(dfsSharpServer.DataCollector.CredentialsManagerObject), dfsSharpServer.DataCollector.CredentialsManagerObject.ms_ObjectName));

						// The start uses the password held by the credentials manager for the
						// current user, which replaces any password set on this object. A missing
						// manager throws, and the outer catch rolls back and wraps the error.
						if(credMan != null)
							credMan.GetPasswordForUser(m_strAgentUsername, out m_strAgentPassword);
						else
							throw new NullReferenceException("Unable to get credentials manager object from object factory");

						try 
						{ 
							// An AgentManagementException restores the status recorded after the
							// shutdown step, either NotStarted or Unknown. Any other failure
							// leaves the status Unknown.
							pAgentManagementWrapper.Start(eAgentType, m_ePlatformType, strMachineName, m_strAgentUsername, m_strAgentPassword, /*bWaitForCompletion*/true, ms_DefaultTimeout); 

							Status = RemotingTypes.Enums.AgentStatus.Running; 
						}
						catch (RemotingTypes.ErrorHandling.AgentManagementException) 
						{ 
							// if the agent is already started, restore the original Agent Status property
							Status = oldStatus;
						}
						catch (Exception) 
						{ 
							Status = RemotingTypes.Enums.AgentStatus.Unknown; 
						}
					}

					// m_bExists, set by the last collection, picks the call: update for a known
					// row, insert otherwise. A false result is logged and turned into an
					// exception, so the dirty flags stay set.
					if (m_bHasChanged)
					{
						// run insert or update as appropriate

						if(m_bExists)
						{
                            bRetVal = dfsSharpADO.StoredProcedures.sx_Update_Agent.Execute(eAgentType, strMachineName, m_strAgentVersion, m_strAgentUsername, m_strAgentServer, 
								m_bAmIAllowedToTalk, m_bAmITheOwner, m_eStatus, m_eBrandValue, m_iListenPort, m_dtInstalled, m_dtHealthCheck, m_iEventRecordId, 
								m_eRole, m_AgentGuid,m_ePlatformType);

							if (!bRetVal)
							{
								talsaTro.Logging.LogPrintf(0, talsaTro.Logging.LogSeverity.Error, errorMsg);

								throw new talsaTro.ErrorHandling.SingleRecordUpdateException("Error updating Agent record for " + Id);
							}
						}
						else
						{
                            bRetVal = dfsSharpADO.StoredProcedures.sx_Insert_Agent.Execute(eAgentType, strMachineName, m_strAgentVersion, m_strAgentUsername, m_strAgentServer, 
								m_bAmIAllowedToTalk, m_bAmITheOwner, m_eStatus, m_eBrandValue, m_iListenPort, m_dtInstalled, m_dtHealthCheck, m_iEventRecordId, 
								m_eRole, m_AgentGuid,m_ePlatformType);

							if (!bRetVal)
							{
								talsaTro.Logging.LogPrintf(0, talsaTro.Logging.LogSeverity.Error, errorMsg);

								throw new talsaTro.ErrorHandling.SingleRecordInsertionException("Error inserting Agent record for " + Id);
							}
						}
						
						// this object has cleanly committed
						m_bHasChanged = false;
						// Clearing this lets the next ListenPort set record the committed port as
						// the old one.
						m_bListenPortChanged = false;
					}				
				}
				catch (talsaTro.ErrorHandling.AllatorApplicationException)
				{
					// A failing Rollback is swallowed so that the original exception is the one
					// rethrown.
					try { Rollback(); } catch {}
					throw;
				}
				catch (Exception e)
				{
					// Other exceptions are logged with the object's Id and rethrown wrapped in
					// AllatorApplicationException, so callers see a single exception type.
					try { Rollback(); } catch {}

					talsaTro.Logging.LogException(e, errorMsg);
					throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
				}
			}
		}

		/// <summary>
		/// Control pause an agent
		/// </summary>
		public void CtrlPause()
		{
			const string METHOD = "dfsSharp.Server.DataCollector.AgentObject.CtrlPause";
			string errorMsg = String.Format("{0}: Error pausing agent: {1}", METHOD, Id);

			lock(this)
			{
				try
				{
					// Collection comes before the Status change so that the Commit below writes
					// the loaded row values alongside the new status, not defaults.
					CollectProperties();

					RemotingTypes.Enums.AgentType eAgentType = AgentType;
					String strMachineName = MachineName;

					dfsInteropServer.AgentManagementWrapper pAgentManagementWrapper = new dfsInteropServer.AgentManagementWrapper();
					// The in-process status lives only in memory. If the pause call throws, Commit
					// is never reached and Rollback runs instead.
					Status = RemotingTypes.Enums.AgentStatus.ManagementOperationInProcess;

					pAgentManagementWrapper.CtrlPause(eAgentType, strMachineName);
					Status = RemotingTypes.Enums.AgentStatus.Paused;
                   
					// The Status setter marked the object changed, so this Commit always writes
					// the row, carrying Paused together with any other pending changes.
					Commit();
				}
				catch (talsaTro.ErrorHandling.AllatorApplicationException)
				{
					try { Rollback(); } catch {}
					throw;
				}
				catch (Exception e)
				{
					try { Rollback(); } catch {}

					talsaTro.Logging.LogException(e, errorMsg);
					throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
				}
			}
		}

		/// <summary>
		/// Control resume an agent
		/// </summary>
		public void CtrlResume()
		{
			const string METHOD = "dfsSharp.Server.DataCollector.AgentObject.CtrlResume";
			string errorMsg = String.Format("{0}: Error resuming agent: {1}", METHOD, Id);

			lock(this)
			{
				try
				{
					// Same sequence as CtrlPause: load, mark in process, call the agent manager,
					// record the result, commit.
					CollectProperties();

					RemotingTypes.Enums.AgentType eAgentType = AgentType;
					String strMachineName = MachineName;

					dfsInteropServer.AgentManagementWrapper pAgentManagementWrapper = new dfsInteropServer.AgentManagementWrapper();
					Status = RemotingTypes.Enums.AgentStatus.ManagementOperationInProcess;

					pAgentManagementWrapper.CtrlResume(eAgentType, strMachineName);
					Status = RemotingTypes.Enums.AgentStatus.Running;
                   
					Commit();
				}
				catch (talsaTro.ErrorHandling.AllatorApplicationException)
				{
					try { Rollback(); } catch {}
					throw;
				}
				catch (Exception e)
				{
					try { Rollback(); } catch {}

					talsaTro.Logging.LogException(e, errorMsg);
					throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
				}
			}
		}

		/// <summary>
		/// Shutdown an agent
		/// </summary>
		public void Shutdown()
		{
			const string METHOD = "dfsSharp.Server.DataCollector.AgentObject.Shutdown";
			string errorMsg = String.Format("{0}: Error shutting down agent: {1}", METHOD, Id);

			lock(this)
			{
				try
				{
					CollectProperties();

					RemotingTypes.Enums.AgentType eAgentType = AgentType;
					String strMachineName = MachineName;
					// Username read after collection, so the shutdown runs under the user named in
					// the Agents row unless it was changed on this object.
					String strUsername = Username;

					dfsInteropServer.AgentManagementWrapper pAgentManagementWrapper = new dfsInteropServer.AgentManagementWrapper();
					Status = RemotingTypes.Enums.AgentStatus.ManagementOperationInProcess;

					// get password from credentials manager
					dfsSharpServer.DataCollector.CredentialsManagerObject credMan = (dfsSharpServer.DataCollector.CredentialsManagerObject)Factory.GetObject(new nvAppTypesServer.DataCollector.Uri(typeof(dfsSharpServer.DataCollector.CredentialsManagerObject), dfsSharpServer.DataCollector.CredentialsManagerObject.ms_ObjectName));

					// Fetches the password for m_strAgentUsername into the field used by the
					// shutdown call. A missing credentials manager throws and is wrapped below.
					if(credMan != null)
						credMan.GetPasswordForUser(m_strAgentUsername, out m_strAgentPassword);
					else
						throw new NullReferenceException("Unable to get credentials manager object from object factory");

					// Waits for completion, bounded by ms_DefaultTimeout.
					pAgentManagementWrapper.Shutdown(eAgentType, m_ePlatformType, strMachineName, strUsername, m_strAgentPassword, /*bWaitForCompletion*/true, ms_DefaultTimeout);
                    
					Status = RemotingTypes.Enums.AgentStatus.NotStarted;
                   
					Commit();
				}
				catch (talsaTro.ErrorHandling.AllatorApplicationException)
				{
					try { Rollback(); } catch {}
					throw;
				}
				catch (Exception e)
				{
					try { Rollback(); } catch {}

					talsaTro.Logging.LogException(e, errorMsg);
					throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
				}
			}
		}

		/// <summary>
		/// Start an agent
		/// </summary>
		public void Start()
		{
			const string METHOD = "dfsSharp.Server.DataCollector.AgentObject.Start";
			string errorMsg = String.Format("{0}: Error starting agent: {1}", METHOD, Id);

			lock(this)
			{
				try
				{
					// Collection loads the platform and user name the start call depends on.
					CollectProperties();

					RemotingTypes.Enums.AgentType eAgentType = AgentType;
					String strMachineName = MachineName;
					String strUsername = Username;

					dfsInteropServer.AgentManagementWrapper pAgentManagementWrapper = new dfsInteropServer.AgentManagementWrapper();
					Status = RemotingTypes.Enums.AgentStatus.ManagementOperationInProcess;

					// get password from credentials manager
					dfsSharpServer.DataCollector.CredentialsManagerObject credMan = (dfsSharpServer.DataCollector.CredentialsManagerObject)Factory.GetObject(new nvAppTypesServer.DataCollector.Uri(typeof(dfsSharpServer.DataCollector.CredentialsManagerObject), dfsSharpServer.DataCollector.CredentialsManagerObject.ms_ObjectName));

					if(credMan != null)
						credMan.GetPasswordForUser(m_strAgentUsername, out m_strAgentPassword);
					else
						throw new NullReferenceException("Unable to get credentials manager object from object factory");

					pAgentManagementWrapper.Start(eAgentType, m_ePlatformType, strMachineName, strUsername, m_strAgentPassword, /*bWaitForCompletion*/true, ms_DefaultTimeout);
                    
					Status = RemotingTypes.Enums.AgentStatus.Running;
                   
					Commit();
				}
				catch (talsaTro.ErrorHandling.AllatorApplicationException)
				{
					// On an application exception, whether from the start call or from the Commit
					// after it, NotStarted is written before the rollback. If this Commit throws
					// too, that exception propagates in place of the original one.
					Status = RemotingTypes.Enums.AgentStatus.NotStarted;

					Commit();

					try { Rollback(); } catch {}
					throw;
				}
				catch (Exception e)
				{
					// Other exceptions leave the row untouched: Status stays in process in memory
					// only until Rollback runs.
					try { Rollback(); } catch {}

					talsaTro.Logging.LogException(e, errorMsg);
					throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
				}
			}
		}

		/// <summary>
		/// Set Agent throttle values in real-time
		/// </summary>
		public void SetThrottleValues(ulong/*u64*/ iuWeekdayStart, ulong/*u64*/ iuWeekdayEnd,bool bWeekdayBusinessEnabled, int iWeekdayBusinessHour, bool bWeekdayNonBusinessEnabled, int iWeekdayNonBusinessHour, ulong/*u64*/ iuWeekendStart, ulong/*u64*/ iuWeekendEnd, bool bWeekendBusinessEnabled, int iWeekendNonBusinessHour, bool bWeekendNonBusinessEnabled, int iWeekendBusinessHour)
		{
			const string METHOD = "dfsSharp.Server.DataCollector.AgentObject.SetThrottleValues";
			string errorMsg = String.Format("{0}: Error setting throttle values for agent: {1}", METHOD, Id);

			lock(this)
			{
				try
				{
					// Collection supplies the platform and user name that the throttle call passes
					// on.
					CollectProperties();

					RemotingTypes.Enums.AgentType eAgentType = AgentType;
					String strMachineName = MachineName;
					String strUsername = Username;
					
					dfsInteropServer.AgentManagementWrapper pAgentManagementWrapper = new dfsInteropServer.AgentManagementWrapper();
					Status = RemotingTypes.Enums.AgentStatus.ManagementOperationInProcess;

					// get password from credentials manager
                    dfsSharpServer.DataCollector.CredentialsManagerObject credMan = (dfsSharpServer.DataCollector.CredentialsManagerObject)Factory.GetObject(new nvAppTypesServer.DataCollector.Uri(typeof(dfsSharpServer.DataCollector.CredentialsManagerObject), dfsSharpServer.DataCollector.CredentialsManagerObject.ms_ObjectName));

					if(credMan != null)
						credMan.GetPasswordForUser(m_strAgentUsername, out m_strAgentPassword);
					else
						throw new NullReferenceException("Unable to get credentials manager object from object factory");

					// force machine manager to busybody-commit so the configuration gets set BEFORE agent takes the throttle action
					nvAppTypesServer.DataCollector.Uri uriMachineConfig = new nvAppTypesServer.DataCollector.Uri(typeof(dfsSharpServer.DataCollector.MachineConfigObject), strMachineName);
					// The machine configuration is committed only if the factory returns one and
					// it exists; otherwise the throttle call goes ahead without it.
					dfsSharpServer.DataCollector.MachineConfigObject machineConfig = (dfsSharpServer.DataCollector.MachineConfigObject)Factory.GetObject(uriMachineConfig);
					if (machineConfig != null && machineConfig.Exists)
						machineConfig.Commit();

					// No Commit follows in this method, so the ManagementOperationInProcess status set above stays in
					// memory only.
					pAgentManagementWrapper.SetThrottleValues(eAgentType, strMachineName, m_ePlatformType, strUsername, m_strAgentPassword, iuWeekdayStart, iuWeekdayEnd,bWeekdayBusinessEnabled, iWeekdayBusinessHour, bWeekdayNonBusinessEnabled, iWeekdayNonBusinessHour, iuWeekendStart, iuWeekendEnd, bWeekendBusinessEnabled, iWeekendNonBusinessHour, bWeekendNonBusinessEnabled, iWeekendBusinessHour); 

					// force a refresh of agent manager cache so the configuration gets refreshed to reflect what we just set
                    dfsInteropServer.LegacySubSystemsWrapper pLegacySubSystems = new dfsInteropServer.LegacySubSystemsWrapper();
                    // Both caches are refreshed only after the agent accepted the values; an
                    // exception above skips the refresh.
                    pLegacySubSystems.RefreshAgentManager();
                    pLegacySubSystems.RefreshMachineManager();
				}
				catch (talsaTro.ErrorHandling.AllatorApplicationException)
				{
					try { Rollback(); } catch {}
					throw;
				}
				catch (Exception e)
				{
					try { Rollback(); } catch {}

					talsaTro.Logging.LogException(e, errorMsg);
					throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
				}
			}
		}

		/// <summary>
		/// Shared by Commit's credential step. It resolves the credentials manager by its fixed
		/// object name through the factory, as the control methods do.
		/// </summary>
		void UpdateCredentialsManager(string strUsername, string strPassword)
		{
			dfsSharpServer.DataCollector.CredentialsManagerObject credMan = (dfsSharpServer.DataCollector.CredentialsManagerObject)Factory.GetObject(new nvAppTypesServer.DataCollector.Uri(typeof(dfsSharpServer.DataCollector.CredentialsManagerObject), dfsSharpServer.DataCollector.CredentialsManagerObject.ms_ObjectName));

			if(credMan != null)
			{
				// Because strPassword is a by-value parameter, the password fetched here changes
				// only the local copy, never the caller's field.
				if(strPassword == null)
					credMan.GetPasswordForUser(strUsername, out strPassword);
				else
					credMan.VaultCredentials(strUsername, strPassword);
			}
			else
				throw new NullReferenceException("Unable to get credentials manager object from object factory");
		}

		/// <summary>
		/// Needs only the machine name from Id. It takes no lock and does not load or change any of
		/// this object's fields.
		/// </summary>
		public void GetVolumeList(out string[] arrVolumes)
		{
			String strMachineName = MachineName;
			// The result stays null when the wrapper returns no list, while an empty list gives a
			// zero-length array.
			arrVolumes = null;

			try
			{
				dfsInteropServer.AgentSnapshotingWrapper pAgentSnapshotingWrapper = new dfsInteropServer.AgentSnapshotingWrapper();

				System.Collections.ArrayList arrVolumeList = null;
				pAgentSnapshotingWrapper.GetVolumeList(strMachineName, out arrVolumeList);

				// fill the return parameters array (if no snapshot volumes were found, members are not initialized)
				if (arrVolumeList != null)
				{
					arrVolumes = new string[arrVolumeList.Count];
					int nIdx = 0;
					// Each element is cast to string. A non-string element throws
					// InvalidCastException, which the general catch logs and wraps.
					foreach (string strVolume in arrVolumeList)
					{
						arrVolumes[nIdx] = strVolume;	
						nIdx++;
					}
				}
			}
			catch (talsaTro.ErrorHandling.AllatorApplicationException)
			{
				throw;
			}
			catch (Exception e)
			{
				// Application exceptions pass through unchanged, while others are logged and
				// wrapped, matching the control methods without the rollback.
				talsaTro.Logging.LogExceptionEx(e);

				throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
			}
		}

		/// <summary>
		/// Like GetVolumeList: no lock and no collection, and a null list from the wrapper leaves
		/// the result null.
		/// </summary>
		public void GetSnapshotList(RemotingTypes.Enums.SnapshotProvider eSnapshotProvider, string strVolume, out Guid[] arrSnapshotIds)
		{
			String strMachineName = MachineName;
			arrSnapshotIds = null;
			
			try
			{
				dfsInteropServer.AgentSnapshotingWrapper pAgentSnapshotingWrapper = new dfsInteropServer.AgentSnapshotingWrapper();

				System.Collections.ArrayList arrSnapshotList = null;
				pAgentSnapshotingWrapper.GetSnapshotList(strMachineName, eSnapshotProvider, strVolume, out arrSnapshotList);

				// fill the return parameters array
				if (arrSnapshotList != null)
				{
					arrSnapshotIds = new Guid[arrSnapshotList.Count];
					int nIdx = 0;
					// The ids come as strings; one that is no Guid throws, and the error is wrapped
					// below.
					foreach (string strSnapshotId in arrSnapshotList)
					{
						// Each id must parse as a Guid. One bad string stops the copy, and the
						// partly filled array is never returned, because the out value is set only
						// by normal completion.
						arrSnapshotIds[nIdx] = new Guid(strSnapshotId);
						nIdx++;
					}

				}
			}
			catch (talsaTro.ErrorHandling.AllatorApplicationException)
			{
				throw;
			}
			catch (Exception e)
			{
				talsaTro.Logging.LogExceptionEx(e);

				throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
			}
		}

		#endregion

		// **********************************************************
		#region Variables
		// members
		string m_strAgentVersion;
		string m_strAgentUsername;
		/// <summary>
		/// Write-only from outside: filled by the Password setter or by credentials-manager
		/// lookups, and never loaded from the Agents row.
		/// </summary>
		string m_strAgentPassword;
		string m_strAgentServer;
		bool m_bAmIAllowedToTalk;
		bool m_bAmITheOwner;
		RemotingTypes.Enums.AgentStatus m_eStatus;
		RemotingTypes.Enums.Brand m_eBrandValue;
		int m_iListenPort;
		/// <summary>
		/// The port the service is moved from when Commit changes the listen port. It is captured
		/// by the first ListenPort set after the last row write.
		/// </summary>
		int m_iOldListenPort;
		DateTime m_dtInstalled;
		DateTime m_dtHealthCheck;
		int m_iEventRecordId;
		RemotingTypes.Enums.AgentRole m_eRole;
		Guid m_AgentGuid;
		RemotingTypes.Enums.PlatformType m_ePlatformType;
		string m_strAgentAppSnapSaveLoc;

		/// <summary>
		/// Row-level dirty flag, set by most setters and by collection when no row exists. It is
		/// cleared only after a successful insert or update.
		/// </summary>
		internal bool m_bHasChanged = false;
		internal bool m_bCredentialHasChanged = false;
		/// <summary>
		/// Set by every ListenPort set and cleared right after the service accepts the port. It
		/// means the service still has to be told.
		/// </summary>
		internal bool m_bListenPortHasChanged = false;
		/// <summary>
		/// True only after collection found a matching row, and decides between update and insert
		/// in Commit.
		/// </summary>
		internal bool m_bExists = false;

		/// <summary>
		/// Guards capture of m_iOldListenPort and is cleared only at the end of a successful row
		/// write. It can still be true after the service change when the row write fails.
		/// </summary>
		bool m_bListenPortChanged = false;
		bool m_bAgentAppSnapSaveLocChanged = false;

		/// <summary>
		/// Passed with the wait-for-completion flag to every Shutdown and Start call. Its unit is
		/// whatever the agent management wrapper expects.
		/// </summary>
		static int ms_DefaultTimeout = 30000;
		#endregion
	}
}
}
}
