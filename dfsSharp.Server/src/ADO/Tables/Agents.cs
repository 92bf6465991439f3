/*
 * Maps the Agents table onto an NBaseTable subclass, one public field per column, each tied to its
 * column by a ColumnAttributes whose name comes from the constant above it. The default
 * constructor and the connection-string constructor both set the inherited InternalTableName to
 * "Agents"; the second also passes its string to the base.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class Agents : NBaseTable
	{
		//variables
		public const string ms_fld_type = "type";
		[ColumnAttributes (ms_fld_type)]
		public int type;
		public const string ms_fld_agents_machine = "agents_machine";
		[ColumnAttributes (ms_fld_agents_machine)]
		public string agents_machine;
		public const string ms_fld_agents_version = "agents_version";
		[ColumnAttributes (ms_fld_agents_version)]
		public string agents_version;
		public const string ms_fld_agents_username = "agents_username";
		[ColumnAttributes (ms_fld_agents_username)]
		public string agents_username;
		public const string ms_fld_agents_servername = "agents_servername";
		[ColumnAttributes (ms_fld_agents_servername)]
		public string agents_servername;
		public const string ms_fld_agents_amIallowedToTalk = "agents_amIallowedToTalk";
		[ColumnAttributes (ms_fld_agents_amIallowedToTalk)]
		public bool agents_amIallowedToTalk;
		public const string ms_fld_agents_AmITheOwner = "agents_AmITheOwner";
		[ColumnAttributes (ms_fld_agents_AmITheOwner)]
		public bool agents_AmITheOwner;
		public const string ms_fld_agents_status = "agents_status";
		[ColumnAttributes (ms_fld_agents_status)]
		public int agents_status;
		public const string ms_fld_agents_brandvalue = "agents_brandvalue";
		/// <summary>
		/// Column agents_brandvalue is lowercase while the field is agents_BrandValue; renaming the
		/// field leaves the column name unchanged because the attribute carries the constant.
		/// </summary>
		[ColumnAttributes (ms_fld_agents_brandvalue)]
		public int agents_BrandValue;
		public const string ms_fld_agents_listenport = "agents_listenport";
		[ColumnAttributes (ms_fld_agents_listenport)]
		public int agents_listenport;
		public const string ms_fld_agents_DateInstalled = "agents_DateInstalled";
		/// <summary>
		/// agents_DateInstalled and agents_LastHealthCheck are non-nullable DateTime, so on an
		/// instance not loaded from a row they hold DateTime.MinValue.
		/// </summary>
		[ColumnAttributes (ms_fld_agents_DateInstalled)]
		public DateTime agents_DateInstalled;
		public const string ms_fld_agents_LastHealthCheck = "agents_LastHealthCheck";
		[ColumnAttributes (ms_fld_agents_LastHealthCheck)]
		public DateTime agents_LastHealthCheck;
		public const string ms_fld_agents_eventrecordid = "agents_eventrecordid";
		[ColumnAttributes (ms_fld_agents_eventrecordid)]
		public int agents_eventrecordid;
		public const string ms_fld_agents_role = "agents_role";
		[ColumnAttributes (ms_fld_agents_role)]
		public int agents_role;
		public const string ms_fld_agents_GUID = "agents_GUID";
		/// <summary>
		/// agents_GUID is held as a string rather than a Guid.
		/// </summary>
		[ColumnAttributes (ms_fld_agents_GUID)]
		public string agents_GUID;
		public const string ms_fld_agents_platformtype = "agents_platformtype";
		[ColumnAttributes (ms_fld_agents_platformtype)]
		public int agents_platformtype;
		/// <summary>
		/// The column names that criteria and select lists are built from.
		/// </summary>
		public sealed class Fields
		{
			/// <summary>
			/// Fields names only two of the sixteen columns, type and agents_machine; within this
			/// class the other fourteen are reachable only through the ms_fld_ constants.
			/// </summary>
			public const string type = ms_fld_type;
			public const string agents_machine = ms_fld_agents_machine;
		}
        

		// -------------------------------
		// -------------------------------
		public static string TableName
		{
			get 
			{
				// Used by both constructors to set the inherited table name.
				return ( "Agents");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public Agents() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public Agents(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
