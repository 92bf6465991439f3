/*
 * Represents one report folder row, whose integer report_folder_id is carried as its Uri's
 * instance data, and writes edits back to the database. Property getters and setters call
 * PropertyCollectionDriver before using the base values. CollectProperties loads name and parent
 * from ReportFolders through those same setters, so it guards itself with m_bCollecting and clears
 * HasChanged afterwards. The Name and ParentId setters set HasChanged, and Commit writes name and
 * parent only while that flag is set. Children are subfolders and report definitions queried by
 * this folder's id, and the class also creates and deletes child folders.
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
  public class ReportFolderObject : BaseObject, RemotingTypes.IReportFolderObject
	{

    #region Private Variables

    /// <summary>
    /// Set by the Name and ParentId setters and by callers; Commit does nothing while it is false.
    /// </summary>
    private bool m_bHasChanged = false;
    /// <summary>
    /// Re-entry guard: true only while CollectProperties is running.
    /// </summary>
    private bool m_bCollecting = false;

    #endregion
    
    #region Public Variables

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


    [PropertyWritable]
    [PropertyGroup("ReportFolder")]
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
        // Marks the folder dirty even when the new name equals the old one.
        m_bHasChanged = true;
        base.Name = value;
      }
    }

    public override Uri ParentId
    {
      get
      {
        PropertyCollectionDriver();
        return base.ParentId;
      }
      set
      {
        PropertyCollectionDriver();
        m_bHasChanged = true;
        base.ParentId = value;
      }
    }

    // used by the database interface
    public Int32 iParentId
    {
      get
      {
        // Returns the parent's numeric id only when the parent is another ReportFolderObject. For
        // example, a parent Uri of that type with instance data "12" gives 12, and a ReportsObject
        // parent gives 0.
        if(base.ParentId.TypeName.Equals(typeof(ReportFolderObject).FullName))
        {
          return Convert.ToInt32(base.ParentId.InstanceData);
        }
        return 0;
      }
    }

    #endregion

    #region Internal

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
    #endregion

		public ReportFolderObject(ObjectFactory owningFactory, Uri uri):base(owningFactory, uri)
		{
		}
    /// <summary>
    /// Returns false when a load is already running. Otherwise it returns true, even when no row
    /// matches and name and parent are left as they were.
    /// </summary>
    protected override bool CollectProperties()
    {
      if(false == CollectingProperties)
      {
        try
        {
          CollectingProperties = true;
          using(ReportFolders folders = new ReportFolders())
          {
            // Id's instance data must parse as an integer, or Convert.ToInt32 throws before the
            // query runs.
            folders.Criteria = String.Format("{0} = {1} ", dfsSharp.Server.ADO.Tables.ReportFolders.report_folder_id_ColumnName, Convert.ToInt32(Id.InstanceData));
            folders.Query();
            if(!folders.IsEoF())
            {
              this.Name = folders.report_folder_name;
              // A positive parent id points to another report folder. Zero or less places the
              // folder directly under the ReportsObject root, which is named by its object name.
              if(folders.report_parent_folder_id > 0)
              {
                this.ParentId = new renvaTix.Server.DataCollector.Uri(this.GetType(), folders.report_parent_folder_id);
              }
              else
              {
                this.ParentId = new renvaTix.Server.DataCollector.Uri(typeof(dfsSharp.Server.DataCollector.ReportsObject), dfsSharp.Server.DataCollector.ReportsObject.ms_ObjectName);
              }

              // The setters above set the flag, so it is cleared here to keep Commit from writing
              // back values that were just loaded. It is cleared only when a row was found.
              this.HasChanged = false;
            }
          }
        }
        finally
        {
          // The finally block resets the guard even when the query throws, so later property
          // access can load again.
          CollectingProperties = false;
        }

        return true;
      }
      return false;
    }
    /// <summary>
    /// A type assignable from both child classes takes only the subfolder branch, because the
    /// branches are joined by else-if.
    /// </summary>
    protected override void CollectChildrenOfType(Type typeToCollect)
    {
      if(typeToCollect.IsAssignableFrom(typeof(dfsSharp.Server.DataCollector.ReportFolderObject)))
      {
        if(Logging.IsShutdownSignaled())
        {
          throw new XApplicationShutdown();
        }
        // instantiate an child type, and add it to the child collection
        // iff it is the type of the child we are collecting
        BaseObject newCollectorObject = null;
        using(dfsSharp.Server.ADO.Tables.ReportFolders folders = new dfsSharp.Server.ADO.Tables.ReportFolders())
        {
          // Subfolders are the rows whose parent id equals this folder's id, and each one is keyed
          // in the factory by its own id as a string.
          folders.Criteria = String.Format("{0} = {1} ", dfsSharp.Server.ADO.Tables.ReportFolders.report_parent_folder_id_ColumnName, Convert.ToInt32(Id.InstanceData));
          folders.Query();
          while(!folders.IsEoF())
          {
            newCollectorObject = Factory.GetObject(new Uri(typeof(dfsSharp.Server.DataCollector.ReportFolderObject), folders.report_folder_id.ToString()));
            AddChildOfType(typeToCollect, newCollectorObject);
            folders.MoveNext();
          }
        }
      }    
      else if(typeToCollect.IsAssignableFrom(typeof(dfsSharp.Server.DataCollector.ReportDefinitionObject)))
      {
        BaseObject newCollectorObject = null;
        using(ReportDefinitions definitions = new ReportDefinitions())
        {
          if(Logging.IsShutdownSignaled())
          {
            throw new XApplicationShutdown();
          }
          definitions.Criteria = String.Format("{0} = {1}", dfsSharp.Server.ADO.Tables.ReportDefinitions.report_folder_id_ColumnName, Convert.ToInt32(Id.InstanceData));
          definitions.Query();
          while(!definitions.IsEoF())
          {
            newCollectorObject = Factory.GetObject(new Uri(typeof(dfsSharp.Server.DataCollector.ReportDefinitionObject), definitions.report_id.ToString()));
            AddChildOfType(typeToCollect, newCollectorObject);
            definitions.MoveNext();
          }
        }
      }
    }

    /// <summary>
    /// Calls DeleteResource on each child before the stored procedure deletes this folder's row. If
    /// a child delete throws, the folder row is left in place.
    /// </summary>
    protected override void DeleteUnderlyingResource()
    {
      // delete all the reports in the folder
      foreach(IBaseObject report in GetChildren(null))
      {
        report.DeleteResource();
      }
        
      sx_Delete_ReportFolder.Execute(Convert.ToInt32(Id.InstanceData));      
    }
    #region IReportFolderObject Members

    /// <summary>
    /// Deletes the child's row by its id, removes the child from the factory, and refreshes this
    /// folder. Any exception is logged and reported as false instead of being thrown.
    /// </summary>
    public bool DeleteChildFolder(Uri oChildUri)
    {
      if(Logging.IsShutdownSignaled())
      {
        throw new XApplicationShutdown();
      }
      // some local vars
      string funcName = "dfsSharp.Server.DataCollector.ReportFolderObject.DeleteChildFolder";

      try 
      {
        sx_Delete_ReportFolder.Execute(Convert.ToInt32(oChildUri.InstanceData));
        // The factory entry is removed only after the row delete succeeds.
        Factory.RemoveObject(oChildUri);
        Refresh();
      }
      catch (AllatorApplicationException)
      {
        string strMsg = String.Format("{0}: Error deleting schedule group {1} from  object {2}", 
          funcName, oChildUri.ToString(), Id.ToString());
        Logging.LogPrintf(0, Logging.LogSeverity.sevError, strMsg);
        return false;

      }
      catch (Exception e)
      {
        string masterMessage = String.Format("{0}: Error deleting schedule group {1} from  object {2}", 
          funcName, oChildUri.ToString(), Id.ToString());
        Logging.LogException(e, masterMessage);
        return false;
      }
      return true;
    }

    /// <summary>
    /// The check and the write both run under a lock on this object, so concurrent commits cannot
    /// both see the same dirty state. A ReportsObject parent is stored as parent id 0. Otherwise
    /// the parent's instance data is parsed as an integer, so "7" becomes 7. A failed update throws
    /// SingleRecordInsertionException. AllatorApplicationException passes through unchanged, and
    /// other exceptions are logged and wrapped in one.
    /// </summary>
    public override void Commit()
    {
      string funcName = "dfsSharp.Server.DataCollector.ReportFolderObject.Commit";

      lock (this)
      {
        // get work done if needed
        if (!m_bHasChanged)
        {
          return;
        }
        try
        {
          int parentFolderId = 0;
          if(false == this.ParentId.InstanceData.Equals(dfsSharp.Server.DataCollector.ReportsObject.ms_ObjectName))
          {
            parentFolderId = Convert.ToInt32(this.ParentId.InstanceData);
          }
          if (!sx_Update_ReportFolder.Execute(Convert.ToInt32(Id.InstanceData), base.Name, parentFolderId))
          {
            throw new SingleRecordInsertionException();
          }
          // The flag is cleared only after the update succeeds, so a failed commit stays dirty and
          // can be retried.
          m_bHasChanged = false;
        }
        catch(AllatorApplicationException)
        {
          throw;
        }
        catch(Exception e)
        {
          string message = string.Format("{0}: Error commiting changes for object: {1}", funcName, Id );
          Logging.LogException(e, message);
          throw new AllatorApplicationException(e);
        }
      }
    }

   /// <summary>
   /// Inserts a row under this folder's id and gets the new folder's object by the returned id.
   /// Returns null when the insert reports failure or any exception is caught and logged.
   /// bAlreadyExisted is set to false and never changed afterwards.
   /// </summary>
   public renvaTix.Server.DataCollector.IBaseObject CreateChildFolder( string strDisplayName, out bool bAlreadyExisted)
    {
      if(Logging.IsShutdownSignaled())
      {
        throw new XApplicationShutdown();
      }
      // some local vars
      string funcName = "dfsSharp.Server.DataCollector.ReportFolderObject.CreateChildFolder";
      ReportFolderObject retObj = null;
      bAlreadyExisted = false;

      try 
      {
        int ReportFolderId = 0;
        bool bRetVal = sx_Insert_ReportFolder.Execute( strDisplayName, 
          Convert.ToInt32(Id.InstanceData), out ReportFolderId);

        if (!bRetVal)
        {
          return null;
        }


        Uri childId = new renvaTix.Server.DataCollector.Uri(typeof(ReportFolderObject), ReportFolderId.ToString());

        retObj = (ReportFolderObject) (Factory.GetObject(childId, true));
        if (retObj != null)
        {
          retObj.ParentId = Id;
          retObj.Name = strDisplayName;
          // The insert already stored this name and parent, so clearing the flag keeps Commit from
          // issuing the same update again.
          retObj.HasChanged = false;
          Refresh();
        }
      }
      catch (Exception e)
      {
        string masterMessage = String.Format("{0}: Error creating report folder [{1}]", funcName, strDisplayName);
        Logging.LogException(e, masterMessage);
      }

      return retObj;
    }
    #endregion

 
  }
}
