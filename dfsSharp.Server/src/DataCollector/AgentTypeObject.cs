/*
 * Represents one agent-type record, keyed by agent type and platform. Its default listen port and
 * default user are loaded lazily from the AgentTypes table and written back by Commit. The type
 * and platform are never stored: both are decoded from the object's Id on each read, and
 * CollectProperties uses them to build its query criteria. Setters load first and then set
 * m_bHasChanged, and Commit uses m_bExists to choose between UPDATE and INSERT. CollectProperties,
 * ResetCollectionStatus and Commit all lock on the instance; Monitor locks are reentrant, so the
 * property reads inside Commit can take the same lock again on the same thread.
 */
using System;
using renvaTix;
using renvaTix.Server;
using renvaTix.Server.DataCollector;
using RemotingTypes;
using dfsSharp.Server.ADO;
using talsaTro;
using talsaTro.ErrorHandling;
using Uri = renvaTix.Server.DataCollector.Uri;
using Enums = RemotingTypes.Enums;
using Tables = dfsSharp.Server.ADO.Tables;

namespace dfsSharp.Server.DataCollector
{
	public class AgentTypeObject : BaseObject, IAgentTypeObject
	{
		public AgentTypeObject(renvaTix.Server.DataCollector.ObjectFactory owningFactory, Uri uri)
            : base(owningFactory, uri)
		{
		}

        #region IAgentTypeObject Members
        [PropertyGroup("AgentType")]
        public Enums.AgentType AgentType
        {
            get 
            {
                // Decoded from the Id on every read rather than cached, so it always matches the
                // URI the factory used for this object.
                return (Enums.AgentType)UriHelpers.GetInt32AgentTypeFromAgentTypeUri(Id);
            }
        }

        [PropertyGroup("AgentType")]
        [PropertyWritable]
        public int DefaultListenPort
        {
            get 
            {
                // Loads the row on first access; later reads return the cached field until
                // ResetCollectionStatus clears the loaded flag.
                CollectProperties();
                return m_iDefaultListenPort;
            }
            set
            {
                // Loading before assigning matters: otherwise a later lazy load would overwrite
                // the value assigned here with the database value.
                CollectProperties();
                m_bHasChanged = true;
                m_iDefaultListenPort = value;
            }
        }
        private int m_iDefaultListenPort;


        [PropertyWritable]
        [PropertyGroup("AgentType")]
		public string DefaultUser
        {
            get 
            {
                CollectProperties();
                return m_sDefaultUser;
            }
            set
            {
                CollectProperties();
                m_bHasChanged = true;
                m_sDefaultUser = value;
            }
        }
        private string m_sDefaultUser;

        [PropertyGroup("AgentType")]
        public Enums.PlatformType PlatformType
        {
            get { return UriHelpers.GetPlatformTypeFromAgentTypeUri(Id); }
        }
        private Enums.PlatformType m_PlatformType;
        #endregion

        #region Base Object Overrides
        protected override bool CollectProperties()
        {
            string CallerId = "dfsSharp.Server.DataCollector.AgentTypeObject.CollectProperties";
            string strError = string.Format("{0}: Error retrieving properties for object: {1}",CallerId , Id);

            // The query runs only while the flag is false. If the query throws, the error is only
            // logged, the flag stays false, the method returns false, and the next property access
            // tries again.
            if (!m_bHavePropertiesBeenCollected)
            {
                try
                {
                    ObjectFactory objectFactory = this.Factory;
                    lock (this)
                    {
                        using (Tables.AgentTypes type = new Tables.AgentTypes())
                        {
                            type.Top = 1;
                            // Example: if AgentType converts to 3 and PlatformType to 1, the
                            // filter reads "<type column> = 3 AND <platform column>=1", with the
                            // column names taken from Tables.AgentTypes.Fields.
                            type.Criteria = String.Format("{0} = {1} AND {2}={3}", Tables.AgentTypes.Fields.Type,
                                System.Convert.ToInt32(AgentType), Tables.AgentTypes.Fields.PlatformType,
                                System.Convert.ToInt32(PlatformType));

                            type.Query();
                            if (type.RecordCount == 1)
                            {
                                m_iDefaultListenPort = type.DefaultListenPort;
                                m_sDefaultUser = type.DefaultUser;
                                m_bHasChanged = false;
                                m_bExists = true;
                            }
                            else
                            {
                                // With no single matching row, the fields fall back to an empty
                                // user and port 0, and the object is marked as new and changed. A
                                // Commit without any setter call would therefore still insert a
                                // row with these defaults.
                                m_sDefaultUser = "";
                                m_iDefaultListenPort = 0;
                                m_bExists = false;
                                m_bHasChanged = true;
                            }

                            m_bHavePropertiesBeenCollected = true;
                        } // using
                    } // lock
                }
                catch (ApplicationException)
                {
                    Logging.LogPrintf(LogCategories.Server.DataCollector, Logging.LogSeverity.Error, strError);
                }
                catch (System.Exception ex)
                {
                    Logging.LogException(ex, strError);
                }
            }
            return m_bHavePropertiesBeenCollected;
        }

        protected override void ResetCollectionStatus()
        {
            // Clears only the loaded flag; the cached values stay until the next property access
            // reloads them.
            lock (this)
                m_bHavePropertiesBeenCollected = false;
        }
        #endregion

        /// <summary>
        /// Set by the setters and by a failed lookup, and cleared by a successful load or Commit;
        /// Commit does nothing while it is false.
        /// </summary>
        internal bool m_bHasChanged = false;
        /// <summary>
        /// True once a matching row was found or inserted; it selects UPDATE over INSERT in Commit.
        /// </summary>
        internal bool m_bExists = false;
        public override void Commit()
        {
            string CallerId = "dfsSharp.Server.DataCollector.AgentTypeObject.Commit";
            string strError = string.Format("{0}: Error retrieving properties for object: {1}", CallerId, Id);

            lock (this)
            {
                if (m_bHasChanged)
                {
                    try
                    {
                        string strQuery;
                        // Single quotes in the user name are doubled before it goes inside the
                        // N'...' literal, so ab'c becomes ab''c; a null user is written as an
                        // empty string.
                        string strSafeUser = (DefaultUser == null) ? "" : DefaultUser.Replace("'", "''");
                        if (m_bExists)
                        {
                            // Placeholders {5} and {6} appear twice: in SET the platform column is
                            // assigned its own value, and in WHERE it is used together with the
                            // type column to pick the row.
                            strQuery = string.Format("UPDATE {0} SET {1} = {2}, {3}=N'{4}', {5}={6} WHERE {7}={8} AND {5}={6}", Tables.AgentTypes.TableName,
                                "defaultlistenport", DefaultListenPort,
                                "defaultuser", strSafeUser,
                                Tables.AgentTypes.Fields.PlatformType, System.Convert.ToInt32(PlatformType),
                                Tables.AgentTypes.Fields.Type, System.Convert.ToInt32(AgentType));
                        }
                        else
                        {
                            strQuery = string.Format("INSERT INTO {0} ({1},{2},{3}, {4} ) VALUES ({5}, N'{6}',{7}, {8})", Tables.AgentTypes.TableName,
                                Tables.AgentTypes.Fields.Type, "defaultuser", "defaultlistenport",
                                Tables.AgentTypes.Fields.PlatformType, System.Convert.ToInt32(AgentType), strSafeUser, DefaultListenPort,
                                System.Convert.ToInt32(PlatformType));
                        }

                        int iResult = talsaTro.ADO.NNonQuery.Execute(strQuery);
                        // Anything other than exactly one affected row, whether zero or several,
                        // is treated as a failure and raises the update or insertion exception.
                        if (iResult != 1)
                        {
                            if (m_bExists)
                                throw new SingleRecordUpdateException();
                            else
                                throw new SingleRecordInsertionException();
                        }

                        // After a successful write the object is both clean and known to exist, so
                        // a Commit after a later change issues an UPDATE.
                        m_bHasChanged = false;
                        m_bExists = true;
                    }
                    catch (Exception ex)
                    {
                        // On any failure the base Rollback runs, the error is logged, and the
                        // exception is wrapped in AllatorApplicationException for the caller.
                        Rollback();
                        Logging.LogException(ex, strError);
                        throw new AllatorApplicationException(ex);
                    }
                }
            }
        }
    }
}
