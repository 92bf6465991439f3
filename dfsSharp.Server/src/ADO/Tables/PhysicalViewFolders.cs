/*
 * Maps the PhysicalViewFolders table's id, name and parent id columns onto an NBaseTable subclass.
 * PhysicalViewFoldersWithFullNameView derives from it, and both constructors set the inherited
 * InternalTableName to "PhysicalViewFolders".
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class PhysicalViewFolders : NBaseTable
	{
		//variables
		public const string ms_fld_pvfolder_id = "pvfolder_id";
		[ColumnAttributes (ms_fld_pvfolder_id)]
		public Int32 	pvfolder_id;
		public const string ms_fld_pvfolder_name = "pvfolder_name";
		[ColumnAttributes (ms_fld_pvfolder_name)]
		public string pvfolder_name;
		public const string ms_fld_pvfolder_parentid = "pvfolder_parentid";
		/// <summary>
		/// pvfolder_parentid has the same Int32 type as pvfolder_id; as a non-nullable int it is 0
		/// on an instance not loaded from a row.
		/// </summary>
		[ColumnAttributes (ms_fld_pvfolder_parentid)]
		public Int32 	pvfolder_parentid;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "PhysicalViewFolders");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public PhysicalViewFolders() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public PhysicalViewFolders(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
