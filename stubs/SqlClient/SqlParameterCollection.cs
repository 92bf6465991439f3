// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// the parameters of one SqlCommand.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stubs.SqlClient
{
	/// <summary>
	/// The parameters of a SqlCommand, in the order they were added.
	/// </summary>
	public sealed class SqlParameterCollection : IEnumerable
	{
		private readonly List<SqlParameter> m_arrParameters = new List<SqlParameter>();

		internal SqlParameterCollection()
		{
		}

		internal int Count
		{
			get
			{
				return m_arrParameters.Count;
			}
		}

		internal SqlParameter this[int iIndex]
		{
			get
			{
				return m_arrParameters[iIndex];
			}
		}

		public SqlParameter Add(SqlParameter oParameter)
		{
			if (oParameter == null)
			{
				throw new ArgumentNullException("oParameter");
			}
			m_arrParameters.Add(oParameter);
			return oParameter;
		}

		public void Clear()
		{
			m_arrParameters.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return m_arrParameters.GetEnumerator();
		}
	}
}
