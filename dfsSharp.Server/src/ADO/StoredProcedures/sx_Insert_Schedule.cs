/*
 * Adds one schedule to a schedule group and returns the id the procedure creates for it. Eleven
 * input parameters carry the schedule's group, index, frequency, modifier, time window, duration,
 * cancel flag and repeat settings; a twelfth, Output-direction parameter named schedule_id carries
 * the new id back, and it is read from outputParameters only after the procedure returns zero. A
 * nonzero result or any exception yields false with iScheduleId left at 0.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Creates one schedule of a schedule group.
	/// </summary>
	public sealed class sx_Insert_Schedule
	{
		const string ms_strProcedureName = "sx_Insert_Schedule";

		private sx_Insert_Schedule()
		{
		}
		/// <summary>
		/// Inserts a schedule and returns its new id in iScheduleId. Returns false on a nonzero procedure
		/// result or on any exception; iScheduleId then stays 0.
		/// </summary>
		public static bool Execute(int iScheduleGroupId, int iIndex, int iFrequency, int iModifier, DateTime dtStartTime, DateTime dtEndTime, int iDuration, bool bCancel, bool bRepeat, int iRepeatFrequency, int iRepeatModifier, out int iScheduleId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			// Assigned first so the out value is 0 on every failure path, including exceptions
			// thrown while the parameters are being built.
			iScheduleId = 0;

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "schedgrp_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iScheduleGroupId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_index";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iIndex;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_frequency";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iFrequency;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_modifier";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iModifier;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_startdatetime";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				// Both DateTimes are sent unchanged; nothing here checks that dtEndTime follows
				// dtStartTime, so an inverted window reaches the procedure as is.
				parameter.Value = dtStartTime;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_enddate";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = dtEndTime;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_duration";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iDuration;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_cancel";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				// bCancel and bRepeat go as DbType.Boolean, and the repeat frequency and modifier
				// below are sent even when bRepeat is false.
				parameter.Value = bCancel;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_repeat";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bRepeat;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_repeatfrequency";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iRepeatFrequency;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "sched_repeatmodifier";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iRepeatModifier;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "schedule_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Output;
				// Starting value only; the procedure's output takes its place in outputParameters.
				parameter.Value = iScheduleId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				if (iRet != 0)
				{
					return false;
				}

				// The unboxing cast throws if the returned value is not a boxed int; the catch
				// then returns false and iScheduleId stays 0 even though the procedure already
				// returned zero.
				iScheduleId = (int) NStoredProcedure.GetReturnValue(outputParameters, "schedule_id");
			}
			catch (Exception exception)
			{
				// Logs and swallows the exception, so callers see only false.
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
