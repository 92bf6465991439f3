/*
 * Maps the PoliciesForSnapshotsInUse table, an int snapshotinuse_dbid and a string policy_uri per
 * row, onto an NBaseTable subclass; both constructors set the inherited InternalTableName to that
 * table name.
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class PoliciesForSnapshotsInUse : NBaseTable
	{
		//variables
		public const string ms_fld_snapshotinuse_dbid = "snapshotinuse_dbid";
		[ColumnAttributes (ms_fld_snapshotinuse_dbid)]
		public int snapshotinuse_dbid;
		public const string ms_fld_policy_uri = "policy_uri";
		/// <summary>
		/// policy_uri is held as a plain string; no parsing or validation happens in this class.
		/// </summary>
		[ColumnAttributes (ms_fld_policy_uri)]
		public string policy_uri;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "PoliciesForSnapshotsInUse");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public PoliciesForSnapshotsInUse() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public PoliciesForSnapshotsInUse(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
