using talsaTro.ADO;
using talsaTro;

namespace dfsSharp.Server.ADO.Tables
{
	// --------------------------------------------------
	/// <summary>
	/// The users whose credentials are vaulted; the secrets themselves are kept by the legacy subsystems.
	/// </summary>
	public class VaultedCredentials : NBaseTable
	{
		//variables
		public const string ms_fld_vaulted_name = "vaulted_name";
		[ColumnAttributes (ms_fld_vaulted_name)]
		public string Name;

		// -------------------------------
		public static string TableName
		{
			get 
			{
				return ( "VaultedCredentials");
			}
		}
		// -------------------------------
		// constructors:
		// -------------------------------
		public VaultedCredentials() : base()
		{
			InternalTableName = TableName;
		}
	    
		// -------------------------------
		public VaultedCredentials(string strConnectionString) : base ( strConnectionString )
		{
			InternalTableName = TableName;
		}
	};
}
