/*
 * Creates a report folder under an optional parent folder and returns the new folder id through
 * iFolderId. A parent id of 0 is sent as a database null, so the new folder has no parent. The
 * folder name goes first and the output id last. The result is read from the output parameters
 * after a zero return code, and any failure returns false with iFolderId at 0.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Summary description for sx_Insert_ReportFolder.
	/// </summary>
	public sealed class sx_Insert_ReportFolder
	{
		const string ms_strProcedureName = "sx_Insert_ReportFolder";

		private sx_Insert_ReportFolder()
		{
		}
		public static bool Execute(string strFolderName, int iParentFolderId, out int iFolderId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			iFolderId = 0;

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "report_folder_name";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strFolderName;
				parameters.Add(parameter);

				//iParentFolderId can be 0 in v1.8 and up
				parameter = new SqlParameter();
				parameter.ParameterName = "report_parent_folder_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// Only 0 means "no parent"; for example, 0 is sent as NULL and 12 as 12.
				if (iParentFolderId == 0)
					parameter.Value = DBNull.Value;
				else
					parameter.Value = iParentFolderId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "report_folder_id";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Output;
				// The 0 set here is only the starting value; the id used is the one read back from
				// outputParameters below.
				parameter.Value = iFolderId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				// A non-zero return code returns false without logging.
				if (iRet != 0)
				{
					return false;
				}

				// If this read throws, the catch logs the error and returns false, and iFolderId
				// stays 0.
				iFolderId = (int) NStoredProcedure.GetReturnValue(outputParameters, "report_folder_id");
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
