/*
 * Maps a row of ReportScopePaths to public fields. Each row holds one path string, tied to a scope
 * group through report_scope_group_id, so a group's paths are all the rows that carry its id.
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// The paths of the report scope groups.
	/// </summary>
	public class ReportScopePaths : NBaseTable
	{
		//variables
		public const string ms_fld_report_scope_path_id = "report_scope_path_id";
		[ColumnAttributes (ms_fld_report_scope_path_id)]
		public int report_scope_path_id;
		/// <summary>
		/// This is the same literal as in ReportScopeGroups, but declared separately.
		/// </summary>
		public const string xcs_COL_REPORT_SCOPE_GROUP_ID = "report_scope_group_id";
		[ColumnAttributes (xcs_COL_REPORT_SCOPE_GROUP_ID)]
		public int report_scope_group_id;
		public const string ms_fld_report_scope_path = "report_scope_path";
		[ColumnAttributes (ms_fld_report_scope_path)]
		public string report_scope_path;
		public const string ms_fld_report_scope_path_type = "report_scope_path_type";
		[ColumnAttributes (ms_fld_report_scope_path_type)]
		public int report_scope_path_type;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "ReportScopePaths");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public ReportScopePaths() : base()
		{
			// This is assigned in both constructors, so either one binds the same table name.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public ReportScopePaths(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
