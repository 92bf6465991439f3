using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Removes a policy from a snapshot in use.
	/// </summary>
	public sealed class sx_Delete_PoliciesForSnapshotsInUse
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; the parameter names below must match
		/// that procedure's declared parameters.
		/// </summary>
		const string ms_strProcedureName = "sx_Delete_PoliciesForSnapshotsInUse";

		private sx_Delete_PoliciesForSnapshotsInUse()
		{
		}
		/// <summary>
		/// Deletes the row that ties the policy strPolicyUri to the snapshot iSnapshotDbId. Returns false
		/// on a nonzero procedure result (no such row) or on any exception.
		/// </summary>
		public static bool Execute(int iSnapshotDbId, string strPolicyUri)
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

				parameter = new SqlParameter();
				parameter.ParameterName = "policy_uri";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strPolicyUri;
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
