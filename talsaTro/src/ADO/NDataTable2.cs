/*
 * Runs a SQL text query and returns its rows as a DataTable, using NDb's connection string unless
 * one is passed. Any failure is logged and rethrown wrapped in AllatorApplicationException.
 */
using System ;
using System.Data ;
using Stubs.SqlClient ;
using talsaTro.ErrorHandling ;
using raltaVio ;

namespace talsaTro.ADO
{

	public class NDataTable2
	{
		private NDataTable2()
		{
		}

		public static DataTable Get(string Sql)
		{
			return Get(Sql, NDb.GetConnectionString());
		}

		public static DataTable Get(string Sql, string ConnectionString)
		{
			try
			{
				using(DataTable dt = (new DataTable() )) 
				{
					using (SqlConnection cn = (new SqlConnection() ))
					{
						cn.ConnectionString = ConnectionString;
						cn.Open();
						using (SqlDataAdapter da = (new SqlDataAdapter(Sql, cn)))
						{
							// Fill reads every row of the result into dt while cn is still open.
							da.Fill(dt);
						}					
					}
					return dt;
				}
			}
			catch(Exception e)
			{
				Logging.LogExceptionEx(e);
				throw new AllatorApplicationException(e);
			}
		}
	}
}
