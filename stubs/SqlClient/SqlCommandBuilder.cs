// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// a command builder, handed on to a MySqlCommandBuilder.
using System;
using MySqlConnector;

namespace Stubs.SqlClient
{
	/// <summary>
	/// Makes the INSERT, UPDATE and DELETE commands of a SqlDataAdapter from its SelectCommand,
	/// when the adapter's Update needs them (MySqlCommandBuilder does the work; names are
	/// backquoted). As with SQL Server, the select must read one table with a primary key.
	/// </summary>
	public sealed class SqlCommandBuilder : IDisposable
	{
		private readonly MySqlCommandBuilder m_oBuilder;

		public SqlCommandBuilder(SqlDataAdapter oAdapter)
		{
			m_oBuilder = new MySqlCommandBuilder(oAdapter.InnerAdapter);
		}

		public void Dispose()
		{
			m_oBuilder.Dispose();
		}
	}
}
