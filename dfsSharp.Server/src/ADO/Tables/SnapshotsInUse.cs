/*
 * Maps a row of SnapshotsInUse, the table that sx_Insert_SnapshotInUse fills. Each column here
 * matches one of that procedure's parameter names. A row has two ids: snapshotinuse_dbid, the
 * integer key the procedure returns, and snapshotinuse_id, the snapshot's Guid.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// The snapshots in use; their policies are in PoliciesForSnapshotsInUse under snapshotinuse_dbid.
	/// </summary>
	public class SnapshotsInUse : NBaseTable
	{
		//variables
		public const string ms_fld_snapshotinuse_dbid = "snapshotinuse_dbid";
		[ColumnAttributes (ms_fld_snapshotinuse_dbid)]
		public int snapshotinuse_dbid;
		/// <summary>
		/// Unlike the other columns, this one has no snapshotinuse_ prefix, and the insert
		/// procedure sends it under this same name.
		/// </summary>
		public const string ms_fld_machine_name = "machine_name";
		[ColumnAttributes (ms_fld_machine_name)]
		public string machine_name;
		public const string ms_fld_snapshotinuse_machineplatformid = "snapshotinuse_machineplatformid";
		/// <summary>
		/// Holds the integer value of an Enums.PlatformType, as cast in sx_Insert_SnapshotInUse.
		/// Getting the enum back needs a cast the other way.
		/// </summary>
		[ColumnAttributes (ms_fld_snapshotinuse_machineplatformid)]
		public int snapshotinuse_machineplatformid;
		public const string ms_fld_snapshotinuse_sourcevolume = "snapshotinuse_sourcevolume";
		[ColumnAttributes (ms_fld_snapshotinuse_sourcevolume)]
		public string snapshotinuse_sourcevolume;
		public const string ms_fld_snapshotinuse_sourcepath = "snapshotinuse_sourcepath";
		[ColumnAttributes (ms_fld_snapshotinuse_sourcepath)]
		public string snapshotinuse_sourcepath;
		public const string ms_fld_snapshotinuse_id = "snapshotinuse_id";
		[ColumnAttributes (ms_fld_snapshotinuse_id)]
		public Guid snapshotinuse_id;
		public const string ms_fld_snapshotinuse_providertype = "snapshotinuse_providertype";
		/// <summary>
		/// Holds the integer value of an Enums.SnapshotProvider, stored the same way as the
		/// platform.
		/// </summary>
		[ColumnAttributes (ms_fld_snapshotinuse_providertype)]
		public int snapshotinuse_providertype;
		public const string ms_fld_snapshotinuse_exposedpath = "snapshotinuse_exposedpath";
		[ColumnAttributes (ms_fld_snapshotinuse_exposedpath)]
		public string snapshotinuse_exposedpath;
		public const string ms_fld_snapshotinuse_creationtime = "snapshotinuse_creationtime";
		[ColumnAttributes (ms_fld_snapshotinuse_creationtime)]
		public DateTime snapshotinuse_creationtime;
		public const string ms_fld_snapshotinuse_postexposesharedas = "snapshotinuse_postexposesharedas";
		[ColumnAttributes (ms_fld_snapshotinuse_postexposesharedas)]
		public string snapshotinuse_postexposesharedas;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "SnapshotsInUse");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public SnapshotsInUse() : base()
		{
			// This is assigned in both constructors, so either one binds the same table name.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public SnapshotsInUse(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
