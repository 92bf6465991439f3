/*
 * Maps the two integer columns of the Link_ReportScheduleGroup_ScheduleGroup table, where each row
 * holds a report schedule group id and a schedgrp_id; both constructors set the inherited
 * InternalTableName to that table name.
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class Link_ReportScheduleGroup_ScheduleGroup : NBaseTable
	{
		//variables
		public const string ms_fld_report_schedule_group_id = "report_schedule_group_id";
		/// <summary>
		/// A second constant with the same string, "report_schedule_group_id", so either name can
		/// be used for this column.
		/// </summary>
		public const string xcs_COL_REPORT_SCHEDULE_GROUP_ID = ms_fld_report_schedule_group_id;
		[ColumnAttributes (ms_fld_report_schedule_group_id)]
		public int report_schedule_group_id;
		public const string ms_fld_schedgrp_id = "schedgrp_id";
		[ColumnAttributes (ms_fld_schedgrp_id)]
		public int schedgrp_id;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "Link_ReportScheduleGroup_ScheduleGroup");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public Link_ReportScheduleGroup_ScheduleGroup() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public Link_ReportScheduleGroup_ScheduleGroup(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
