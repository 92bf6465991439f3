/*
 * Maps one row of the ReportDefinitions table onto public fields. Each field carries a
 * ColumnAttributes that names its column, and each column name is also a public constant, so other
 * code can use it without repeating the literal. report_scope_group_id and report_folder_id use
 * the same column names as the keys of ReportScopeGroups and ReportFolders.
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// Report definitions. A NULL scope group or folder id reads as 0, meaning none.
	/// </summary>
	public class ReportDefinitions : NBaseTable
	{
		//variables
		public const string report_id_ColumnName = "report_id";
		[ColumnAttributes (report_id_ColumnName)]
		public int report_id;
		/// <summary>
		/// This literal is declared again, separately, in ReportScopeGroups and ReportScopePaths.
		/// Renaming the column means changing every copy.
		/// </summary>
		public const string xcs_COL_REPORT_SCOPE_GROUP_ID = "report_scope_group_id";
		[ColumnAttributes (xcs_COL_REPORT_SCOPE_GROUP_ID)]
		public int report_scope_group_id;
		public const string ms_fld_report_name = "report_name";
		[ColumnAttributes (ms_fld_report_name)]
		public string report_name;
		public const string ms_fld_report_publish = "report_publish";
		[ColumnAttributes (ms_fld_report_publish)]
		public bool report_publish;
		public const string ms_fld_report_archive_count = "report_archive_count";
		[ColumnAttributes (ms_fld_report_archive_count)]
		public int report_archive_count;
		public const string ms_fld_report_type = "report_type";
		[ColumnAttributes (ms_fld_report_type)]
		public string report_type;
		public const string ms_fld_report_alternate_output = "report_alternate_output";
		[ColumnAttributes (ms_fld_report_alternate_output)]
		public int report_alternate_output;
		public const string ms_fld_report_alternate_output_batch = "report_alternate_output_batch";
		[ColumnAttributes (ms_fld_report_alternate_output_batch)]
		public string report_alternate_output_batch;
		public const string ms_fld_report_metadata = "report_metadata";
		[ColumnAttributes (ms_fld_report_metadata)]
		public string report_metadata;
		/// <summary>
		/// The same string is declared again in ReportFolders, where it names that table's own id.
		/// </summary>
		public const string report_folder_id_ColumnName = "report_folder_id";
		[ColumnAttributes (report_folder_id_ColumnName)]
		public int report_folder_id;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "ReportDefinitions");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public ReportDefinitions() : base()
		{
			// This is set after the base constructor has run, so both constructors end up with the
			// same table name.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public ReportDefinitions(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
