using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;
using RemotingTypes;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Deletes the row of one agent.
	/// </summary>
	public sealed class sx_Delete_Agent
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; the parameter names below must match
		/// that procedure's declared parameters.
		/// </summary>
		const string ms_strProcedureName = "sx_Delete_Agent";

		private sx_Delete_Agent()
		{
		}
		/// <summary>
		/// Deletes the agent of the type on the machine. Returns false when the procedure reports a nonzero
		/// result (no such row) or any exception is thrown.
		/// </summary>
		public static bool Execute(Enums.AgentType eType, string strMachineName)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "type";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = (int) eType;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "agents_machine";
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
