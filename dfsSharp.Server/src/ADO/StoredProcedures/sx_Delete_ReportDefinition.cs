using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Deletes one report definition.
	/// </summary>
	public sealed class sx_Delete_ReportDefinition
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; the parameter names below must match
		/// that procedure's declared parameters.
		/// </summary>
		const string ms_strProcedureName = "sx_Delete_ReportDefinition";

		private sx_Delete_ReportDefinition()
		{
		}
		/// <summary>
		/// Deletes one report definition. Returns false when the procedure reports a nonzero result
		/// (no such row) or any exception is thrown.
		/// </summary>
		public static bool Execute(int iReportDefinitionId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "report_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iReportDefinitionId;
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
