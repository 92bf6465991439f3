using System;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Updates one configuration value.
	/// </summary>
	public sealed class sx_Update_Configuration
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; it takes the parameters of the procedure
		/// whose call Execute hands on to.
		/// </summary>
		const string ms_strProcedureName = "sx_Update_Configuration";

		private sx_Update_Configuration()
		{
		}
		/// <summary>
		/// Updates the value of strName with its type name and its text. Returns false on a nonzero
		/// procedure result or on any exception.
		/// </summary>
		public static bool Execute(string strName, string strType, string strValue)
		{
			return sx_Insert_Configuration.Execute(ms_strProcedureName, strName, strType, strValue);
		} 
	}
}
