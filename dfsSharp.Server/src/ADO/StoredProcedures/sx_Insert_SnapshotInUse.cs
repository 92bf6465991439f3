/*
 * Calls the sx_Insert_SnapshotInUse stored procedure with nine input values that describe one
 * snapshot on a machine, and reads back the integer database id that the procedure assigns. Each
 * parameter name matches a column constant of SnapshotsInUse, and the returned id is that table's
 * snapshotinuse_dbid. The parameters are built in sequence into one SqlParameterArray. That array
 * and the connection string from NDb go to NStoredProcedure.Execute, which returns a status and a
 * separate array of output parameters.
 */
using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro;
using talsaTro.ADO;
using RemotingTypes;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Records a snapshot that is in use.
	/// </summary>
	public sealed class sx_Insert_SnapshotInUse
	{
		const string ms_strProcedureName = "sx_Insert_SnapshotInUse";

		private sx_Insert_SnapshotInUse()
		{
		}
		/// <summary>
		/// Inserts the snapshot row and returns its new database id in iSnapshotDbId. Returns false on a
		/// nonzero procedure result or on any exception; iSnapshotDbId then stays 0.
		/// </summary>
		public static bool Execute(string strMachineName, Enums.PlatformType eMachinePlatformId, string strSourceVolume, string strSourcePath, Guid SnapshotId, Enums.SnapshotProvider eProviderType, string strExposedPath, DateTime dtCreationTime, string strPostExposeSharedAs, out int iSnapshotDbId)
		{
			int iRet;
			SqlParameterArray outputParameters;
			SqlParameterArray parameters = new SqlParameterArray();
			// The out value must be assigned on every path, the catch included, so it is set to 0
			// before anything can throw.
			iSnapshotDbId = 0;

			try
			{
				SqlParameter parameter;

				parameter = new SqlParameter();
				parameter.ParameterName = "machine_name";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				// Strings are passed exactly as given. There is no length check or trimming here.
				parameter.Value = strMachineName;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_machineplatformid";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// An enum travels as its integer value: a member with value 2 is stored as 2.
				// Renumbering Enums.PlatformType would therefore change what existing rows mean.
				parameter.Value = (int) eMachinePlatformId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_sourcevolume";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strSourceVolume;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_sourcepath";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strSourcePath;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_id";
				parameter.DbType = DbType.Guid;
				parameter.Direction = ParameterDirection.Input;
				// The caller's Guid goes to snapshotinuse_id. The integer key is a separate value
				// that comes back from the procedure.
				parameter.Value = SnapshotId;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_providertype";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Input;
				// Like the platform, the provider is stored only as its integer value.
				parameter.Value = (int) eProviderType;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_exposedpath";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strExposedPath;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_creationtime";
				parameter.DbType = DbType.DateTime;
				parameter.Direction = ParameterDirection.Input;
				// The DateTime is sent unchanged, with no conversion of its Kind, so whether it is
				// local time or UTC is up to the caller.
				parameter.Value = dtCreationTime;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_postexposesharedas";
				parameter.DbType = DbType.String;
				parameter.Direction = ParameterDirection.Input;
				parameter.Value = strPostExposeSharedAs;
				parameters.Add(parameter);

				parameter = new SqlParameter();
				parameter.ParameterName = "snapshotinuse_dbid";
				parameter.DbType = DbType.Int32;
				parameter.Direction = ParameterDirection.Output;
				// The value 0 only gives the output parameter a starting value. The result is read
				// from outputParameters instead.
				parameter.Value = iSnapshotDbId;
				parameters.Add(parameter);

				iRet = NStoredProcedure.Execute(NDb.GetConnectionString(),
					ms_strProcedureName,
					parameters,
					out outputParameters);
				// A nonzero status returns false with no log entry. Only exceptions are logged.
				if (iRet != 0)
				{
					return false;
				}

				// Unboxing throws on a null or non-int value. The catch turns that into false, and
				// iSnapshotDbId stays 0.
				iSnapshotDbId = (int) NStoredProcedure.GetReturnValue(outputParameters, "snapshotinuse_dbid");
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
