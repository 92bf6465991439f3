/*
 * Calls the sx_Insert_ScheduleGroup stored procedure with a group's enabled flag and UID, and
 * reads back the id that the procedure assigns through an output parameter. The parameter names
 * match the column constants of ScheduleGroups.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Creates one schedule group.
	/// </summary>
	public sealed class sx_Insert_ScheduleGroup
	{
		const string ms_strProcedureName = "sx_Insert_ScheduleGroup";

		private sx_Insert_ScheduleGroup()
		{
		}
		/// <summary>
		/// Inserts a schedule group and returns its new id in iScheduleGroupId. Returns false when the
		/// procedure reports a nonzero result or any exception is thrown; iScheduleGroupId then stays 0.
		/// </summary>
		public static bool Execute(bool bEnabled, Guid UID, out int iScheduleGroupId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			// C# requires an out value to be assigned on every path, including the catch, so it is
			// set before anything can throw.
			iScheduleGroupId = 0;

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "schedgrp_enabled";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bEnabled;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "schedgrp_uid";
				parameter.DbType = DbType.Guid;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = UID;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "schedgrp_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Output;
				// The output parameter is only seeded with 0 here. The real id is read from
				// outputParameters after the call.
				parameter.Value = iScheduleGroupId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				// A nonzero status returns false without writing a log entry. Only exceptions
				// reach Logging.LogException.
				if (iRet != 0)
				{
					return false;
				}

				// The unboxing cast throws if the value is null or not an int. The catch then
				// returns false, and the id keeps its 0.
				iScheduleGroupId = (int) NStoredProcedure.GetReturnValue(outputParameters, "schedgrp_id");
			}
			catch (Exception exception)
			{
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
