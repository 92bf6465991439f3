/*
 * Adds one path to a report scope group and hands back the id the procedure assigns. Three inputs
 * and one Int32 output parameter go to the procedure; after a zero result, the output named
 * report_scope_path_id is read back from outputParameters and unboxed into iPathId.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Creates one path of a report scope group.
	/// </summary>
	public sealed class sx_Insert_ReportScopePath
	{
		const string ms_strProcedureName = "sx_Insert_ReportScopePath";

		private sx_Insert_ReportScopePath()
		{
		}
		/// <summary>
		/// Inserts a scope path and returns its new id in iPathId. Returns false on a nonzero procedure
		/// result or on any exception; iPathId then stays 0.
		/// </summary>
		public static bool Execute(int iReportScopeGroupId, string strPath, int iPathType, out int iPathId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			// Set before the try so every return, including the early false and the catch, leaves
			// the out parameter definitely assigned as 0.
			iPathId = 0;

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "report_scope_group_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iReportScopeGroupId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_scope_path";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strPath;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_scope_path_type";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iPathType;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_scope_path_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Output;
				// Output direction: the 0 placed here is only a starting value, and the new id
				// comes back through outputParameters.
				parameter.Value = iPathId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				if (iRet != 0)
				{
					return false;
				}

				// Reached only after a zero result; the (int) cast unboxes, so if the value is not
				// a boxed int the exception goes to the catch and iPathId keeps 0.
				iPathId = (int) NStoredProcedure.GetReturnValue(outputParameters, "report_scope_path_id");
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
