/*
 * Builds the report branch of the server object tree and adds new entries to it. When children are
 * collected, it lists schedule groups, folders with no parent folder, and report definitions with
 * neither a scope group nor a folder. Each table is read through a cursor, and every row id
 * becomes a Uri that the owning factory resolves to an object. Each create method calls an insert
 * stored procedure, fetches the new object from the factory by the returned id, copies the inputs
 * onto it, clears HasChanged and calls Refresh. Each public create method checks the shutdown
 * signal before its try block, so XApplicationShutdown reaches the caller instead of being logged.
 */
using System;
using System.Diagnostics;

using renvaTix.Server;
using renvaTix.Server.DataCollector;

using dfsSharp.Server.ADO;
using Tables = dfsSharp.Server.ADO.Tables;
using StoredProcedures = dfsSharp.Server.ADO.StoredProcedures;

using RemotingTypes;

using talsaTro;
using talsaTro.ErrorHandling;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
	public class ReportsObject
        : BaseObject
        , IReportsObject
        , IReportScheduleGroupObjectContainer
        , IReportFolderObjectContainer
        , IReportDefinitionObjectContainer
	{
        /// <summary>
        /// ServerObject passes this value as the Uri instance data when it asks the factory for
        /// this node.
        /// </summary>
        public static string ms_ObjectName = "Reports";

		public ReportsObject( ObjectFactory owningFactory, Uri uri ) : base( owningFactory, uri )
		{
		}

        /// <summary>
        /// Each of the three blocks runs only when typeToCollect is the child class itself or a
        /// type that class derives from or implements. So typeof(object) runs all three queries in
        /// order, while typeof(ReportFolderObject) runs only the folder query. Every result is
        /// added under the requested type, not under its concrete class.
        /// </summary>
        protected override void CollectChildrenOfType(System.Type typeToCollect)
        {
            BaseObject coChild = null;

            if (typeToCollect.IsAssignableFrom(typeof(ReportScheduleGroupObject)))
            {
                // The shutdown check is repeated before each query, so a shutdown raised while an
                // earlier block ran stops the next query. The exception is not caught here and
                // reaches the caller.
                if (Logging.IsShutdownSignaled())
                    throw new XApplicationShutdown();

                using (Tables.ReportScheduleGroups dt = new Tables.ReportScheduleGroups())
                {
                    // Schedule groups are queried with no criteria, so every row becomes a child.
                    dt.Query();

                    // This is a cursor loop, and MoveNext must stay at the end of the body or the
                    // loop never reaches end of file. The using block disposes the table even when
                    // GetObject or AddChildOfType throws.
                    while (!dt.IsEoF())
                    {
                        // The row's id becomes the Uri instance string. For example, id 7 gives
                        // instance data "7" for ReportScheduleGroupObject.
                        coChild = Factory.GetObject(new Uri(typeof (ReportScheduleGroupObject),
                                                            dt.report_schedule_group_id.ToString()));

                        AddChildOfType(typeToCollect, coChild);

                        dt.MoveNext();
                    }
                }
            }


		    if ( typeToCollect.IsAssignableFrom( typeof( ReportFolderObject )))
		    {
                if (Logging.IsShutdownSignaled())
                    throw new XApplicationShutdown();

                using (Tables.ReportFolders dt = new Tables.ReportFolders())
                {
                    // Only folders whose parent folder id is null are listed, so folders with a
                    // parent are not children of this node.
                    dt.Criteria = string.Format("{0} is null", "report_parent_folder_id");

                    dt.Query();

                    while (!dt.IsEoF())
                    {
                        coChild = Factory.GetObject(new Uri(typeof (ReportFolderObject),
                                                            dt.report_folder_id.ToString()));

                        AddChildOfType(typeToCollect, coChild);

                        dt.MoveNext();
                    }
                }
            }


            if (typeToCollect.IsAssignableFrom(typeof (ReportDefinitionObject)))
            {
                if (Logging.IsShutdownSignaled())
                    throw new XApplicationShutdown();

                using (Tables.ReportDefinitions dt = new Tables.ReportDefinitions())
                {
                    // A report definition is listed here only when both its scope group id and its
                    // folder id are null. A definition with either one set is left out.
                    dt.Criteria =
                        string.Format("{0} is null AND {1} is null", "report_scope_group_id", "report_folder_id");

                    dt.Query();

                    while (!dt.IsEoF())
                    {
                        coChild = Factory.GetObject(new Uri(typeof (ReportDefinitionObject),
                                                            dt.report_id.ToString()));

                        AddChildOfType(typeToCollect, coChild);

                        dt.MoveNext();
                    }
                }
            }
		}

        #region IReportsObject Members

        /// <summary>
        /// Inserts a schedule group row and returns the matching object, or null when the procedure
        /// reports failure. The three timestamps start at DateTime.MinValue, and those same values
        /// are both inserted and copied onto the object. bAlreadyExisted is set to false and is not
        /// changed afterwards.
        /// </summary>
        public IBaseObject CreateReportScheduleGroup(
            string strDisplayName, 
            string strPreBatch, 
            string strPostBatch, 
            System.Guid evalAgent, 
            ScheduleGroupObject oScheduleGroup,
            out bool bAlreadyExisted)
        {
            if (Logging.IsShutdownSignaled()) { throw new XApplicationShutdown(); }

            string strMethodName = "dfsSharp.Server.DataCollector.ReportsObject.CreateReportScheduleGroup";

            IBaseObject coChild = null;
            bAlreadyExisted = false;

            int intReportScheduleGroupId = 0;
            DateTime dtLastStart = DateTime.MinValue;
            DateTime dtLastEnd = DateTime.MinValue;
            DateTime dtNextRun = DateTime.MinValue;
            ScheduleGroupObject oNewScheduleGroup;

            try
            {
                // oScheduleGroup is only passed into the procedure. The object later receives
                // oNewScheduleGroup, as returned by the procedure, not the argument.
                bool ok = StoredProcedures.sx_Insert_ReportScheduleGroup.Execute(
                    strDisplayName, 
                    strPreBatch, 
                    strPostBatch, 
                    evalAgent, 
                    dtLastStart, 
                    dtLastEnd, 
                    dtNextRun, 
                    oScheduleGroup, 
                    out intReportScheduleGroupId, out oNewScheduleGroup);

                // Properties are set on the object straight from the inputs so it matches the new
                // row. HasChanged is cleared last so these assignments are not treated as pending
                // edits.
                if (ok)
                {
                    Uri coChildUri = new Uri(typeof (ReportScheduleGroupObject), intReportScheduleGroupId.ToString());

                    // If the factory returns null, the first property set throws
                    // NullReferenceException. The catch below logs it, and null is returned.
                    coChild = Factory.GetObject(coChildUri);

                    ((ReportScheduleGroupObject) coChild).ParentId = Id;
                    ((ReportScheduleGroupObject) coChild).Name = strDisplayName;
                    ((ReportScheduleGroupObject) coChild).EvalAgent = evalAgent;
                    ((ReportScheduleGroupObject) coChild).LastStartTime = dtLastStart;
                    ((ReportScheduleGroupObject) coChild).LastEndTime = dtLastEnd;
                    ((ReportScheduleGroupObject) coChild).NextRunTime = dtNextRun;
                    ((ReportScheduleGroupObject) coChild).ScheduleGroup = oNewScheduleGroup;
                    ((ReportScheduleGroupObject)coChild).HasChanged = false;

                    Refresh();
                }
                else
                {
                    string sMsg = string.Format("{0}: Error creating schedule group [{1}]", strMethodName,
                                                strDisplayName);

                    Logging.LogPrintf(0, Logging.LogSeverity.Error, sMsg);

                    return null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown. The method then returns coChild, which is
                // still null unless the failure came after GetObject had returned the new object.
                string sMsg = string.Format("{0}: Error creating schedule group [{1}]", strMethodName, strDisplayName);
                Logging.LogException(ex, sMsg);
            }

            return coChild;
        }

        /// <summary>
        /// Inserts a folder, passing 0 as the second procedure argument, and returns the factory's
        /// object for the new id. A false result from the procedure, or a null from the factory,
        /// returns null with no log entry. bAlreadyExisted is set to false and is not changed
        /// afterwards.
        /// </summary>
        public IBaseObject CreateChildReportFolder(
            string strDisplayName,
            out bool bAlreadyExisted)
        {
            if (Logging.IsShutdownSignaled()) { throw new XApplicationShutdown(); }

            string strMethodName = "dfsSharp.Server.DataCollector.ReportsObject.CreateChildReportFolder";

            ReportFolderObject coChild = null;
            bAlreadyExisted = false;

            int intFolderId = 0;

            try
            {
                if (StoredProcedures.sx_Insert_ReportFolder.Execute(strDisplayName, 0, out intFolderId))
                {
                    Uri coChildUri = new Uri(typeof (ReportFolderObject), intFolderId.ToString());

                    // The cast is explicit, so a factory object of another type throws
                    // InvalidCastException into the catch, and null is returned.
                    coChild = (ReportFolderObject) Factory.GetObject(coChildUri, true);

                    if (coChild != null)
                    {
                        coChild.ParentId = Id;
                        coChild.Name = strDisplayName;
                        coChild.HasChanged = false;

                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. coChild is returned as it stands, so it
                // is non-null only if the failure happened after the factory lookup.
                string sMsg = string.Format("{0}: Error creating report folder [{1}]", strMethodName, strDisplayName);

                Logging.LogException(ex, sMsg);
            }

            return coChild;
        }

        /// <summary>
        /// Stores a report definition, optionally inside a folder. With folderUri null the folder
        /// id stays 0. Otherwise the folder must resolve through the factory, or the method logs
        /// and returns null before any insert. The report is inserted unpublished, with archive
        /// count 0, scope group 0 and empty alternate-output settings, and the same defaults are
        /// copied onto the returned object.
        /// </summary>
        public IBaseObject StoreObjectAsReport(Uri folderUri,
                                               string strReportName,
                                               string strReportType,
                                               string strMetadata,
                                               out bool bAlreadyExisted)
        {
            if (Logging.IsShutdownSignaled()) { throw new XApplicationShutdown(); }
            
            string strMethodName = "dfsSharp.Server.DataCollector.ReportsObject.StoreObjectAsReport";

            IBaseObject coChild = null;
            bAlreadyExisted = false;

            int intFolderId = 0;
            int intReportId = 0;

            try
            {
                if (folderUri != null)
                {
                    // A Uri that resolves to an object that is not an IReportFolderObject throws
                    // InvalidCastException, which the general catch logs.
                    IReportFolderObject oFolder = (IReportFolderObject) Factory.GetObject(folderUri, false);

                    if (oFolder == null)
                    {
                        string sMsg =
                            string.Format("{0}: Folder {1} not found when trying to create report definition {2}",
                                          strMethodName, folderUri.ToString(), strReportName);

                        Logging.LogPrintf(0, Logging.LogSeverity.Error, sMsg);

                        return null;
                    }

                    // The folder's Uri instance data becomes the numeric folder id: instance data
                    // holding "12" gives 12. A value that cannot be converted throws into the
                    // general catch before any insert.
                    intFolderId = Convert.ToInt32(oFolder.Id.InstanceData);
                }

                if (StoredProcedures.sx_Insert_ReportDefinition.Execute(0, // scope group id
                                                       strReportName,
                                                       false, // publish
                                                       0, //archivecount
                                                       strReportType,
                                                       0, // alternate output
                                                       "", // alternate output batch
                                                       strMetadata,
                                                       intFolderId,
                                                       out intReportId))
                {
                    // The procedure's new id keys the Uri. As with the schedule group, a null from
                    // the factory makes the first property set throw into the general catch.
                    Uri coChildUri = new Uri(typeof (ReportDefinitionObject), intReportId.ToString());
                    coChild = Factory.GetObject(coChildUri, true);

                    ((ReportDefinitionObject) coChild).ParentId = Id;
                    ((ReportDefinitionObject) coChild).ScopeGroupId = 0;
                    ((ReportDefinitionObject) coChild).Name = strReportName;
                    ((ReportDefinitionObject)coChild).Publish = false;
                    ((ReportDefinitionObject)coChild).ArchiveCount = 0;
                    ((ReportDefinitionObject) coChild).ReportType = strReportType;
                    ((ReportDefinitionObject)coChild).AlternateOutput = 0;
                    ((ReportDefinitionObject) coChild).AlternateOutputBatch = "";
                    ((ReportDefinitionObject) coChild).Metadata = strMetadata;
                    ((ReportDefinitionObject) coChild).ReportFolderId = intFolderId;
                    ((ReportDefinitionObject) coChild).HasChanged = false;

                    if (folderUri != null)
                    {
                        // The folder is fetched again because the earlier oFolder variable is
                        // scoped to the first if block. A null result here only skips the folder
                        // refresh.
                        ReportFolderObject oFolder = (ReportFolderObject) Factory.GetObject(folderUri, false);

                        if (oFolder != null)
                            oFolder.Refresh();
                    }

                    Refresh();
                }
                else
                {
                    // On a false result coChild was never set, so after this log entry the method
                    // returns null.
                    string sMsg = string.Format("{0}: Error calling sx_Insert_ReportDefinition: {1}", strMethodName, Id);
                    Logging.LogPrintf(0, Logging.LogSeverity.Error, sMsg);
                }
            }
            catch (AllatorApplicationException)
            {
                // This exception type is caught first and logged as a message only, without the
                // exception details that the general catch records. In both cases the method
                // returns coChild.
                string sMsg = string.Format("{0}: Error creating report definition on object: {1}", strMethodName, Id);
                Logging.LogPrintf(0, Logging.LogSeverity.Error, sMsg);
            }
            catch (Exception ex)
            {
                string sMsg = string.Format("{0}: Error creating report on object: {1}", strMethodName, Id);
                Logging.LogException(ex, sMsg);
            }

            return coChild;
        }

        #endregion
    }

}
