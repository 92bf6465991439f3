namespace dfsSharp.Server.DataCollector
{
	using System;
	using System.Collections;
	using System.Data;

	using renvaTix;
	using renvaTix.Server;
	using renvaTix.Server.DataCollector;
	using RemotingTypes;
	using RemotingTypes.ErrorHandling;
	using talsaTro;
	using talsaTro.NetUtils;
	using talsaTro.ErrorHandling;
	using static RemotingTypes.Enums;
	using dfsInterop.Server;
	using dfsSharp.Server.ADO.StoredProcedures;
	using dfsSharp.Server.ADO.Tables;

	using Uri = renvaTix.Server.DataCollector.Uri;

	public class SnapshotsInUseObject : BaseObject, ISnapshotsInUseObject
	{
		#region Data

		public static string ms_ObjectName = "SnapshotsInUse";

		private SnapshotInformationObjectArrayList m_SnapshotList = new SnapshotInformationObjectArrayList();
		#endregion

		#region Constructors / Destructor

		public SnapshotsInUseObject(ObjectFactory owningFactory, Uri uri) : base(owningFactory, uri)
		{
		}

		#endregion

		#region Properties

		// Helper properties that manipulate the actual properties cached,
		// exposed to the outside world
		[PropertyGroup("SnapshotsInUse")]
		public SnapshotInformationObjectArrayList Snapshots
		{
			get
			{
				// Every read refreshes from the database only when no collection has succeeded
				// yet. The list instance returned is shared and changes under its SyncRoot lock.
				CollectProperties();

				return m_SnapshotList;
			}
		}

		#endregion

		#region Methods

		#region Collect

		protected override bool CollectProperties()
		{
			string strMethodName = "dfsSharp.Server.DataCollector.SnapshotsInUseObject.CollectProperties";
			string strErrorMessage = string.Format("{0}: Error retrieving properties for object: {1}", strMethodName, Id);

			// The list is loaded from the database only once, until ResetCollectionStatus or
			// CleanUpRoutine clears the flag. Errors are logged and not thrown, so callers go on
			// with whatever list is in place.
			if (!m_bHavePropertiesBeenCollected)
			{
				try
				{
					lock(m_SnapshotList.SyncRoot)
					{
						m_SnapshotList.Clear();

						using(SnapshotsInUse theTableInst = new SnapshotsInUse())
						{
							theTableInst.Query();
			
							while (!theTableInst.IsEoF())
							{
								// Populate logical object data membersfrom Table Object data.
								SnapshotInformationObject theSnapshotInfo = new SnapshotInformationObject();
								theSnapshotInfo.SnapshotDbId			= theTableInst.snapshotinuse_dbid;
								theSnapshotInfo.ExposedPath				= theTableInst.snapshotinuse_exposedpath;
								theSnapshotInfo.MachineName				= theTableInst.machine_name;
								theSnapshotInfo.ProviderType			= (SnapshotProvider) theTableInst.snapshotinuse_providertype;
								theSnapshotInfo.SnapshotId				= theTableInst.snapshotinuse_id;
								theSnapshotInfo.SourceVolume			= theTableInst.snapshotinuse_sourcevolume;
								theSnapshotInfo.CreationTime			= theTableInst.snapshotinuse_creationtime;
								theSnapshotInfo.PostExposeSharedAs		= theTableInst.snapshotinuse_postexposesharedas;
								theSnapshotInfo.SourcePath				= theTableInst.snapshotinuse_sourcepath;
								theSnapshotInfo.MachinePlatformId		= (PlatformType) theTableInst.snapshotinuse_machineplatformid;
								theSnapshotInfo.Policies				= new ArrayList();

								// Find policies for this snapshot
								using (PoliciesForSnapshotsInUse thePolForSInUse = new PoliciesForSnapshotsInUse())
								{
									// The criteria text is built by string formatting around an
									// integer database id.
									thePolForSInUse.Criteria = string.Format("{0} = '{1}'", "snapshotinuse_dbid", theSnapshotInfo.SnapshotDbId);
									thePolForSInUse.Query();	// run sql query
									while (!thePolForSInUse.IsEoF())
									{
										theSnapshotInfo.Policies.Add(thePolForSInUse.policy_uri);
										thePolForSInUse.MoveNext();	// fetch next record
									}
								}

								// Add the logical task object to the global
								// collection of tasks
								m_SnapshotList.Add(theSnapshotInfo);

								// Retrieve next record from Table
								theTableInst.MoveNext();
							}

						}
			
						// The flag is set only after a full load. If loading fails, the next call
						// retries, and the list may be partly filled in the meantime.
						m_bHavePropertiesBeenCollected = true;

					}	// end locked			
				}
			catch (ApplicationException)	// don't throw simple errors, only log error
					{
						Logging.LogPrintf(0, Logging.LogSeverity.Error, strErrorMessage);
					}
				catch (Exception ex)		// don't throw simple errors, only log error
					{
						Logging.LogException(ex, strErrorMessage);
					}

			}


			return m_bHavePropertiesBeenCollected;
		}

		protected override void ResetCollectionStatus()
		{
			// This locks the object itself, not m_SnapshotList.SyncRoot, which CollectProperties
			// uses to read and set the same flag.
			lock( this )
			{
				m_bHavePropertiesBeenCollected		= false;
			}
		}
		#endregion Collect

		#region Business Logic

		/// <summary>
		/// This method returns a snapshot id and exposed path for a policy. It reuses a snapshot
		/// from the in-memory list first, then an existing LVM snapshot on the machine, and
		/// otherwise creates a new one, unless bCreateIfNoMatch is false. Reuse and creation run
		/// under the list lock, so two callers cannot both claim the same exclusive snapshot.
		/// </summary>
		public void GetSnapshot(string strMachine, string strSourcePath, string strPolicyUri, bool bExclusivePolicyUser, 
			int iMaxAgeInSeconds, bool bCreateIfNoMatch, 
			out string strSnapshotId, out string strExposedPath)
		{
			int iResult = 0;
			SnapshotInformationObject oTargetSnapshotInformationObject = null;
			string strVolumeToBeSnapped = null;
			string strSnapshotIdNewlyCreated = null;
			string strExposedPathNewlyCreated = null;
			string strServerToUse = null;
			PlatformType eMachinePlatformType = PlatformType.PlatformUndecided;

			strSnapshotId = null;
			strExposedPath = null;


			// Make sure the properties are retrieved in memory
			CollectProperties();

			try
			{
				#region Validate Inputs
				// Peliminary Checks
				if(strPolicyUri == null || strPolicyUri.Length == 0)
					{
						throw new SnapshotBasedReplicationException
							(strMachine, AgentType.Unknown, PlatformType.PlatformUndecided, strSourcePath, strPolicyUri, strExposedPath, 
							strSnapshotId, strVolumeToBeSnapped, 
							"An Empty Policy URI was passed", (uint) ErrorCodes.ARG_ERROR);
					}

				if(strSourcePath == null || strSourcePath.Length == 0)
					{
						throw new SnapshotBasedReplicationException
							(strMachine, AgentType.Unknown, PlatformType.PlatformUndecided, strSourcePath, strPolicyUri, strExposedPath, 
							strSnapshotId, strVolumeToBeSnapped, 
							"An Empty Source Path was passed", (uint) ErrorCodes.ARG_ERROR);
					}
				#endregion

				#region parse inputs

				// It is required to pass in Linux Paths in their form /path/to/share for NetApp filers because when we are 
				// unable to dynamically create the the final destination share with 755 permissions, we try to find the source 
				// share in mounted using nfs/netapp. This check is not required for non-NetApp filers. So passing paths of style 
				// /vol/vol1/home/... will first search for share with path /vol/vol1/home in the nfs mounted shares. And this 
				// will fail causing the error 'Nomatching source share found'.
				// If the passed in source path is a UNC then get online path for it.
				Path pinPath = new Path(strSourcePath);

				// A UNC source is first resolved to its current online target. After this point,
				// strSourcePath is the resolved target path, and it is what is matched, stored and
				// exposed.
				if(pinPath.IsUncPath)
					strSourcePath = DFSUtils.OnlineTargetForLink(strSourcePath);

				strVolumeToBeSnapped = GetVolumeFromPath(strSourcePath, out eMachinePlatformType);
				#endregion

				INetworkNamesObject oNetworkNames = (INetworkNamesObject) Factory.GetObject(
					new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
				// Snapshots in the list are keyed by the resolved server name. strMachine must be
				// resolved the same way before it is compared with MachineName.
				strServerToUse = oNetworkNames.ResolveNetworkName(strMachine);

				// instantiate the wrapper object
				AgentSnapshotingWrapper agentWrapper = new AgentSnapshotingWrapper();

				// *************** Lock the list
				lock(m_SnapshotList.SyncRoot)
				{
					#region Process List of Snapshots

					// See if we can re-use one
					// First search our list of SnapshotInfo.
					// Pick the most recent one that matches our needs
					foreach(SnapshotInformationObject info in m_SnapshotList)
					{
						// Matching is by exact, case-sensitive server and volume. The source path
						// does not have to match, because a different path on the same volume is
						// served through GetExposedPathForDifferentSource.
						if( 
							info.MachineName.Equals(strServerToUse) &&
							info.SourceVolume.Equals(strVolumeToBeSnapped)
							)
						{
							// An exclusive snapshot may be taken again only by a policy already in
							// its Policies list. Every other policy skips it, whatever its age.
							if(info.ExclusivePolicyUser)
							{
								if(bExclusivePolicyUser) 
								{
									if(info.Policies == null || !info.Policies.Contains(strPolicyUri))
									{
										// if this was not previously marked as used by this policy
										// don't use it for this policy...it has been taken
										continue;
									}
									else
									{
										// if this was marked as used by this policy...we 
										// need to update our DB though. 
										sx_Insert_PoliciesForSnapshotsInUse.Execute(info.SnapshotDbId, strPolicyUri);

										info.Policies.Add(strPolicyUri);

										oTargetSnapshotInformationObject = info;
										strSnapshotId = oTargetSnapshotInformationObject.SnapshotId.ToString();
										if(oTargetSnapshotInformationObject.SourcePath.Equals(strSourcePath))
										{
											strExposedPath = oTargetSnapshotInformationObject.PostExposeSharedAs;
										}
										else
										{
											strExposedPath = GetExposedPathForDifferentSource(oTargetSnapshotInformationObject, strSourcePath);
										}
										break;
									}

								}
							}
	
							// For a shared reuse, the snapshot must be no older than
							// iMaxAgeInSeconds, and its exclusivity must match the request.
							if( !info.IsOlderThan(iMaxAgeInSeconds) &&
								bExclusivePolicyUser == info.ExclusivePolicyUser)
							{
								oTargetSnapshotInformationObject = info;
								strSnapshotId = oTargetSnapshotInformationObject.SnapshotId.ToString();
								if(oTargetSnapshotInformationObject.SourcePath.Equals(strSourcePath))
									{
										strExposedPath = oTargetSnapshotInformationObject.PostExposeSharedAs;
									}
								else
									{
										strExposedPath = GetExposedPathForDifferentSource(oTargetSnapshotInformationObject, strSourcePath);
									}
								if(info.Policies == null)
								{
									info.Policies = new ArrayList();
								}
								if(!info.Policies.Contains(strPolicyUri))
								{
									// Track the Policy
									info.Policies.Add(strPolicyUri);

									// Add to our DB for tracking
									sx_Insert_PoliciesForSnapshotsInUse.Execute(info.SnapshotDbId, strPolicyUri);
									// The loop stops only when the policy was newly added. If the
									// policy was already listed, the match is kept, but later list
									// entries can still replace it.
									break;
								}
							}
						}
					}

					#endregion
				
					#region  GetMeSomeSnapshot

					// Get me some snapshot!!
					if(oTargetSnapshotInformationObject == null &&
						iMaxAgeInSeconds != 0)
					{
						// Get La List
						ArrayList oSnapshotList = null;
						iResult = agentWrapper.GetSnapshotList(strServerToUse, 
							SnapshotProvider.LVM, 
							strVolumeToBeSnapped, 
							out oSnapshotList);
						if(iResult != 0)
						{
							throw new SnapshotBasedReplicationException
								(strServerToUse, AgentType.Replication, eMachinePlatformType, strSourcePath, strPolicyUri, strExposedPath, 
								strSnapshotId, strVolumeToBeSnapped, 
								"There was an error trying to retrieve the Snapshot list from the machine", (uint) iResult);
						}

						if (oSnapshotList == null || oSnapshotList.Count == 0)
						{
							if (!bCreateIfNoMatch)
							{
								// Returning here leaves both out values null. This tells the
								// caller that no snapshot matched and none was created.
								return;
							}
						}
						else
						{
							foreach (string strCurSnapshotId in oSnapshotList)
							{
								// A snapshot that the list holds was weighed above, by its exclusivity
								// and its policies; adopting it again would record it twice.
								bool bListed = false;
								foreach(SnapshotInformationObject listed in m_SnapshotList)
								{
									if(listed.SnapshotId.Equals(new Guid(strCurSnapshotId)))
										bListed = true;
								}
								if(bListed)
									continue;

								// Geta information for the snapshot
								SnapshotInformationHelper oOutputSnapshotInformation = null;
								iResult = agentWrapper.GetSnapshotInformation (strServerToUse, 
									SnapshotProvider.LVM, 
									strCurSnapshotId, 
									out oOutputSnapshotInformation);
								if(iResult != 0)
								{
									throw new SnapshotBasedReplicationException
										(strServerToUse, AgentType.Unknown, eMachinePlatformType, strSourcePath, strPolicyUri, strExposedPath, 
										strSnapshotId, strVolumeToBeSnapped, 
										"There was an error trying to retrieve information for snapahot id [" + strCurSnapshotId + "]", (uint) iResult);
								}

								// No need to go any further, if the max age isn't infinite and the snapshot is old
								if (iMaxAgeInSeconds != -1)
								{
									if (DateTime.Compare(oOutputSnapshotInformation.m_dtUTCCreationTime, DateTime.UtcNow.Subtract(new TimeSpan(0,0,0,iMaxAgeInSeconds,0))) <= 0)
										continue;
								}

								// Each newer candidate replaces the current one, and ties go to
								// the later entry. Every candidate that wins gets its own share
								// and database rows straight away, and the one it replaces loses
								// them again.
								if(oTargetSnapshotInformationObject == null || 
									DateTime.Compare(oOutputSnapshotInformation.m_dtUTCCreationTime, oTargetSnapshotInformationObject.CreationTime) >= 0)
								{
									if(oTargetSnapshotInformationObject != null)
									{
										CleanUpShare(oTargetSnapshotInformationObject.ExposedPath, strServerToUse, oTargetSnapshotInformationObject.PostExposeSharedAs);
										sx_Delete_SnapshotInUse.Execute(oTargetSnapshotInformationObject.SnapshotDbId);
									}
									oTargetSnapshotInformationObject							= new SnapshotInformationObject();
									oTargetSnapshotInformationObject.CreationTime				= oOutputSnapshotInformation.m_dtUTCCreationTime;
									oTargetSnapshotInformationObject.MachineName				= strServerToUse;
									oTargetSnapshotInformationObject.ProviderType				= SnapshotProvider.LVM;
									oTargetSnapshotInformationObject.SnapshotId					= new Guid(oOutputSnapshotInformation.m_strID);
									oTargetSnapshotInformationObject.SourceVolume				= strVolumeToBeSnapped;
									oTargetSnapshotInformationObject.ExposedPath				= oOutputSnapshotInformation.m_strExposedPath;
									oTargetSnapshotInformationObject.Policies					= new ArrayList();
									oTargetSnapshotInformationObject.ExclusivePolicyUser		= bExclusivePolicyUser;
									oTargetSnapshotInformationObject.SnapshotDbId				= 0;
									oTargetSnapshotInformationObject.PostExposeSharedAs			= "";
									oTargetSnapshotInformationObject.SourcePath					= strSourcePath;
									oTargetSnapshotInformationObject.MachinePlatformId			= eMachinePlatformType;
									strSnapshotId												= oTargetSnapshotInformationObject.SnapshotId.ToString();
									if(strPolicyUri != null)
									{
										oTargetSnapshotInformationObject.Policies.Add(strPolicyUri);
									}
									string strPostExposeSharedAs;
									CreateSnapshotShare(strServerToUse, strVolumeToBeSnapped, eMachinePlatformType, strSourcePath, 
										oTargetSnapshotInformationObject.SnapshotId.ToString(), 
										oTargetSnapshotInformationObject.ExposedPath,
										out strPostExposeSharedAs);
									oTargetSnapshotInformationObject.PostExposeSharedAs			= strPostExposeSharedAs;
									// As for a snapshot created below, the share (or export) is what
									// is returned, and a Unix source keeps the export's "server:path"
									// form, by which CleanUpShare deletes it.
									strExposedPath												= strPostExposeSharedAs;
									if (new Path(strSourcePath).IsUnixPath)
									{
										oTargetSnapshotInformationObject.ExposedPath = strExposedPath;
									}

									// Insert into Db
									int iResultSnapshotInUseDbId = 0;
									sx_Insert_SnapshotInUse.Execute(strServerToUse, eMachinePlatformType, 
										strVolumeToBeSnapped,
										strSourcePath, 
										oTargetSnapshotInformationObject.SnapshotId, 
										SnapshotProvider.LVM, 
										oTargetSnapshotInformationObject.ExposedPath,
										oTargetSnapshotInformationObject.CreationTime,
										oTargetSnapshotInformationObject.PostExposeSharedAs,
										out iResultSnapshotInUseDbId);
						
									// Set the DB Id used
									oTargetSnapshotInformationObject.SnapshotDbId					= iResultSnapshotInUseDbId;

									// Track our usage at the db level
									sx_Insert_PoliciesForSnapshotsInUse.Execute(oTargetSnapshotInformationObject.SnapshotDbId, strPolicyUri);

									// We found a match or made a new one, so it's time to go
									if(iMaxAgeInSeconds != -1)
										break;
								}
							}
						}
					}

					#endregion

					#region  No Found Snapshot

					// This point is reached after a machine search that found nothing usable, or
					// when the search was skipped.
					if (!bCreateIfNoMatch && oTargetSnapshotInformationObject == null)
					{
						return;
					}

					#region CreateSnapshot

					if(oTargetSnapshotInformationObject == null)
					{
						iResult = agentWrapper.CreateSnapshot(strServerToUse,  
							SnapshotProvider.LVM, 
							strVolumeToBeSnapped, 
							out strSnapshotId);
						if(iResult != 0)
						{
							throw new SnapshotBasedReplicationException
								(strServerToUse, AgentType.Unknown, eMachinePlatformType, strSourcePath, strPolicyUri, strExposedPath, 
								strSnapshotId, strVolumeToBeSnapped, 
								"There was an error trying to create a snapshot", (uint) iResult);
						}
						// Recording the new id here means a failure from now on leads
						// CleanUpCreation to destroy this snapshot.
						strSnapshotIdNewlyCreated = strSnapshotId;

						#region Expose Snapshot as Volume
						iResult = agentWrapper.ExposeSnapshotAsVolume(strServerToUse, 
							SnapshotProvider.LVM, 
							strVolumeToBeSnapped,
							strSnapshotId, 
							out strExposedPath);
						if(iResult != 0)
						{
							throw new SnapshotBasedReplicationException
								(strServerToUse, AgentType.Unknown, eMachinePlatformType, strSourcePath, strPolicyUri, strExposedPath, 
								strSnapshotId, strVolumeToBeSnapped, 
								"There was an error exposing the snapshot", (uint) iResult);
						}
						#endregion Expose

						#region Mark As Being Used
						iResult = agentWrapper.MarkSnapshotInUse(strServerToUse, 
							SnapshotProvider.LVM, 
							strSnapshotId);
						if(iResult != 0)
						{
							throw new SnapshotBasedReplicationException
								(strServerToUse, AgentType.Unknown, eMachinePlatformType, strSourcePath, strPolicyUri, strExposedPath, 
								strSnapshotId, strVolumeToBeSnapped, 
								"There was an error trying to mark the snapshot as in use", (uint) iResult);
						}
						#endregion Mark As Being Used

						// Add to our list
						// Save off the Snapshot info
						// Acquired the lock a long time ago
						// so that nobody would take this guy
						oTargetSnapshotInformationObject = new SnapshotInformationObject();
						// This is local time on this server. Adopted snapshots use the agent's UTC
						// creation time, and IsOlderThan compares against this stored value.
						oTargetSnapshotInformationObject.CreationTime				= DateTime.Now;		// Local System Time on server w/ datacollector
						oTargetSnapshotInformationObject.MachineName				= strServerToUse;
						oTargetSnapshotInformationObject.ProviderType				= SnapshotProvider.LVM;
						oTargetSnapshotInformationObject.SnapshotId					= new Guid(strSnapshotId);
						oTargetSnapshotInformationObject.SourceVolume				= strVolumeToBeSnapped;
						oTargetSnapshotInformationObject.ExposedPath				= strExposedPath;
						oTargetSnapshotInformationObject.SourcePath					= strSourcePath;
						oTargetSnapshotInformationObject.MachinePlatformId			= eMachinePlatformType;
						oTargetSnapshotInformationObject.Policies					= new ArrayList();
						oTargetSnapshotInformationObject.ExclusivePolicyUser		= bExclusivePolicyUser;
						// CreateSnapshotShare gives the share as soon as it is made, so that
						// CleanUpCreation removes it if a later step, or the rest of
						// CreateSnapshotShare, fails.
						CreateSnapshotShare(strServerToUse, strVolumeToBeSnapped, eMachinePlatformType, strSourcePath, strSnapshotId, oTargetSnapshotInformationObject.ExposedPath, out strExposedPathNewlyCreated);
						oTargetSnapshotInformationObject.PostExposeSharedAs			= strExposedPathNewlyCreated;
						strExposedPath												= oTargetSnapshotInformationObject.PostExposeSharedAs;
					
					
						// Fix the ExposedPath needed internally for netapp snapshots
						Path pPath = new Path(strSourcePath);
						// For Unix sources, ExposedPath is overwritten with the "server:path"
						// export form. CleanUpShare later tests that form to choose NFS deletion.
						if (pPath.IsUnixPath)
						{
							oTargetSnapshotInformationObject.ExposedPath = strExposedPath;
						}

						// Insert into Db
						int iResultSnapshotInUseDbId	= 0;
						sx_Insert_SnapshotInUse.Execute(strServerToUse, eMachinePlatformType, 
							strVolumeToBeSnapped, 
							strSourcePath,
							oTargetSnapshotInformationObject.SnapshotId, 
							SnapshotProvider.LVM, 
							oTargetSnapshotInformationObject.ExposedPath,
							oTargetSnapshotInformationObject.CreationTime,
							oTargetSnapshotInformationObject.PostExposeSharedAs,
							out iResultSnapshotInUseDbId);
						
						// Set the DB Id used
						oTargetSnapshotInformationObject.SnapshotDbId					= iResultSnapshotInUseDbId;

						// Track our usage
						if(oTargetSnapshotInformationObject.Policies == null)
						{
							oTargetSnapshotInformationObject.Policies = new ArrayList();
						}
						if(!oTargetSnapshotInformationObject.Policies.Contains(strPolicyUri))
						{
							// Track our usage
							oTargetSnapshotInformationObject.Policies.Add(strPolicyUri);

							// Track our usage at the db level
							sx_Insert_PoliciesForSnapshotsInUse.Execute(oTargetSnapshotInformationObject.SnapshotDbId, strPolicyUri);
						}
					}

					#endregion

					#region Add to Our list of Snapshots in Use

					// A snapshot reused from the list is there already.
					if (!m_SnapshotList.Contains(oTargetSnapshotInformationObject))
						m_SnapshotList.Add(oTargetSnapshotInformationObject);

					#endregion

					#endregion Not found

					#endregion
				}	// end lock
			}
			catch(AllatorApplicationException)
			{
				// The rollback works on the machine by its resolved name, under which the snapshot
				// and its share were made. The share name passed on is the UNC that was returned,
				// so deletion uses its Share component.
				CleanUpCreation(strPolicyUri, strSnapshotIdNewlyCreated, strServerToUse, strVolumeToBeSnapped, 
					strExposedPathNewlyCreated, eMachinePlatformType);
				throw;
			}
			catch(Exception eX)
			{
				Logging.LogExceptionEx(eX);
				CleanUpCreation(strPolicyUri, strSnapshotIdNewlyCreated, strServerToUse, strVolumeToBeSnapped, 
					strExposedPathNewlyCreated, eMachinePlatformType);
				// Other exceptions are logged once and wrapped, so that callers only see
				// AllatorApplicationException.
				throw new talsaTro.ErrorHandling.AllatorApplicationException(eX);
			}
		}

		/// <summary>
		/// Used by the Data Collector public interface, and by CleanUpCreation for a snapshot that
		/// a failed GetSnapshot made
		/// </summary>
		/// <param name="strSourceVolume"></param>
		/// <param name="strSnapshotId"></param>
		public void DestroySnapshotNoLogic(string strSourceVolume, string strSnapshotId, string strServerName)
		{
			// This destroys the snapshot by id through the agent, passing true as the final flag.
			// It does not touch the list, the database or any shares.
			try
			{
				int iResult = 0;
				AgentSnapshotingWrapper agentWrapper = new AgentSnapshotingWrapper();
				iResult = agentWrapper.DestroySnapshot(strServerName, SnapshotProvider.LVM, 
					strSourceVolume, strSnapshotId, true);
				if(iResult != 0)
				{
					throw new SnapshotBasedReplicationException
						(strServerName, AgentType.Unknown, PlatformType.PlatformUndecided, null, null, null, 
						strSnapshotId, strSourceVolume, 
						"There was an error trying to delete the snapshot", (uint) iResult);
				}
			}
			catch(AllatorApplicationException)
			{
				throw;
			}
			catch(Exception eX)
			{
				Logging.LogExceptionEx(eX);
				throw new talsaTro.ErrorHandling.AllatorApplicationException(eX);
			}
		}

		/// <summary>
		/// Destroys a snapshot...coordinates the necessary lines
		/// </summary>
		/// <param name="strSnapshotId"></param>
		/// <param name="strPolicyUri"></param>
		public void DestroySnapshot(string strSnapshotId, string strPolicyUri)
		{
			try
			{
				#region Parameter Check(s)

				// Client error...set these
				if(strPolicyUri == null || strPolicyUri.Length == 0)
				{
					throw new SnapshotBasedReplicationException
						(null, AgentType.Unknown, PlatformType.PlatformUndecided, null, strPolicyUri, null, 
						strSnapshotId, null, 
						"An Empty Policy URI was passed", (uint) ErrorCodes.ARG_ERROR);
				}
				if(strSnapshotId == null || strSnapshotId.Length == 0)
				{
					throw new SnapshotBasedReplicationException
						(null, AgentType.Unknown, PlatformType.PlatformUndecided, null, strPolicyUri, null, 
						strSnapshotId, null, 
						"An Empty Snapshot ID was passed", (uint) ErrorCodes.ARG_ERROR);
				}
				#endregion Parameters


				int iResult = 0;
				AgentSnapshotingWrapper agentWrapper = new AgentSnapshotingWrapper();
				bool bFoundIt = false;
				string strActualSourceVolume = null;
				string strActiveServer = null;
				string strActualShareOrMountName = null;
				string strActualExposedPath = null;
				SnapshotProvider eProviderType = SnapshotProvider.LVM;
				// The Guid Parser requires dashes and removes { }'s
				string zSnapshotId = strSnapshotId.Replace("{","").Replace("}","");
				bool bFoundSnapshot = false;

				// Make sure the properties are retrieved in memory
				CollectProperties();

				// *************** Lock the list
				lock(m_SnapshotList.SyncRoot)
				{
					foreach(SnapshotInformationObject info in m_SnapshotList)
					{
					
						if(info.SnapshotId.ToString().Equals(zSnapshotId))
						{
							if(info.Policies != null)
							{
								// Assume we own this puppy
								if(info.Policies.Contains(strPolicyUri))
								{
									info.Policies.Remove(strPolicyUri);
									// ArrayList.Remove removes only the first occurrence. The
									// database row is deleted only after the last duplicate entry
									// for this policy has gone.
									if(!info.Policies.Contains(strPolicyUri))
									{
										sx_Delete_PoliciesForSnapshotsInUse.Execute(info.SnapshotDbId, strPolicyUri);
									}
									bFoundSnapshot = true;

									// A snapshot that other policies still use stops the search
									// here. The snapshot itself is only torn down when its
									// Policies list becomes empty.
									if(info.Policies.Count != 0)
										break;
									else
										bFoundIt = true;
								}
							}
					

							
							if(bFoundIt)
							{
								strActualSourceVolume = info.SourceVolume;
								strActiveServer	= info.MachineName;
								strActualShareOrMountName = info.PostExposeSharedAs;
								strActualExposedPath = info.ExposedPath;
								eProviderType = info.ProviderType;
							
							
								// No policies are using us, you're free to go.
								if(info.Policies != null && info.Policies.Count != 0)
									break;
								else
								{
									if(sx_Delete_SnapshotInUse.Execute(info.SnapshotDbId) == false)
									{
										Logging.LogPrintf(0, Logging.LogSeverity.Error, "Error trying to delete SnapshotInUse db id" + info.SnapshotDbId.ToString());
									}
								
									// OK, since we write ahead for our policy changes, we should 
									// be OK with deleting it right here, nobody else knows about it.
									m_SnapshotList.Remove(info);
			
									break;	// found it, don't want to 'delete it' further, it's been taken out.
								}
							}
						}
					}
				}

				// The share, the in-use mark and the snapshot are removed outside the lock,
				// because the entry has already left the list.
				if(bFoundIt)
				{
					// Clean Up the Share (or It could be an NFS Export here too)
					CleanUpShare(strActualExposedPath, strActiveServer, strActualShareOrMountName);

					// Unmark it as being in use
					iResult = agentWrapper.MarkSnapshotNotInUse(strActiveServer, eProviderType, strSnapshotId);
					if(iResult != 0)
					{
						// Log the error but don't fail the routine...
						Logging.LogPrintf((uint) iResult, Logging.LogSeverity.Error, "SnapshotsInUseObject.DestroySnapshot: " +
							"Error calling MarkSnapshotInUse on server " +
							strActiveServer +
							" for snapshot " +
							strSnapshotId);
					}

					// Really needed?  The wrapper will do it for us?  I should really dispatch the
					// call to all known servers anyway.  There are probably remnants left around from dfsSharp.
					iResult = agentWrapper.DestroySnapshot(strActiveServer, eProviderType, strActualSourceVolume, strSnapshotId, false);
					if(iResult != 0)
					{
						throw new SnapshotBasedReplicationException
							(strActiveServer, AgentType.Unknown, PlatformType.PlatformUndecided, null, strPolicyUri, strActualExposedPath, 
							strSnapshotId, strActualSourceVolume, 
							"Error trying to delete snapshot", (uint) iResult);
					}
				}
				else if (!bFoundSnapshot)
				{
					Logging.LogPrintf(0, Logging.LogSeverity.Info, "Snapshot not found: " + strSnapshotId);
				}
				else
				{
					Logging.LogPrintf(0, Logging.LogSeverity.Info, "Snapshot found: " + strSnapshotId + " but not deleted while being still being used by a task/policy.");
				}

			}
			catch(AllatorApplicationException)
			{
				throw;
			}
			catch(Exception eX)
			{
				Logging.LogExceptionEx(eX);
				throw new talsaTro.ErrorHandling.AllatorApplicationException(eX);
			}
		}

		#region Helpers

		/// <summary>
		/// Converts the entered FilePath into a Volume Name
		/// </summary>
		/// <param name="strInputPath"></param>
		/// <returns></returns>
		private string GetVolumeFromPath(string strInputPath, out PlatformType eMachinePlatformType)
		{
			eMachinePlatformType = PlatformType.PlatformUndecided;
			
			try
			{
				Path pPath = new Path(strInputPath);
				ePathFormat eFormat = Path.GetFormat(strInputPath);
				
				if(eFormat == ePathFormat.WindowsLocal ||
					eFormat == ePathFormat.WindowsLocalFQ ||
					eFormat == ePathFormat.WindowsLocalLongFQ)
				{
					// A drive-letter path is already local, so its drive letter without the
					// backslash is the volume. The platform stays PlatformUndecided in this case, and no
					// machine lookup is done.
					return pPath.Drive.Replace("\\","");
				}

				// We have a server -> Get the machinePlatform type
				MachineConfigObject oMachine = (MachineConfigObject) Factory.GetObject(
					new Uri(typeof(MachineConfigObject), pPath.Server));
				if(oMachine == null)
				{
					throw new Exception("Error retrieving MachineConfigObject for server " + pPath.Server);
				}

				eMachinePlatformType = oMachine.PlatformId;

				// Check if we we don't know the platform ID, if this DC doesn't know, don't respond.
				// We are doing a CIFS call below
				if(eMachinePlatformType == PlatformType.PlatformUndecided || eMachinePlatformType == PlatformType.PlatformUndecided)
				{
					LegacySubSystemsWrapper subSystemWrapper = new LegacySubSystemsWrapper();
					bool bPlatformFound = false;

					// If the Platform was DEFAULT...put it back in...maybe it will get set after probbing
					bPlatformFound = subSystemWrapper.IsMachineNetAppFiler(pPath.Server);
					if(bPlatformFound)
					{
						eMachinePlatformType = PlatformType.PlatformIdNetAppFiler;
					}
					else
					{
						bPlatformFound = subSystemWrapper.IsMachineWin2k3(pPath.Server);
						if(bPlatformFound == true)
						{
							eMachinePlatformType = PlatformType.PlatformIdNT;
						}
					}
				}



				// If we have a share, turn it into a local path
				if(eFormat == ePathFormat.Unc)
				{
					string strLocalPath;
					// A share is resolved to its local path on the server before the volume can be
					// worked out. If this lookup fails, no snapshot volume can be determined.
					if(NetUtilWrapper.LocalPathOfShare(strInputPath, out strLocalPath) == false)
					{
						throw new SnapshotBasedReplicationException
							(null, AgentType.Unknown, PlatformType.PlatformUndecided, null, null, null, 
							null, null, 
							"Error trying to get information for share [" + strInputPath + "] about it's local path", 0);
					}

					// Update the path to the new format
					pPath = new Path(strLocalPath);

					if(eMachinePlatformType == PlatformType.PlatformIdNetAppFiler ||
						eMachinePlatformType == PlatformType.PlatformIdNetAppVFiler)
					{
						// NetApp requires this weird look up
						return BuildNetAppVolName("\\", pPath, oMachine);
					}
					return pPath.Drive.Replace("\\","");
				}
				else if(eFormat == ePathFormat.Unix ||
					eFormat == ePathFormat.UnixFQ)
				{
					if(eMachinePlatformType == PlatformType.PlatformIdNetAppFiler ||
						eMachinePlatformType == PlatformType.PlatformIdNetAppVFiler)
					{
						return BuildNetAppVolName("/", pPath, oMachine);
					}
					else
					{
						// AIX and Linux don't need a Volume, just a path
						throw new SnapshotBasedReplicationException
							(null, AgentType.Unknown, eMachinePlatformType, null, null, null, 
							null, null, 
							"Error getting local path on [" + strInputPath + "] for unsupported platform type ", 0);
					}
				}
			
				// This is reached only by formats that are neither drive-letter, UNC nor Unix.
				throw new SnapshotBasedReplicationException
					(null, AgentType.Unknown, eMachinePlatformType, null, null, null, 
					null, null, 
					"Unrecognized format for file path [" + strInputPath + "]", 0);
			}
			catch(AllatorApplicationException)
			{
				throw;
			}
			catch(Exception eX)
			{
				Logging.LogExceptionEx(eX);
				throw new talsaTro.ErrorHandling.AllatorApplicationException(eX);
			}
		}

		/// <summary>
		/// Snapshot Provider needs a root volume name and not a weird local path
		/// so build one just for that purpose.
		/// </summary>
		/// <param name="pathIn"></param>
		private string BuildNetAppVolName(string sep, Path pathIn, MachineConfigObject config)
		{
			string pathStr = pathIn.GetPath();
			string strReturn;

			// A path such as "c:\" is a share of the filer's root volume. It has no /vol/name
			// part, so the real volume name has to be asked of the filer over its shell.
			if ((3==pathStr.Length) &&
				(':'==pathStr[1]) &&
				('\\'==pathStr[2]))
				{
				//  This is called a 'root volume share',  they 'share' the deal.
				//  Since OWL release, they've broken it so that they 
				//  don't always say /cygdrive anymore.  We now have to find it out.
				//  Need to fix that code so it works for both cases.  But this code
				//  is the NetApp special case described above, so we can modify it
				//  for this case.  Gag.
			    if (dfsInterop.Server.NetUtilWrapper.GetRootVolumeOfFiler(config.MachineName, config.ShellUser, config.ShellPassword,
					config.PPKFile, config.ShellType, out strReturn))
					{
					return strReturn;
					}
				else
					{
					throw new SnapshotBasedReplicationException
						(config.MachineName, AgentType.Unknown, PlatformType.PlatformUndecided, null, null, null, 
						null, null, "Unable to get root volume for " + pathIn.Server, 0);
					}
				}

			string[] pathList;

			// Netapp snapshot must be a volume on
			// I need this converted to Unix paths for NetApp
			pathList = pathStr.Split(sep.ToCharArray());
			if(pathList.Length >= 3)
			{
				string strSrcVol = null;
				strSrcVol = (string) pathList.GetValue(2);

				if(strSrcVol != null && strSrcVol.Length != 0)
				{
					return(strSrcVol);
				}
			}

			System.Text.StringBuilder volPathSearcher = new System.Text.StringBuilder("/");
			
			// This fallback collects leading parts that begin with "vol" into "/vol.../". If the
			// first part is empty, the loop stops at once and the result is just "/".
			foreach (string item in pathList)
			{
				if (!item.StartsWith("vol"))
				{
					//break at the point where we no longer see vol names
					break;
				}
				volPathSearcher.Append(item + "/");
			}

			return volPathSearcher.ToString();
		}

		/// <summary>
		/// Creates the share or NFS export
		/// </summary>
		/// <param name="strServerName"></param>
		/// <param name="strSourceVolume"></param>
		/// <param name="ePlatformType"></param>
		/// <param name="strSourcePath"></param>
		/// <param name="strSnapshotId"></param>
		/// <param name="strExposedPath"></param>
		/// <param name="strPostExposedShareAs"></param>
		private void CreateSnapshotShare(string strServerName, string strSourceVolume, PlatformType ePlatformType, 
			string strSourcePath, string strSnapshotId, string strExposedPath, out string strPostExposedShareAs)
		{
			int iResult = 0;

			strPostExposedShareAs = null;
			Path pSourcePath = new Path(strSourcePath);
			if(pSourcePath.IsUnixPath)
			{
				// The export and share names come from the snapshot id, so each snapshot gets its
				// own name. CleanUpCreation and DestroySnapshot rely on being able to find that
				// name again.
				string strExportName = "SxSnapshot_" + strSnapshotId;
				// CreateNFS
				MachineConfigObject oMachine = (MachineConfigObject) Factory.GetObject(
					new Uri(typeof(MachineConfigObject), strServerName));
				if(oMachine == null)
				{
					throw new Exception("Error retrieving MachineConfigObject for server " + strServerName);
				}

				if(ePlatformType == PlatformType.PlatformIdNetAppFiler ||
					ePlatformType == PlatformType.PlatformIdNetAppVFiler)
				{
					// Yet another NetApp special case for creating NFS shares...normally they require
					// no leading slash
					Path pFixed = new Path(strExportName);
					strExportName = pFixed.FullPath;


                    //strSourcePath has t be of the form /vol/vol1/home/abc
                    strSourcePath = pSourcePath.Subpath;

					// Since we soooooo rely on ~snapshots working, remap back to .snapshot
					strExposedPath = strExposedPath.Substring(2).Replace("\\","/");	// remove the \\, swapback
					strExposedPath = strExposedPath.Replace("~snapshot", ".snapshot");	// put back the snapshot dir
				}

				AgentSnapshotingWrapper agentWrapper = new AgentSnapshotingWrapper();
				iResult = agentWrapper.CreateNFSExport(
					strServerName, 
					strExportName,	// shareName -> CreateShare(...) - generated on the fly shouldn't colide
					strSourcePath,
					strExposedPath,
					"StorageX Snapshot Export",
					ePlatformType, 
					oMachine.ShellType, oMachine.ShellUser, oMachine.ShellPassword, oMachine.PPKFile);
				if(iResult != 0)
				{
					throw new SnapshotBasedReplicationException
						(strServerName, AgentType.Unknown, PlatformType.PlatformUndecided, strSourcePath, null, strExposedPath, 
						strSnapshotId, null, 
						"Unable to create NFS export", (uint) iResult);
				}
				Logging.LogPrintf(0, Logging.LogSeverity.Info, "NFS Export on server [" + strServerName + 
					"] with name [" +
					strExportName + 
					"] on source path [" +
					strSourcePath + 
					"] with exposed path [" +
					strExposedPath + 
					"] was created or a path to it existed already");
				// For NFS the recorded exposure is "server:path" built from the source path's
				// server. This string is what GetExposedPathForDifferentSource later parses and
				// what DestroySnapshot passes on to CleanUpShare.
				strPostExposedShareAs = pSourcePath.Server + ":" + strExposedPath;
				// This return skips the share-info lookup below, so that lookup only ever runs for
				// Windows shares.
				return;
			}
			else
			{
				string strShareName = "SxSnapshot_" + strSnapshotId;
				Win32API.CreateShare(strServerName, strExposedPath, strShareName, 
					"StorageX Snapshot Share", false);
				
				Logging.LogPrintf(0, Logging.LogSeverity.Info, "Share [" + strShareName + 
					"] created on [" +
					strServerName + 
					"] with exposed path [" +
					strExposedPath + 
					"]");
				
				// From here on, strExposedPath holds the UNC of the new share. The code below
				// appends subpaths to it, and the result is returned as strPostExposedShareAs;
				// until then that holds the share, which the caller removes if this fails.
				strExposedPath	= "\\\\" + strServerName + "\\" + strShareName;
				strPostExposedShareAs = strExposedPath;
			}

			#region Get Root Location of Share (in case of root volume dir)
			// In the case of a root volume...we've just exposed the same volume
			// we now need to manually append the \path portion off the source path
			// we need to use shareinfo_502 and ptr_netapi_buf_free...

			IntPtr ptrShareInfo = IntPtr.Zero;
			// Both the UNC branch and the Unix branch that falls through reach this code. The
			// share looked up here is the share of the original source path, not the snapshot
			// share just created. Its local path shows how far below the volume root the source
			// sits.
			string strResourceName = pSourcePath.Share;

			iResult = Win32API.NetShareGetInfo(strServerName, 
				strResourceName, 
				502, out ptrShareInfo);

			// NetShareGetInfo reports failure both through its return code and by leaving the
			// pointer at zero. Only the zero pointer is tested, and iResult is carried into the
			// log entry.
			if(ptrShareInfo.Equals(IntPtr.Zero))
			{
				Logging.LogPrintf((uint) iResult, Logging.LogSeverity.Error, "Error calling Win32API.NetShareGetInfo on server "
					+ strServerName + ", source path " + strSourcePath + " for snapshot " + strSnapshotId);
				throw new SnapshotBasedReplicationException(strServerName, AgentType.Unknown, PlatformType.PlatformUndecided, strSourcePath,
					null, strExposedPath, strSnapshotId, null,
					"Unable to retrieve share information for " + strResourceName, 0);
			}

			// Cast the pointer data to the SHARE_INFO_502 type

			Win32API.SHARE_INFO_502 shareInfo = new Win32API.SHARE_INFO_502();
			int iShareInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32API.SHARE_INFO_502));
			System.Runtime.InteropServices.Marshal.AllocCoTaskMem(iShareInfoSize);
			// PtrToStructure copies the SHARE_INFO_502 fields out of the buffer that
			// NetShareGetInfo returned. The shi502_path string is copied into managed memory here,
			// so it stays valid after NetApiBufferFree releases ptrShareInfo below.
			shareInfo = (Win32API.SHARE_INFO_502) System.Runtime.InteropServices.Marshal.PtrToStructure(ptrShareInfo, typeof(Win32API.SHARE_INFO_502));


			string strLocalPathOfShare = shareInfo.shi502_path;

			// This buffer was allocated by the Network Management API, so it must be released with
			// NetApiBufferFree and not with a managed allocator. It is freed only after the path
			// has been read from it.
			Win32API.NetApiBufferFree(ptrShareInfo);


			// Both NetApp platforms take the offset-matching branch, as they are treated alike
			// everywhere else.
			if(PlatformType.PlatformIdNetAppFiler != ePlatformType &&
				PlatformType.PlatformIdNetAppVFiler != ePlatformType)
			{
				Path pLocalPath = new Path(strLocalPathOfShare);

				if(pLocalPath.Subpath.Length != 0)
				{
					// append the available path left over to the target...cool
					strExposedPath = strExposedPath + "\\" + pLocalPath.Subpath;
				}
				if(pSourcePath.Subpath.Length != 0)
				{
					strExposedPath	= strExposedPath + "\\" + pSourcePath.Subpath;
				}
			}
			else	// we're a netapp
			{
				// Let's snag any supplemental info we have between the volume path and the path to 
				// our data.
				Path pSrcPath = new Path(strSourcePath);

				// loc the source volume in the share
				int iShareOffset = strLocalPathOfShare.IndexOf(strSourceVolume);
				if(iShareOffset != -1)
				{
					// chop off the share
					string strResidual = strLocalPathOfShare.Substring(iShareOffset + strSourceVolume.Length);

					// check for trailing '\'
					if(strResidual.Length != 0 && strResidual[0] == '\\')
						strResidual = strResidual.Remove(0, 1);		// remove it because the next call will put it back

					// concat it with the exposed location
					strExposedPath = System.IO.Path.Combine(strExposedPath, strResidual);
				}

				// put us at the place we should be
				strExposedPath = System.IO.Path.Combine(strExposedPath, pSrcPath.Subpath);
			}

			strPostExposedShareAs = strExposedPath;

			#endregion

		}

		#endregion

		#region CleanUp

		/// <summary>
		/// Recycles all the SnapshotsInUse, etc so that we wont' have memory stale
		/// </summary>
		public void CleanUpRoutine()
		{
			try
			{
				// need to reset host
				INetworkNamesObject oNetworkNames = (INetworkNamesObject) Factory.GetObject(
					new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
				
				// instantiate the wrapper object
				AgentSnapshotingWrapper agentWrapper = new AgentSnapshotingWrapper();
				string strServerToUse = null;
				bool bInUse;
				int iResult = 0;

				// *************** Lock the list
				lock(m_SnapshotList.SyncRoot)
				{
					#region SnapshotsInUse Queried First
					using (SnapshotsInUse theTableInst = new SnapshotsInUse())
					{
						theTableInst.Query();
	
						while (!theTableInst.IsEoF())
						{
							int iSnapshotInUseDbId = theTableInst.snapshotinuse_dbid;
							strServerToUse = oNetworkNames.ResolveNetworkName(theTableInst.machine_name);
							// A failed query (an unreachable machine) tells nothing of the snapshot's use,
							// so only an answer of "not in use" lets it go.
							iResult = agentWrapper.IsSnapshotInUse(strServerToUse, SnapshotProvider.LVM, theTableInst.snapshotinuse_id.ToString(), out bInUse);

							if(iResult == 0 && bInUse == false)
							{
								sx_Delete_SnapshotInUse.Execute(iSnapshotInUseDbId);
								agentWrapper.DestroySnapshot(strServerToUse, SnapshotProvider.LVM, theTableInst.snapshotinuse_sourcevolume,
									theTableInst.snapshotinuse_id.ToString(), false);
							}

							// Retrieve next record from Table
							theTableInst.MoveNext();
						}
					}

					#endregion

					#region Now do the update of snapshots
					// The list is not cleared here. Clearing the flag makes the next
					// CollectProperties reload it from the database, so that rows deleted above
					// are dropped.
					m_bHavePropertiesBeenCollected = false;
					#endregion

				}
				// return from lock
			}
			catch(Exception exp)
			{
				Logging.LogExceptionEx(exp);
				throw new talsaTro.ErrorHandling.AllatorApplicationException(exp);
			}
		}

		/// <summary>
		/// Called if the snapshot fails
		/// </summary>
		/// <param name="strPolicyUri"></param>
		/// <param name="strCreatedSnapshotId"></param>
		/// <param name="strSourceVolume"></param>
		private void CleanUpCreation(string strPolicyUri, string strCreatedSnapshotId, 
			string strMachineName, string strSourceVolume, string strExposedPath, PlatformType eMachinePlatformId)
		{
			// Delete our share
			if(strExposedPath != null)
			{
				try
				{
					// The exposed path is passed as both path and share name. CleanUpShare chooses
					// NFS or share deletion from its form.
					CleanUpShare(strExposedPath, strMachineName, strExposedPath);
				}
				catch(Exception ex1)
				{
					Logging.LogExceptionEx(ex1);
				}
			}

			// Delete our snapshot
			if(strCreatedSnapshotId != null)
			{
				try
				{
					// The snapshot was made by this call and is not yet in the list, so it is
					// destroyed on the machine directly, even when it was marked as in use.
					DestroySnapshotNoLogic(strSourceVolume, strCreatedSnapshotId, strMachineName);
				}
				catch(Exception ex2)
				{
					Logging.LogExceptionEx(ex2);
				}
			}
			return;
		}

		/// <summary>
		/// If we created the share or the NFS export we need to destroy it
		/// </summary>
		/// <param name="strShareName"></param>
		/// <param name="strExposedPath"></param>
		private void CleanUpShare(string strExposedPath, string strServerName, string strShareName)
		{
			int iResult = 0;

			try
			{
				// A null share name means nothing was exposed, so there is nothing to delete.
				if(strShareName != null)
				{
					// See if it's UNC or LinuxPath
					Path pPath = new Path(strExposedPath);

					if(pPath.IsUnixPath)
					{
						// need to reset host
						MachineConfigObject oMachine = (MachineConfigObject) Factory.GetObject(
							new Uri(typeof(MachineConfigObject), strServerName));
						if(oMachine == null)
						{
							throw new Exception("Error retrieving MachineConfigObject for server " + strServerName);
						}

						AgentSnapshotingWrapper agentWrapper = new AgentSnapshotingWrapper();
						iResult = agentWrapper.DeleteNFSExport(strServerName, strShareName, oMachine.PlatformId,
							oMachine.ShellType,
							oMachine.ShellUser, oMachine.ShellPassword, oMachine.PPKFile);
						if(iResult != 0)
						{
							Logging.LogPrintf((uint) iResult, Logging.LogSeverity.Error, "SnapshotsInUseObject.CleanUpShare: " +
								"Error calling DeleteNFSExport on server " +
								strServerName +
								" with export " +
								strShareName);
						}
					}
					else
					{
						// The share name is parsed as a UNC, and only its Share component is
						// deleted. Level 0 is the reserved argument of NetShareDel.
						Path pExportPath = new Path(strShareName);
						iResult = Win32API.NetShareDel(strServerName, pExportPath.Share, 0);
						if(iResult != 0)
						{
							Logging.LogPrintf((uint) iResult, Logging.LogSeverity.Error, "SnapshotsInUseObject.CleanUpShare: " +
								"Error calling NetShareDel on server " +
								strServerName +
								" with share " +
								strShareName);
						}
					}
				}
			}
			catch(Exception eX)
			{
				Logging.LogExceptionEx(eX);
				throw new talsaTro.ErrorHandling.AllatorApplicationException(eX);
			}
			
		}
		#endregion

		/// <summary>
		/// This method reuses a snapshot taken for one source path to expose a different path on
		/// the same volume. It does this by putting the new source's relative subpath onto the
		/// original share root.
		/// </summary>
		private string GetExposedPathForDifferentSource(SnapshotInformationObject oOriginalSnapshotInformation, 
			string strNewSourcePath)
		{
			try
			{
				string strReturn = null;
				Path pOriginalSourcePath = new Path(oOriginalSnapshotInformation.SourcePath);
				Path pOriginalExposedPath = new Path(oOriginalSnapshotInformation.PostExposeSharedAs);
				// Only UNC original sources are remapped. For any other path type the method
				// returns null, and callers store that null as the exposed path.
				if (pOriginalSourcePath.IsUncPath)
				{
					string strLocalSourcePath = null;
					if(NetUtilWrapper.LocalPathOfShare(strNewSourcePath, out strLocalSourcePath) == false)
					{
						throw new SnapshotBasedReplicationException
							(null, AgentType.Unknown, oOriginalSnapshotInformation.MachinePlatformId, null, null, null, 
							null, null, 
							"Error trying to get information for share [" + strNewSourcePath + "] about it's local path", 0);
					}
					// Update the exposed path
					Path pPath = new Path(strNewSourcePath);
					if (oOriginalSnapshotInformation.MachinePlatformId == PlatformType.PlatformIdNetAppFiler ||
						oOriginalSnapshotInformation.MachinePlatformId == PlatformType.PlatformIdNetAppVFiler)
					{
						// Convert to lower case
						string szExposed = oOriginalSnapshotInformation.ExposedPath.ToLower();
						string szSrc = System.IO.Path.Combine(strLocalSourcePath, pPath.Subpath).ToLower();
						char cSrc;
						char cExposed;
						#region FindMatching
						int i=0;
						// This finds the length of the common prefix of the lowercased exposed
						// path and the source's local path. Whatever lies past that prefix is the
						// part of the new source under the snapshot root. For example, with
						// exposed "c:\vol1" and source "c:\vol1\home\a", i stops at 7, the
						// backslash is skipped, and "home\a" remains.
						for (; i < szExposed.Length && i < szSrc.Length; i++)
						{
							cSrc = szSrc[i];
							cExposed = szExposed[i];
							if (cExposed != cSrc)
							{
								break;
							}
						}
						string strSrcPathAdditionsStripped = "";
						// i can never be greater than szSrc.Length, so Substring always has a
						// valid start. When the whole source matches the prefix, the remainder is
						// the empty string.
						if (i<=szSrc.Length)
						{
							if (i<szSrc.Length)
							{
								if (szSrc[i]=='\\')
								{
									i++;
								}
							}
							strSrcPathAdditionsStripped = szSrc.Substring(i);
						}
						#endregion FindMatching
						strReturn = System.IO.Path.Combine(pOriginalExposedPath.ServerSharePath, strSrcPathAdditionsStripped);
					}
					else
					{
						Path pTemp = new Path(strLocalSourcePath);
						strReturn = System.IO.Path.Combine(pOriginalExposedPath.ServerSharePath, pTemp.Subpath);
					}
				}
				return strReturn;
			}
			catch(Exception exp)
			{
				Logging.LogExceptionEx(exp);
				throw;
			}	
		}
		#endregion methods
	}
}
