/*
 * Inserts a report definition and returns its new id through iReportDefinitionId. Execute builds
 * nine input parameters plus the report_id output parameter and runs the procedure with NDb's
 * connection string. It then reads report_id back from the output parameters. The scope group id
 * and the folder id are optional, and 0 for either is sent as a database null rather than as 0. A
 * non-zero return code or an exception gives false with the id left at 0, and only exceptions are
 * logged.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Summary description for sx_Insert_ReportDefinition.
	/// </summary>
	public sealed class sx_Insert_ReportDefinition
	{
		const string ms_strProcedureName = "sx_Insert_ReportDefinition";

		private sx_Insert_ReportDefinition()
		{
		}
		/// <summary>
		/// Returns true only when the procedure returned 0 and report_id was read. Every argument
		/// other than the two optional ids is passed through unchanged.
		/// </summary>
		public static bool Execute(int iScopeId, string strReportName, bool bPublish, int iArchiveCount, string strReportType, int iAlternateOutput, string strAlternateOutputBatch, string strMetadata, int iReportFolderId, out int iReportDefinitionId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			// Set first because the out parameter must be assigned before the early and catch
			// returns.
			iReportDefinitionId = 0;

			try
			{
				SqlParameter parameter;

				//iScopeId can be 0 in v1.8 and up
				parameter = new SqlParameter();
				parameter.ParameterName = "report_scope_group_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// A scope id of 0 is sent as DBNull.Value and any other value is sent as is; for
				// example, 0 is sent as NULL and 7 as 7. Only 0 is treated this way, so a negative
				// id is sent unchanged.
				if (iScopeId == 0)
					parameter.Value = DBNull.Value;
				else
					parameter.Value = iScopeId;
				parameters.Add(parameter);
				
				parameter = new SqlParameter();
				parameter.ParameterName = "report_name";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strReportName;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_publish";
				parameter.DbType = DbType.Boolean;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = bPublish;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_archive_count";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iArchiveCount;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_type";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strReportType;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_alternate_output";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iAlternateOutput;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_alternate_output_batch";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strAlternateOutputBatch;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_metadata";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strMetadata;
				parameters.Add(parameter);

				//iReportFolderId can be 0 in v1.8 and up
				parameter = new SqlParameter();
				parameter.ParameterName = "report_folder_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// The folder id follows the same rule as the scope id: 0 is sent as DBNull.Value,
				// so the definition is stored with no folder.
				if (iReportFolderId == 0)
					parameter.Value = DBNull.Value;
				else
					parameter.Value = iReportFolderId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Output;
				// The 0 set here is only the starting value; the new id is read later from
				// outputParameters.
				parameter.Value = iReportDefinitionId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				// A non-zero return code returns false without logging, and iReportDefinitionId
				// stays 0.
				if (iRet != 0)
				{
					return false;
				}

				// If the lookup or the int cast throws, the catch logs the error and returns false
				// with the id still 0.
				iReportDefinitionId = (int) NStoredProcedure.GetReturnValue(outputParameters, "report_id");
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
