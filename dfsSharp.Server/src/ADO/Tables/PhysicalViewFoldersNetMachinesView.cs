/*
 * Maps PhysicalViewFoldersNetMachinesView, which adds three fsnode and machine columns to the
 * three PhysicalViewFolders columns. It declares those folder columns again under the same names
 * rather than deriving from PhysicalViewFolders, so a change to them must be made in both classes.
 * Both constructors set the inherited InternalTableName to the view name.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class PhysicalViewFoldersNetMachinesView : NBaseTable
	{
		//variables
		public const string ms_fld_pvfolder_id = "pvfolder_id";
		[ColumnAttributes (ms_fld_pvfolder_id)]
		public Int32 	pvfolder_id;
		public const string ms_fld_pvfolder_name = "pvfolder_name";
		[ColumnAttributes (ms_fld_pvfolder_name)]
		public string pvfolder_name;
		public const string ms_fld_pvfolder_parentid = "pvfolder_parentid";
		[ColumnAttributes (ms_fld_pvfolder_parentid)]
		public Int32 	pvfolder_parentid;
		public const string ms_fld_fsnode_id = "fsnode_id";
		/// <summary>
		/// fsnode_id and machine_fsnodeid are Int64, matching NsRootsView.fsnode_id rather than the
		/// Int32 folder ids above.
		/// </summary>
		[ColumnAttributes (ms_fld_fsnode_id)]
		public Int64 fsnode_id;
		public const string ms_fld_machine_fsnodeid = "machine_fsnodeid";
		[ColumnAttributes (ms_fld_machine_fsnodeid)]
		public Int64 machine_fsnodeid;
		public const string ms_fld_fsnode_name = "fsnode_name";
		[ColumnAttributes (ms_fld_fsnode_name)]
		public string fsnode_name;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "PhysicalViewFoldersNetMachinesView");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public PhysicalViewFoldersNetMachinesView() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public PhysicalViewFoldersNetMachinesView(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
