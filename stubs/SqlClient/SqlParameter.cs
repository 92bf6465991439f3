// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// a command parameter, handed on to a MySqlParameter when its command runs.
using System;
using System.Data;

namespace Stubs.SqlClient
{
	/// <summary>
	/// One parameter of a SqlCommand. The name may be given with or without the leading '@'; it is
	/// passed to MySqlConnector without it, which is the form a MariaDB procedure's parameter names
	/// have. A parameter whose DbType is never set gets its type from its Value. (The callers set
	/// DbType only, so SqlDbType is not here.)
	/// </summary>
	public sealed class SqlParameter
	{
		private string m_strParameterName = "";
		private DbType m_eDbType = DbType.String;
		private bool m_bTypeSet = false;
		private ParameterDirection m_eDirection = ParameterDirection.Input;
		private object m_oValue = null;
		private bool m_bIsNullable = false;
		private int m_iSize = 0;

		public SqlParameter()
		{
		}

		public string ParameterName
		{
			get
			{
				return m_strParameterName;
			}
			set
			{
				m_strParameterName = value ?? "";
			}
		}

		public DbType DbType
		{
			get
			{
				return m_eDbType;
			}
			set
			{
				m_eDbType = value;
				m_bTypeSet = true;
			}
		}

		/// <summary>
		/// Input, Output and InputOutput are MariaDB's IN, OUT and INOUT. For ReturnValue see
		/// SqlCommand: MariaDB procedures have no return value.
		/// </summary>
		public ParameterDirection Direction
		{
			get
			{
				return m_eDirection;
			}
			set
			{
				m_eDirection = value;
			}
		}

		/// <summary>
		/// The value sent, or after the call the value an Output, InputOutput or ReturnValue
		/// parameter got back. Null and DBNull.Value both send NULL.
		/// </summary>
		public object Value
		{
			get
			{
				return m_oValue;
			}
			set
			{
				m_oValue = value;
			}
		}

		public bool IsNullable
		{
			get
			{
				return m_bIsNullable;
			}
			set
			{
				m_bIsNullable = value;
			}
		}

		public int Size
		{
			get
			{
				return m_iSize;
			}
			set
			{
				m_iSize = value;
			}
		}

		/// <summary>True once DbType has been set.</summary>
		internal bool IsTypeSet
		{
			get
			{
				return m_bTypeSet;
			}
		}

		/// <summary>The name without its leading '@', as MySqlConnector and MariaDB want it.</summary>
		internal string BareName
		{
			get
			{
				return m_strParameterName.StartsWith("@", StringComparison.Ordinal) ? m_strParameterName.Substring(1) : m_strParameterName;
			}
		}
	}
}
