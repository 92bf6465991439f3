/*
 * Keeps one report scope group's stored values in memory, loads them lazily from its row and its
 * path rows, writes them back through an update procedure, and creates or deletes the report
 * definitions under it. Every property accessor calls PropertyCollectionDriver before it touches
 * its field. CollectProperties fills the fields and is guarded by the collecting flag. Setters
 * mark the object dirty, and Commit writes only while that flag is set. CreateReport and
 * DeleteReportGroup change the report rows and the factory cache first, then call Refresh on this
 * object.
 */
using System;

using renvaTix;
using renvaTix.Server.DataCollector;
using dfsSharp.Server.ADO;
using dfsSharp.Server.ADO.Tables;
using RemotingTypes;
using Stubs.SqlClient;
using talsaTro.ErrorHandling;
using System.IO;
using Uri = renvaTix.Server.DataCollector.Uri;
namespace dfsSharp.Server.DataCollector
{
    /// <summary>
    /// Server object for one report scope group: its name, batch commands, report database name and
    /// scope paths. Its children are report definitions.
    /// </summary>
    public class ReportScopeGroupObject : BaseObject, IReportScopeGroupObject
    {
        /// <summary>
        /// Set by each property setter and cleared after a load that finds the row and after a
        /// successful Commit. ReportScheduleGroupObject.CreateScopeGroup also clears it after
        /// filling a new object, so that Commit does not write those values back.
        /// </summary>
        private bool m_bHasChanged;
        /// <summary>
        /// True only while CollectProperties runs. A call made during that time returns false at
        /// once instead of starting a second query.
        /// </summary>
        private bool m_bCollecting= false;
        private string m_strPreBatch;
        private string m_strPostBatch;
        private string m_strDatabaseName;
        /// <summary>
        /// Starts as an empty list, so reading ScopePaths before any row is found gives an empty
        /// list rather than null. A load clears and refills this same instance, while Commit and
        /// the ScopePaths setter replace it.
        /// </summary>
        private ReportScopePathArrayList m_arrScopePaths = new ReportScopePathArrayList();
        private DateTime m_dtLastStartTime;
        private DateTime m_dtLastEndTime;

        /// <summary>
        /// Unlike the schedule group, no parent is set here; ParentId is filled from the row when
        /// the properties load.
        /// </summary>
        public ReportScopeGroupObject(ObjectFactory owningFactory, Uri uri)
            : base(owningFactory, uri)
        {
        }

        #region Property Declarations

        /// <summary>
        /// The parent is stored in the database row, so reading ParentId forces a load. Setting it
        /// does not mark the object dirty.
        /// </summary>
        public override Uri ParentId
        {
            get
            {
                PropertyCollectionDriver();
                return base.ParentId;
            }
            // The setter skips PropertyCollectionDriver, so CollectProperties can assign the
            // parent from the row without starting a nested load. A parent set by a caller is
            // overwritten by the next load that finds the row.
            set { base.ParentId = value; }
        }
        // Special value to indicate that the object has been modified
        public bool HasChanged
        {
            get { return m_bHasChanged; }
            set { m_bHasChanged = value; }
        }

        [PropertyWritable]
        [PropertyGroup("ReportScopeGroup")]
        public override String Name
        {
            get
            {
                PropertyCollectionDriver();
                return base.Name;
            }
            set
            {
                // The load runs before the assignment, so the stored values are already in place
                // and the new name replaces only this field.
                PropertyCollectionDriver();
                m_bHasChanged = true;
                base.Name = value;
            }
        }
        [PropertyGroup("ReportScopeGroup")]
        public Int32 ScopeGroupId
        {
            // The Uri instance data must be an integer string. For example, "42" yields 42, while
            // a non-numeric value throws FormatException on every read.
            get { return Convert.ToInt32(this.Id.InstanceData); }
        }
        [PropertyGroup("ReportScopeGroup")]
        public Int32 ScheduleGroupId
        {
            // ParentId triggers a load, so this value comes from the database row unless a parent
            // was set directly.
            get { return Convert.ToInt32(this.ParentId.InstanceData); }
        }

        [PropertyGroup("ReportScopeGroup")]
        [PropertyWritable]
        public String PreBatch
        {
            get
            {
                PropertyCollectionDriver();
                return m_strPreBatch;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_strPreBatch = value;
            }
        }

        [PropertyGroup("ReportScopeGroup")]
        [PropertyWritable]
        public String PostBatch
        {
            get
            {
                PropertyCollectionDriver();
                return m_strPostBatch;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_strPostBatch = value;
            }
        }

        [PropertyGroup("ReportScopeGroup")]
        public String DatabaseName
        {
            get
            {
                PropertyCollectionDriver();
                return m_strDatabaseName;
            }
            // Marks the object dirty even though Commit never passes the database name to the
            // update, so changing it is not persisted.
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_strDatabaseName = value;
            }
        }
        [PropertyWritable]
        [PropertyGroup("ReportScopeGroup")]
        public ReportScopePathArrayList ScopePaths
        {
            get
            {
                PropertyCollectionDriver();
                // Returns the live list rather than a copy, so a caller who adds to it changes
                // this object without setting the dirty flag, and Commit then skips the write
                // unless some setter has also run.
                return m_arrScopePaths;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_arrScopePaths = value;
            }
        }

        /// <summary>
        /// This property has a setter that marks the object dirty, and Commit passes this value to
        /// the update procedure together with LastEndTime.
        /// </summary>
        [PropertyGroup("ReportScopeGroup")]
        public DateTime LastStartTime
        {
            get
            {
                PropertyCollectionDriver();
                return m_dtLastStartTime;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_dtLastStartTime = value;
            }
        }

        [PropertyGroup("ReportScopeGroup")]
        public DateTime LastEndTime
        {
            get
            {
                PropertyCollectionDriver();
                return m_dtLastEndTime;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_dtLastEndTime = value;
            }
        }
        #endregion

        public bool CollectingProperties
        {
            get { return m_bCollecting; }
            set { m_bCollecting = value; }
        }


        /// <summary>
        /// Loads the row, sets ParentId from its schedule group id and rebuilds the path list. It
        /// returns false only when re-entered. If no row is found, the fields are kept.
        /// </summary>
        protected override bool CollectProperties()
        {
            if (CollectingProperties == false)
            {
                try
                {
                    CollectingProperties = true;
                    // Matches the row whose scope group id equals this object's parsed id. For id
                    // 42 the criteria text is the column name followed by " = 42 ".
                    using (ReportScopeGroups oReportScopeGroups= new ReportScopeGroups())
                    {
                        oReportScopeGroups.Criteria = String.Format("{0} = {1} ", ReportScopeGroups.xcs_COL_REPORT_SCOPE_GROUP_ID
                                                                         , Convert.ToInt32(this.Id.InstanceData));
                        oReportScopeGroups.Query();
                        // IsEoF being false means at least one row came back; only that first row
                        // is read.
                        if (!oReportScopeGroups.IsEoF())
                        {
                            // set the properties.
                            this.ParentId = new Uri(typeof(ReportScheduleGroupObject), oReportScopeGroups.report_schedule_group_id);
                            base.Name = oReportScopeGroups.report_scope_group_name;
                            m_strDatabaseName = oReportScopeGroups.report_scope_group_dbname;
                            m_strPreBatch = oReportScopeGroups.report_scope_group_prebatch;
                            m_strPostBatch = oReportScopeGroups.report_scope_group_postbatch;
                            m_dtLastStartTime = oReportScopeGroups.report_scope_group_last_start_time;
                            m_dtLastEndTime = oReportScopeGroups.report_scope_group_last_end_time;

                            // The list is cleared in place rather than replaced, so anyone holding
                            // the same list sees the reloaded paths. If ScopePaths was set to
                            // null, the Add below throws.
                            if (m_arrScopePaths != null)
                            {
                                m_arrScopePaths.Clear();
                            }
                            using (ReportScopePaths oReportScopePaths = new ReportScopePaths())
                            {
                                oReportScopePaths.Criteria = String.Format("{0}={1}", ReportScopePaths.xcs_COL_REPORT_SCOPE_GROUP_ID
                                                                                    , Convert.ToInt32(this.Id.InstanceData));
                                oReportScopePaths.Query();
                                // Each path row becomes a new ReportScopePathObject, appended in
                                // query order. With no path rows the list stays empty after the
                                // Clear above.
                                while (!oReportScopePaths.IsEoF())
                                {
                                    ReportScopePathObject oPathObject = new ReportScopePathObject();
                                    oPathObject.GroupId = oReportScopePaths.report_scope_group_id;
                                    oPathObject.Path = oReportScopePaths.report_scope_path;
                                    oPathObject.PathId = oReportScopePaths.report_scope_path_id;
                                    oPathObject.PathType = oReportScopePaths.report_scope_path_type;
                                    m_arrScopePaths.Add(oPathObject);
                                    oReportScopePaths.MoveNext();
                                }
                            }
                            // clear our dirty flag
                            HasChanged = false;
                        }
                    }
                }
                finally
                {
                    // Cleared even when a query throws, so a later accessor can retry the load
                    // instead of getting false every time.
                    CollectingProperties = false;    
                }
                // Reached whether or not a row matched, so true means only that no load was
                // already running.
                return true;
            }
            else
            {
                // A re-entered call returns false; the fields then hold whatever the running load
                // has assigned so far.
                return false;
            }
        }

        /// <summary>
        /// Builds ReportDefinition children from the report rows for this scope group; rows the
        /// factory cannot resolve are skipped.
        /// </summary>
        protected override void CollectChildrenOfType(System.Type typeToCollect)
        {
            // IsAssignableFrom makes a request for ReportDefinitionObject, or for any base type or
            // interface it has, collect these children. Any other type adds nothing.
            if (typeToCollect.IsAssignableFrom(typeof(ReportDefinitionObject)))
            {
                BaseObject oObject = null;

                using (ReportDefinitions oReportDefinitions = new ReportDefinitions())
                {
                    // Uses ScopeGroupId, which parses the Uri instance data, so children are
                    // matched by this object's own id rather than by a loaded field.
                    oReportDefinitions.Criteria = String.Format("{0}={1}", ReportDefinitions.xcs_COL_REPORT_SCOPE_GROUP_ID
                                                                        , this.ScopeGroupId);
                    oReportDefinitions.Query();
                    while (!oReportDefinitions.IsEoF())
                    {
                        oObject = this.Factory.GetObject(new Uri(typeof(ReportDefinitionObject), oReportDefinitions.report_id.ToString()));
                        if (oObject != null)
                        {
                            this.AddChildOfType(typeToCollect, oObject);
                        }
                        // Checked after the current row's child has been added, so a shutdown
                        // stops the loop midway by throwing XApplicationShutdown.
                        if (talsaTro.Logging.IsShutdownSignaled() == true)
                        {
                            throw new talsaTro.ErrorHandling.XApplicationShutdown();
                        }
                        oReportDefinitions.MoveNext();
                    }
                }
            }
        }

        protected override void DeleteUnderlyingResource()
        {
            // Runs only the delete procedure for this id. No report database is dropped here,
            // unlike in ReportScheduleGroupObject.DeleteScopeGroup.
            dfsSharp.Server.ADO.StoredProcedures.sx_Delete_ReportScopeGroup.Execute(Convert.ToInt32(this.Id.InstanceData));
        }

        /// <summary>
        /// Like the schedule group Commit, this writes only when dirty, under a lock. It sends the
        /// path list and takes back the stored paths, so path ids assigned by the procedure replace
        /// the local list.
        /// </summary>
        public override void Commit()
        {
            string strRoutine = "dfsSharp.Server.DataCollector.ReportScopeGroupObject.Commit";
            ReportScopePathArrayList oList;

            try
            {
                // The dirty check sits inside the lock, so two concurrent callers on the same
                // instance cannot both send the same change.
                lock (this)
                {
                    if (m_bHasChanged == false) return;
                    // ScheduleGroupId reads ParentId, which calls PropertyCollectionDriver inside
                    // the lock. The other values are passed from the fields directly, so they
                    // start no further loads.
                    if (dfsSharp.Server.ADO.StoredProcedures.sx_Update_ReportScopeGroup.Execute(this.ScopeGroupId,
                                                                                        this.ScheduleGroupId, base.Name,
                                                                                        m_strPreBatch, m_strPostBatch,
                                                                                        m_dtLastStartTime, m_dtLastEndTime,
                                                                                        m_arrScopePaths, out oList) == false)
                    {
                        // Unlike the other Commit, this failure is not logged before throwing.
                        throw new SingleRecordUpdateException();
                    }
                    // After success the dirty flag is cleared and the list returned by the
                    // procedure replaces the local one. Anyone holding the old list keeps the
                    // instance from before the commit.
                    m_bHasChanged = false;
                    m_arrScopePaths = oList;
                }

            }
            catch (AllatorApplicationException)
            {
                // AllatorApplicationException is rethrown unchanged, so it is neither logged here
                // nor wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("{0}: Error commiting changes for object : {1}", strRoutine, this.Id);
                talsaTro.Logging.LogException(ex,
                                                     strMessage);
                // Any other exception is logged once and wrapped, so a caller needs to catch only
                // AllatorApplicationException.
                throw new AllatorApplicationException(ex);
            }
        }

        /// <summary>
        /// Inserts a report definition and returns the cached object built from the passed values.
        /// Returns null on failure or any caught exception; bAlreadyExisted is always false. The
        /// caller's scope group id is stored as given, even if it differs from this object's id.
        /// </summary>
        public IBaseObject CreateReport(Int32 iScopeGroupId, String strReportName, Boolean bPublish, Int32 iArchiveCount,
            String strReportType, Int32 iAlternateOutput, String strAlternateOutputBatch, String strMetadata, Int32 iReportFolderId, out bool bAlreadyExisted)
        {
            // The check comes before the try block, so XApplicationShutdown reaches the caller
            // instead of being logged and turned into a null result.
            if (talsaTro.Logging.IsShutdownSignaled() == true)
            {
                throw new talsaTro.ErrorHandling.XApplicationShutdown();
            }
            string strRoutine = "dfsSharp.Server.DataCollector.ReportScopeGroupObject.CreateReport";

            IBaseObject newObj = null;
            bAlreadyExisted = false;

            try
            {
                Int32 iOutputId;
                // On success the procedure returns the new report id in iOutputId. On false
                // nothing is fetched from the factory.
                if (dfsSharp.Server.ADO.StoredProcedures.sx_Insert_ReportDefinition.Execute(iScopeGroupId, strReportName,
                    bPublish, iArchiveCount, strReportType, iAlternateOutput, strAlternateOutputBatch,
                        strMetadata, iReportFolderId, out iOutputId) == false)
                {
                    string strMessage = string.Format("{0}: Error calling sx_Insert_ReportDefinition: {1}", strRoutine, this.Id);
                    talsaTro.Logging.LogPrintf(0,
                                                      talsaTro.Logging.LogSeverity.Error,
                                                      strMessage);

                    return null;
                }

                Uri allatorUri = new Uri(typeof(ReportDefinitionObject), iOutputId.ToString());
                // The new object's fields are set from the arguments below rather than reloaded
                // from the database, and its dirty flag is then cleared, so a later Commit does
                // not send them back.
                newObj = this.Factory.GetObject(allatorUri, true);
                ((ReportDefinitionObject)newObj).ParentId = this.Id;
                ((ReportDefinitionObject)newObj).ScopeGroupId = iScopeGroupId;
                ((ReportDefinitionObject)newObj).Name = strReportName;
                ((ReportDefinitionObject)newObj).Publish = bPublish;
                ((ReportDefinitionObject)newObj).ArchiveCount = iArchiveCount;
                ((ReportDefinitionObject)newObj).ReportType = strReportType;
                ((ReportDefinitionObject)newObj).AlternateOutput = iAlternateOutput;
                ((ReportDefinitionObject)newObj).AlternateOutputBatch = strAlternateOutputBatch;
                ((ReportDefinitionObject)newObj).Metadata = strMetadata;
                ((ReportDefinitionObject)newObj).ReportFolderId = iReportFolderId;


                ((ReportDefinitionObject)newObj).HasChanged = false;
                // Runs after the new object is cached and clean, so the refresh of this scope
                // group can pick up the new report.
                this.Refresh();
            }
            catch (talsaTro.ErrorHandling.AllatorApplicationException)
            {
                // Logs a single error line without the exception details, unlike the general
                // handler below, which logs the exception itself.
                string strMessage = string.Format("{0}: Error creating report on object: {1}", strRoutine, this.Id);
                talsaTro.Logging.LogPrintf(0,
                    talsaTro.Logging.LogSeverity.Error,
                    strMessage);
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("{0}: Error creating report on object: {1}", strRoutine, this.Id);
                talsaTro.Logging.LogException(ex,
                                                     strMessage);
            }
            return newObj;
        }

        /// <summary>
        /// Deletes one report definition given by its Uri, whose instance data must be an integer
        /// string. If any step throws, it logs the error and returns false; otherwise it returns
        /// true. A shutdown is raised as XApplicationShutdown, not returned as false.
        /// </summary>
        public bool DeleteReportGroup(Uri oReportUri)
        {
            if (talsaTro.Logging.IsShutdownSignaled() == true)
            {
                throw new talsaTro.ErrorHandling.XApplicationShutdown();
            }
            string strRoutine = "dfsSharp.Server.DataCollector.ReportScheduleGroupObject.DeleteReportGroup";
            
            try
            {
                // The row is deleted before the cache entry, then Refresh rebuilds this group's
                // children without the report.
                dfsSharp.Server.ADO.StoredProcedures.sx_Delete_ReportDefinition.Execute(Convert.ToInt32(oReportUri.InstanceData));
                // Runs only after the delete procedure returns, so if that call throws, the cached
                // object stays in the factory and Refresh is skipped.
                this.Factory.RemoveObject(oReportUri);
		        this.Refresh();
            }
            catch (talsaTro.ErrorHandling.AllatorApplicationException)
            {
                string strMessage = string.Format("{0}: Error deleting report {1} from  object {2}", strRoutine, oReportUri.ToString(), this.Id);
                talsaTro.Logging.LogPrintf(0,
                                talsaTro.Logging.LogSeverity.Error,
                                strMessage);
                return false;
            }

            catch (Exception ex)
            {
                string strMessage = string.Format("{0}: Error deleting report {1} from  object {2}", strRoutine, oReportUri.ToString(), this.Id);
                talsaTro.Logging.LogException(ex,
                                                     strMessage);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only checks for shutdown; otherwise reports that nothing was in progress.
        /// </summary>
        public void Kick(out bool bAlreadyInProgress)
        {
            if (talsaTro.Logging.IsShutdownSignaled() == true)
            {
                throw new talsaTro.ErrorHandling.XApplicationShutdown();
            }
            bAlreadyInProgress = false;
        }
    }
}
