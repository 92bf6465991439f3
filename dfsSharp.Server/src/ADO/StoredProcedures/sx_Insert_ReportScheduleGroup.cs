/*
 * Runs a chain of stored procedure wrappers in a fixed order, each using ids produced by the ones
 * before it. The report schedule group insert comes first, and its id goes to the link. The
 * schedule group insert yields an id that feeds both the link and every schedule insert. Each
 * failure branch calls the delete wrappers for the group rows that exist at that point. The catch
 * block decides what to delete by checking which of the two ids is still 0.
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
	/// Summary description for sx_Insert_ReportScheduleGroup.
	/// </summary>
	public sealed class sx_Insert_ReportScheduleGroup
	{
		const string ms_strProcedureName = "sx_Insert_ReportScheduleGroup";

		private sx_Insert_ReportScheduleGroup()
		{
		}
		/// <summary>
		/// Creates a report schedule group and, when oScheduleGroup is given, also its schedule
		/// group, the link between them and each schedule. newScheduleGroup returns copies that carry
		/// the new ids. On failure the rows created so far are deleted where shown, and false is
		/// returned.
		/// </summary>
		public static bool Execute(string strDisplayName, string strPreBatch, string strPostBatch, Guid evalAgent,
								   DateTime dtLastStartTime, DateTime dtLastEndTime, DateTime dtNextRunTime,
									ScheduleGroupObject oScheduleGroup,
									out int iReportScheduleGroupId, out ScheduleGroupObject newScheduleGroup)
		{
			int iRet;
			// Kept at 0 until sx_Insert_ScheduleGroup assigns it, so the catch block can tell
			// whether a schedule group row may exist.
			int iScheduleGroupId = 0;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			// Both outputs are set here because they must be assigned before the early returns.
			// newScheduleGroup stays null when no ScheduleGroupObject is passed.
			iReportScheduleGroupId = 0;
			newScheduleGroup = null;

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
				// Null and empty both become String.Empty, so a null batch is never sent from here
				// even though IsNullable is set; for example, null is sent as "" and "abc" as
				// "abc".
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
				// The DateTime arguments are value types, so a value is always sent for the three
				// time parameters.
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
					// Nothing has been created yet, so this path only logs at CRITICAL and returns
					// false, with no delete call.
					Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
					return false;
				}

				// From here on, the catch block deletes this row if anything later throws, because
				// the id is no longer 0.
				iReportScheduleGroupId = (int) NStoredProcedure.GetReturnValue(outputParameters, "report_schedule_group_id");

				//Insert the schedule group for this group (if we were passed one)
				if (oScheduleGroup != null)
				{
					//generate UID and pass as a parameter
					Guid gScheduleGroup = new Guid();
					// Each new schedule group gets a fresh Guid, which is returned in
					// newScheduleGroup.UID.
					gScheduleGroup = Guid.NewGuid();	

					// oScheduleGroup.Enabled and the new Guid are stored, and the new id comes
					// back in iScheduleGroupId. If this fails, only the report schedule group row
					// is deleted.
					if (!sx_Insert_ScheduleGroup.Execute(oScheduleGroup.Enabled, gScheduleGroup, out iScheduleGroupId))
					{
						sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
						Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, 
							"Error executing stored procedure sx_Insert_ScheduleGroup ");
						return false;
					}

					//Insert the link from ReportScheduleGroup to ScheduleGroup
					if (!sx_Insert_Link_ReportScheduleGroup_ScheduleGroup.Execute(iReportScheduleGroupId, iScheduleGroupId))
					{
						// Both group rows created so far get a delete call before returning false.
						sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
						sx_Delete_ScheduleGroup.Execute(iScheduleGroupId);
						Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, 
							"Error executing stored procedure sx_Insert_Link_ReportScheduleGroup_ScheduleGroup");
						return false;
					}

					//now save our output ScheduleGroupObject
					newScheduleGroup = new ScheduleGroupObject();
					newScheduleGroup.Enabled = oScheduleGroup.Enabled;
					newScheduleGroup.UID = gScheduleGroup;
					newScheduleGroup.Id = iScheduleGroupId;

					//Insert each schedule (usually there will be at least one)
					if (oScheduleGroup.Schedules != null)
					{
						// When Schedules is null or empty, no schedule is inserted and
						// newScheduleGroup.Schedules is not assigned here, yet the call still
						// returns true.
						if (oScheduleGroup.Schedules.Length > 0)
						{
							// The output array has the same length as the input, so slot i matches
							// input position i; for example, 3 schedules fill slots 0, 1 and 2.
							newScheduleGroup.Schedules = new Schedule[oScheduleGroup.Schedules.Length];

							int i = 0;
							int iInsertScheduleId = 0;
							foreach (Schedule s in oScheduleGroup.Schedules)
							{
								// This writes into the caller's Schedule object, so after the call
								// each input schedule also holds the new group id.
								s.ScheduleGroupId = iScheduleGroupId;

								if (!sx_Insert_Schedule.Execute(s.ScheduleGroupId, s.Index,
									s.Frequency, s.Modifier,
									s.StartTime, s.EndTime, s.Duration,
									s.Cancel, s.Repeat, 
									s.RepeatFrequency, s.RepeatModifier,
									out iInsertScheduleId))
								{
									// On a schedule insert failure, the report schedule group and
									// the schedule group each get a delete call before returning
									// false.
									sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
									sx_Delete_ScheduleGroup.Execute(iScheduleGroupId);

									Logging.LogPrintf(0, Logging.LogSeverity.CRITICAL, 
										"Error executing stored procedure sx_Insert_Schedule");
									return false;
								}

								//build the return value
								newScheduleGroup.Schedules[i] = new Schedule();
								newScheduleGroup.Schedules[i].ScheduleId = iInsertScheduleId;
								newScheduleGroup.Schedules[i].ScheduleGroupId = s.ScheduleGroupId;
								newScheduleGroup.Schedules[i].Index = s.Index;
								newScheduleGroup.Schedules[i].Frequency = s.Frequency;
								newScheduleGroup.Schedules[i].Modifier = s.Modifier;
								newScheduleGroup.Schedules[i].StartTime = s.StartTime;
								newScheduleGroup.Schedules[i].EndTime = s.EndTime;
								newScheduleGroup.Schedules[i].Duration = s.Duration;
								newScheduleGroup.Schedules[i].Cancel = s.Cancel;
								newScheduleGroup.Schedules[i].Repeat = s.Repeat;
								newScheduleGroup.Schedules[i].RepeatFrequency = s.RepeatFrequency;
								newScheduleGroup.Schedules[i].RepeatModifier = s.RepeatModifier;

								// i advances only after a successful insert, which keeps output
								// slots in step with input positions.
								i++;
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				// A non-zero id means that insert succeeded, so only created groups get a delete
				// call. For example, a throw after the first insert but before
				// sx_Insert_ScheduleGroup deletes only the report schedule group.
				if (iReportScheduleGroupId != 0)
				{
					sx_Delete_ReportScheduleGroup.Execute(iReportScheduleGroupId);
				}
				if (iScheduleGroupId != 0)
				{
					sx_Delete_ScheduleGroup.Execute(iScheduleGroupId);
				}

				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}

			// Reached only when every insert succeeded. newScheduleGroup is null here only when
			// oScheduleGroup was null.
			return true;
		} 
	}
}
