/*
 * Builds the sixteen input parameters of an agent row and runs a named stored procedure with them
 * through NStoredProcedure.Execute, turning a nonzero result or any thrown exception into false.
 * The public Execute supplies this class's own procedure name and the internal overload takes the
 * name from its caller, so every procedure with this parameter list shares one parameter-building
 * path. Enum values go out as their int values and the agent Guid as its string form, so the
 * procedure side must accept them in those types.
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
	/// Creates the row of one agent, keyed by its type and machine.
	/// </summary>
	public sealed class sx_Insert_Agent
	{
		/// <summary>
		/// Read only by the public overload; the internal overload runs and logs whatever name it
		/// is given instead.
		/// </summary>
		const string ms_strProcedureName = "sx_Insert_Agent";

		/// <summary>
		/// Private so the class is used only through its static Execute methods.
		/// </summary>
		private sx_Insert_Agent()
		{
		}
		/// <summary>
		/// Inserts the agent row; enums are stored by their integer values. Returns false on a nonzero
		/// procedure result or on any exception.
		/// </summary>
		public static bool Execute(Enums.AgentType eAgentType, string strMachineName, string strVersion, string strUsername, string strServerName, bool bAmIAllowedToTalk, bool bAmITheOwner, Enums.AgentStatus eStatus, Enums.Brand eBrandValue, int iListenPort, DateTime dtInstalled, DateTime dtLastHealthCheck, int iEventRecordId, Enums.AgentRole eRole, Guid AgentGuid, Enums.PlatformType ePlatformType)
		{
			// Forwards every argument unchanged and in the same order; the arguments are
			// positional, so swapping two of the same type, such as the two DateTimes or the two
			// bools, would still compile and fill the wrong parameters.
			return Execute(ms_strProcedureName, eAgentType, strMachineName, strVersion, strUsername, strServerName, bAmIAllowedToTalk, bAmITheOwner, eStatus, eBrandValue, iListenPort, dtInstalled, dtLastHealthCheck, iEventRecordId, eRole, AgentGuid, ePlatformType);
		}

		/// <summary>
		/// Runs strProcedureName, a procedure that takes the same parameters (such as sx_Update_Agent).
		/// </summary>
		internal static bool Execute(string strProcedureName, Enums.AgentType eAgentType, string strMachineName, string strVersion, string strUsername, string strServerName, bool bAmIAllowedToTalk, bool bAmITheOwner, Enums.AgentStatus eStatus, Enums.Brand eBrandValue, int iListenPort, DateTime dtInstalled, DateTime dtLastHealthCheck, int iEventRecordId, Enums.AgentRole eRole, Guid AgentGuid, Enums.PlatformType ePlatformType)
		{
			int iRet;
			SqlParameterArray outputParameters;
			// Collects all sixteen inputs in the order they are added below; the same list serves
			// whichever procedure name was passed in.
			SqlParameterArray parameters = new SqlParameterArray();

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "type";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// The enum is cast to int, so the stored value is the member's number: a member
				// declared with value 2 is sent as 2, and renumbering AgentType members changes
				// what existing rows mean.
				parameter.Value = (int) eAgentType;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_machine";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strMachineName;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_version";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strVersion;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_username";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strUsername;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_servername";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strServerName;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_amIallowedToTalk";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				// Sent as DbType.Boolean, so the procedure receives a true/false value rather than
				// an integer.
				parameter.Value = bAmIAllowedToTalk;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_AmITheOwner";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bAmITheOwner;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_status";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = (int) eStatus;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_brandvalue";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = (int) eBrandValue;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_listenport";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iListenPort;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_DateInstalled";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				// Both DateTimes are passed exactly as given, with no conversion to UTC or local
				// time here, so the caller decides which kind is stored.
				parameter.Value = dtInstalled;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_LastHealthCheck";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = dtLastHealthCheck;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_eventrecordid";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iEventRecordId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_role";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = (int) eRole;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_GUID";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				// Guid.ToString() gives the 36-character hyphenated form (32 hex digits in groups
				// of 8-4-4-4-12), so this parameter is a string, not a Guid.
				parameter.Value = AgentGuid.ToString();
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_platformtype";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = (int) ePlatformType;
				parameters.Add(parameter);

				// strProcedureName, not the class constant, is what runs, and the connection
				// string is fetched anew on each call.
				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					strProcedureName,
					parameters,
					out outputParameters);
				// A nonzero result fails without logging anything, unlike the exception path
				// below.
				if (iRet != 0)
				{
					return false;
				}
			}
			catch (Exception exception)
			{
				// Logs strProcedureName so a failure reached through the internal overload names
				// the procedure that actually ran; the exception is not rethrown, so callers see
				// only false.
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
