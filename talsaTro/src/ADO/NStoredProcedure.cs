using System;
using System.Collections;
using System.Data;
using Stubs.SqlClient;

namespace talsaTro.ADO
{
	/// <summary>
	/// The parameters of one stored procedure call, in the order they are added.
	/// </summary>
	public class SqlParameterArray : CollectionBase
	{
		public SqlParameterArray() {}

		public int Add(SqlParameter parameter)
		{
			return List.Add(parameter);
		}

		public SqlParameter this[int index]
		{
			get { return (SqlParameter)List[index]; }
		}

		/// <summary>
		/// The parameter of that name (with or without its leading '@'), or null.
		/// </summary>
		public SqlParameter this[string strName]
		{
			get
			{
				string strWanted = strName.TrimStart('@');
				foreach (SqlParameter parameter in List)
				{
					if (String.Compare(parameter.ParameterName.TrimStart('@'), strWanted, true) == 0)
					{
						return parameter;
					}
				}
				return null;
			}
		}
	}

	/// <summary>
	/// Runs a stored procedure. Every procedure of the schema ends with the OUT parameter
	/// return_value, its result code: 0 is success, anything else a failure the caller tests.
	/// </summary>
	public sealed class NStoredProcedure
	{
		/// <summary>
		/// Name of the OUT parameter through which each procedure gives its result code.
		/// </summary>
		public const string ReturnValueParameterName = "return_value";

		private NStoredProcedure() {}

		public static int Execute(string strProcedureName, SqlParameterArray arrInputParameters, out SqlParameterArray arrOutputParameters)
		{
			return NStoredProcedure.Execute(NDb.GetConnectionString(), strProcedureName, arrInputParameters, out arrOutputParameters);
		}

		/// <summary>
		/// Calls the procedure with the given parameters and returns its result code;
		/// arrOutputParameters gets the call's parameters, the output ones with the values the
		/// procedure set (sx_Update_ReportDefinition reads its input report_id back from it).
		/// </summary>
		public static int Execute(string strConnectionString, string strProcedureName, SqlParameterArray arrInputParameters, out SqlParameterArray arrOutputParameters)
		{
			arrOutputParameters = new SqlParameterArray();
			using (SqlConnection oConnection = new SqlConnection(strConnectionString))
			{
				using (SqlCommand oCommand = oConnection.CreateCommand())
				{
					oCommand.CommandText = strProcedureName;
					oCommand.CommandType = CommandType.StoredProcedure;
					foreach (SqlParameter parameter in arrInputParameters)
					{
						oCommand.Parameters.Add(parameter);
					}
					SqlParameter returnValue = new SqlParameter();
					returnValue.ParameterName = ReturnValueParameterName;
					returnValue.DbType = DbType.Int32;
					returnValue.Direction = ParameterDirection.Output;
					oCommand.Parameters.Add(returnValue);

					oConnection.Open();
					oCommand.ExecuteNonQuery();

					foreach (SqlParameter parameter in oCommand.Parameters)
					{
						arrOutputParameters.Add(parameter);
					}
					// The command's parameters go back to their callers' hands.
					oCommand.Parameters.Clear();
					return (returnValue.Value == null || returnValue.Value == DBNull.Value) ? 0 : Convert.ToInt32(returnValue.Value);
				}
			}
		}

		/// <summary>
		/// As Execute, but a non-zero result code is thrown as NStoredProcedureException.
		/// </summary>
		public static void ExecuteWithThrow(string strConnectionString, string strProcedureName, SqlParameterArray arrInputParameters, out SqlParameterArray arrOutputParameters)
		{
			int iRet = NStoredProcedure.Execute(strConnectionString, strProcedureName, arrInputParameters, out arrOutputParameters);
			if (iRet != 0)
			{
				throw new NStoredProcedureException(iRet);
			}
		}

		/// <summary>
		/// The value of the named output parameter, DBNull read as null.
		/// </summary>
		public static object GetReturnValue(SqlParameterArray arrParameters, string strName)
		{
			SqlParameter parameter = arrParameters[strName];
			if (parameter == null)
			{
				throw new ArgumentException("No output parameter " + strName, "strName");
			}
			return parameter.Value == DBNull.Value ? null : parameter.Value;
		}
	}
}
