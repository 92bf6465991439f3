using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Inserts one configuration value.
	/// </summary>
	public sealed class sx_Insert_Configuration
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; the parameter names below must match
		/// that procedure's declared parameters.
		/// </summary>
		const string ms_strProcedureName = "sx_Insert_Configuration";

		private sx_Insert_Configuration()
		{
		}
		/// <summary>
		/// Inserts the value of strName with its type name and its text. Returns false on a nonzero
		/// procedure result or on any exception.
		/// </summary>
		public static bool Execute(string strName, string strType, string strValue)
		{
			return Execute(ms_strProcedureName, strName, strType, strValue);
		}

		/// <summary>
		/// Runs strProcedureName, a procedure that takes the same parameters (such as sx_Update_Configuration).
		/// </summary>
		internal static bool Execute(string strProcedureName, string strName, string strType, string strValue)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "config_name";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strName;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "config_type";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strType;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "config_value";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strValue;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					strProcedureName,
					parameters,
					out outputParameters);
				if (iRet != 0)
				{
					return false;
				}
			}
			catch (Exception exception)
			{
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
