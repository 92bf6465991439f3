/*
 * Maps the Machines table onto an NBaseTable subclass with twenty-five public fields, each tied by
 * ColumnAttributes to the column named in the constant above it. Several field names differ from
 * their columns, so the constants, not the field names, give the column names. Thirteen
 * descriptive fields come first, then eight throttle schedule fields and four trailing fields.
 * Both constructors set the inherited InternalTableName to "Machines"; the second passes its
 * connection string to the base.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	//   Fields must be declared here in the same order they appear in the database table
	public class Machines : NBaseTable
	{
		//variables
		public const string ms_fld_machine_id = "machine_id";
		[ColumnAttributes (ms_fld_machine_id)]
		public Int32	Id;
		public const string ms_fld_machine_name = "machine_name";
		[ColumnAttributes (ms_fld_machine_name)]
		public string Name;
		public const string ms_fld_machine_isreplagentdeployable = "machine_isreplagentdeployable";
		[ColumnAttributes (ms_fld_machine_isreplagentdeployable)]
		public Boolean IsReplAgentDeployable;
		public const string ms_fld_machine_triedtodeploy = "machine_triedtodeploy";
		[ColumnAttributes (ms_fld_machine_triedtodeploy)]
		public Boolean TriedToDeploy;
		public const string ms_fld_machine_isimpossibletodeploy = "machine_isimpossibletodeploy";
		[ColumnAttributes (ms_fld_machine_isimpossibletodeploy)]
		public Boolean IsImpossibleToDeploy;
		public const string ms_fld_machine_sploink = "machine_sploink";
		/// <summary>
		/// The column named by ms_fld_machine_sploink is mapped to ShellCredentials; search for the
		/// constant, not the field name, when tracing this column.
		/// </summary>
		[ColumnAttributes (ms_fld_machine_sploink)]
		public string ShellCredentials;
		public const string ms_fld_machine_extendedinfo  = "machine_extendedinfo";
		[ColumnAttributes (ms_fld_machine_extendedinfo)]
		public string ExtendedInfo;
		public const string ms_fld_machine_filesystemssupported = "machine_filesystemssupported";
		[ColumnAttributes (ms_fld_machine_filesystemssupported)]
		public Int32	FileSystemsSupported;
		public const string ms_fld_machine_SNMPcommunity = "machine_SNMPcommunity";
		[ColumnAttributes (ms_fld_machine_SNMPcommunity)]
		public string SNMPCommunity;
		public const string ms_fld_machine_hostingfiler = "machine_hostingfiler";
		[ColumnAttributes (ms_fld_machine_hostingfiler)]
		public string HostingFiler;
		public const string ms_fld_machine_lastmodificationtime = "machine_lastmodificationtime";
		/// <summary>
		/// Column machine_lastmodificationtime maps to LastModification, and
		/// machine_userdecideplatformid below maps to PlatformId.
		/// </summary>
		[ColumnAttributes (ms_fld_machine_lastmodificationtime)]
		public DateTime LastModification;
		public const string ms_fld_machine_userdecideplatformid = "machine_userdecideplatformid";
		[ColumnAttributes (ms_fld_machine_userdecideplatformid)]
		public Int32	PlatformId;
		public const string ms_fld_machine_ischangejournalenabled = "machine_ischangejournalenabled";
		[ColumnAttributes (ms_fld_machine_ischangejournalenabled)]
		public Boolean ChangeJournalEnabled;
		// Schedule data:
		public const string ms_fld_machine_throttlescheduleweekdaystart = "machine_throttlescheduleweekdaystart";
		/// <summary>
		/// Weekday and weekend each have the same four columns: a start and an end held as Int64,
		/// then a business-hour and a non-business-hour value held as Int32.
		/// </summary>
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekdaystart)]
		public Int64 WeekdayStart;
		public const string ms_fld_machine_throttlescheduleweekdayend = "machine_throttlescheduleweekdayend";
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekdayend)]
		public Int64 WeekdayEnd;
		public const string ms_fld_machine_throttlescheduleweekdaybusinesshourvalue = "machine_throttlescheduleweekdaybusinesshourvalue";
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekdaybusinesshourvalue)]
		public Int32 WeekdayBusinessHourValue;
		public const string ms_fld_machine_throttlescheduleweekdaynonbusinesshourvalue = "machine_throttlescheduleweekdaynonbusinesshourvalue";
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekdaynonbusinesshourvalue)]
		public Int32 WeekdayNonBusinessHourValue;
		public const string ms_fld_machine_throttlescheduleweekendstart = "machine_throttlescheduleweekendstart";
		/// <summary>
		/// The weekend group mirrors the weekday group column for column, in the same order.
		/// </summary>
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekendstart)]
		public Int64 WeekendStart;
		public const string ms_fld_machine_throttlescheduleweekendend = "machine_throttlescheduleweekendend";
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekendend)]
		public Int64 WeekendEnd;
		public const string ms_fld_machine_throttlescheduleweekendbusinesshourvalue = "machine_throttlescheduleweekendbusinesshourvalue";
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekendbusinesshourvalue)]
		public Int32 WeekendBusinessHourValue;
		public const string ms_fld_machine_throttlescheduleweekendnonbusinesshourvalue = "machine_throttlescheduleweekendnonbusinesshourvalue";
		[ColumnAttributes (ms_fld_machine_throttlescheduleweekendnonbusinesshourvalue)]
		public Int32 WeekendNonBusinessHourValue;
		public const string ms_fld_machine_shelltype  = "machine_shelltype";
		[ColumnAttributes (ms_fld_machine_shelltype)]
		public Int32 ShellType;
		public const string ms_fld_machine_nfsuserid = "machine_nfsuserid";
		/// <summary>
		/// NfsUserId and NfsGroupId are Int32 and are 0 on a new instance, as are all the numeric
		/// fields.
		/// </summary>
		[ColumnAttributes (ms_fld_machine_nfsuserid)]
		public Int32 NfsUserId;
		public const string ms_fld_machine_nfsgroupid = "machine_nfsgroupid";
		[ColumnAttributes (ms_fld_machine_nfsgroupid)]
		public Int32 NfsGroupId;
		public const string ms_fld_machine_ppkfile  = "machine_ppkfile";
		[ColumnAttributes (ms_fld_machine_ppkfile)]
		public string PPKFile;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				// Returned unchanged for every instance; both constructors copy it into
				// InternalTableName.
				return ( "Machines");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public Machines() : base()
		{
			// Runs after NBaseTable's parameterless constructor, so InternalTableName is assigned
			// once the base is built.
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public Machines(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
