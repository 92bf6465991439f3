/*
 * Runs a stored procedure that takes a snapshot db id and a policy URI as its only two inputs and
 * returns no output values. The public Execute supplies its own procedure name and forwards to the
 * internal overload. That overload builds the parameters, runs whichever procedure it is given and
 * turns a non-zero return code or an exception into false.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Summary description for sx_Insert_PoliciesForSnapshotsInUse.
	/// </summary>
	public sealed class sx_Insert_PoliciesForSnapshotsInUse
	{
		const string ms_strProcedureName = "sx_Insert_PoliciesForSnapshotsInUse";

		private sx_Insert_PoliciesForSnapshotsInUse()
		{
		}
		public static bool Execute(int iSnapshotDbId, string strPolicyUri)
		{
			// The class's own procedure name is passed to the shared overload, which does all the
			// work.
			return Execute(ms_strProcedureName, iSnapshotDbId, strPolicyUri);
		}

		/// <summary>
		/// Runs strProcedureName, a procedure that takes the same parameters (such as sx_Delete_PoliciesForSnapshotsInUse).
		/// </summary>
		internal static bool Execute(string strProcedureName, int iSnapshotDbId, string strPolicyUri)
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
					strProcedureName,
					parameters,
					out outputParameters);
				// No output parameters are read; the return code alone decides the result.
				if (iRet != 0)
				{
					return false;
				}
			}
			catch (Exception exception)
			{
				// The log uses strProcedureName, not ms_strProcedureName, so an error from another
				// procedure run through this overload is logged under that procedure's name.
				Logging.LogException(exception, string.Format("Error executing stored procedure {0} ", strProcedureName));
				return false;
			}

			return true;
		} 
	}
}
