/*
 * Inserts one machine row through the stored procedure named in ms_strProcedureName and returns
 * the new row's id. Execute builds 24 input parameters and one output parameter in a fixed order.
 * It passes them to NStoredProcedure.Execute with the connection string from
 * NDb.GetConnectionString, then reads machine_id back from the returned output parameters. A
 * non-zero return code or any exception makes it return false, and only exceptions are logged.
 * iMachineId is 0 on every false return, because it is set to 0 first and only assigned again
 * after a successful read.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;
using RemotingTypes;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Summary description for sx_Insert_Machines.
	/// </summary>
	public sealed class sx_Insert_Machines
	{
		/// <summary>
		/// The procedure that is run, also used in the logged error text.
		/// </summary>
		const string ms_strProcedureName = "sx_Insert_Machines";

		/// <summary>
		/// The constructor is private, so callers use only the static Execute and never create an
		/// instance.
		/// </summary>
		private sx_Insert_Machines()
		{
		}
		/// <summary>
		/// Returns true only when the procedure returned 0 and machine_id was read and cast to int.
		/// Each argument maps to one named input parameter, and the two enums are sent as their int
		/// values.
		/// </summary>
		public static bool Execute(string strCanonicalizedMachineName, string strExtendedInfo, int iFileSystemsSupported, string strHostingFiler, bool bIsChangeJournalEnabled, bool bIsImpossibleToDeploy, bool bIsReplicationAgentDeployable, DateTime dtLastModificationTime, string strPPKFile, Enums.ShellType eShellType, int nfsUserId, int nfsGroupId, string strSNMPCommunity, string strEncryptedShellCredentials, int iThrottleSchedule_WeekdayBusinessHour, ulong iThrottleSchedule_WeekdayEnd, int iThrottleSchedule_WeekdayNonBusinessHour, ulong iThrottleSchedule_WeekdayStart, int iThrottleSchedule_WeekendBusinessHour, ulong iThrottleSchedule_WeekendEnd, int iThrottleSchedule_WeekendNonBusinessHour, ulong iThrottleSchedule_WeekendStart, bool bTriedToDeploy, Enums.PlatformType ePlatformId, out int iMachineId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			// An out parameter must be assigned before any return, including the early and catch
			// returns below, so it is set to 0 here first.
			iMachineId = 0;

			try
			{
				// One variable is reused, but each block assigns a new SqlParameter before setting
				// it up, so each entry added to the array is a separate object.
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_name";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strCanonicalizedMachineName;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_extendedinfo";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strExtendedInfo;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_filesystemssupported";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iFileSystemsSupported;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_hostingfiler";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strHostingFiler;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_ischangejournalenabled";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bIsChangeJournalEnabled;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_isimpossibletodeploy";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bIsImpossibleToDeploy;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_isreplagentdeployable";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bIsReplicationAgentDeployable;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_lastmodificationtime";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = dtLastModificationTime;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_ppkfile";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strPPKFile;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_shelltype";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// The enum is cast to its underlying int to match DbType.Int32; for example, a
				// ShellType member whose value is 2 is sent as 2.
				parameter.Value = (int) eShellType;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_nfsuserid";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = nfsUserId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_nfsgroupid";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = nfsGroupId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_SNMPcommunity";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strSNMPCommunity;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				// The parameter name is used as it stands; it carries strEncryptedShellCredentials
				// unchanged.
				parameter.ParameterName = "machine_sploink";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strEncryptedShellCredentials;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekdaybusinesshourvalue";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekdayBusinessHour;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekdayend";
				// The start and end throttle values are ulong and go out with DbType.Int64, while
				// the business-hour values below use Int32.
				parameter.DbType = DbType.Int64;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekdayEnd;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekdaynonbusinesshourvalue";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekdayNonBusinessHour;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekdaystart";
				parameter.DbType = DbType.Int64;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekdayStart;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekendbusinesshourvalue";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekendBusinessHour;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekendend";
				parameter.DbType = DbType.Int64;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekendEnd;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekendnonbusinesshourvalue";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekendNonBusinessHour;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_throttlescheduleweekendstart";
				parameter.DbType = DbType.Int64;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iThrottleSchedule_WeekendStart;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_triedtodeploy";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bTriedToDeploy;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_userdecideplatformid";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// Same as the shell type: the enum is sent as its int value.
				parameter.Value = (int) ePlatformId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_id";
				parameter.DbType = DbType.Int32;
				// Output parameter: the 0 set here is only its starting value; the id used later
				// is read from outputParameters, not from this object.
				parameter.Direction = ParameterDirection.Output;
				parameter.Value = iMachineId;
				parameters.Add(parameter);

				// outputParameters receives the values that the procedure hands back, and
				// machine_id is read from it below.
				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				// Any non-zero return code counts as failure; this path logs nothing and leaves
				// iMachineId at 0.
				if (iRet != 0)
				{
					return false;
				}

				// GetReturnValue's result is cast to int; if the lookup or the cast throws, the
				// catch logs the error and returns false with iMachineId still 0.
				iMachineId = (int) NStoredProcedure.GetReturnValue(outputParameters, "machine_id");
			}
			catch (Exception exception)
			{
				// The log entry pairs the exception with the procedure name.
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}

			// Reached only when the return code was 0 and machine_id was read.
			return true;
		} 
	}
}
