/*
 * Extends PhysicalViewFolders with the string column pvfolder_fullname and retargets the inherited
 * InternalTableName to PhysicalViewFoldersWithFullNameView.
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class PhysicalViewFoldersWithFullNameView : PhysicalViewFolders
	{
		//variables
		public const string ms_fld_pvfolder_fullname = "pvfolder_fullname";
		[ColumnAttributes (ms_fld_pvfolder_fullname)]
		public string pvfolder_fullname;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "PhysicalViewFoldersWithFullNameView");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public PhysicalViewFoldersWithFullNameView() : base()
		{
			// PhysicalViewFolders' constructor runs first and sets its own name; this line
			// replaces it, and TableName here is this class's static property, which hides the
			// base one.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public PhysicalViewFoldersWithFullNameView(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
