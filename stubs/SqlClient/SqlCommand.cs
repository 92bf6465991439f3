// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// a command, handed on to a MySqlCommand.
using System;
using System.Data;
using MySqlConnector;

namespace Stubs.SqlClient
{
	/// <summary>
	/// A text command or a stored-procedure call run by MySqlConnector. Text commands are T-SQL and
	/// are rewritten for MariaDB first (see TSql). For CommandType.StoredProcedure, CommandText is
	/// the procedure's name; MySqlConnector reads the procedure's parameter list and binds the
	/// parameters by name (without '@'), so every parameter of the procedure must be in Parameters;
	/// extra ones are not sent.
	/// ReturnValue: MariaDB procedures have no return value. A ReturnValue parameter is therefore
	/// bound as an OUT parameter of the same name: a procedure that declares one (for example
	/// "OUT RETURN_VALUE INT" for "@RETURN_VALUE") sets it; when the procedure has none, or leaves
	/// it NULL, the parameter's Value is 0, as for a SQL Server procedure without RETURN.
	/// Int32 and String out values come back as int and string even when the procedure declares
	/// another integer or text type (for example BIGINT), since callers unbox them with a cast.
	/// </summary>
	public sealed class SqlCommand : IDisposable
	{
		private readonly MySqlCommand m_oCommand = new MySqlCommand();
		private readonly SqlParameterCollection m_oParameters = new SqlParameterCollection();
		private readonly SqlConnection m_oConnection;
		private string m_strCommandText = "";
		private CommandType m_eCommandType = CommandType.Text;
		private MySqlParameter[] m_arrBound = new MySqlParameter[0];

		/// <summary>Made by SqlConnection.CreateCommand.</summary>
		internal SqlCommand(SqlConnection oConnection)
		{
			m_oConnection = oConnection;
			m_oCommand.Connection = oConnection.InnerConnection;
		}

		/// <summary>Gives back the text as it was set, before any rewriting.</summary>
		public string CommandText
		{
			get
			{
				return m_strCommandText;
			}
			set
			{
				m_strCommandText = value ?? "";
				BindText();
			}
		}

		public CommandType CommandType
		{
			get
			{
				return m_eCommandType;
			}
			set
			{
				m_eCommandType = value;
				BindText();
			}
		}

		public SqlParameterCollection Parameters
		{
			get
			{
				return m_oParameters;
			}
		}

		/// <summary>The rows affected (matched, for UPDATE), as SQL Server counts them.</summary>
		public int ExecuteNonQuery()
		{
			Bind();
			try
			{
				int iRows = m_oCommand.ExecuteNonQuery();
				FetchOutputValues();
				return iRows;
			}
			catch (MySqlException e)
			{
				throw ToSqlException(e);
			}
		}

		public void Dispose()
		{
			m_oCommand.Dispose();
		}

		internal MySqlCommand InnerCommand
		{
			get
			{
				return m_oCommand;
			}
		}

		/// <summary>
		/// Puts the command type and the MariaDB form of the text into the MySqlCommand, so that a
		/// MySqlDataAdapter or MySqlCommandBuilder holding it sees them at once.
		/// </summary>
		private void BindText()
		{
			m_oCommand.CommandType = m_eCommandType;
			m_oCommand.CommandText = (m_eCommandType == CommandType.StoredProcedure) ? m_strCommandText : TSql.ToMariaDb(m_strCommandText);
		}

		/// <summary>
		/// Puts the text, the command type and fresh MySqlParameters for the current Parameters
		/// into the MySqlCommand.
		/// </summary>
		internal void Bind()
		{
			BindText();
			m_oCommand.Parameters.Clear();
			m_arrBound = new MySqlParameter[m_oParameters.Count];
			for (int iIndex = 0; iIndex < m_oParameters.Count; iIndex++)
			{
				SqlParameter oParameter = m_oParameters[iIndex];
				MySqlParameter oBound = new MySqlParameter();
				oBound.ParameterName = oParameter.BareName;
				if (oParameter.IsTypeSet)
				{
					oBound.DbType = oParameter.DbType;
				}
				oBound.Direction = (oParameter.Direction == ParameterDirection.ReturnValue) ? ParameterDirection.Output : oParameter.Direction;
				oBound.IsNullable = oParameter.IsNullable;
				oBound.Size = oParameter.Size;
				oBound.Value = (oParameter.Direction == ParameterDirection.Output || oParameter.Direction == ParameterDirection.ReturnValue) ? null : oParameter.Value;
				m_oCommand.Parameters.Add(oBound);
				m_arrBound[iIndex] = oBound;
			}
		}

		/// <summary>A SqlException for an error of this command.</summary>
		internal SqlException ToSqlException(MySqlException e)
		{
			string strProcedure = (m_eCommandType == CommandType.StoredProcedure) ? m_strCommandText : null;
			return new SqlException(e, m_oConnection.DataSource, strProcedure);
		}

		/// <summary>Copies the values of the Output, InputOutput and ReturnValue parameters back.</summary>
		private void FetchOutputValues()
		{
			for (int iIndex = 0; iIndex < m_arrBound.Length; iIndex++)
			{
				SqlParameter oParameter = m_oParameters[iIndex];
				if (oParameter.Direction == ParameterDirection.Input)
				{
					continue;
				}
				object oValue = m_arrBound[iIndex].Value;
				if (oParameter.Direction == ParameterDirection.ReturnValue && (oValue == null || oValue == DBNull.Value))
				{
					oValue = 0;
				}
				if (oValue == null)
				{
					oValue = DBNull.Value;
				}
				oParameter.Value = oParameter.IsTypeSet ? ToType(oValue, oParameter.DbType) : oValue;
			}
		}

		/// <summary>
		/// An Int32 or String out value as int or string, whatever integer or text type the
		/// procedure declared it with (callers unbox it with a cast); other values stay as they are.
		/// </summary>
		private static object ToType(object oValue, DbType eDbType)
		{
			if (oValue == DBNull.Value)
			{
				return oValue;
			}
			switch (eDbType)
			{
				case DbType.Int32:
					return Convert.ToInt32(oValue);
				case DbType.String:
				case DbType.AnsiString:
					return Convert.ToString(oValue);
				default:
					return oValue;
			}
		}
	}
}
