/*
 * Extends NsRootsView with three string columns, fsnode_type, fsnode_parentid and fsnode_fullname,
 * and points the inherited InternalTableName at NsRootsViewWithFullName.
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class NsRootsViewWithFullName : NsRootsView
	{
		//variables
		public const string ms_fld_fsnode_type = "fsnode_type";
		[ColumnAttributes (ms_fld_fsnode_type)]
		public string fsnode_type;
		public const string ms_fld_fsnode_parentid = "fsnode_parentid";
		[ColumnAttributes (ms_fld_fsnode_parentid)]
		public string fsnode_parentid;
		public const string ms_fld_fsnode_fullname = "fsnode_fullname";
		[ColumnAttributes (ms_fld_fsnode_fullname)]
		public string fsnode_fullname;

		// -------------------------------
		public static string TableName
		{
			// This static TableName hides NsRootsView.TableName, so inside this class TableName
			// resolves to "NsRootsViewWithFullName".
			get 
			{
				return ( "NsRootsViewWithFullName");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public NsRootsViewWithFullName() : base()
		{
			// NsRootsView's constructor has already set "NsRootsView"; this assignment overwrites
			// it, so the last name set is this class's.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public NsRootsViewWithFullName(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
