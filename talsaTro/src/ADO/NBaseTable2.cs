using System;
using System.Data;
using Stubs.SqlClient;
using System.Collections;
using talsaTro.ErrorHandling;
using raltaVio;

namespace talsaTro.ADO
{
/// <summary>
/// Wraps one SELECT result in a DataTable and walks it row by row. Writable instances keep the
/// connection, adapter and command builder open after a query so that Commit can send the changes
/// back.
/// </summary>
public class NBaseTable2 : ColumnInfo, IDisposable
{

	protected string m_strSelectFields;
	protected string m_strCriteria;
	protected string m_strOrderBy;
	protected int m_iTop;
	protected string m_strGroupBy;
	private bool m_bIsEof;
	private string m_strConn;
	private bool m_bDistinct;
	private bool m_bWritable;

  #region Protected Properties

  protected string InternalTableName
  {
    set 
    {
      m_TableName = value;
    }
  }

  #endregion Protected Properties



	protected string m_TableName = null;
	protected SqlConnection m_oConnection = null;
	protected DataTable m_oDataTable = null;

	protected IEnumerator m_oIEnumerator = null;
	protected DataRow m_oCurrentRow = null;
	protected DataRow m_oOldRow = null;
  protected string m_strLastQuery = null;
  private SqlCommandBuilder m_oCmdBuilder = null;
  protected DataRowState m_eRowState = DataRowState.Unchanged;
  protected SqlDataAdapter m_oAdapter = null;


	/// <summary>
	/// Tables are read-only unless a constructor passes bWritable as true. The constructors without
	/// a connection string use the setting from NDb.
	/// </summary>
	public NBaseTable2(string strConnectionString)
	{
		m_strConn = strConnectionString;
    m_bWritable = false;
	}

  public NBaseTable2(string strConnectionString, bool bWritable) : this(strConnectionString)
	{
		m_bWritable = bWritable;
	}

	public NBaseTable2(bool bWritable) : this(NDb.GetConnectionString(), bWritable)
	{
	}

	public NBaseTable2() : this(NDb.GetConnectionString())
	{
	}

	/// <summary>
	/// Every connection gets this handler so that server informational messages are logged instead
	/// of being dropped.
	/// </summary>
	private void SetConnection(SqlConnection oConnection)
	{
		m_oConnection = oConnection;
		m_oConnection.InfoMessage += new SqlInfoMessageEventHandler(SqlMessageEventHandler);
	}

  public void Query()
  {
    Query(null);
  }

  public void Query(string strCmdPostFix)
  {
    // InternalTableName must be set first; BuildCommand puts it after FROM exactly as given.
    if (m_TableName == null)
      throw new System.ArgumentNullException();

    QuerySQL(BuildCommand(m_TableName, strCmdPostFix));
  }

  /// <summary>
  /// Setting EOF to true makes IsEoF report the end until MoveNext lands on a row. Setting the
  /// state to Unchanged stops MoveNext from saving the row it leaves.
  /// </summary>
  public void ClearReadInfo()
  {
    m_strSelectFields = "";
    m_strCriteria = "";
    m_strOrderBy = "";
    m_iTop = 0;
    m_strGroupBy = "";
    m_bIsEof = true;
		m_bDistinct = false;
    m_eRowState = DataRowState.Unchanged ;
  }

  /// <summary>
  /// Clauses are joined in a fixed order and inserted verbatim. For example, Distinct, Top 5,
  /// SelectFields "a, b", Criteria "x=1" and OrderBy "a" on table T give "SELECT  DISTINCT  TOP 5
  /// a, b FROM T WHERE x=1 ORDER BY a".
  /// </summary>
  protected string BuildCommand(string strFromTables, string strCmdPostFix)
  {
    // This method builds the raw query command
    // it also handles the post fix needed such as "FOR UPDATE"

    // build the select portion
    string strTempCommand;

		strTempCommand = "SELECT ";
		if(m_bDistinct)
			strTempCommand += " DISTINCT ";
    if (m_iTop != 0)
      strTempCommand = strTempCommand + " TOP " + m_iTop.ToString() + " ";
    // An empty field list selects every column.
    if (m_strSelectFields == null || m_strSelectFields.Length == 0)
      strTempCommand += "*";
    else
      strTempCommand += m_strSelectFields;

    // the from tables
    strTempCommand += " FROM ";
    strTempCommand += strFromTables;

    // the criteria
    if (m_strCriteria != null && m_strCriteria.Length > 0)
      strTempCommand = strTempCommand + " WHERE " + m_strCriteria;

    // the group by
    if (m_strGroupBy != null && m_strGroupBy.Length > 0)
      strTempCommand = strTempCommand + " GROUP BY " + m_strGroupBy;

    // the order by
    if (m_strOrderBy != null && m_strOrderBy.Length > 0)
      strTempCommand = strTempCommand + " ORDER BY " + m_strOrderBy;

    // build any post fix
    if (strCmdPostFix != null)
    {
      // The postfix goes last, after ORDER BY, separated by one space.
      strTempCommand += " ";
      strTempCommand += strCmdPostFix;
    }
    return strTempCommand;
  }

	/// <summary>
	/// ClearReadInfo below wipes the select fields, criteria and other clauses. Callers must set
	/// them again before each Query, because BuildCommand has already used them by the time this
	/// runs.
	/// </summary>
	public void QuerySQL(string strCommand)
	{
		// executes only queries, no procedures are to be use here only queries
		try
		{
			// flush all the old read attributes
			ClearReadInfo();

			// Objects from the previous query are released first, so each query starts with a new
			// connection, adapter and builder.
			if (m_oCmdBuilder!=null)
			{
				m_oCmdBuilder.Dispose() ;
				m_oCmdBuilder = null ;
			}

			if (m_oAdapter!=null)
			{
				m_oAdapter.Dispose() ;
				m_oAdapter = null ;
			}

      if (m_oConnection != null)
      {
        m_oConnection.Close();
        m_oConnection.Dispose();
        m_oConnection = null;
      }
			SetConnection( new SqlConnection(m_strConn));

			m_oAdapter = new SqlDataAdapter();
			m_oAdapter.SelectCommand = m_oConnection.CreateCommand();
			m_oAdapter.SelectCommand.CommandText = strCommand ;
			m_oConnection.Open();
      if (m_bWritable)
      {
        // Only writable tables get a command builder. Commit refuses to run without one.
        m_oCmdBuilder = new SqlCommandBuilder(m_oAdapter);
      }
			// Cleared before Fill so that a failed fill does not leave the previous query recorded
			// as the last one.
			m_strLastQuery = null;
			m_oDataTable = new DataTable();
			m_oAdapter.Fill(m_oDataTable);  

			m_strLastQuery = strCommand;

			
			// acquire the iterator
			m_oIEnumerator = null;
			m_oIEnumerator = m_oDataTable.Rows.GetEnumerator();

			// clear all the read info if for first time
			ClearReadInfo();

			// move to first record, if any records there are 
			// then m_bIsEof is set to false
			MoveNext();

    }
		catch (SqlException sqlex)
		{
			Logging.LogSQLException(sqlex) ;
			throw sqlex ;
		}
		catch (Exception e)
    {
      Logging.LogExceptionEx(e);
      throw e;
    }
		finally
		{
			// Read-only tables drop the connection and adapter after every query; the filled rows
			// stay in m_oDataTable. Writable tables keep them for Commit and Rollback.
			if (m_oConnection != null && !m_bWritable)
			{
				m_oAdapter.Dispose() ;
				m_oAdapter = null ;
				m_oConnection.Close();
				m_oConnection.Dispose();
				m_oConnection = null;
			}
		}
	}

  public int RecordCount
  {
    get
    {
      // Returns 0 before any table exists rather than throwing.
      if (m_oDataTable == null)
        return 0;
      else
        return m_oDataTable.Rows.Count;
    }
  }

  /// <summary>
  /// Returns false and clears the current row once past the last row. After that, the getters and
  /// setters throw.
  /// </summary>
  public bool MoveNext()
  {
    if (m_oDataTable == null)
      throw new NullReferenceException("No DataTable supplied to move to next record.");

    // An insert begun but not ended is abandoned. The cursor goes back to the row that was current
    // before BeginInsertRow.
    if (m_oOldRow != null)
    {
      m_oCurrentRow = m_oOldRow;
      m_oOldRow = null;
      m_eRowState = DataRowState.Unchanged ;
    }

    // if the current row was modified, save it; a pending insert was dropped above, so an inserted
    // row is not saved here
    if (m_bWritable && m_oCurrentRow != null && !m_bIsEof && m_eRowState!=DataRowState.Unchanged)
    {
      SaveFields(m_oCurrentRow);
      m_eRowState = DataRowState.Unchanged ;
    }

    bool bSuccess = m_oIEnumerator.MoveNext();
    if (bSuccess == false)
    {
      m_oCurrentRow = null;
      m_bIsEof = true;
      return bSuccess;
    }

    // yes, this can be done via a tuple, but that construct is not readily
    // supported in C#
    Object oTemp = m_oIEnumerator.Current;
    // The type must be exactly DataRow; anything else throws with the type name as its message.
    if (oTemp.GetType().Equals(typeof(DataRow)))
    {
      m_oCurrentRow = (DataRow)oTemp;
      SetFields(m_oCurrentRow);
    }
    else
    {
      throw new TypeInitializationException(oTemp.GetType().ToString(), null);
    }

    m_bIsEof = false;

    return bSuccess;
  }

  public bool IsEoF()
  {
    return m_bIsEof;
  }

  public int GetInt32(string strColumnName)
  {
    return GetDataTableInt32(strColumnName);
  }

  /// <summary>
  /// Throws before the first row and after the last. A NULL column reads as 0. The cast unboxes the
  /// exact stored type, so the column must be an int column; a smallint column makes this throw
  /// InvalidCastException.
  /// </summary>
  protected int GetDataTableInt32(string strColumnName)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    // Columns[name] gives null for an unknown column name, so a misspelled name ends in
    // NullReferenceException.
    if (m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value)
      return 0;

    return (int)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
  }

  public double GetDouble(string strColumnName)
  {
    return GetDataTableDouble(strColumnName);
  }

  protected double GetDataTableDouble(string strColumnName)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    if (m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value)
      return 0.0;

    return (double)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
  }

  public string GetString(string strColumnName)
  {
    return GetDataTableString(strColumnName);
  }

  protected string GetDataTableString(string strColumnName)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    return m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal].ToString();
  }

  public decimal GetDecimal(string strColumnName)
  {
    return GetDataTableDecimal(strColumnName);
  }

  protected decimal GetDataTableDecimal(string strColumnName)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    if (m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value)
      return 0;

    return (decimal)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
  }

  public DateTime GetDateTime(string strColumnName)
  {
    return GetDataTableDateTime(strColumnName);
  }

  protected DateTime GetDataTableDateTime(string strColumnName)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    if (m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value)
      return DateTime.MinValue;

    return (DateTime)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
  }

  public bool GetBit(string strColumnName)
  {
    return GetDataTableBit(strColumnName);
  }

  protected bool GetDataTableBit(string strColumnName)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    if (m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] == System.DBNull.Value)
      return false;

    return (bool)m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal];
  }

  /// <summary>
  /// Dispatches on the exact runtime type. A boxed long, short or double is not int or decimal, so
  /// it throws FormatException. A null value stores DBNull.
  /// </summary>
  public void Set(string strColumnName, object oValue)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    // note that this is a cheezy way to do this due to the fact that
    // the compiler doesn't like using the types in the case statement
    // wouldn't compile; perhaps using the property type would be better
    if (oValue != null)
    {
      Type tValueType = oValue.GetType();

      if (tValueType.Equals(typeof(int)))
      {
        SetInt32(strColumnName, Convert.ToInt32(oValue));
      }
      else if (tValueType.Equals(typeof(string)))
      {
        SetString(strColumnName, Convert.ToString(oValue));
      }
      else if (tValueType.Equals(typeof(DateTime)))
      {
        SetDateTime(strColumnName, Convert.ToDateTime(oValue));
      }
      else if (tValueType.Equals(typeof(decimal)))
      {
        SetDecimal(strColumnName, Convert.ToDecimal(oValue));
      }
      else if (tValueType.Equals(typeof(Guid)))
      {
        SetGuid(strColumnName, (Guid)oValue);
      }
      else if (tValueType.Equals(typeof(bool)))
      {
        SetBit(strColumnName, (bool)oValue);
      }
      else
      {
        throw new System.FormatException("Invalid system type " + tValueType.ToString());
      }
    }
    else
    {
      m_oCurrentRow.BeginEdit();
      m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = System.DBNull.Value;
      m_oCurrentRow.EndEdit();

      // Update the underlying field in the data table
      SetField(strColumnName, System.DBNull.Value);
      m_eRowState = DataRowState.Modified;
    }
  }

  public void SetInt32(string strColumnName, int value)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    m_oCurrentRow.BeginEdit();
    m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
    m_oCurrentRow.EndEdit();

    // Update the underlying field in the data table
    SetField(strColumnName, value);

    // Marking the row Modified is what makes MoveNext save it when the cursor leaves it.
    m_eRowState = DataRowState.Modified;
  }

  public void SetGuid(string strColumnName, Guid value)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    m_oCurrentRow.BeginEdit();
    m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
    m_oCurrentRow.EndEdit();

    // Update the underlying field in the data table
    SetField(strColumnName, value);

    m_eRowState = DataRowState.Modified;
  }

  public void SetString(string strColumnName, string value)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    m_oCurrentRow.BeginEdit();
    m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
    m_oCurrentRow.EndEdit();

    // Update the underlying field in the data table
    SetField(strColumnName, value);

    m_eRowState = DataRowState.Modified;
  }

  public void SetBit(string strColumnName, bool value)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    m_oCurrentRow.BeginEdit();
    m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
    m_oCurrentRow.EndEdit();

    // Update the underlying field in the data table
    SetField(strColumnName, value);

    m_eRowState = DataRowState.Modified;
  }

  public void SetDateTime(string strColumnName, DateTime value)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    m_oCurrentRow.BeginEdit();
    m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
    m_oCurrentRow.EndEdit();

    // Update the underlying field in the data table
    SetField(strColumnName, value);

    m_eRowState = DataRowState.Modified;
  }

  public void SetDecimal(string strColumnName, decimal value)
  {
    // check if we are in a valid record first
    if (m_oCurrentRow == null)
      throw new DatabaseReadValuesFromBOFRecordException();

    m_oCurrentRow.BeginEdit();
    m_oCurrentRow.ItemArray[m_oCurrentRow.Table.Columns[strColumnName].Ordinal] = value;
    m_oCurrentRow.EndEdit();

    // Update the underlying field in the data table
    SetField(strColumnName, value);

    m_eRowState = DataRowState.Modified;
  }

  // handle other attributes
	public bool Distinct { get { return m_bDistinct; } set { m_bDistinct = value; } }

  /// <summary>
  /// Each assignment appends rather than replaces. Setting "a" and then "b" gives "a, b".
  /// </summary>
  public string SelectFields
  {
    get { return m_strSelectFields; }
    set
    {
      if (m_strSelectFields == null || m_strSelectFields.Length == 0)
        m_strSelectFields = value;
      else
        m_strSelectFields = m_strSelectFields + ", " + value;
    }
  }

  /// <summary>
  /// Each assignment is ANDed onto the previous ones without parentheses. "x=1 OR y=2" followed by
  /// "z=3" gives "x=1 OR y=2 AND z=3", which SQL reads as x=1 OR (y=2 AND z=3).
  /// </summary>
  public string Criteria
  {
    get { return m_strCriteria; }
    set
    {
      if (m_strCriteria == null)
        m_strCriteria = "";

      if (m_strCriteria.Length > 0)
        m_strCriteria += " AND ";

      m_strCriteria += value;
    }
  }
  /// <summary>
  /// OrderBy, Top and GroupBy replace the previous value. A Top of 0 leaves out the TOP clause.
  /// </summary>
  public string OrderBy
  {
    get { return m_strOrderBy; }
    set { m_strOrderBy = value; }
  }
  public int Top
  {
    get { return m_iTop; }
    set { m_iTop = value; }
  }

  public string GroupBy
  {
    get { return m_strGroupBy; }
    set { m_strGroupBy = value; }
  }

	// Event is fired from the connect call
	private void SqlMessageEventHandler(object sender, SqlInfoMessageEventArgs e)
	{
		String strErrMsg ;
		// Every message is logged at warning severity, whatever the severity the server reported.
		foreach(SqlError err in e.Errors)
		{
			strErrMsg = String.Format(
				"*** ERROR: The {0} has received a severity {1}, state {2} error number {3}\non line {4} of procedure {5} on server {6}:\n{7}",
				err.Source, err.Class, err.State, err.Number, err.LineNumber,
				err.Procedure, err.Server, err.Message) ;
			Logging.LogPrintf(0, Logging.LogSeverity.NV_SEV_WARN, strErrMsg) ;
		}
	}


	// ADO.NET has no code equivalent for the ADO command below
	public void DeleteCurrentRecord()
	{
		// can't be null --> this is just bad programming int eh not depending on m_oConnection for a null, should
		// check for a query
		if (m_oDataTable == null)
			throw new NullReferenceException("No DataTable supplied to delete record.");

		if (m_oCurrentRow == null)
			throw new DatabaseReadValuesFromBOFRecordException();

		// A pending insert blocks the delete. Call EndInsertRow or CancelInsertRow first.
		if (m_oOldRow != null)
			throw new DeleteOnRecordNotCommitedException();
		
		if (m_bIsEof == true)
			throw new DatabaseReadValuesFromEOFRecordException();

		// the row stays in m_oDataTable, marked Deleted, until Commit sends the delete
		m_oCurrentRow.Delete();
	}

  // ADO.NET has no code equivalent for the ADO command below
  public void BeginInsertRow() 
  {
    // can't be null --> this is just bad programming int eh not depending on m_oConnection for a null, should
    // check for a query
    if (m_oDataTable == null)
      throw new System.ArgumentNullException("m_oDataTable", "Empty value trying to being inserting a new row");

    // The current row is remembered so that CancelInsertRow or MoveNext can return to it. The new
    // row has the table's columns but stays detached until EndInsertRow.
    m_oOldRow = m_oCurrentRow;
    m_oCurrentRow = m_oDataTable.NewRow();
    m_eRowState = DataRowState.Added;
  }

  // ADO.NET has no code equivalent for the ADO command below
  public void CancelInsertRow () 
  {
    // can't be null --> this is just bad programming int eh not depending on m_oConnection for a null, should
    // check for a query
    if (m_oDataTable == null)
      throw new System.ArgumentNullException("m_oDataTable", "Empty value trying to cancel a new row insertion");

    // Without a preceding BeginInsertRow this does nothing.
    if (m_oOldRow != null)
    {
      m_oCurrentRow = m_oOldRow;
      m_oOldRow = null;
      m_eRowState = DataRowState.Unchanged;
    }
  }

  // ADO.NET has no code equivalent for the ADO command below
  public void EndInsertRow () 
  {
    // can't be null --> this is just bad programming int eh not depending on m_oConnection for a null, should
    // check for a query
    if (m_oDataTable == null)
      throw new System.ArgumentNullException("m_oDataTable", "Empty value trying to finish inserting a new row");

    // The fields are copied into the row before it joins the table. A row that is already in the
    // table, for example one left by calling this twice, makes Rows.Add throw.
    SaveFields(m_oCurrentRow);
    m_oDataTable.Rows.Add(m_oCurrentRow);
    m_oOldRow = null;
    m_eRowState = DataRowState.Unchanged;
  }

	// ADO.NET has no code equivalent for the ADO command below
	public void Rollback() 
	{
		// can't be null --> this is just bad programming int eh not depending on m_oConnection for a null, should
		// check for a query
		if (m_oDataTable == null)
			throw new System.ArgumentNullException("m_oDataTable", "Empty value trying to rollback changes");
		
		if (!m_bWritable)
		{
			throw new WriteOperationOnReadOnlyTableException();
		}

		// Rollback requires a writable table. A successful query on a writable table keeps the
		// connection, so it is non-null here.
		if (m_oConnection != null)
		{
			m_oDataTable.RejectChanges();
			m_eRowState = DataRowState.Unchanged;
			if (m_oOldRow != null)
			{
        m_oCurrentRow = m_oOldRow;
        m_oOldRow = null;
        m_eRowState = DataRowState.Unchanged;
			}
		}
	}

  public void Commit() 
  {
    // can't be null --> this is just bad programming int eh not depending on m_oConnection for a null, should
    // check for a query
    if (m_oDataTable == null)
      throw new System.ArgumentNullException("m_oDataTable", "Empty value trying to commit changes");

    try
    {
      if (m_oConnection == null)
        throw new NullReferenceException("m_oConnection");
      if (m_oAdapter == null)
        throw new NullReferenceException("m_oAdapter");
      if (m_oCmdBuilder == null)
        throw new NullReferenceException("m_oCmdBuilder");


      if (!m_bWritable)
      {
        throw new WriteOperationOnReadOnlyTableException();
      }
      // GetChanges returns null when nothing changed, and the server is not contacted in that
      // case.
      DataTable modifiedRows = m_oDataTable.GetChanges();

      if (modifiedRows != null)
      {
        m_oAdapter.Update(modifiedRows) ;
        // Changes are sent from a copy. Accepting them on the original stops the next Commit from
        // sending them again.
        m_oDataTable.AcceptChanges();
      }
    }
    catch (AllatorApplicationException)
    {
      throw;
    }
    catch (SqlException ex)
    {
      Logging.LogSQLException(ex);
      throw new AllatorApplicationException(ex);
    }
    catch (Exception ex)
    {
      Logging.LogExceptionEx(ex);
      throw new AllatorApplicationException(ex);
    }
  }

  #region IDispose protocol
  ~NBaseTable2()
  {
    Dispose (false);
  }

  /// <summary>
  /// Call Dispose() to immediately free up memory. If a Dispose isn't called,
  /// the standard garbage collector will free up the memory, but it's not guaranteed
  /// to happen in a timely fasion. Call Dispose() to free up memory ASAP.
  /// </summary>
  void IDisposable.Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

	protected virtual void Dispose(bool disposing) 
  {
    // A finalizer call skips the connection, builder and adapter, because they may already have
    // been finalized. The flag makes a second call do nothing.
    if (!m_disposed)
    {
      if (disposing) 
			{
				if (m_oConnection != null) 
				{
					m_oConnection.Close();
					m_oConnection.Dispose();
					m_oConnection = null;
				}
				if (m_oCmdBuilder != null)
				{
					m_oCmdBuilder.Dispose() ;
					m_oCmdBuilder = null ;
				}
				if (m_oAdapter!=null)
				{
					m_oAdapter.Dispose() ;
					m_oAdapter = null ;
				}


      }
    }
    m_disposed = true;
  }

  public void Dispose() 
  {
    Dispose (true);
    GC.SuppressFinalize(this);
  }
  #endregion

  private bool m_disposed = false;
}
}
