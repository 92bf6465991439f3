/*
 * Maps a row of ReportScopeGroups to public fields, with the column names exposed as constants.
 * report_schedule_group_id points each scope group at its row in ReportScheduleGroups.
 * ReportDefinitions and ReportScopePaths refer back to a scope group through
 * report_scope_group_id. A row also holds two batch strings and the start and end times of its
 * last run.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// Report scope groups, each under a report schedule group, with the name of its report database.
	/// </summary>
	public class ReportScopeGroups : NBaseTable
	{
		//variables
		public const string xcs_COL_REPORT_SCOPE_GROUP_ID = "report_scope_group_id";
		[ColumnAttributes (xcs_COL_REPORT_SCOPE_GROUP_ID)]
		public int report_scope_group_id;
		/// <summary>
		/// This string matches ReportScheduleGroups.xcs_COL_REPORT_SCHEDULE_GROUP_ID but is
		/// declared separately, so a rename must change both.
		/// </summary>
		public const string xcs_COL_REPORT_SCHEDULE_GROUP_ID = "report_schedule_group_id";
		[ColumnAttributes (xcs_COL_REPORT_SCHEDULE_GROUP_ID)]
		public int report_schedule_group_id;
		public const string ms_fld_report_scope_group_name = "report_scope_group_name";
		[ColumnAttributes (ms_fld_report_scope_group_name)]
		public string report_scope_group_name;
		public const string ms_fld_report_scope_group_dbname = "report_scope_group_dbname";
		[ColumnAttributes (ms_fld_report_scope_group_dbname)]
		public string report_scope_group_dbname;
		public const string ms_fld_report_scope_group_prebatch = "report_scope_group_prebatch";
		[ColumnAttributes (ms_fld_report_scope_group_prebatch)]
		public string report_scope_group_prebatch;
		public const string ms_fld_report_scope_group_postbatch = "report_scope_group_postbatch";
		[ColumnAttributes (ms_fld_report_scope_group_postbatch)]
		public string report_scope_group_postbatch;
		/// <summary>
		/// These are value-type DateTime fields, so they cannot be null. Unassigned, they hold
		/// DateTime.MinValue.
		/// </summary>
		public const string ms_fld_report_scope_group_last_start_time = "report_scope_group_last_start_time";
		[ColumnAttributes (ms_fld_report_scope_group_last_start_time)]
		public DateTime report_scope_group_last_start_time;
		public const string ms_fld_report_scope_group_last_end_time = "report_scope_group_last_end_time";
		[ColumnAttributes (ms_fld_report_scope_group_last_end_time)]
		public DateTime report_scope_group_last_end_time;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "ReportScopeGroups");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public ReportScopeGroups() : base()
		{
			// This is assigned in both constructors after the base one runs, so either one binds
			// the same table.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public ReportScopeGroups(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
