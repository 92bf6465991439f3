// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// a connection, handed on to a MySqlConnection.
using System;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace Stubs.SqlClient
{
	/// <summary>
	/// A connection to MariaDB through MySqlConnector. The connection string is a MySqlConnector
	/// one, for example "Server=127.0.0.1;Port=3306;Database=sx;User ID=sx;Password=...". A few SQL
	/// Server keywords are read too (see ToMySqlConnectionString). Errors come out as SqlException.
	/// </summary>
	public sealed class SqlConnection : IDisposable
	{
		private readonly MySqlConnection m_oConnection = new MySqlConnection();
		private string m_strConnectionString = "";

		/// <summary>MariaDB's notes and warnings, as MySqlConnector reports them.</summary>
		public event SqlInfoMessageEventHandler InfoMessage;

		public event StateChangeEventHandler StateChange;

		public SqlConnection()
		{
			m_oConnection.InfoMessage += OnInfoMessage;
			m_oConnection.StateChange += OnStateChange;
		}

		public SqlConnection(string strConnectionString) : this()
		{
			ConnectionString = strConnectionString;
		}

		/// <summary>Gives back the string as it was set, before any SQL Server keyword was mapped.</summary>
		public string ConnectionString
		{
			get
			{
				return m_strConnectionString;
			}
			set
			{
				m_oConnection.ConnectionString = ToMySqlConnectionString(value);
				m_strConnectionString = value ?? "";
			}
		}

		public void Open()
		{
			try
			{
				m_oConnection.Open();
			}
			catch (MySqlException e)
			{
				throw new SqlException(e, m_oConnection.DataSource, null);
			}
		}

		public void Close()
		{
			m_oConnection.Close();
		}

		public SqlCommand CreateCommand()
		{
			return new SqlCommand(this);
		}

		public void Dispose()
		{
			m_oConnection.Dispose();
		}

		internal MySqlConnection InnerConnection
		{
			get
			{
				return m_oConnection;
			}
		}

		/// <summary>The MariaDB host, for the Server of SqlErrors.</summary>
		internal string DataSource
		{
			get
			{
				return m_oConnection.DataSource;
			}
		}

		/// <summary>
		/// The MySqlConnector form of a connection string. Its own keywords pass unchanged. Of SQL
		/// Server's: "Data Source" (and "Server") becomes Server, with a "tcp:"/"np:"/"lpc:" prefix
		/// and a "\instance" suffix taken off and "(local)" or "." read as 127.0.0.1; "Initial
		/// Catalog" becomes Database; "Integrated Security" and "Trusted_Connection" are dropped
		/// (a MariaDB user and password must be in the string). For example
		/// "Initial Catalog=sx;Data Source=lpc:(local)\StorageX;Integrated Security=SSPI" gives
		/// "Database=sx;Server=127.0.0.1".
		/// </summary>
		private static string ToMySqlConnectionString(string strConnectionString)
		{
			DbConnectionStringBuilder oSource = new DbConnectionStringBuilder();
			oSource.ConnectionString = strConnectionString ?? "";
			DbConnectionStringBuilder oTarget = new DbConnectionStringBuilder();
			foreach (string strKey in oSource.Keys)
			{
				string strValue = Convert.ToString(oSource[strKey]);
				switch (strKey.ToLowerInvariant())
				{
					case "data source":
					case "server":
						oTarget["Server"] = ToMariaDbHost(strValue);
						break;
					case "initial catalog":
						oTarget["Database"] = strValue;
						break;
					case "integrated security":
					case "trusted_connection":
						break;
					default:
						oTarget[strKey] = strValue;
						break;
				}
			}
			return oTarget.ConnectionString;
		}

		/// <summary>A SQL Server data source as a host name; a plain host name stays as it is.</summary>
		private static string ToMariaDbHost(string strDataSource)
		{
			string strHost = strDataSource.Trim();
			string strLower = strHost.ToLowerInvariant();
			if (strLower.StartsWith("tcp:") || strLower.StartsWith("np:") || strLower.StartsWith("lpc:"))
			{
				strHost = strHost.Substring(strHost.IndexOf(':') + 1);
			}
			int iInstance = strHost.IndexOf('\\');
			if (iInstance >= 0)
			{
				strHost = strHost.Substring(0, iInstance);
			}
			if (string.Equals(strHost, "(local)", StringComparison.OrdinalIgnoreCase) || strHost == ".")
			{
				strHost = "127.0.0.1";
			}
			return strHost;
		}

		private void OnInfoMessage(object sender, MySqlInfoMessageEventArgs args)
		{
			SqlInfoMessageEventHandler oHandler = InfoMessage;
			if (oHandler == null)
			{
				return;
			}
			SqlErrorCollection oErrors = new SqlErrorCollection();
			foreach (MySqlError oError in args.Errors)
			{
				byte byClass = 0;
				if (string.Equals(oError.Level, "Error", StringComparison.OrdinalIgnoreCase))
				{
					byClass = 16;
				}
				else if (string.Equals(oError.Level, "Warning", StringComparison.OrdinalIgnoreCase))
				{
					byClass = 10;
				}
				oErrors.Add(new SqlError((int)oError.ErrorCode, byClass, oError.Message, null, DataSource, SqlException.ms_strSource));
			}
			oHandler(this, new SqlInfoMessageEventArgs(oErrors));
		}

		private void OnStateChange(object sender, StateChangeEventArgs args)
		{
			StateChangeEventHandler oHandler = StateChange;
			if (oHandler != null)
			{
				oHandler(this, args);
			}
		}
	}
}
