/*
 * Maps a row of ReportFolders to public fields. report_parent_folder_id refers to another row's
 * report_folder_id, so the folders form a tree.
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// Report folders. A NULL parent id, read as 0, marks a top-level folder.
	/// </summary>
	public class ReportFolders : NBaseTable
	{
		//variables
		public const string report_folder_id_ColumnName = "report_folder_id";
		[ColumnAttributes (report_folder_id_ColumnName)]
		public int report_folder_id;
		public const string ms_fld_report_folder_name = "report_folder_name";
		[ColumnAttributes (ms_fld_report_folder_name)]
		public string report_folder_name;
		public const string report_parent_folder_id_ColumnName = "report_parent_folder_id";
		[ColumnAttributes (report_parent_folder_id_ColumnName)]
		public int report_parent_folder_id;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "ReportFolders");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public ReportFolders() : base()
		{
			// This is assigned in both constructors, so the name is the same whichever one the
			// caller uses.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public ReportFolders(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
