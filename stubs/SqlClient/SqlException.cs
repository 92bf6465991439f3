// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// the exception that every stand-in call throws in place of MySqlConnector's MySqlException.
using System;
using System.Data.Common;
using System.Runtime.Serialization;
using MySqlConnector;

namespace Stubs.SqlClient
{
	/// <summary>
	/// A MariaDB error in the shape of SQL Server's SqlException. Number and Message are the
	/// MariaDB error's; Errors holds one SqlError for it; InnerException is the MySqlException.
	/// Only MySqlException is turned into this: MySqlConnector's argument and state errors
	/// (ArgumentException, InvalidOperationException, for example a stored-procedure parameter that
	/// the call does not supply) come out as they are.
	/// </summary>
	[Serializable]
	public sealed class SqlException : DbException
	{
		/// <summary>The Source of the SqlErrors that MariaDB's errors and messages become.</summary>
		internal const string ms_strSource = "MySqlConnector";

		private readonly int m_iNumber;
		private readonly SqlErrorCollection m_oErrors;

		internal SqlException(MySqlException oException, string strServer, string strProcedure)
			: base(oException.Message, oException)
		{
			m_iNumber = oException.Number;
			m_oErrors = new SqlErrorCollection();
			m_oErrors.Add(new SqlError(m_iNumber, 16, oException.Message, strProcedure, strServer, ms_strSource));
		}

		private SqlException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_iNumber = info.GetInt32("Number");
			m_oErrors = (SqlErrorCollection)info.GetValue("Errors", typeof(SqlErrorCollection));
		}

		/// <summary>The MariaDB error number.</summary>
		public int Number
		{
			get
			{
				return m_iNumber;
			}
		}

		public SqlErrorCollection Errors
		{
			get
			{
				return m_oErrors;
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Number", m_iNumber);
			info.AddValue("Errors", m_oErrors, typeof(SqlErrorCollection));
		}
	}
}
