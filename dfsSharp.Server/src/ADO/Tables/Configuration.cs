/*
 * Maps the Configuration table's three string columns, config_name, config_type and config_value,
 * onto the fields ConfigName, SystemType and ConfigValue; both constructors set the inherited
 * InternalTableName to "Configuration".
 */
using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	public class Configuration : NBaseTable
	{
		//variables
		public const string ms_fld_Name = "config_name";
		[ColumnAttributes (ms_fld_Name)]
		public string ConfigName;
		public const string ms_fld_Type = "config_type";
		/// <summary>
		/// Column config_type lands in the field SystemType, so the column and field names do not
		/// line up.
		/// </summary>
		[ColumnAttributes (ms_fld_Type)]
		public string SystemType;
		public const string ms_fld_Value = "config_value";
		[ColumnAttributes (ms_fld_Value)]
		public string ConfigValue;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "Configuration");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public Configuration() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public Configuration(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
