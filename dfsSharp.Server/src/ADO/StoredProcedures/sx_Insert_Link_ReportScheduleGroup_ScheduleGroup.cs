/*
 * Links a report schedule group to a schedule group by sending both ids as Int32 inputs to one
 * stored procedure; a nonzero result or any exception becomes false, and only the exception path
 * is logged.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Links a report schedule group to a schedule group.
	/// </summary>
	public sealed class sx_Insert_Link_ReportScheduleGroup_ScheduleGroup
	{
		const string ms_strProcedureName = "sx_Insert_Link_ReportScheduleGroup_ScheduleGroup";

		private sx_Insert_Link_ReportScheduleGroup_ScheduleGroup()
		{
		}
		/// <summary>
		/// Inserts the link row. Returns false on a nonzero procedure result or on any exception.
		/// </summary>
		public static bool Execute(int iReportScheduleGroupId, int iScheduleGroupId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();

			try
			{
				SqlParameter parameter;

				// Both ids are sent as given; nothing here checks that either group exists, so a
				// missing id shows up only through the procedure's result.
				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iReportScheduleGroupId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "schedgrp_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iScheduleGroupId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				if (iRet != 0)
				{
					return false;
				}
			}
			catch (Exception exception)
			{
				// The exception is swallowed after logging, so callers cannot tell a rejected link
				// from a database error.
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
