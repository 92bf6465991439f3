using System;
using System.Data;
using Stubs.SqlClient;
using talsaTro.ErrorHandling;
using raltaVio;

namespace talsaTro.ADO
{
  /// <summary>
  /// This class allows editing of the data
  /// </summary>
public class NBaseTableWritable : NBaseTable, IDisposable
{
  /// <summary>
  /// True means the current row is already in the table. False means a row from AddNewRecord still
  /// waits to be added.
  /// </summary>
  protected bool m_bCurrentRowAdded = true;
  protected string m_strLastQuery = null;

  public NBaseTableWritable(string strConnectionString) : base(strConnectionString)
	{
	}

  public NBaseTableWritable() : base()
  {
  }

  /// <summary>
  /// The connection is always closed in the finally block. The rows stay in m_oDataSet, and Update
  /// opens a new connection to write them.
  /// </summary>
  public override void QuerySQL(string strCommand)
	{
		// executes only queries, no procedures are to be use here only queries
		try
		{
			// flush all the old read attributes
			ClearReadInfo();

      if (m_oConnection != null)
      {
        m_oConnection.Close();
        m_oConnection.Dispose();
        m_oConnection = null;
      }
      SetConnection( new SqlConnection(m_strConn));

      SqlDataAdapter oAdapter = new SqlDataAdapter();
      // AddWithKey brings the primary key into the table schema along with the rows.
      oAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
      oAdapter.SelectCommand = m_oConnection.CreateCommand();
      oAdapter.SelectCommand.CommandText = strCommand ;

			m_oConnection.Open();
      m_oDataSet = new DataSet();
		  m_strLastQuery = null;
      oAdapter.Fill(m_oDataSet, "tablename");
      m_oDataTable = m_oDataSet.Tables["tablename"];
		  // Recorded only after a successful fill. Update rebuilds its adapter from this query.
		  m_strLastQuery = strCommand;
			// acquire the iterator, over the rows read: a row that AddNewRecord puts into the
			// table while they are read would end an iterator over the table's own rows
			m_oIEnumerator = null;
			m_oIEnumerator = new System.Collections.ArrayList(m_oDataTable.Rows).GetEnumerator();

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
			if (m_oConnection != null)
			{
				m_oConnection.Close();
				m_oConnection.Dispose();
				m_oConnection = null;
			}
		}
	}

  public override bool MoveNext()
  {
    if (m_oDataTable == null)
      throw new NullReferenceException("No DataTable supplied to move to next record.");

    // Saves the row being left, and adds it to the table if it came from AddNewRecord.
    FinalizeAddNewRecord();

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

  public void DeleteCurrentRecord()
  {

    if (m_oCurrentRow != null)
    {
      m_oCurrentRow.Delete();

    }
  }

  public void AddNewRecord()
  {
    // call the finalize add new first to close off last record
    FinalizeAddNewRecord();

    // this will get called when a dataset is queried
    // this puts it in a mode where any table calls like SetInt32 and indirectly SetField can work
    m_oCurrentRow = m_oDataTable.NewRow();
    // The row stays detached until FinalizeAddNewRecord, MoveNext or Update adds it.
    m_bCurrentRowAdded = false;
  }

  internal void FinalizeAddNewRecord()
  {
    if (m_oCurrentRow != null)
    {
      // update the current row information
      SaveFields(m_oCurrentRow);

      // add this row to the internal dataset
      if (m_bCurrentRowAdded == false)
      {
        m_oDataTable.Rows.Add(m_oCurrentRow);
      }
    }
    // Reset in all cases so that the same row is never added twice.
    m_bCurrentRowAdded = true;
  }

  /// <summary>
  /// Needs an earlier QuerySQL, because the command builder generates its commands from the last
  /// query text.
  /// </summary>
  public void Update()
	{
    try
    {
      FinalizeAddNewRecord();

      // do not erase current query, since this might be used by later by
      // Update
      // flush all the old read attributes
      ClearReadInfo();

			if (m_oConnection != null)
			{
				m_oConnection.Close();
				m_oConnection.Dispose();
				m_oConnection = null;
			}
      SetConnection(new SqlConnection(m_strConn));

      SqlDataAdapter oAdapter = new SqlDataAdapter();
      oAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
      oAdapter.SelectCommand = m_oConnection.CreateCommand();
      oAdapter.SelectCommand.CommandText = m_strLastQuery;
      SqlCommandBuilder builder = new SqlCommandBuilder(oAdapter);

      m_oConnection.Open();

      oAdapter.Update(m_oDataTable);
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
			if (m_oConnection != null)
			{
				m_oConnection.Close();
				m_oConnection.Dispose();
				m_oConnection = null;
			}
		}
	}
}
}
