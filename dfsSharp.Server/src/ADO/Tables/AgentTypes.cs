/*
 * Maps the AgentTypes table onto an NBaseTable subclass. Each public field carries a
 * ColumnAttributes naming its column through the constant above it, and both constructors set the
 * inherited InternalTableName to the static TableName.
 */
using System;

using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class AgentTypes : NBaseTable
	{
		//variables
		public const string ms_fld_type = "Type";
		[ColumnAttributes (ms_fld_type)]
		public Int32 Type;
		public const string ms_fld_AgentTypes_defaultlistenport = "defaultlistenport";
		/// <summary>
		/// The column is lowercase defaultlistenport while the field is DefaultListenPort; the
		/// attribute's string, not the field name, names the column.
		/// </summary>
		[ColumnAttributes (ms_fld_AgentTypes_defaultlistenport)]
		public Int32 DefaultListenPort;
		public const string ms_fld_AgentTypes_defaultuser = "defaultuser";
		[ColumnAttributes (ms_fld_AgentTypes_defaultuser)]
		public string DefaultUser;
		public const string ms_fld_AgentTypes_PlatformType = "PlatformType";
		[ColumnAttributes (ms_fld_AgentTypes_PlatformType)]
		public Int32 PlatformType;
		/// <summary>
		/// The column names that criteria and select lists are built from.
		/// </summary>
		public sealed class Fields
		{
			/// <summary>
			/// Fields repeats only two of the four column names, Type and PlatformType, so
			/// DefaultListenPort and DefaultUser have no entry here.
			/// </summary>
			public const string Type = ms_fld_type;
			public const string PlatformType = ms_fld_AgentTypes_PlatformType;
		}

		// -------------------------------
		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "AgentTypes");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public AgentTypes() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public AgentTypes(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
