using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Deletes the machine row of a machine name.
	/// </summary>
	public sealed class sx_Delete_Machines
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; the parameter names below must match
		/// that procedure's declared parameters.
		/// </summary>
		const string ms_strProcedureName = "sx_Delete_Machines";

		private sx_Delete_Machines()
		{
		}
		/// <summary>
		/// Deletes the machine row of a machine name. Returns false when the procedure reports a nonzero result
		/// (no such row) or any exception is thrown.
		/// </summary>
		public static bool Execute(string strMachineName)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_name";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strMachineName;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				if (iRet != 0)
				{
					return false;
				}
			}
			catch (Exception exception)
			{
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", ms_strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
