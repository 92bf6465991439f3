// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// a data adapter, handed on to a MySqlDataAdapter.
using System;
using System.Data;
using MySqlConnector;

namespace Stubs.SqlClient
{
	/// <summary>
	/// Fills DataSets and DataTables from its SelectCommand and writes changed rows back with the
	/// commands a SqlCommandBuilder makes. Errors come out as SqlException.
	/// </summary>
	public sealed class SqlDataAdapter : IDisposable
	{
		private readonly MySqlDataAdapter m_oAdapter = new MySqlDataAdapter();
		private SqlCommand m_oSelectCommand = null;

		public SqlDataAdapter()
		{
		}

		public SqlDataAdapter(string strSelectCommandText, SqlConnection oConnection)
		{
			SelectCommand = oConnection.CreateCommand();
			SelectCommand.CommandText = strSelectCommandText;
		}

		public SqlCommand SelectCommand
		{
			get
			{
				return m_oSelectCommand;
			}
			set
			{
				m_oSelectCommand = value;
				m_oAdapter.SelectCommand = (value == null) ? null : value.InnerCommand;
			}
		}

		public MissingSchemaAction MissingSchemaAction
		{
			get
			{
				return m_oAdapter.MissingSchemaAction;
			}
			set
			{
				m_oAdapter.MissingSchemaAction = value;
			}
		}

		public int Fill(DataSet oDataSet, string strSrcTable)
		{
			BindSelectCommand();
			try
			{
				int iRows = m_oAdapter.Fill(oDataSet, strSrcTable);
				MarkIdentityReadOnly(oDataSet.Tables[strSrcTable]);
				return iRows;
			}
			catch (MySqlException e)
			{
				throw ToSqlException(e);
			}
		}

		public int Fill(DataTable oDataTable)
		{
			BindSelectCommand();
			try
			{
				int iRows = m_oAdapter.Fill(oDataTable);
				MarkIdentityReadOnly(oDataTable);
				return iRows;
			}
			catch (MySqlException e)
			{
				throw ToSqlException(e);
			}
		}

		/// <summary>Sends the table's added, changed and deleted rows; returns the rows written.</summary>
		public int Update(DataTable oDataTable)
		{
			BindSelectCommand();
			try
			{
				return m_oAdapter.Update(oDataTable);
			}
			catch (MySqlException e)
			{
				throw ToSqlException(e);
			}
		}

		public void Dispose()
		{
			m_oAdapter.Dispose();
		}

		internal MySqlDataAdapter InnerAdapter
		{
			get
			{
				return m_oAdapter;
			}
		}

		private void BindSelectCommand()
		{
			if (m_oSelectCommand != null)
			{
				m_oSelectCommand.Bind();
			}
		}

		/// <summary>
		/// With MissingSchemaAction.AddWithKey SQL Server reports an identity column read-only;
		/// MariaDB's AUTO_INCREMENT column comes back writable, so it is marked read-only here
		/// (NBaseTableWritable's SaveFields skips read-only columns when it fills a new row).
		/// </summary>
		private void MarkIdentityReadOnly(DataTable oDataTable)
		{
			if (oDataTable == null || m_oAdapter.MissingSchemaAction != MissingSchemaAction.AddWithKey)
			{
				return;
			}
			foreach (DataColumn oColumn in oDataTable.Columns)
			{
				if (oColumn.AutoIncrement)
				{
					oColumn.ReadOnly = true;
				}
			}
		}

		private SqlException ToSqlException(MySqlException e)
		{
			if (m_oSelectCommand != null)
			{
				return m_oSelectCommand.ToSqlException(e);
			}
			return new SqlException(e, null, null);
		}
	}
}
