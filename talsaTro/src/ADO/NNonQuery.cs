using System.Data;
using Stubs.SqlClient;

namespace talsaTro.ADO
{
	// this clas is used to run commands that do not return any value other than number of rows affected
	public sealed class NNonQuery
	{
		private NNonQuery() {}

		/// <summary>
		/// Returns the number of affected rows. For statements that do not change rows,
		/// ExecuteNonQuery returns -1.
		/// </summary>
		public static int Execute(string strCmdText)
		{
			return NNonQuery.Execute(NDb.GetConnectionString(), strCmdText);
		}

		public static int Execute(string strConnectionString, string strCmdText)
		{

			try
			{
				// create and set the connection and command object
				using(SqlConnection oConnection = new SqlConnection(strConnectionString))
				{
					using(SqlCommand oCommand = oConnection.CreateCommand())
					{
						// set the query for the connection
						oCommand.CommandText = strCmdText;
						oCommand.CommandType = CommandType.Text;

						// ExecuteNonQuery returns the number of affected rows
						oConnection.Open();
						return oCommand.ExecuteNonQuery();
					}
				}

			}
			catch (SqlException)
			{
				throw;
			}
			catch
			{
				throw;
			}
		}
	}
}
