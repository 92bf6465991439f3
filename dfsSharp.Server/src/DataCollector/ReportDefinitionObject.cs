/*
 * Wraps one report definition row as a lazily loaded object in the collector hierarchy. Accessors
 * call PropertyCollectionDriver before touching the private fields, and CollectProperties fills
 * those fields from the ReportDefinitions table, keyed by the numeric URI instance data. Setters
 * mark the object changed. Commit then writes every field back in one sx_Update_ReportDefinition
 * call, and DeleteUnderlyingResource removes the row. The CollectingProperties flag keeps
 * CollectProperties from re-entering itself while it assigns Name and reads ScopeGroupId.
 */
using renvaTix.Server.DataCollector;
using talsaTro;
using talsaTro.ErrorHandling;
using System;
using dfsSharp.Server.ADO.StoredProcedures;
using dfsInterop.Server;
using dfsSharp.Server.ADO;
using dfsSharp.Server.ADO.Tables;

using RemotingTypes;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
  public class ReportDefinitionObject : BaseObject, RemotingTypes.IReportDefinitionObject
  {

    #region Private Variables

    /// <summary>
    /// Set by every setter, and reset to false at the end of a successful load; Commit skips the
    /// database entirely while it is false.
    /// </summary>
    private bool m_bHasChanged = false;
    private bool m_bPublish;
    private int  m_iArchiveCount;
    private string m_strReportType;
    private int m_iAlternateOutput;
    private string m_strAlternateOutputBatch;
    private string m_strMetadata;
    private int m_DbScopeGroupId;
    private int m_DbReportFolderId;
    /// <summary>
    /// Backs CollectingProperties and is true only while CollectProperties is running.
    /// </summary>
    private bool m_bCollecting = false;

    #endregion

    #region Constructors

    /// <summary>
    /// The URI's instance data must parse as an integer report id, because ReportId,
    /// CollectProperties, Commit and DeleteUnderlyingResource all pass it through Convert.ToInt32.
    /// </summary>
    public ReportDefinitionObject(ObjectFactory owningFactory, Uri uri) : base(owningFactory, uri) { }

    #endregion

 
    #region Public Variables

    /// <summary>
    /// Public so that CollectProperties, and callers outside this class, can clear the flag after
    /// values are assigned through the setters.
    /// </summary>
    public bool HasChanged
    {
      get
      {
        return m_bHasChanged;
      }
      set
      {
        m_bHasChanged = value;
      }
    }
    #endregion

    #region Accessors

    [PropertyGroup("ReportDefinition")]
    public Int32 ReportId
    {
      get
      {
        // The instance data is the report id; non-numeric instance data makes every use of this
        // throw.
        return Convert.ToInt32(Id.InstanceData);
      }
    }

    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public bool Publish
    {
      get
      {
        // Each read and each set first lets the base class collect properties from the database,
        // so a set is not overwritten by a later collection.
        PropertyCollectionDriver();
        return m_bPublish;
      }
      set
      {
        PropertyCollectionDriver();
        m_bPublish = value;
        m_bHasChanged = true;
      }
    }

    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public Int32 ArchiveCount
    {
      get
      {
        PropertyCollectionDriver();
        return m_iArchiveCount;
      }
      set
      {
        PropertyCollectionDriver();
        m_iArchiveCount = value;
        m_bHasChanged = true;
      }
    }

    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public String ReportType
    {
      get
      {
        PropertyCollectionDriver();
        return m_strReportType;
      }
      set
      {
        PropertyCollectionDriver();
        m_bHasChanged = true;
        m_strReportType = value;
      }
    }

    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public Int32 AlternateOutput
    {
      get
      {
        PropertyCollectionDriver();
        return m_iAlternateOutput;
      }
      set
      {
        PropertyCollectionDriver();
        m_iAlternateOutput = value;
        m_bHasChanged = true;
      }
    }

    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public String AlternateOutputBatch
    {
      get
      {
        PropertyCollectionDriver();
        return m_strAlternateOutputBatch;
      }
      set
      {
        PropertyCollectionDriver();
        m_bHasChanged = true;
        m_strAlternateOutputBatch = value;
      }
    }
    
    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public String Metadata
    {
      get
      {
        PropertyCollectionDriver();
        return m_strMetadata;
      }
      set
      {
        PropertyCollectionDriver();
        m_bHasChanged = true;
        m_strMetadata = value;
      }
    }

    /// <summary>
    /// CollectProperties reads this value to choose the parent, so a value of 0 and a nonzero value
    /// lead to different parent types.
    /// </summary>
    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public Int32 ScopeGroupId
    {
      get
      {
        PropertyCollectionDriver();
        return m_DbScopeGroupId;
      }
      set
      {
        PropertyCollectionDriver();
        m_bHasChanged = true;
        m_DbScopeGroupId = value;
      }
    }

    /// <summary>
    /// The value lives in the base class, which is why Commit reads base.Name instead of this
    /// getter and so avoids another collection.
    /// </summary>
    [PropertyWritable]
    [PropertyGroup("ReportDefinition")]
    public override String Name
    {
      get
      {
        PropertyCollectionDriver();
        return base.Name;
      }
      set
      {
        PropertyCollectionDriver();
        m_bHasChanged = true;
        base.Name = value;
      }
    }

    /// <summary>
    /// Unlike the other settable properties this one lacks PropertyWritable, yet its setter still
    /// marks the object changed and Commit stores the value.
    /// </summary>
    [PropertyGroup("ReportDefinition")]
    public Int32 ReportFolderId
    {
      get
      {
        PropertyCollectionDriver();
        return m_DbReportFolderId;
      }
      set
      {
        PropertyCollectionDriver();
        m_bHasChanged = true;
        m_DbReportFolderId = value;

      }
    }
    #endregion

    #region IInternal

    /// <summary>
    /// Guards against reentry: CollectProperties assigns Name through its property, and that getter
    /// triggers collection again.
    /// </summary>
    public bool CollectingProperties
    {
      get
      {
        return m_bCollecting;
      }
      set
      {
        m_bCollecting = value;
      }
    }

  
    protected override bool CollectProperties()
    {
      if(false == CollectingProperties)
      {
        try
        {
          // The flag is cleared in finally so a failed query does not block later collection.
          CollectingProperties = true;
          
          using(ReportDefinitions definitions = new ReportDefinitions())
          {
            // The id is converted to an integer before formatting, so non-numeric instance data
            // throws here before any query is sent; id 42 gives the criteria "report_id column =
            // 42 ".
            definitions.Criteria = String.Format("{0} = {1} ", dfsSharp.Server.ADO.Tables.ReportDefinitions.report_id_ColumnName, Convert.ToInt32(Id.InstanceData));
            definitions.Query();
            // Only the current row is read; when no row matches, every field keeps its previous or
            // default value and ParentId is left unset.
            if(!definitions.IsEoF())
            {
              m_DbScopeGroupId = definitions.report_scope_group_id;
              this.Name = definitions.report_name;
              this.m_bPublish = definitions.report_publish;
              this.m_iArchiveCount = definitions.report_archive_count;
              this.m_strReportType = definitions.report_type;
              this.m_iAlternateOutput = definitions.report_alternate_output;
              this.m_strAlternateOutputBatch = definitions.report_alternate_output_batch;
              this.m_strMetadata = definitions.report_metadata;
              this.m_DbReportFolderId = definitions.report_folder_id;

              // Parent the report in the hierarchical object model
              if(this.ScopeGroupId != 0)
              {
                // For example, scope group id 7 gives the parent Uri(ReportScopeGroupObject, "7"),
                // so the report appears under that scope group.
                this.ParentId = new renvaTix.Server.DataCollector.Uri(typeof(ReportScopeGroupObject), ScopeGroupId.ToString());
              }
              else
              {
                // With a scope group id of 0 the report hangs directly under the single
                // ReportsObject, which is addressed by its fixed ms_ObjectName.
                this.ParentId = new renvaTix.Server.DataCollector.Uri(typeof(dfsSharp.Server.DataCollector.ReportsObject), dfsSharp.Server.DataCollector.ReportsObject.ms_ObjectName);
              }

              // The Name setter above marked the object changed; loading from the database must
              // not count as a user change.
              this.HasChanged = false;

            }
          }
        }
        finally
        {
          CollectingProperties = false;
        }

        return true;
      }
      // Returns false only when called reentrantly; a missing row still returns true and leaves
      // the fields unchanged.
      return false;
    }

    /// <summary>
    /// Deletes the database row by the report id parsed from the URI; nothing in the object
    /// hierarchy is changed here.
    /// </summary>
    protected override void DeleteUnderlyingResource()
    {
      sx_Delete_ReportDefinition.Execute(Convert.ToInt32(Id.InstanceData));
    }

    public override void Commit()
    {

      // Used only to prefix the log message written when the update fails.
      string funcName = "dfsSharp.Server.DataCollector.ReportDefinitionObject.Commit";

      // get work done if needed
      if (!m_bHasChanged )
      {
        // An unchanged object returns here without calling the stored procedure.
        return;
      }
      try
      {
        // Fields are passed directly rather than through the getters so the commit does not
        // trigger another database collection.
        sx_Update_ReportDefinition.Execute(this.ReportId, this.m_DbScopeGroupId, base.Name, 
                                           this.m_bPublish, this.m_iArchiveCount, 
                                           this.m_strReportType, this.m_iAlternateOutput,
                                           this.m_strAlternateOutputBatch, this.m_strMetadata, this.m_DbReportFolderId);
      }
      catch(AllatorApplicationException)
      {
        // Already-wrapped application exceptions pass through; anything else is logged and wrapped
        // once.
        throw;
      }
      catch(Exception e)
      {
        // The message identifies the object by its URI, and the original exception is logged
        // before it is wrapped and rethrown.
        string message = string.Format("{0}: Error commiting changes for object: {1}", funcName, Id );
        Logging.LogException(e, message);
        throw new AllatorApplicationException(e);
      }

    }
 
    /// <summary>
    /// Kick performs no work: it always reports that nothing was already in progress and returns at
    /// once.
    /// </summary>
    public void Kick(out bool bAlreadyInProgress)
    {
      bAlreadyInProgress = false;
    }
    #endregion


  
  }
}
