/*
 * Maps NsRootsView onto an NBaseTable subclass, one public field per column, each tied by
 * ColumnAttributes to the column named in the constant above it. The thirty-eight columns fall
 * into four runs by prefix: two fsnode, eleven nsroot, nine nsrootmon and sixteen nscaps columns.
 * NsRootsViewWithFullName derives from this class and inherits all of them. Both constructors set
 * the inherited InternalTableName to "NsRootsView".
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class NsRootsView : NBaseTable
	{
		//variables
		public const string ms_fld_fsnode_id = "fsnode_id";
		/// <summary>
		/// fsnode_id is Int64, the same type PhysicalViewFoldersNetMachinesView uses for its
		/// fsnode_id, so values move between the two without conversion.
		/// </summary>
		[ColumnAttributes (ms_fld_fsnode_id)]
		public Int64 fsnode_id;
		public const string ms_fld_fsnode_name = "fsnode_name";
		[ColumnAttributes (ms_fld_fsnode_name)]
		public string fsnode_name;
		public const string ms_fld_nsroot_showintree = "nsroot_showintree";
		/// <summary>
		/// Boolean columns are false and Int32 columns 0 on an instance not loaded from a row.
		/// </summary>
		[ColumnAttributes (ms_fld_nsroot_showintree)]
		public Boolean nsroot_showintree;
		public const string ms_fld_nsroot_type = "nsroot_type";
		[ColumnAttributes (ms_fld_nsroot_type)]
		public Int32 nsroot_type;
		public const string ms_fld_nsroot_timeout = "nsroot_timeout";
		[ColumnAttributes (ms_fld_nsroot_timeout)]
		public Int32 nsroot_timeout;
		public const string ms_fld_nsroot_comment = "nsroot_comment";
		[ColumnAttributes (ms_fld_nsroot_comment)]
		public string nsroot_comment;
		public const string ms_fld_nsroot_adcreationtime = "nsroot_adcreationtime";
		/// <summary>
		/// The five time columns from nsroot_adcreationtime to nsroot_creationtime are non-nullable
		/// DateTime, so each is DateTime.MinValue on a new instance.
		/// </summary>
		[ColumnAttributes (ms_fld_nsroot_adcreationtime)]
		public DateTime nsroot_adcreationtime;
		public const string ms_fld_nsroot_adlastmodificationtime = "nsroot_adlastmodificationtime";
		[ColumnAttributes (ms_fld_nsroot_adlastmodificationtime)]
		public DateTime nsroot_adlastmodificationtime;
		public const string ms_fld_nsroot_adusnchanged = "nsroot_adusnchanged";
		[ColumnAttributes (ms_fld_nsroot_adusnchanged)]
		public DateTime nsroot_adusnchanged;
		public const string ms_fld_nsroot_lastmodification = "nsroot_lastmodification";
		[ColumnAttributes (ms_fld_nsroot_lastmodification)]
		public DateTime nsroot_lastmodification;
		public const string ms_fld_nsroot_creationtime = "nsroot_creationtime";
		[ColumnAttributes (ms_fld_nsroot_creationtime)]
		public DateTime nsroot_creationtime;
		public const string ms_fld_nsroot_blobsize = "nsroot_blobsize";
		[ColumnAttributes (ms_fld_nsroot_blobsize)]
		public Int32 nsroot_blobsize;
		public const string ms_fld_nsroot_frsstatus = "nsroot_frsstatus";
		[ColumnAttributes (ms_fld_nsroot_frsstatus)]
		public Int32 nsroot_frsstatus;
		public const string ms_fld_nsrootmon_root_enabled = "nsrootmon_root_enabled";
		/// <summary>
		/// Each of the three nsrootmon scopes (root, link and storage) has the same shape: a
		/// Boolean enabled column followed by Int32 online and offline columns, in that order.
		/// </summary>
		[ColumnAttributes (ms_fld_nsrootmon_root_enabled)]
		public Boolean nsrootmon_root_enabled;
		public const string ms_fld_nsrootmon_root_online = "nsrootmon_root_online";
		/// <summary>
		/// nsrootmon_root_online and nsrootmon_root_offline are Int32, not Boolean like the enabled
		/// column before them.
		/// </summary>
		[ColumnAttributes (ms_fld_nsrootmon_root_online)]
		public Int32 nsrootmon_root_online;
		public const string ms_fld_nsrootmon_root_offline = "nsrootmon_root_offline";
		[ColumnAttributes (ms_fld_nsrootmon_root_offline)]
		public Int32 nsrootmon_root_offline;
		public const string ms_fld_nsrootmon_link_enabled = "nsrootmon_link_enabled";
		[ColumnAttributes (ms_fld_nsrootmon_link_enabled)]
		public Boolean nsrootmon_link_enabled;
		public const string ms_fld_nsrootmon_link_online = "nsrootmon_link_online";
		[ColumnAttributes (ms_fld_nsrootmon_link_online)]
		public Int32 nsrootmon_link_online;
		public const string ms_fld_nsrootmon_link_offline = "nsrootmon_link_offline";
		[ColumnAttributes (ms_fld_nsrootmon_link_offline)]
		public Int32 nsrootmon_link_offline;
		public const string ms_fld_nsrootmon_storage_enabled = "nsrootmon_storage_enabled";
		[ColumnAttributes (ms_fld_nsrootmon_storage_enabled)]
		public Boolean nsrootmon_storage_enabled;
		public const string ms_fld_nsrootmon_storage_online = "nsrootmon_storage_online";
		[ColumnAttributes (ms_fld_nsrootmon_storage_online)]
		public Int32 nsrootmon_storage_online;
		public const string ms_fld_nsrootmon_storage_offline = "nsrootmon_storage_offline";
		[ColumnAttributes (ms_fld_nsrootmon_storage_offline)]
		public Int32 nsrootmon_storage_offline;
		public const string ms_fld_nscaps_root_timeout = "nscaps_root_timeout";
		/// <summary>
		/// The nscaps columns are grouped by scope as well: seven root, six link and three storage
		/// entries.
		/// </summary>
		[ColumnAttributes (ms_fld_nscaps_root_timeout)]
		public Boolean nscaps_root_timeout;
		public const string ms_fld_nscaps_root_comment = "nscaps_root_comment";
		[ColumnAttributes (ms_fld_nscaps_root_comment)]
		public Boolean nscaps_root_comment;
		public const string ms_fld_nscaps_root_adtimestamps = "nscaps_root_adtimestamps";
		[ColumnAttributes (ms_fld_nscaps_root_adtimestamps)]
		public Boolean nscaps_root_adtimestamps;
		public const string ms_fld_nscaps_root_frs = "nscaps_root_frs";
		[ColumnAttributes (ms_fld_nscaps_root_frs)]
		public Boolean nscaps_root_frs;
		public const string ms_fld_nscaps_root_blobsize = "nscaps_root_blobsize";
		[ColumnAttributes (ms_fld_nscaps_root_blobsize)]
		public Boolean nscaps_root_blobsize;
		public const string ms_fld_nscaps_root_delete = "nscaps_root_delete";
		[ColumnAttributes (ms_fld_nscaps_root_delete)]
		public Boolean nscaps_root_delete;
		public const string ms_fld_nscaps_root_maxstorage = "nscaps_root_maxstorage";
		/// <summary>
		/// nscaps_root_maxstorage is the only Int32 among the sixteen nscaps columns; every other
		/// one, including nscaps_link_maxstorage, is Boolean.
		/// </summary>
		[ColumnAttributes (ms_fld_nscaps_root_maxstorage)]
		public Int32 nscaps_root_maxstorage;
		public const string ms_fld_nscaps_link_timeout = "nscaps_link_timeout";
		/// <summary>
		/// The link capabilities start here; nscaps_link_timeout and nscaps_link_comment match
		/// their root counterparts' names apart from the scope.
		/// </summary>
		[ColumnAttributes (ms_fld_nscaps_link_timeout)]
		public Boolean nscaps_link_timeout;
		public const string ms_fld_nscaps_link_comment = "nscaps_link_comment";
		[ColumnAttributes (ms_fld_nscaps_link_comment)]
		public Boolean nscaps_link_comment;
		public const string ms_fld_nscaps_link_dfsvolstate = "nscaps_link_dfsvolstate";
		[ColumnAttributes (ms_fld_nscaps_link_dfsvolstate)]
		public Boolean nscaps_link_dfsvolstate;
		public const string ms_fld_nscaps_link_guid = "nscaps_link_guid";
		[ColumnAttributes (ms_fld_nscaps_link_guid)]
		public Boolean nscaps_link_guid;
		public const string ms_fld_nscaps_link_maxstorage = "nscaps_link_maxstorage";
		[ColumnAttributes (ms_fld_nscaps_link_maxstorage)]
		public Boolean nscaps_link_maxstorage;
		public const string ms_fld_nscaps_link_weight = "nscaps_link_weight";
		[ColumnAttributes (ms_fld_nscaps_link_weight)]
		public Boolean nscaps_link_weight;
		public const string ms_fld_nscaps_storage_offline = "nscaps_storage_offline";
		/// <summary>
		/// Storage capabilities have no root or link counterparts by name: offline, deeptargets and
		/// nativeprotocol appear only under storage.
		/// </summary>
		[ColumnAttributes (ms_fld_nscaps_storage_offline)]
		public Boolean nscaps_storage_offline;
		public const string ms_fld_nscaps_storage_deeptargets = "nscaps_storage_deeptargets";
		[ColumnAttributes (ms_fld_nscaps_storage_deeptargets)]
		public Boolean nscaps_storage_deeptargets;
		public const string ms_fld_nscaps_storage_nativeprotocol = "nscaps_storage_nativeprotocol";
		[ColumnAttributes (ms_fld_nscaps_storage_nativeprotocol)]
		public Boolean nscaps_storage_nativeprotocol;



		// -------------------------------
		public static string TableName
		{
			get 
			{
				// Static, so NsRootsViewWithFullName declares its own TableName that hides this
				// one instead of overriding it.
				return ( "NsRootsView");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public NsRootsView() : base()
		{
			// When a NsRootsViewWithFullName is built, this constructor runs first and sets
			// "NsRootsView", and the derived constructor then replaces it.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public NsRootsView(string strConnectionString) : base ( strConnectionString )
		{
			// Passes the connection string to NBaseTable before setting the table name.
			InternalTableName = TableName;
		}
	};
}
