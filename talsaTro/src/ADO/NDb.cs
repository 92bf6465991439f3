/*
 * Supplies the database connection string, read once from the application config key
 * ConnectionString and cached in a static field under a lock. When the key is missing or empty it
 * falls back to a built-in default and logs an error. The other methods build a connection or a
 * provider-suffixed string from it.
 */
using System;
using System.Configuration;
using Stubs.SqlClient;
using talsaTro.ErrorHandling;

namespace talsaTro.ADO
{
	public sealed class NDb
	{
		private NDb() {}

		public static string GetUnmanagedConnectionString()
		{
			string conn = NDb.GetConnectionString();
			// Adding the separator only when it is absent avoids an empty ";;" segment before the
			// provider part.
			if (!conn.EndsWith(";"))
				conn += ";";
			conn += "Provider=SQLOLEDB.1";
			return conn;
		}

		public static string GetConnectionString()
		{
			try
			{
				lock(ms_Monitor)
				{
					// Only the first call reads the config; later calls return the cached value,
					// so config changes after that are not seen.
					if (ms_strConnection == null)
					{
						ms_strConnection = ConfigurationSettings.AppSettings.Get("ConnectionString");
						if (ms_strConnection == null || ms_strConnection.Length==0)
						{
							ms_strConnection = "Initial Catalog=sx;Data Source=lpc:(local)\\StorageX;Integrated Security=SSPI;Persist Security Info=False;Pooling=true;Connection Reset=false;Connection Lifetime=0;Max Pool Size=10;Min Pool Size=1;";
							Logging.LogPrintf(0, Logging.LogSeverity.NV_SEV_ERROR, "No Connection string key on application config file found, using default");
						}
					}
				}
			}
			catch (Exception e)
			{
				Logging.LogExceptionEx(e);
				throw new GetDbConnectionStringException();
			}

			// return the string
			return ms_strConnection;
		}

		public static SqlConnection GetConnection()
		{
			return new SqlConnection(GetConnectionString());
		}

		// use always null to force to look up the application config file at runtime
		static string ms_strConnection = null;

		static object ms_Monitor = new Object();




	}
}
