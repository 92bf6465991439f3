using System;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Removes a policy from a snapshot in use.
	/// </summary>
	public sealed class sx_Delete_PoliciesForSnapshotsInUse
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; it takes the parameters of the procedure
		/// whose call Execute hands on to.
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
			return sx_Insert_PoliciesForSnapshotsInUse.Execute(ms_strProcedureName, iSnapshotDbId, strPolicyUri);
		} 
	}
}
