// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// one error or message of MariaDB, in the shape of SQL Server's SqlError.
using System;
using System.Collections;

namespace Stubs.SqlClient
{
	/// <summary>
	/// One MariaDB error, warning or note. MariaDB has no severity class, state byte or line number:
	/// Class is 16 for an error, 10 for a warning and 0 for a note (SQL Server's classes for the
	/// same kinds); State and LineNumber are 0. Procedure is the called procedure's name when the
	/// command was a stored-procedure call, else empty.
	/// </summary>
	[Serializable]
	public sealed class SqlError
	{
		private readonly int m_iNumber;
		private readonly byte m_byClass;
		private readonly string m_strMessage;
		private readonly string m_strProcedure;
		private readonly string m_strServer;
		private readonly string m_strSource;

		internal SqlError(int iNumber, byte byClass, string strMessage, string strProcedure, string strServer, string strSource)
		{
			m_iNumber = iNumber;
			m_byClass = byClass;
			m_strMessage = strMessage ?? "";
			m_strProcedure = strProcedure ?? "";
			m_strServer = strServer ?? "";
			m_strSource = strSource ?? "";
		}

		/// <summary>The MariaDB error number (for example 1146 for a missing table).</summary>
		public int Number
		{
			get
			{
				return m_iNumber;
			}
		}

		public byte Class
		{
			get
			{
				return m_byClass;
			}
		}

		public byte State
		{
			get
			{
				return 0;
			}
		}

		public int LineNumber
		{
			get
			{
				return 0;
			}
		}

		public string Message
		{
			get
			{
				return m_strMessage;
			}
		}

		public string Procedure
		{
			get
			{
				return m_strProcedure;
			}
		}

		/// <summary>The MariaDB host of the connection.</summary>
		public string Server
		{
			get
			{
				return m_strServer;
			}
		}

		public string Source
		{
			get
			{
				return m_strSource;
			}
		}
	}

	/// <summary>The errors of one SqlException or one InfoMessage event.</summary>
	[Serializable]
	public sealed class SqlErrorCollection : ReadOnlyCollectionBase
	{
		internal SqlErrorCollection()
		{
		}

		internal void Add(SqlError oError)
		{
			InnerList.Add(oError);
		}
	}
}
