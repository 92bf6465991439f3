using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Deletes one snapshot in use.
	/// </summary>
	public sealed class sx_Delete_SnapshotInUse
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; the parameter names below must match
		/// that procedure's declared parameters.
		/// </summary>
		const string ms_strProcedureName = "sx_Delete_SnapshotInUse";

		private sx_Delete_SnapshotInUse()
		{
		}
		/// <summary>
		/// Deletes one snapshot in use with its policies. Returns false when the procedure reports a nonzero result
		/// (no such row) or any exception is thrown.
		/// </summary>
		public static bool Execute(int iSnapshotDbId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_dbid";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = iSnapshotDbId;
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
