/*
 * Writes edited records (machines, report definitions, report folders, report schedule groups and
 * report scope groups) back to the database through stored procedures. Each class wraps one
 * procedure, is sealed with a private constructor, and exposes a single static Execute that copies
 * its arguments into a SqlParameterArray, runs the procedure through NStoredProcedure.Execute and
 * reports success as a bool. A nonzero procedure status gives false without logging, while any
 * exception is logged through Logging.LogException and also gives false. The schedule-group and
 * scope-group updates then rewrite their child rows by deleting them and inserting the new set,
 * calling other sx_ procedure wrappers one after another.
 */
namespace dfsSharp.Server.ADO.StoredProcedures
{
	using System;
	using Stubs.SqlClient;
	using System.Data.Sql;
	using System.Data.SqlTypes;
	using System.Data;
	using talsaTro;
	using talsaTro.ADO;
	using static RemotingTypes.Enums;
	using RemotingTypes;
	using ADO.Tables;

	/// <summary>
	/// Updates one machine row, including its deployment flags, shell settings and weekday/weekend
	/// throttle schedule, through a single stored-procedure call with no follow-up work.
	/// </summary>
	public sealed class sx_Update_Machines
	{
		/// <summary>
		/// Procedure name passed to NStoredProcedure.Execute and used in the error log message; it
		/// must match the procedure's name in the database.
		/// </summary>
		private const string ms_strProcedureName = "sx_Update_Machines";
		/// <summary>
		/// Private so the class is never instantiated; callers use only the static Execute.
		/// </summary>
		private sx_Update_Machines()
		{
		}
		/// <summary>
		/// Returns true only when the procedure call raised no exception and returned status 0; the
		/// output parameters are never read, so nothing flows back to the caller.
		/// </summary>
		public static bool Execute(int iMachineId,
			string strCanonicalizedMachineName,
			string strExtendedInfo,
			int iFileSystemsSupported,
			string strHostingFiler,
			bool bIsChangeJournalEnabled,
			bool bIsImpossibleToDeploy,
			bool bIsReplicationAgentDeployable,
			DateTime dtLastModificationTime,
			string strPPKFile,
			ShellType eShellType,
			int nfsUserId,
			int nfsGroupId,
			string strSNMPCommunity,
			string strEncryptedShellCredentials,
			int iThrottleSchedule_WeekdayBusinessHour,
			UInt64 iThrottleSchedule_WeekdayEnd,
			int iThrottleSchedule_WeekdayNonBusinessHour,
			UInt64 iThrottleSchedule_WeekdayStart,
			int iThrottleSchedule_WeekendBusinessHour,
			UInt64 iThrottleSchedule_WeekendEnd,
			int iThrottleSchedule_WeekendNonBusinessHour,
			UInt64 iThrottleSchedule_WeekendStart,
			bool bTriedToDeploy,
			PlatformType ePlatformId)
		{
			// Status returned by the procedure; 0 is the only value treated as success.
			int				iRetVal = 0;
			// Collects every input parameter, one per argument, each named after a procedure
			// parameter, in the order the blocks below add them.
			SqlParameterArray	arrInputParameters = new SqlParameterArray();

			try
			{
				SqlParameter	parm;
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iMachineId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_name";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strCanonicalizedMachineName;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_extendedinfo";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strExtendedInfo;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_filesystemssupported";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iFileSystemsSupported;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_hostingfiler";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strHostingFiler;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_ischangejournalenabled";
				parm.DbType				= DbType.Boolean;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= bIsChangeJournalEnabled;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_isimpossibletodeploy";
				parm.DbType				= DbType.Boolean;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= bIsImpossibleToDeploy;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_isreplagentdeployable";
				parm.DbType				= DbType.Boolean;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= bIsReplicationAgentDeployable;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_lastmodificationtime";
				parm.DbType				= DbType.DateTime;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= dtLastModificationTime;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_ppkfile";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strPPKFile;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_shelltype";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				// The shell type enum is stored by its numeric value, so the procedure receives
				// the underlying int of eShellType rather than its name.
				parm.Value				= (int)eShellType;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_nfsuserid";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= nfsUserId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_nfsgroupid";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= nfsGroupId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_SNMPcommunity";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strSNMPCommunity;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_sploink";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strEncryptedShellCredentials;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekdaybusinesshourvalue";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekdayBusinessHour;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekdayend";
				// The four throttle schedule start and end values are 64-bit unsigned and are sent
				// as DbType.UInt64, while the business-hour values beside them are 32-bit ints.
				parm.DbType				= DbType.UInt64;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekdayEnd;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekdaynonbusinesshourvalue";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekdayNonBusinessHour;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekdaystart";
				parm.DbType				= DbType.UInt64;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekdayStart;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekendbusinesshourvalue";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekendBusinessHour;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekendend";
				parm.DbType				= DbType.UInt64;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekendEnd;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekendnonbusinesshourvalue";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekendNonBusinessHour;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_throttlescheduleweekendstart";
				parm.DbType				= DbType.UInt64;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iThrottleSchedule_WeekendStart;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_triedtodeploy";
				parm.DbType				= DbType.Boolean;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= bTriedToDeploy;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "machine_userdecideplatformid";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				// The platform enum is likewise sent as its underlying int.
				parm.Value				= (int)ePlatformId;
				arrInputParameters.Add( parm );
				//======================================================================

				SqlParameterArray	arrOutputParameters;

				// Runs the procedure against the connection string from NDb; arrOutputParameters
				// is filled by the call but not used in this method.
				iRetVal = NStoredProcedure.Execute(
					NDb.GetConnectionString(),
					ms_strProcedureName,
					arrInputParameters,
					out arrOutputParameters
					);
				// A nonzero status ends the method with false and writes nothing to the log,
				// unlike the exception path below.
				if (iRetVal != 0)
				{
					return false;
				}
			}
			catch(Exception exc)
			{
				// Every exception from building parameters or from the call is caught here, logged
				// with the procedure name and turned into false, so callers never see the
				// exception itself.
				Logging.LogException(exc, String.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Updates a report definition; scope group and folder references of 0 are stored as NULL
	/// rather than as id 0.
	/// </summary>
	public sealed class sx_Update_ReportDefinition
	{
		private const string ms_strProcedureName = "sx_Update_ReportDefinition";
		private sx_Update_ReportDefinition()
		{
		}
		/// <summary>
		/// Returns true when the procedure returned status 0 and the report_id output could be read
		/// and cast to int; otherwise false.
		/// </summary>
		public static bool Execute
			(int iReportDefinitionId,
			int iScopeId,
			string strReportName,
			bool bPublish,
			int iArchiveCount,
			string strReportType,
			int iAlternateOutput,
			string strAlternateOutputBatch,
			string strMetadata,
			int iReportFolderId
			)
		{
			int				iRetVal = 0;
			SqlParameterArray	arrInputParameters = new SqlParameterArray();

			try
			{
				SqlParameter parm;
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iReportDefinitionId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_scope_group_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				// A scope id of 0 is treated as "no scope group": for iScopeId 0 the parameter
				// becomes DBNull.Value, while iScopeId 7 is sent as 7.
				if (iScopeId == 0)
				{
					parm.Value			= DBNull.Value;
				}
				else
				{
					parm.Value			= iScopeId;
				}
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_name";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strReportName;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_publish";
				parm.DbType				= DbType.Boolean;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= bPublish;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_archive_count";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iArchiveCount;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_type";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strReportType;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_alternate_output";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iAlternateOutput;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_alternate_output_batch";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strAlternateOutputBatch;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_metadata";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strMetadata;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_folder_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				// Same rule for the folder: iReportFolderId 0 sends NULL, any other value is sent
				// as is.
				if (iReportFolderId == 0)
				{
					parm.Value			= DBNull.Value;
				}
				else
				{
					parm.Value			= iReportFolderId;
				}
				arrInputParameters.Add( parm );
				//======================================================================
					
				SqlParameterArray	        arrOutputParameters;

				iRetVal = NStoredProcedure.Execute(
					NDb.GetConnectionString(),
					ms_strProcedureName,
					arrInputParameters,
					out arrOutputParameters
					);
				if (iRetVal != 0)
				{
					return false;
				}
				// Reads the report_id value back from the output parameters; if that value is
				// missing or not castable to int, the exception is caught below and the method
				// returns false even though the procedure itself succeeded.
				iReportDefinitionId 			= (int)NStoredProcedure.GetReturnValue(arrOutputParameters, "report_id");

			}
			catch(Exception exc)
			{
				Logging.LogException(
					exc,
					String.Format("Error executing stored procedure {0} ",
					ms_strProcedureName)
					);
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Renames or moves a report folder; a parent id of 0 is stored as NULL.
	/// </summary>
	public sealed class sx_Update_ReportFolder
	{
		private const string ms_strProcedureName        = "sx_Update_ReportFolder";
		private sx_Update_ReportFolder()
		{
		}
		/// <summary>
		/// Returns true only when the procedure returned status 0 without an exception.
		/// </summary>
		public static bool Execute
			(
			int iFolderId, 
			String strFolderName,
			int iParentFolderId
			)
		{
			int				iRetVal = 0;
			SqlParameterArray	arrInputParameters = new SqlParameterArray();

			try
			{
				SqlParameter parm;
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_folder_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iFolderId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_folder_name";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strFolderName;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_parent_folder_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				// For iParentFolderId 0 the parent column is sent as NULL; for 12 it is sent as
				// 12.
				if (iParentFolderId == 0)
				{
					parm.Value			= DBNull.Value;
				}
				else
				{
					parm.Value			= iParentFolderId;
				}
				arrInputParameters.Add( parm );
				//======================================================================
					
				SqlParameterArray	        arrOutputParameters;

				iRetVal = NStoredProcedure.Execute(
					NDb.GetConnectionString(),
					ms_strProcedureName,
					arrInputParameters,
					out arrOutputParameters
					);
				if (iRetVal != 0)
				{
					return false;
				}
			}
			catch(Exception exc)
			{
				Logging.LogException(
					exc,
					String.Format("Error executing stored procedure {0} ",
					ms_strProcedureName)
					);
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Updates a report schedule group row and then makes its linked schedule group and schedules
	/// match the given ScheduleGroupObject, or removes them when none is given.
	/// </summary>
	public sealed class sx_Update_ReportScheduleGroup
	{
		private const string ms_strProcedureName        = "sx_Update_ReportScheduleGroup";
		private sx_Update_ReportScheduleGroup()
		{
		}
		/// <summary>
		/// The whole update is a sequence of separate procedure and SQL calls; when a later step
		/// fails, earlier ones have already been applied, with an explicit cleanup only when a
		/// schedule insert fails. oScheduleGroupReturn is the passed object itself, carrying newly
		/// assigned ids, and is set only on full success.
		/// </summary>
		public static bool Execute
			(
			int iReportScheduleGroupId,
			String strDisplayName,
			String strPreBatch,
			String strPostBatch,
			System.Guid evalAgent,
			DateTime dtLastStartTime,
			DateTime dtLastEndTime,
			DateTime dtNextRunTime,
			ScheduleGroupObject oScheduleGroup,
			out ScheduleGroupObject oScheduleGroupReturn
			)
		{
			int				iRetVal = 0;
			SqlParameterArray	arrInputParameters = new SqlParameterArray();
			// Set to null first so every early return, including the exception path, leaves the
			// out value null.
			oScheduleGroupReturn    = null;
			try
			{
				SqlParameter parm;
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iReportScheduleGroupId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_name";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strDisplayName;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_prebatch";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				// A null or empty pre-batch string is sent as string.Empty, so this parameter
				// never carries NULL even though IsNullable is set.
				parm.Value				= strPreBatch == null || strPreBatch.Length == 0 ? string.Empty : strPreBatch;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_postbatch";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				// Same normalisation for the post-batch string.
				parm.Value				= strPostBatch == null || strPostBatch.Length == 0 ? string.Empty : strPostBatch;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_last_start_time";
				parm.DbType				= DbType.DateTime;
				parm.Direction			= ParameterDirection.Input;
				// DateTime is a value type, so a concrete time is always sent here; these
				// parameters never carry NULL from this code.
				parm.Value				= dtLastStartTime;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_last_end_time";
				parm.DbType				= DbType.DateTime;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= dtLastEndTime;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_next_run_time";
				parm.DbType				= DbType.DateTime;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= dtNextRunTime;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
					
				SqlParameterArray	        arrOutputParameters;

				iRetVal = NStoredProcedure.Execute(
					NDb.GetConnectionString(),
					ms_strProcedureName,
					arrInputParameters,
					out arrOutputParameters
					);
				if (iRetVal != 0)
				{
					return false;
				}
				// A non-null schedule group is created or updated and its schedules replaced; a
				// null one means all schedule groups linked to this report schedule group are
				// deleted.
				if (oScheduleGroup != null)
				{
					bool		bOK;
					int			iScheduleGroupId;
					int			iScheduleId;
					// Id 0 marks a schedule group not yet stored; it is inserted, given its new id
					// and linked to the report schedule group.
					if (oScheduleGroup.Id == 0)
					{
						iScheduleGroupId    = 0;
						// A fresh UID is generated before the insert, so one is always assigned to
						// a new group and any UID already on the object is replaced.
						oScheduleGroup.UID = System.Guid.NewGuid();

						bOK = sx_Insert_ScheduleGroup.Execute(oScheduleGroup.Enabled, oScheduleGroup.UID, out iScheduleGroupId);
						if (!bOK)
						{
							Logging.LogPrintf(0, Logging.LogSeverity.DEBUG, "Error executing stored procedure sx_Insert_ScheduleGroup");
							return false;
						}
						// The new id is written into the caller's object before the link insert,
						// so the object keeps it even if the link step fails and false is
						// returned.
						oScheduleGroup.Id   = iScheduleGroupId;
						bOK = sx_Insert_Link_ReportScheduleGroup_ScheduleGroup.Execute(iReportScheduleGroupId, iScheduleGroupId);
						if (!bOK)
						{
							Logging.LogPrintf(0, Logging.LogSeverity.DEBUG, "Error executing stored procedure sx_Insert_Link_ReportScheduleGroup_ScheduleGroup");
							return false;
						}
					}
					else
					{
						// An existing group is updated in place with its current Enabled flag and
						// UID; no link is inserted in this branch.
						bOK = sx_Update_ScheduleGroup.Execute(oScheduleGroup.Id, oScheduleGroup.Enabled, oScheduleGroup.UID);
						if (!bOK)
						{
							Logging.LogPrintf(0, Logging.LogSeverity.DEBUG, "Error executing stored procedure sx_Update_ScheduleGroup");
							return false;
						}
					}

					// All schedule rows of this group are deleted first and then reinserted from
					// the object, so the stored schedules always become exactly the object's list
					// rather than being merged.
					NNonQuery.Execute(string.Format("DELETE FROM {0} WHERE {1}={2}",
                        Schedules.TableName,
                        "schedgrp_id",
                        oScheduleGroup.Id));
					// A null Schedules list is treated as empty, which leaves the group with no
					// schedules after the delete above.
					foreach (Schedule oSchedule in oScheduleGroup.Schedules ?? new Schedule[0])
					{
						// Each schedule is pointed at the group's id, which is the new one when
						// the group was just inserted.
						oSchedule.ScheduleGroupId 	= oScheduleGroup.Id;
						bOK = sx_Insert_Schedule.Execute(oSchedule.ScheduleGroupId,
							oSchedule.Index,
							oSchedule.Frequency,
							oSchedule.Modifier,
							oSchedule.StartTime,
							oSchedule.EndTime,
							oSchedule.Duration,
							oSchedule.Cancel,
							oSchedule.Repeat,
							oSchedule.RepeatFrequency,
							oSchedule.RepeatModifier,
							out iScheduleId);
						if (!bOK)
						{
							// When a schedule insert fails, the report schedule group and the
							// schedule group are both deleted before returning false; the return
							// values of these two calls are not checked.
							sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
							sx_Delete_ScheduleGroup.Execute(oScheduleGroup.Id);
							Logging.LogPrintf(0, Logging.LogSeverity.DEBUG, "Error executing stored procedure sx_Insert_Schedule");
							return false;
						}
						// The database-assigned schedule id is written back into the caller's
						// schedule object.
						oSchedule.ScheduleId = iScheduleId;
					}
				}
				else
				{
					// The link table is queried for the schedule group ids tied to this report
					// schedule group, and each of those schedule groups is deleted by id.
					using(Link_ReportScheduleGroup_ScheduleGroup reportScheduleGroups = new Link_ReportScheduleGroup_ScheduleGroup())
					{
						// Distinct keeps each schedgrp_id once, so no group id is deleted twice.
						reportScheduleGroups.Distinct 		= true;
						reportScheduleGroups.Criteria 		= string.Format("{0}={1}",
                            "report_schedule_group_id",
                            iReportScheduleGroupId);
						reportScheduleGroups.SelectFields 	= "schedgrp_id";
						reportScheduleGroups.Query();
						// Walks the result rows until end of file, issuing one DELETE per linked
						// group id.
						while(!reportScheduleGroups.IsEoF())
						{
							NNonQuery.Execute(string.Format("DELETE FROM {0} WHERE {1}={2}", 
                                ScheduleGroups.TableName,
                                "schedgrp_id",
                                reportScheduleGroups.schedgrp_id));
							reportScheduleGroups.MoveNext();
						}
					}
				}

				// Reached only after every step succeeded; for a null input this returns null.
				oScheduleGroupReturn = oScheduleGroup;
			}
			catch(Exception exc)
			{
				Logging.LogException(
					exc,
					String.Format("Error executing stored procedure {0} ",
					ms_strProcedureName)
					);
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Updates a report scope group row and, when a path list is given, replaces its scope paths
	/// with that list.
	/// </summary>
	public sealed class sx_Update_ReportScopeGroup
	{
		private const string ms_strProcedureName        = "sx_Update_ReportScopeGroup";
		
		private sx_Update_ReportScopeGroup()
		{
		}
		/// <summary>
		/// Returns true when the procedure succeeded and every path insert succeeded;
		/// arrReturnScopePaths is the same list passed in, with GroupId and PathId filled, and is
		/// non-null only when paths were given.
		/// </summary>
		public static bool Execute
			(
			int iReportScopeGroupId,
			int iReportScheduleGroupId,
			String strGroupName,
			String strPreBatch,
			String strPostBatch,
			DateTime dtLastStartTime,
			DateTime dtLastEndTime,
			ReportScopePathArrayList arrScopePaths,
			out ReportScopePathArrayList arrReturnScopePaths
			)
		{
			int				iRetVal = 0;
			SqlParameterArray	arrInputParameters = new SqlParameterArray();
			// Initialised to null so a failure or a null path list leaves the out value null.
			arrReturnScopePaths = null;
			try
			{
				SqlParameter parm;
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_scope_group_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iReportScopeGroupId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_schedule_group_id";
				parm.DbType				= DbType.Int32;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= iReportScheduleGroupId;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_scope_group_name";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strGroupName;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_scope_group_prebatch";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				// Null or empty batch strings are normalised to string.Empty, as in the schedule
				// group update.
				parm.Value				= strPreBatch == null || strPreBatch.Length == 0 ? string.Empty : strPreBatch;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_scope_group_postbatch";
				parm.DbType				= DbType.String;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= strPostBatch == null || strPostBatch.Length == 0 ? string.Empty : strPostBatch;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_scope_group_last_start_time";
				parm.DbType				= DbType.DateTime;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= dtLastStartTime;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
				parm = new SqlParameter();
				parm.ParameterName		= "report_scope_group_last_end_time";
				parm.DbType				= DbType.DateTime;
				parm.Direction			= ParameterDirection.Input;
				parm.Value				= dtLastEndTime;
				parm.IsNullable			= true;
				arrInputParameters.Add( parm );
				//======================================================================
					
				SqlParameterArray	        arrOutputParameters;

				// Uses the overload without a connection string, unlike the other procedures here.
				iRetVal = NStoredProcedure.Execute(
					ms_strProcedureName,
					arrInputParameters,
					out arrOutputParameters
					);
				if (iRetVal != 0)
				{
					return false;
				}

				// With a null list the existing scope paths are left untouched; with an empty list
				// they are all deleted and none inserted.
				if (arrScopePaths != null)
				{
					// Deletes every scope path row of this group before the loop reinserts the
					// list, so the stored paths become exactly the given list.
					string strDeleteQuery =  string.Format("DELETE FROM {0} WHERE {1}={2}",
                        ReportScopePaths.TableName,
                        "report_scope_group_id",
                        iReportScopeGroupId);
					
                    NNonQuery.Execute(strDeleteQuery);

					foreach(ReportScopePathObject oScopePath in arrScopePaths)
					{
						// Each path is tied to this scope group before its insert, overwriting any
						// group id it carried.
						oScopePath.GroupId = iReportScopeGroupId;
						int	iScopePathId = 0;

						if (!sx_Insert_ReportScopePath.Execute
							(
							iReportScopeGroupId,
							oScopePath.Path,
							oScopePath.PathType,
							out iScopePathId
							))
						{
							// Returns false at the first failed insert with no cleanup: the old
							// paths are already deleted and the paths inserted before this one
							// remain.
							return false;
						}
						// The database-assigned path id is written back into the caller's object.
						oScopePath.PathId = iScopePathId;
					}
					// Returned only after every path was inserted; it is the same list object, not
					// a copy.
					arrReturnScopePaths = arrScopePaths;
				}
			}
			catch(Exception exc)
			{
				Logging.LogException(
					exc,
					String.Format("Error executing stored procedure {0} ",
					ms_strProcedureName)
					);
				return false;
			}
			return true;
		}
	}
}
