// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// the informational messages (MariaDB notes and warnings) that a connection reports.
using System;

namespace Stubs.SqlClient
{
	/// <summary>Handles SqlConnection.InfoMessage.</summary>
	public delegate void SqlInfoMessageEventHandler(object sender, SqlInfoMessageEventArgs e);

	/// <summary>
	/// The notes and warnings MariaDB sent for one statement, as MySqlConnector's InfoMessage event
	/// hands them on; one SqlError per message.
	/// </summary>
	public sealed class SqlInfoMessageEventArgs : EventArgs
	{
		private readonly SqlErrorCollection m_oErrors;

		internal SqlInfoMessageEventArgs(SqlErrorCollection oErrors)
		{
			m_oErrors = oErrors;
		}

		public SqlErrorCollection Errors
		{
			get
			{
				return m_oErrors;
			}
		}
	}
}
