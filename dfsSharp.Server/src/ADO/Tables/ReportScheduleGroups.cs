/*
 * Maps a row of ReportScheduleGroups to public fields, with each column name also exposed as a
 * constant. Besides the name and the two batch strings, a row keeps three times for the group:
 * last start, last end and next run. ReportScopeGroups refers to these rows through the same
 * report_schedule_group_id column name.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// Report schedule groups; each links to its schedule group through Link_ReportScheduleGroup_ScheduleGroup.
	/// </summary>
	public class ReportScheduleGroups : NBaseTable
	{
		//variables
		public const string xcs_COL_REPORT_SCHEDULE_GROUP_ID = "report_schedule_group_id";
		[ColumnAttributes (xcs_COL_REPORT_SCHEDULE_GROUP_ID)]
		public int report_schedule_group_id;
		public const string ms_fld_report_schedule_group_name = "report_schedule_group_name";
		[ColumnAttributes (ms_fld_report_schedule_group_name)]
		public string report_schedule_group_name;
		public const string ms_fld_report_schedule_group_prebatch = "report_schedule_group_prebatch";
		[ColumnAttributes (ms_fld_report_schedule_group_prebatch)]
		public string report_schedule_group_prebatch;
		public const string ms_fld_report_schedule_group_postbatch = "report_schedule_group_postbatch";
		[ColumnAttributes (ms_fld_report_schedule_group_postbatch)]
		public string report_schedule_group_postbatch;
		public const string ms_fld_report_schedule_group_last_start_time = "report_schedule_group_last_start_time";
		/// <summary>
		/// DateTime is a value type, so these fields can never hold null. A field left unassigned
		/// holds DateTime.MinValue, and any NULL column still arrives here as some real DateTime.
		/// </summary>
		[ColumnAttributes (ms_fld_report_schedule_group_last_start_time)]
		public DateTime report_schedule_group_last_start_time;
		public const string ms_fld_report_schedule_group_last_end_time = "report_schedule_group_last_end_time";
		[ColumnAttributes (ms_fld_report_schedule_group_last_end_time)]
		public DateTime report_schedule_group_last_end_time;
		public const string ms_fld_report_schedule_group_next_run_time = "report_schedule_group_next_run_time";
		[ColumnAttributes (ms_fld_report_schedule_group_next_run_time)]
		public DateTime report_schedule_group_next_run_time;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "ReportScheduleGroups");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public ReportScheduleGroups() : base()
		{
			// This is assigned after the base constructor runs, so both constructors bind the same
			// table name.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public ReportScheduleGroups(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
