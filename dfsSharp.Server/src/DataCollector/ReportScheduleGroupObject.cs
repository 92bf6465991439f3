/*
 * Represents one report schedule group row as a data collector object. It loads its columns lazily
 * and writes edits back through an update stored procedure. CollectProperties fills the fields
 * from the group row, its linked schedule group and that group's schedules. The property setters
 * mark the object dirty, and Commit sends every field in one call and then clears the flag.
 * CollectChildrenOfType asks the factory for this group's scope groups, while CreateScopeGroup and
 * DeleteScopeGroup add or remove them through stored procedures and then call Refresh. Exceptions
 * inside the two scope group methods are logged and not rethrown, whereas Commit rethrows them.
 */
using System;

using renvaTix;
using renvaTix.Server.DataCollector;
using dfsSharp.Server.ADO;
using dfsSharp.Server.ADO.Tables;
using RemotingTypes;
using Stubs.SqlClient;
using talsaTro.ErrorHandling;
using Uri = renvaTix.Server.DataCollector.Uri;
namespace dfsSharp.Server.DataCollector
{
    public class ReportScheduleGroupObject : BaseObject, IReportScheduleGroupObject
    {
        /// <summary>
        /// Dirty flag. Every property setter sets it. CollectProperties clears it after a row is
        /// read, and Commit clears it after a successful update. Commit writes nothing while it is
        /// false.
        /// </summary>
        private bool m_bHasChanged;
        /// <summary>
        /// Re-entry guard for CollectProperties: while it is true, a nested call returns false at
        /// once without querying.
        /// </summary>
        private bool m_bCollecting= false;
        /// <summary>
        /// Built or updated by CollectProperties from the linked schedule group row. Commit
        /// replaces it with the schedule group that the update stored procedure hands back.
        /// </summary>
        private ScheduleGroupObject m_ScheduleGroup;
        private String m_strPreBatch;
        private String m_strPostBatch;
        private Guid m_EvalAgent;
        /// <summary>
        /// CollectProperties copies this and the next two times from the group row's last start,
        /// last end and next run columns.
        /// </summary>
        private DateTime m_dtLastStartTime;
        private DateTime m_dtLastEndTime;
        private DateTime m_dtNextRunTime;

        public ReportScheduleGroupObject(ObjectFactory owningFactory, Uri uri)
            : base(owningFactory, uri)
        {
            // Every schedule group is placed under the reports object, whose Uri is built from the
            // ReportsObject type and its object name.
            this.ParentId = new Uri(typeof(ReportsObject), ReportsObject.ms_ObjectName);
        }

        #region Property Declarations

        // Special value to indicate that the object has been modified
        public bool HasChanged
        {
            get { return m_bHasChanged; }
            set { m_bHasChanged = value; }
        }
        
        [PropertyGroup("ReportSchedule")]
        public Int32 ReportScheduleGroupId
        {
            // Parses the Uri's instance data as the numeric row key, so instance data "17" gives
            // 17, and non-numeric data makes Convert.ToInt32 throw. This getter does not call
            // PropertyCollectionDriver, so Commit can use it without a load step.
            get { return Convert.ToInt32(this.Id.InstanceData); }
        }
        [PropertyWritable]
        [PropertyGroup("ReportSchedule")]
        public ScheduleGroupObject ScheduleGroup
        {
            get
            {
                // Each getter in this region calls PropertyCollectionDriver before returning its
                // field, the same step the setters take before writing.
                PropertyCollectionDriver();
                return m_ScheduleGroup;
            }
            set
            {
                // Every setter loads the values first and then marks the object dirty, so Commit
                // writes the new value beside the stored ones.
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_ScheduleGroup = value;
            }
        }

        [PropertyWritable]
        [PropertyGroup("ReportSchedule")]
        public override String Name
        {
            get
            {
                PropertyCollectionDriver();
                // The name itself is kept by the base class; this override only adds the
                // PropertyCollectionDriver call and, in the setter, the dirty flag.
                return base.Name;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                base.Name = value;
            }
        }
        [PropertyGroup("ReportSchedule")]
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

        [PropertyWritable]
        [PropertyGroup("ReportSchedule")]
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

        [PropertyGroup("ReportSchedule")]
        [PropertyWritable]
        public Guid EvalAgent
        {
            get
            {
                PropertyCollectionDriver();
                return m_EvalAgent;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_EvalAgent = value;
            }
        }

        /// <summary>
        /// LastStartTime and LastEndTime have setters that mark the object dirty, but unlike the
        /// other settable properties they carry no PropertyWritable attribute.
        /// </summary>
        [PropertyGroup("ReportSchedule")]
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

        [PropertyGroup("ReportSchedule")]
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
        [PropertyWritable]
        [PropertyGroup("ReportSchedule")]
        public DateTime NextRunTime
        {
            get
            {
                PropertyCollectionDriver();
                return m_dtNextRunTime;
            }
            set
            {
                PropertyCollectionDriver();
                m_bHasChanged = true;
                m_dtNextRunTime = value;
            }
        }
        #endregion

        /// <summary>
        /// Exposes the re-entry guard. CollectProperties sets it for the duration of a load and
        /// resets it in its finally block.
        /// </summary>
        public bool CollectingProperties
        {
            get { return m_bCollecting; }
            set { m_bCollecting = value; }
        }


        /// <summary>
        /// Loads the group's row and, through the link table, one schedule group and all of its
        /// schedules. Returns true when a load ran, even if no row matched the id, and false when a
        /// load was already in progress on this object. When no row matches, the fields keep their
        /// old values and HasChanged is left as it was.
        /// </summary>
        protected override bool CollectProperties()
        {
            if (CollectingProperties == false)
            {
                try
                {
                    // Setting the guard before the query means any nested call reached from inside
                    // this load returns false instead of querying again.
                    CollectingProperties = true;
                    using (ReportScheduleGroups oReportScheduleGroups = new ReportScheduleGroups())
                    {
                        // The criteria compares the id column with the numeric id, so id 42 gives
                        // the column name followed by " = 42 ".
                        oReportScheduleGroups.Criteria = String.Format("{0} = {1} ", ReportScheduleGroups.xcs_COL_REPORT_SCHEDULE_GROUP_ID
                                                                         , Convert.ToInt32(this.Id.InstanceData));
                        oReportScheduleGroups.Query();
                        if (!oReportScheduleGroups.IsEoF())
                        {
                            // set the properties.
                            base.Name = oReportScheduleGroups.report_schedule_group_name;
                            // The name above is assigned through base.Name, not this.Name, because
                            // the override's setter would call PropertyCollectionDriver and set
                            // the dirty flag in the middle of a load.
                            m_dtLastEndTime = oReportScheduleGroups.report_schedule_group_last_end_time;
                            m_dtLastStartTime = oReportScheduleGroups.report_schedule_group_last_start_time;
                            m_dtNextRunTime = oReportScheduleGroups.report_schedule_group_next_run_time;
                            m_strPreBatch = oReportScheduleGroups.report_schedule_group_prebatch;
                            m_strPostBatch = oReportScheduleGroups.report_schedule_group_postbatch;
                            using (Link_ReportScheduleGroup_ScheduleGroup oLinkSchedGroups = new Link_ReportScheduleGroup_ScheduleGroup())
                            {
                                // Only the current link row is read, so if several link rows
                                // exist, the first one the query returns selects the schedule
                                // group.
                                oLinkSchedGroups.Criteria = String.Format("{0}={1}", Link_ReportScheduleGroup_ScheduleGroup.xcs_COL_REPORT_SCHEDULE_GROUP_ID, oReportScheduleGroups.report_schedule_group_id);
                                oLinkSchedGroups.Query();
                                if (oLinkSchedGroups.RecordCount != 0)
                                {
                                    using (ScheduleGroups oSchedGroups = new ScheduleGroups())
                                    {
                                        oSchedGroups.Criteria = String.Format("{0}={1}", "schedgrp_id", oLinkSchedGroups.schedgrp_id);
                                        oSchedGroups.Query();
                                        if (oSchedGroups.RecordCount != 0)
                                        {
                                            // reset relation
                                            if (m_ScheduleGroup == null)
                                            {
                                                // An existing ScheduleGroupObject is reused. Only
                                                // Enabled, UID, Id and, when schedule rows exist,
                                                // Schedules are overwritten, so any other values it
                                                // holds survive a reload.
                                                m_ScheduleGroup = new ScheduleGroupObject();
                                            }
                                            m_ScheduleGroup.Enabled = oSchedGroups.schedgrp_enabled;
                                            m_ScheduleGroup.UID = oSchedGroups.schedgrp_uid;
                                            m_ScheduleGroup.Id = oSchedGroups.schedgrp_id;

                                            //
                                            //Fill in here the schedules in the schedule group!
                                            //
                                            using (Schedules oSchedules = new Schedules())
                                            {
                                                oSchedules.Criteria = string.Format("{0}={1}", "schedgrp_id", oSchedGroups.schedgrp_id);
                                                oSchedules.Query();
                                                if (oSchedules.RecordCount != 0)
                                                {
                                                    // The array is sized from RecordCount and filled in
                                                    // query order. With three schedule rows it has
                                                    // length 3, and i takes 0, 1 and 2 before IsEoF ends
                                                    // the loop. With no rows this branch is skipped and
                                                    // Schedules keeps its previous value.
                                                    m_ScheduleGroup.Schedules = new Schedule[oSchedules.RecordCount];

                                                    int i = 0;
                                                    while (!oSchedules.IsEoF())
                                                    {
                                                        // The chained assignment stores the new Schedule in
                                                        // the array and keeps a local reference for filling
                                                        // in its fields.
                                                        Schedule buildingSchedule = m_ScheduleGroup.Schedules[i] = new Schedule();
                                                        buildingSchedule.StartTime = oSchedules.sched_startdatetime;
                                                        buildingSchedule.EndTime = oSchedules.sched_enddate;
                                                        buildingSchedule.Duration = oSchedules.sched_duration;
                                                        buildingSchedule.Frequency = oSchedules.sched_frequency;
                                                        buildingSchedule.Modifier = oSchedules.sched_modifier;
                                                        buildingSchedule.Repeat = oSchedules.sched_repeat;
                                                        buildingSchedule.RepeatFrequency = oSchedules.sched_repeatfrequency;
                                                        buildingSchedule.RepeatModifier = oSchedules.sched_repeatmodifier;
                                                        buildingSchedule.Cancel = oSchedules.sched_cancel;
                                                        buildingSchedule.Index = oSchedules.sched_index;
                                                        buildingSchedule.ScheduleId = oSchedules.schedule_id;
                                                        i = i + 1;
                                                        oSchedules.MoveNext();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            // clear our dirty flag
                            HasChanged = false;
                        }
                    }
                }
                finally
                {
                    // Runs even when a query throws, so a failed load does not leave the guard set
                    // and make every later call return false.
                    CollectingProperties = false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Collects scope groups only when the requested type is ReportScopeGroupObject or one of
        /// its base types or interfaces, which is what IsAssignableFrom tests. Asking for an
        /// unrelated type adds nothing.
        /// </summary>
        protected override void CollectChildrenOfType(System.Type typeToCollect)
        {
            if (typeToCollect.IsAssignableFrom(typeof(ReportScopeGroupObject)))
            {
                BaseObject oObject = null;

                using (ReportScopeGroups oReportScopeGroups = new ReportScopeGroups())
                {
                    oReportScopeGroups.Criteria = String.Format("{0}={1}", ReportScopeGroups.xcs_COL_REPORT_SCHEDULE_GROUP_ID
                                                                        , Convert.ToInt32(this.Id.InstanceData));
                    oReportScopeGroups.Query();
                    while (!oReportScopeGroups.IsEoF())
                    {
                        // Each child is fetched from the factory by a Uri built from the scope
                        // group id. A null result is skipped rather than added.
                        oObject = this.Factory.GetObject(new Uri(typeof(ReportScopeGroupObject), oReportScopeGroups.report_scope_group_id.ToString()));
                        if (oObject != null)
                        {
                            this.AddChildOfType(typeToCollect, oObject);
                        }
                        // The shutdown check runs after each row is handled, so a shutdown stops
                        // the loop with the children found so far already added.
                        if (talsaTro.Logging.IsShutdownSignaled() == true)
                        {
                            throw new talsaTro.ErrorHandling.XApplicationShutdown();
                        }
                        oReportScopeGroups.MoveNext();
                    }
                }
            }
        }

        protected override void DeleteUnderlyingResource()
        {
            // Removes this schedule group through the delete stored procedure, keyed by the
            // numeric id parsed from the Uri.
            dfsSharp.Server.ADO.StoredProcedures.sx_Delete_ReportScheduleGroup.Execute(Convert.ToInt32(this.Id.InstanceData));
        }

        /// <summary>
        /// Removes one scope group. It captures the group's database name, deletes its rows,
        /// removes it from the factory, refreshes this object and finally drops the database.
        /// Returns false when an exception is caught. A failed database drop is only logged, and
        /// the method still returns true.
        /// </summary>
        public bool DeleteScopeGroup(Uri oScopeGroupUri)
        {
            // This check sits outside the try block, so the shutdown exception reaches the caller
            // instead of being logged and turned into false.
            if (talsaTro.Logging.IsShutdownSignaled() == true)
            {
                throw new talsaTro.ErrorHandling.XApplicationShutdown();
            }
            string strRoutine = "dfsSharp.Server.DataCollector.ReportScheduleGroupObject.DeleteScopeGroup";
            string strDatabaseName;
            IReportScopeGroupObject oReportScopeGroupObject;
            try
            {
                strDatabaseName = null;
                // The database name is read while the scope group is still in the factory, because
                // the database is dropped only after the object has been removed. A factory result
                // that is not an IReportScopeGroupObject fails this cast and ends in the general
                // catch, returning false.
                oReportScopeGroupObject = (IReportScopeGroupObject)this.Factory.GetObject(oScopeGroupUri);
                if (oReportScopeGroupObject != null)
                {
                    strDatabaseName = oReportScopeGroupObject.DatabaseName;
                }
                oReportScopeGroupObject = null;
                // Delete scope group using stored procedure.
                dfsSharp.Server.ADO.StoredProcedures.sx_Delete_ReportScopeGroup.Execute(Convert.ToInt32(oScopeGroupUri.InstanceData));
                // Then remove from factory.
                this.Factory.RemoveObject(oScopeGroupUri);
                this.Refresh();
                //
                //Now drop the database.
                //
                if (strDatabaseName != null)
                {
                    // Runs only when a name was found. If GetObject returned null, the rows are
                    // still deleted but no database is dropped.
                    dfsInterop.Server.ReportingManagementWrapper oReportMan = new dfsInterop.Server.ReportingManagementWrapper();
                    if (oReportMan.DropDatabase(strDatabaseName) == false)
                    {
                        string strMessage = string.Format("{0}: Error dropping database {1} ", strRoutine, strDatabaseName);
                        talsaTro.Logging.LogPrintf(0,
                                        talsaTro.Logging.LogSeverity.Error,
                                        strMessage);
                    }
                }
            }
            catch (talsaTro.ErrorHandling.AllatorApplicationException)
            {
                // An AllatorApplicationException is logged as a message only, while any other
                // exception goes to LogException together with the exception itself. Both paths
                // return false.
                string strMessage = string.Format("{0}: Error deleting scope group {1} from  object {2}", strRoutine, oScopeGroupUri.ToString(), this.Id);
                talsaTro.Logging.LogPrintf(0,
                                talsaTro.Logging.LogSeverity.Error,
                                strMessage);
                return false;
            }

            catch (Exception ex)
            {
                string strMessage = string.Format("{0}: Error deleting scope group {1} from  object {2}", strRoutine, oScopeGroupUri.ToString(), this.Id);
                talsaTro.Logging.LogException(ex,
                                                     strMessage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts a scope group under the caller's schedule group id through a stored procedure.
        /// The procedure returns the new id, the database name and the created paths, and the
        /// method then gets the object from the factory and fills it from those results. Returns
        /// null when the insert reports failure or an exception occurs before the factory call. An
        /// exception after that call is logged, and the object is still returned as it stands.
        /// </summary>
        public IBaseObject CreateScopeGroup(Int32 iScheduleGroupId, String strScopeGroupName, string strPreBatch, string strPostBatch, ReportScopePathArrayList arrScopePaths, out bool bAlreadyExisted)
        {
            // As in DeleteScopeGroup, the shutdown check is outside the try block, so its
            // exception propagates to the caller.
            if (talsaTro.Logging.IsShutdownSignaled() == true)
            {
                throw new talsaTro.ErrorHandling.XApplicationShutdown();
            }
            string strRoutine = "dfsSharp.Server.DataCollector.ReportScheduleGroupObject.CreateScopeGroup";
            IBaseObject newObj = null;
            ReportScopePathArrayList arrPathsCreated = null;
            // The out flag is assigned here because C# requires an out parameter to be set before
            // any return, including the early null return.
            bAlreadyExisted = false;

            try
            {
                String strDatabaseName;

                Int32 iOutputId;
                if (dfsSharp.Server.ADO.StoredProcedures.sx_Insert_ReportScopeGroup.Execute(iScheduleGroupId, strScopeGroupName, strPreBatch, strPostBatch,
                                                    arrScopePaths, out iOutputId, out strDatabaseName, out arrPathsCreated) == false)
                {
                    string strMessage = string.Format("{0}: Error creating report scope group {1}", strRoutine, strScopeGroupName);
                    talsaTro.Logging.LogPrintf(0,
                                    talsaTro.Logging.LogSeverity.Error,
                                    strMessage);
                    return null;

                }
                // The Uri uses the id returned by the insert, so id 5 gives a Uri of type
                // ReportScopeGroupObject with instance data "5".
                Uri allatorUri = new Uri(typeof(ReportScopeGroupObject), iOutputId.ToString());
                // The second argument presumably asks the factory to create the object if it is
                // not cached. The fields are then set from the insert results.
                newObj = this.Factory.GetObject(allatorUri, true);
                ((ReportScopeGroupObject)newObj).ParentId = this.Id;
                ((ReportScopeGroupObject)newObj).Name = strScopeGroupName;
                ((ReportScopeGroupObject)newObj).DatabaseName = strDatabaseName;
                ((ReportScopeGroupObject)newObj).PreBatch = strPreBatch;
                ((ReportScopeGroupObject)newObj).PostBatch = strPostBatch;
                ((ReportScopeGroupObject)newObj).ScopePaths = arrPathsCreated;

                ((ReportScopeGroupObject)newObj).HasChanged = false;
                // The new object's HasChanged is cleared after all the assignments because its
                // values come straight from the insert. Refresh then runs on this schedule group.
                this.Refresh();
            }
            catch (talsaTro.ErrorHandling.AllatorApplicationException)
            {
                // Exceptions here are logged and not rethrown; the method falls through to return
                // whatever newObj holds.
                string strMessage = string.Format("{0}: Error for object: {1}", strRoutine, this.Id);
                talsaTro.Logging.LogPrintf(0,
                                talsaTro.Logging.LogSeverity.Error,
                                strMessage);
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("{0}: Error for object: {1}", strRoutine, this.Id);
                talsaTro.Logging.LogException(ex,
                                                     strMessage);
            }
            return newObj;
        }

        /// <summary>
        /// Writes changes only when dirty. The lock serializes Commit calls on this object.
        /// Failures surface as a AllatorApplicationException: a false return becomes
        /// SingleRecordUpdateException, and other exceptions are wrapped after logging.
        /// </summary>
        public override void Commit()
        {
            string strRoutine = "dfsSharp.Server.DataCollector.ReportScheduleGroupObject.Commit";
            ScheduleGroupObject newScheduleGroup;

            try
            {
                // The dirty check sits inside the lock. When two threads commit at once, the
                // second one finds the flag already cleared and sends no second update for the
                // same changes.
                lock (this)
                {
                    if (m_bHasChanged == false) return;
                    // The fields are passed directly rather than through the properties, which
                    // would run PropertyCollectionDriver and set the dirty flag again.
                    // ReportScheduleGroupId only parses the Uri.
                    if (dfsSharp.Server.ADO.StoredProcedures.sx_Update_ReportScheduleGroup.Execute(this.ReportScheduleGroupId,
                        base.Name, m_strPreBatch, m_strPostBatch, m_EvalAgent, m_dtLastStartTime, m_dtLastEndTime, m_dtNextRunTime, m_ScheduleGroup, out newScheduleGroup) == false)
                    {
                        string strMessage = string.Format("{0}: Error calling sx_Update_ReportScheduleGroup: {1}", strRoutine, this.Id);
                        talsaTro.Logging.LogPrintf(0,
                                        talsaTro.Logging.LogSeverity.Error,
                                        strMessage);
                        throw new SingleRecordUpdateException();
                    }
                    // The schedule group handed back by the procedure replaces the local one. The
                    // flag is cleared only here, so after a failure the object stays dirty and a
                    // later Commit sends the same values again.
                    m_ScheduleGroup = newScheduleGroup;
                    m_bHasChanged = false;
                }

            }
            catch (AllatorApplicationException)
            {
                // Exceptions already of this type, including the one thrown above for a false
                // return, pass through without a second log entry.
                throw;
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("{0}: Error commiting changes for object: {1}", strRoutine, this.Id);
                talsaTro.Logging.LogException(ex,
                                                     strMessage);
                throw new AllatorApplicationException(ex);
            }
        }

        public void Kick(out bool bAlreadyInProgress)
        {
            // Sets the out flag to false and returns without doing any other work.
            bAlreadyInProgress = false;
        }
    }
}
