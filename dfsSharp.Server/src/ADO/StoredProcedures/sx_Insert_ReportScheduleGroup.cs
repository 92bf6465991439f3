using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;
using RemotingTypes;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Summary description for sx_Insert_ReportScheduleGroup.
	/// </summary>
	public sealed class sx_Insert_ReportScheduleGroup
	{
		/// <summary>
		/// Name of the stored procedure that creates the report schedule group row.
		/// </summary>
		const string ms_strProcedureName = "sx_Insert_ReportScheduleGroup";

		private sx_Insert_ReportScheduleGroup()
		{
		}
		/// <summary>
		/// Creates a report schedule group and, when oScheduleGroup is given, also its schedule
		/// group, the link between them and each schedule. newSchedule returns copies that carry
		/// the new ids. On failure the rows created so far are deleted where shown, and false is
		/// returned.
		/// </summary>
		public static bool Execute(string strDisplayName, string strPreBatch, string strPostBatch, Guid evalAgent,
								   DateTime dtLastStartTime, DateTime dtLastEndTime, DateTime dtNextRunTime,
									ScheduleGroupObject oScheduleGroup,
									out int iReportScheduleGroupId, out ScheduleGroupObject newSchedule)
		{
			int iRet;
			int iScheduleId = 0;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			iReportScheduleGroupId = 0;
			newSchedule = null;

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_name";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strDisplayName;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_prebatch";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				// Null and empty are both sent as an empty string, so this column never receives
				// NULL from here even though IsNullable is set.
				parameter.Value = (((strPreBatch == null))||(strPreBatch.Length == 0)) ? String.Empty : strPreBatch;
				parameter.IsNullable = true;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_postbatch";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = (((strPostBatch == null))||(strPostBatch.Length == 0)) ? String.Empty : strPostBatch;
				parameter.IsNullable = true;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_last_start_time";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = dtLastStartTime;
				parameter.IsNullable = true;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_last_end_time";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = dtLastEndTime;
				parameter.IsNullable = true;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_next_run_time";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = dtNextRunTime;
				parameter.IsNullable = true;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_schedule_group_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Output;
				parameter.Value = iReportScheduleGroupId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					sx_Insert_ReportScheduleGroup.ms_strProcedureName,
					parameters,
					out outputParameters);
				if (iRet != 0)
				{
					// Unlike the other insert calls in this file, a nonzero result is logged here
					// before returning false.
					Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
					return false;
				}

				iReportScheduleGroupId = (int) NStoredProcedure.GetReturnValue(outputParameters, "report_schedule_group_id");

				//Insert Schedule Group for each schedule for this group (if we were passed any)
				if (oScheduleGroup != null)
				{
					//generate UID and pass as a parameter
					Guid gScheduleGroup = new Guid();
					// Each new schedule group gets a fresh Guid, which is returned in
					// newSchedule.UID.
					gScheduleGroup = Guid.NewGuid();	

					if (!sx_Insert_ScheduleGroup.Execute(oScheduleGroup.Enabled, gScheduleGroup, out iScheduleId))
					{
						// Only the report schedule group exists at this point, so it is the only
						// row removed.
						sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
						Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, 
							"Error executing stored procedure sx_Insert_ScheduleGroup ");
						return false;
					}

					//Insert the link from ReportScheduleGroup to Schedule
					if (!sx_Insert_Link_ReportScheduleGroup_ScheduleGroup.Execute(iReportScheduleGroupId, iScheduleId))
					{
						sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
						// Both the report schedule group and the new schedule group are removed,
						// because the link between them was never written.
						sx_Delete_ScheduleGroup.Execute(iScheduleId);
						Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, 
							"Error executing stored procedure sx_Insert_Link_ReportScheduleGroup_ScheduleGroup");
						return false;
					}

					//now save our output ScheduleGroupObject
					newSchedule = new ScheduleGroupObject();
					newSchedule.Enabled = oScheduleGroup.Enabled;
					newSchedule.UID = gScheduleGroup;
					newSchedule.Id = iScheduleId;

					//Insert each schedule (usually there will be at least one)
					if (oScheduleGroup.Schedules != null)
					{
						if (oScheduleGroup.Schedules.Length > 0)
						{
							// The output array is sized to the input, so slot i always matches the
							// i-th input schedule.
							newSchedule.Schedules = new Schedule[oScheduleGroup.Schedules.Length];

							int i = 0;
							int iInsertScheduleId = 0;
							foreach (Schedule s in oScheduleGroup.Schedules)
							{
								// The caller's Schedule objects are changed in place so that they
								// point at the new schedule group.
								s.ScheduleGroupId = iScheduleId;

								if (!sx_Insert_Schedule.Execute(s.ScheduleGroupId, s.Index,
									s.Frequency, s.Modifier,
									s.StartTime, s.EndTime, s.Duration,
									s.Cancel, s.Repeat, 
									s.RepeatFrequency, s.RepeatModifier,
									out iInsertScheduleId))
								{
									sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
									// Schedules already inserted for this group are not deleted
									// one by one here; only the two group rows are removed.
									sx_Delete_ScheduleGroup.Execute(iScheduleId);

									Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, 
										"Error executing stored procedure sx_Insert_Schedule");
									return false;
								}

								//build the return value
								newSchedule.Schedules[i] = new Schedule();
								newSchedule.Schedules[i].ScheduleId = iInsertScheduleId;
								newSchedule.Schedules[i].ScheduleGroupId = s.ScheduleGroupId;
								newSchedule.Schedules[i].Index = s.Index;
								newSchedule.Schedules[i].Frequency = s.Frequency;
								newSchedule.Schedules[i].Modifier = s.Modifier;
								newSchedule.Schedules[i].StartTime = s.StartTime;
								newSchedule.Schedules[i].EndTime = s.EndTime;
								newSchedule.Schedules[i].Duration = s.Duration;
								newSchedule.Schedules[i].Cancel = s.Cancel;
								newSchedule.Schedules[i].Repeat = s.Repeat;
								newSchedule.Schedules[i].RepeatFrequency = s.RepeatFrequency;
								newSchedule.Schedules[i].RepeatModifier = s.RepeatModifier;

								i++;
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Checking for nonzero ids removes only the rows that were actually created before
				// the exception.
				if (iReportScheduleGroupId != 0)
				{
					sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
				}
				if (iScheduleId != 0)
				{
					sx_Delete_ScheduleGroup.Execute(iScheduleId);
				}

				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
