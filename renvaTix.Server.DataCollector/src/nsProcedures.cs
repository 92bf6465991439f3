/*
 * Each sealed class wraps one stored procedure of the same name. Its private constructor blocks
 * instances, and its static ExecuteWithThrow builds a SqlParameterArray and runs it through
 * NStoredProcedure on NDb's connection string. The insert and find-or-insert wrappers also read
 * the new row id back from an output parameter. Parameter names match the column-name constants in
 * the table classes. Delete wrappers take only the row id. Update wrappers take the id plus every
 * column, so each call rewrites all columns. NamespaceRootObject and NamespaceTargetObject call
 * these wrappers to create, commit and delete rows.
 */
using System;

using System.Data;
using Stubs.SqlClient;
using talsaTro.ADO;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Removes one folder row by id; NamespaceRootObject calls it only after the root row has been
	/// deleted.
	/// </summary>
	public sealed class nv_Delete_NamespaceFolders
	{
		const string ms_strProcedureName = "nv_Delete_NamespaceFolders";

		private nv_Delete_NamespaceFolders(){}

		public static void ExecuteWithThrow(int folderID)
		{
			// Receives the parameters back after execution; the delete and update wrappers never
			// read it, but the out argument requires a variable.
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = folderID;
			localPrArr.Add(tmpPr);

			// Nothing here catches errors, so any failure from NStoredProcedure.ExecuteWithThrow
			// propagates to the caller.
			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);
		}
	}
	/// <summary>
	/// Deletes only the root row; the linked folder row is removed by a separate
	/// nv_Delete_NamespaceFolders call.
	/// </summary>
	public sealed class nv_Delete_NamespaceRoots
	{
		const string ms_strProcedureName = "nv_Delete_NamespaceRoots";

		private nv_Delete_NamespaceRoots(){}

		public static void ExecuteWithThrow(int rootID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespaceroots_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = rootID;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);
		}
	}
	/// <summary>
	/// Used by NamespaceTargetObject.DeleteUnderlyingResource with the id parsed from the object's
	/// Uri.
	/// </summary>
	public sealed class nv_Delete_NamespaceTargets
	{
		const string ms_strProcedureName = "nv_Delete_NamespaceTargets";

		private nv_Delete_NamespaceTargets(){}

		public static void ExecuteWithThrow(int targetID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacetargets_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = targetID;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);
		}
	}
	/// <summary>
	/// Parameters and result handling are identical to nv_Insert_NamespaceFolders; only the
	/// procedure name differs, so any difference in behavior lies in the database procedure.
	/// </summary>
	public sealed class nv_FindOrInsert_NamespaceFolders
	{
		const string ms_strProcedureName = "nv_FindOrInsert_NamespaceFolders";

		private nv_FindOrInsert_NamespaceFolders(){}

		public static void ExecuteWithThrow(string folderName, int parentID, bool islink, out int folderID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			// C# requires an out parameter to be assigned before the method returns, and this 0
			// also seeds the output parameter's Value.
			folderID = 0;
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_name";
			tmpPr.DbType = DbType.String;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = folderName;
			localPrArr.Add(tmpPr);
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_parentid";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = parentID;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_islink";
			tmpPr.DbType = DbType.Boolean;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = islink;
			localPrArr.Add(tmpPr);

			// Output direction: the procedure fills this value, and after execution it is read
			// back by name from prArr.
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Output;
			tmpPr.Value = folderID;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);

			// The (int) cast unboxes, so it throws if GetReturnValue returns anything other than a
			// boxed Int32, such as null or DBNull.
			folderID = (int)NStoredProcedure.GetReturnValue(prArr, "namespacefolders_id");
		}
	}
	/// <summary>
	/// NamespaceRootObject.RootFolder calls this with parent 0 and islink false to create a missing
	/// root folder.
	/// </summary>
	public sealed class nv_Insert_NamespaceFolders
	{
		const string ms_strProcedureName = "nv_Insert_NamespaceFolders";

		private nv_Insert_NamespaceFolders(){}

		/// <summary>
		/// A folderName of null is passed on as the parameter value unchanged; nothing here checks
		/// it.
		/// </summary>
		public static void ExecuteWithThrow(string folderName, int parentID, bool islink, out int folderID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			folderID = 0;
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_name";
			tmpPr.DbType = DbType.String;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = folderName;
			localPrArr.Add(tmpPr);
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_parentid";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = parentID;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_islink";
			tmpPr.DbType = DbType.Boolean;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = islink;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Output;
			tmpPr.Value = folderID;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);

			folderID = (int)NStoredProcedure.GetReturnValue(prArr, "namespacefolders_id");
		}
	}
	/// <summary>
	/// Inserts a root row that points at folderID and returns the new root id through rootID.
	/// </summary>
	public sealed class nv_Insert_NamespaceRoots
	{
		const string ms_strProcedureName = "nv_Insert_NamespaceRoots";

		private nv_Insert_NamespaceRoots(){}

		public static void ExecuteWithThrow(string rootName, int folderID, out int rootID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			rootID = 0;
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespaceroots_name";
			tmpPr.DbType = DbType.String;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = rootName;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			// Reuses the folders column name, matching
			// NamespaceRootsTable.ms_fld_namespacefolders_id, so a root stores a folder id.
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = folderID;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespaceroots_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Output;
			tmpPr.Value = rootID;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);

			// Read by name rather than position, so the order in which parameters were added does
			// not matter here.
			rootID = (int)NStoredProcedure.GetReturnValue(prArr, "namespaceroots_id");
		}
	}
	/// <summary>
	/// linkID is sent as namespacefolders_id, tying the new target to a folder row, the same column
	/// NamespaceTargetsTable exposes as LinkId.
	/// </summary>
	public sealed class nv_Insert_NamespaceTargets
	{
		const string ms_strProcedureName = "nv_Insert_NamespaceTargets";

		private nv_Insert_NamespaceTargets(){}

		public static void ExecuteWithThrow(string targetPath, bool online, int linkID, out int targetID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			targetID = 0;
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacetargets_path";
			tmpPr.DbType = DbType.String;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = targetPath;
			localPrArr.Add(tmpPr);
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacetargets_online";
			tmpPr.DbType = DbType.Boolean;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = online;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = linkID;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacetargets_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Output;
			tmpPr.Value = targetID;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);

			targetID = (int)NStoredProcedure.GetReturnValue(prArr, "namespacetargets_id");
		}
	}
	/// <summary>
	/// Rewrites name, parent and link flag together, so callers must pass current values for any
	/// field they mean to leave unchanged.
	/// </summary>
	public sealed class nv_Update_NamespaceFolders
	{
		const string ms_strProcedureName = "nv_Update_NamespaceFolders";

		private nv_Update_NamespaceFolders(){}

		public static void ExecuteWithThrow(int folderID, string folderName, int parentID, bool islink)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = folderID;
			localPrArr.Add(tmpPr);
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_name";
			tmpPr.DbType = DbType.String;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = folderName;
			localPrArr.Add(tmpPr);
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_parentid";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = parentID;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_islink";
			tmpPr.DbType = DbType.Boolean;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = islink;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);
		}
	}
	/// <summary>
	/// Called by NamespaceRootObject.Commit and by RootFolder after creating a folder; both pass
	/// the cached name and folder id, so both columns are written every time.
	/// </summary>
	public sealed class nv_Update_NamespaceRoots
	{
		const string ms_strProcedureName = "nv_Update_NamespaceRoots";

		private nv_Update_NamespaceRoots(){}

		/// <summary>
		/// rootID is the integer parsed from the object's Id.InstanceData, not a value read from
		/// the table.
		/// </summary>
		public static void ExecuteWithThrow(int rootID, string rootName, int folderID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespaceroots_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = rootID;
			localPrArr.Add(tmpPr);
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespaceroots_name";
			tmpPr.DbType = DbType.String;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = rootName;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = folderID;
			localPrArr.Add(tmpPr);

			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);
		}
	}
	/// <summary>
	/// NamespaceTargetObject.Commit calls this with its cached path, online flag and link id; the
	/// link id has no setter there, so the loaded value goes back unchanged.
	/// </summary>
	public sealed class nv_Update_NamespaceTargets
	{
		const string ms_strProcedureName = "nv_Update_NamespaceTargets";

		private nv_Update_NamespaceTargets(){}

		public static void ExecuteWithThrow(int targetID, string targetPath, bool online, int linkID)
		{
			SqlParameterArray prArr;
			SqlParameterArray localPrArr = new SqlParameterArray();
			SqlParameter tmpPr;
		
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacetargets_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = targetID;
			localPrArr.Add(tmpPr);
			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacetargets_path";
			tmpPr.DbType = DbType.String;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = targetPath;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacetargets_online";
			tmpPr.DbType = DbType.Boolean;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = online;
			localPrArr.Add(tmpPr);

			tmpPr = new SqlParameter();
			tmpPr.ParameterName = "namespacefolders_id";
			tmpPr.DbType = DbType.Int32;
			tmpPr.Direction = ParameterDirection.Input;
			tmpPr.Value = linkID;
			localPrArr.Add(tmpPr);

			// Like the other wrappers, this reports no result besides a thrown failure; a call
			// that matches no row is not detected here.
			NStoredProcedure.ExecuteWithThrow(NDb.GetConnectionString(), ms_strProcedureName, localPrArr, out prArr);
		}
	}
}
