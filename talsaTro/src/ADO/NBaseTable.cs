/*
 * Builds a SQL SELECT statement from accumulated query parts, runs it over a short-lived
 * SqlConnection into an in-memory DataSet, and then walks the result rows one at a time. Query
 * builds the text from m_TableName through BuildCommand and passes it to QuerySQL. QuerySQL fills
 * the table, resets the query parts and moves onto the first row. MoveNext advances the enumerator
 * and passes each row to SetFields. The typed getters and setters read or edit only that current
 * row, and they throw when there is none. The connection stays open only for the fill, and Dispose
 * closes any connection that is still held.
 */
using System;
using System.Collections;
using System.Data;
using Stubs.SqlClient;
using System.Runtime.InteropServices; 
using talsaTro;

using talsaTro.ErrorHandling;


namespace talsaTro.ADO{
	public class NBaseTable : ColumnInfo, IDisposable
	{				
				
		/// <summary>
		/// Write-only name of the table or FROM expression that Query selects from; until something
		/// sets it, Query throws.
		/// </summary>
		protected string InternalTableName{
			set{m_TableName = value;}
		}

	#region Protected Internals
		protected string m_TableName = null;
		protected SqlConnection m_oConnection = null;
		
		protected DataTable m_oDataTable = null;		
		/// <summary>
		/// Enumerator over m_oDataTable.Rows, rebuilt by every QuerySQL call and advanced only
		/// through MoveNext.
		/// </summary>
		protected IEnumerator m_oIEnumerator = null;
		protected DataRow m_oCurrentRow = null;
		protected DataSet m_oDataSet = null;
	#endregion
	
	#region Read/Query attributes
		/// <summary>
		/// Query-building parts consumed by BuildCommand; QuerySQL clears them, so each set of
		/// parts applies to one query only.
		/// </summary>
		protected string		m_strSelectFields;
		protected string		m_strCriteria;
		protected string		m_strOrderBy;
		protected int			m_iTop;
		protected string		m_strGroupBy;
		/// <summary>
		/// True after ClearReadInfo and once MoveNext runs past the last row; false while a row is
		/// current.
		/// </summary>
		protected bool			m_bIsEof;
		protected string		m_strConn;
		protected bool			m_bDistinct;
	#endregion
		


		public NBaseTable( string strConnectionString ){
			m_strConn = strConnectionString;
		}

		public NBaseTable(){
			// The parameterless constructor takes its connection string from NDb at construction
			// time, not at query time.
			m_strConn = NDb.GetConnectionString();
		}
		
		protected void SetConnection(SqlConnection oConnection){
			m_oConnection = oConnection;
			// SQL Server info messages raised on this connection are forwarded to the log by
			// SqlMessageEventHandler.
			m_oConnection.InfoMessage += new SqlInfoMessageEventHandler(SqlMessageEventHandler);
			m_oConnection.StateChange += new StateChangeEventHandler(OnStateChange);
		}
		
		/// <summary>
		/// Busy with both .... 
		/// 1) Can also receive a Table name from which the query will take place.
		///		This table name is normaly just the TableName.
		///		However these table names are very often aliased as a union of two tables 
		///		for faster query
		/// 2) Use custom query - accessible from the data members of this class
		///		Look at SelectFields, Criteria, OrderBy, Top, GroupBy members
		/// </summary>
		public void Query(){
			Query( null );
		}

		public void Query(string strCmdPostFix ){
			// Any non-null strCmdPostFix is appended verbatim after the ORDER BY clause.
			if( m_TableName == null ){
				throw new ArgumentNullException();
			}
			QuerySQL( BuildCommand( m_TableName, strCmdPostFix ));
		}

		/// <summary>
		/// Clears the properties used for the building of Query.
		/// </summary>
		public void ClearReadInfo(){
			// Strings are reset to empty rather than null; BuildCommand and the accumulating
			// setters treat both alike.
			m_strSelectFields		= "";
			m_strCriteria			= "";
			m_strOrderBy			= "";
			m_iTop					= 0;
			m_strGroupBy			= "";
			m_bIsEof				= true;
			m_bDistinct				= false;
		}

		/// <summary>
		/// Example: Distinct true, Top 10, SelectFields "a, b", Criteria "x = 1", OrderBy "a",
		/// table "T" and a null postfix give "SELECT  DISTINCT  TOP 10 a, b FROM T WHERE x = 1
		/// ORDER BY a". The parts are concatenated as raw text with no parameters.
		/// </summary>
		protected string BuildCommand( string strFromTables, string strCmdPostFix ){
			string s = "SELECT ";
			if( m_bDistinct ){
				s += " DISTINCT ";
			}
			// A Top of 0 means no TOP clause; any other value, including a negative one, is
			// written as given.
			if( m_iTop != 0 ){
				s += " TOP " + m_iTop + " ";
			}
			if(			m_strSelectFields == null 
					||	m_strSelectFields.Length == 0 ){
				s += "*";
			}else{
				s += m_strSelectFields;
 			}

			s += " FROM ";
			s += strFromTables;

			if(			m_strCriteria != null 
					&&	m_strCriteria.Length > 0 ){
				s += " WHERE " + m_strCriteria;
			}
			if(			m_strGroupBy != null  
					&&	m_strGroupBy.Length > 0 ){
				s += " GROUP BY " + m_strGroupBy;
			}
			if(			m_strOrderBy != null  
					&&	m_strOrderBy.Length > 0 ){
				s += " ORDER BY " + m_strOrderBy;
			}
			// A null postfix adds nothing, while an empty string still adds a trailing space.
			if( strCmdPostFix != null ){
				s += " ";
				s += strCmdPostFix;
			}
			return s;
		}

		/// <summary>
		/// Uses the Microsoft specific SQL connection to attach and retrieve data.
		/// It then SqlDataAdapter to fill the results set for record processing
		/// </summary>
		/// <param name="strCommand">This is the command holodth all the stuff we need to retrieve data from our tables.</param>
		virtual public void QuerySQL( string strCommand ){

			try{
				// Clearing here does not change strCommand, which is already built; it stops
				// criteria and field lists from piling up into the next query.
				ClearReadInfo();
				// A connection left over from an earlier call is closed and replaced before each
				// fill.
				if( m_oConnection != null ){
					m_oConnection.Close();
					m_oConnection.Dispose();
					m_oConnection=null;
				}
				SetConnection( new SqlConnection( m_strConn ));
				SqlDataAdapter oDataAdapter =new SqlDataAdapter();
				oDataAdapter.SelectCommand = m_oConnection.CreateCommand();
				oDataAdapter.SelectCommand.CommandText = strCommand;

				m_oConnection.Open();

				m_oDataSet = new DataSet();
				// The adapter loads every row into the DataSet under the name "tablename", which
				// the next line reads back.
				oDataAdapter.Fill( m_oDataSet, "tablename" );

				m_oDataTable = m_oDataSet.Tables["tablename"];
 
				m_oIEnumerator = null;
				m_oIEnumerator = m_oDataTable.Rows.GetEnumerator();
				ClearReadInfo();
				// Moves onto the first row; for an empty result this leaves m_oCurrentRow null and
				// m_bIsEof true.
				MoveNext();
			}catch( SqlException e ){
				// Both handlers log the exception and rethrow it, so the caller still sees the
				// failure.
				Logging.LogSQLException( e );
				throw e;
			}catch( Exception e ){
				Logging.LogExceptionEx( e );
				throw e;
			}
			finally{
				// Closing here is safe for reading because the rows already sit in the DataSet;
				// every later read and edit works offline.
				if( m_oConnection != null ){
					m_oConnection.Close();
					m_oConnection.Dispose();
					m_oConnection=null;
				}
			}
		}
		
		public int RecordCount{ 
			get{
				// Before any query has run, this reports 0 instead of throwing.
				if( m_oDataTable == null ){
					return 0;
				}else{
					return m_oDataTable.Rows.Count;
				}
			} 
		}
		
		virtual public bool MoveNext(){
			// The enumerator is only valid after QuerySQL, so calling this before a query throws.
			if( m_oDataTable == null ){
				throw new NullReferenceException("No DataTable supplied to move to next record.");
			}
			bool bSuccess = m_oIEnumerator.MoveNext();
			if( !bSuccess ){
				// At the end of the rows the current row is cleared, so the getters and setters
				// then throw DatabaseReadValuesFromBOFRecordException.
				m_oCurrentRow = null;
				m_bIsEof = true;
				return bSuccess;
			}
			Object oTemp = m_oIEnumerator.Current;
			if( oTemp.GetType().Equals( typeof( DataRow ))){
				m_oCurrentRow = (DataRow)oTemp;
				SetFields( m_oCurrentRow );
			}else{
				throw new TypeInitializationException(oTemp.GetType().ToString(),null );
			}
			m_bIsEof = false;
			return bSuccess;
		}		

		public bool IsEoF(){
			return m_bIsEof;
		}
	#region Value Getters
		public int GetInt32( string strColumnName ){
			return GetDataTableInt32( strColumnName );
		}

		protected int GetDataTableInt32( string strColumnName ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			// DBNull reads as 0. Otherwise the value is unboxed, so the column must hold an exact
			// int; a long value, for example, throws InvalidCastException. An unknown column name
			// gives a null column and a NullReferenceException.
			if ( m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value ){
				return 0;
			}else{
				return (int)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
			}
		}

		public double GetDouble( string strColumnName ){
			return GetDataTableDouble( strColumnName);
		}

		protected double GetDataTableDouble( string strColumnName){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			if ( m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value ){
				return 0;
			}else{
				return (double)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
			}
		}


	
		public string GetString( string strColumnName ){
			return GetDataTableString( strColumnName );
		}

		protected string GetDataTableString( string strColumnName ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			// No DBNull check is needed here, because DBNull.Value.ToString() yields an empty
			// string.
			return m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal].ToString();
		}


		public decimal GetDecimal( string strColumnName ){
			return GetDataTableDecimal( strColumnName );
		}

		protected decimal GetDataTableDecimal( string strColumnName ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			if ( m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value ){
				return 0;
			}else{
				return (decimal)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
			}
		}


		public DateTime GetDateTime( string strColumnName ){
			return GetDataTableDateTime( strColumnName );
		}

		protected DateTime GetDataTableDateTime( string strColumnName ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			if ( m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value ){
				// DBNull reads as DateTime.MinValue, so callers cannot tell a null apart from that
				// date.
				return DateTime.MinValue;
			}
			return (DateTime)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
		}


		public bool GetBit( string strColumnName ){
			return GetDataTableBit( strColumnName );
		}

		protected bool GetDataTableBit( string strColumnName ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			if ( m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value ){
				// A null bit reads as false.
				return false;
			}
			return (bool)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
		}
	#endregion
	#region Value Setters
		public void SetInt32( string strColumnName, int value ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			// Changes only the in-memory DataRow; the shown code never writes it back to the
			// database.
			m_oCurrentRow.BeginEdit();
			m_oCurrentRow[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
			m_oCurrentRow.EndEdit();
		}

		public void SetString( string strColumnName, string value ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			m_oCurrentRow.BeginEdit();
			m_oCurrentRow[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
			m_oCurrentRow.EndEdit();
		}

		public void SetBit( string strColumnName, bool value ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			m_oCurrentRow.BeginEdit();
			m_oCurrentRow[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
			m_oCurrentRow.EndEdit();
		}

		public void SetDateTime( string strColumnName, DateTime value ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			m_oCurrentRow.BeginEdit();
			m_oCurrentRow[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
			m_oCurrentRow.EndEdit();
		}

		public void SetDecimal( string strColumnName, decimal value ){
			if( m_oCurrentRow == null ){
				throw new DatabaseReadValuesFromBOFRecordException();
			}
			m_oCurrentRow.BeginEdit();
			m_oCurrentRow[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
			m_oCurrentRow.EndEdit();
		}

	#endregion

	#region Properties
		
		public bool Distinct{
			get{
				return m_bDistinct;
			}
			set{
				m_bDistinct = value;
			}
		}
		
		public string SelectFields{
			get{
				return m_strSelectFields;
			}
			set{
				// Assignments accumulate: setting "a" and then "b" gives "a, b".
				if(			m_strSelectFields == null 
						||	m_strSelectFields.Length == 0 ){
					m_strSelectFields = value;
				}else{
					m_strSelectFields= m_strSelectFields +", " + value;
				}
			}
		}
		
		public string Criteria{
			get{
				return m_strCriteria;
			}
			set{
				// Terms are joined with AND and no parentheses: "x = 1" and then "y = 2 OR z = 3"
				// gives "x = 1 AND y = 2 OR z = 3", which SQL precedence groups as (x = 1 AND y =
				// 2) OR z = 3.
				if( m_strCriteria == null ){
					m_strCriteria = "";
				}
				if( m_strCriteria.Length > 0 ){
					m_strCriteria += " AND ";
				}
				m_strCriteria += value;
			}
		}
		
		public string OrderBy{
			get{
				return m_strOrderBy;
			}
			set{
				// Unlike SelectFields and Criteria, assigning here replaces the earlier value.
				m_strOrderBy = value;
			}
		}
		
		public int Top{
			get{
				return m_iTop;
			}
			set{
				m_iTop = value;
			}
		}

		public string GroupBy{
			get{
				return m_strGroupBy;
			}
			set{
				m_strGroupBy = value;
			}
		}

	#endregion

	#region SQL Connection stuff
		// Your log to file.
		private void SqlMessageEventHandler(object sender, 
			SqlInfoMessageEventArgs e) {

			string strMessage;

 			// Loop through the SqlError collection.
			foreach (SqlError Error in e.Errors) {
				// Each error in the info message becomes its own warning line with source,
				// severity, state, number, line, procedure, server and text.
				strMessage = string.Format(	
					"*** ERROR: The {0} has received a severity {1}, state {2} error number {3}\n" +
					"on line {4} of procedure {5} on server {6}:\n{7}", 
					Error.Source, Error.Class, 
					Error.State, Error.Number, Error.LineNumber,
					Error.Procedure, Error.Server, Error.Message );
				
				Logging.LogPrintf(0, Logging.LogSeverity.NV_SEV_WARN,strMessage );
			}
		}

		/// <summary>
		/// Subscribed in SetConnection but does nothing with the change.
		/// </summary>
		private static void OnStateChange(object sender, StateChangeEventArgs args){}
	#endregion

	#region Dispose protocol
		~NBaseTable(){
			Dispose( false );
		}

		void IDisposable.Dispose(){			// Do not make this method virtual!
			Dispose( true );					// A derived class should not be able
			GC.SuppressFinalize( this );		// to override this method.
		}

		private bool m_disposed = false;
		protected virtual void Dispose(bool disposing){
			// Once m_disposed is set, further calls do nothing; the connection is released only on
			// the disposing path and not from the finalizer.
			if( !m_disposed ){
				if( disposing ){ // Call SafeHandle.Release() on all resources that could
					// be holding on to large amounts of memory, or hold references to
					// other managed objects that define Close, Release, Clear, or
					// Dispose methods.	
					if( m_oConnection != null ){
						m_oConnection.Close();
						m_oConnection.Dispose();
						m_oConnection=null;
					}
				}
			}
			m_disposed = true;
		}

		public void Dispose(){
			// Public counterpart of the explicit IDisposable.Dispose, doing the same two steps.
			Dispose( true );
			GC.SuppressFinalize( this );
		}

	#endregion
	}// public class NBaseTable : ColumnInfo, IDisposable

}// end namespace
