/*
 * Represents a link row of the NamespaceFolders table, lazily loading its name and parent folder
 * id and writing them back on Commit with the link flag set to true. Its collected children are
 * targets, read from NamespaceTargetsTable and created one at a time by AddTarget. Every query and
 * stored call keys on Id.InstanceData parsed as an int.
 */
namespace renvaTix.Server.DataCollector
{
    using System;
    using System.Reflection;
    using System.DirectoryServices;
    using renvaTix.Server.DataCollector.Filters;
    using talsaTro.ADO;

    /// <summary>
    /// A namespace link stored in the NamespaceFolders table, holding its targets.
    /// </summary>
    public class NamespaceLinkObject : BaseObject,
        INamespaceLinkObject,
        IBaseObject,
        INamespaceTargetObjectContainer,
        IBaseContainer
    {
        internal string m_LinkName;
        /// <summary>
        /// Parent folder id from the row's parent column; Commit writes it back as the link's
        /// folder.
        /// </summary>
        internal int m_FolderID;
        internal bool m_HasChanged = false;

        public NamespaceLinkObject(ObjectFactory owningFactory , Uri uri) : base(owningFactory,uri)
        {
        }

        public override string Name
        {
            get
            {
                if (m_bHavePropertiesBeenCollected == false)
                {
                    CollectProperties();
                }

                return m_LinkName;
            }
            set
            {
                m_LinkName = value;
                m_HasChanged = true;
            }
        }

        /// <summary>
        /// Only a request for the target interface, or an interface it derives from, queries the
        /// table; each row becomes a target object through the factory and is cached under the
        /// requested type, skipping nulls.
        /// </summary>
        protected override void CollectChildrenOfType(Type childType)
        {
            if (childType.IsAssignableFrom(typeof(INamespaceTargetObject)))
            {
                using (NamespaceTargetsTable targets = new NamespaceTargetsTable())
                {
                    targets.Criteria = String.Format(
                        "{0} = {1}", 
                        NamespaceFoldersTable.ms_fld_namespacefolders_id,int.Parse(Id.InstanceData));

                    targets.Query();
                    while (!targets.IsEoF())
                    {
                        Uri uri = new Uri(typeof(NamespaceTargetObject), targets.Id);

                        BaseObject boChild = Factory.GetObject(uri);

                        if(boChild != null)
                        {
                            boChild.ParentId = Id;
                            this.AddChildOfType(childType, boChild);
                        }

                        targets.MoveNext();
                    }
                }
            }
        }

        public string LinkName
        {
            get
            {
                if (m_bHavePropertiesBeenCollected == false)
                {
                    CollectProperties();
                }

                return m_LinkName;
            }
            set
            {
                m_LinkName = value;
                m_HasChanged = true;
            }
        }

        /// <summary>
        /// CollectProperties runs on every commit but returns early once loaded, so only the first
        /// commit queries. It keeps a pending name and fills the folder id, so a link renamed
        /// before any read is not written with the default folder id of 0.
        /// </summary>
        public override void Commit()
        {
            lock (this)
            {
                if (m_HasChanged == true)
                {
                    CollectProperties();
                    nv_Update_NamespaceFolders.ExecuteWithThrow(int.Parse(Id.InstanceData), m_LinkName, m_FolderID, true);

                    m_HasChanged = false;
                }
            }
        }

        /// <summary>
        /// Inserts a row under this link's id and caches the returned object under the target
        /// interface; if the factory returns null, nothing is cached and null is returned.
        /// </summary>
        public INamespaceTargetObject AddTarget(string path)
        {
            lock (this)
            {
                Int32 targetId;
                nv_Insert_NamespaceTargets.ExecuteWithThrow(path, false, int.Parse(Id.InstanceData), out targetId);

                Uri uri = new Uri(typeof(NamespaceTargetObject), targetId);

                BaseObject boChild = Factory.GetObject(uri);

                if (boChild != null)
                {
                    boChild.ParentId = Id;
                    this.AddChildOfType(typeof(INamespaceTargetObject), boChild);
                }
                return (INamespaceTargetObject)boChild;
            }
        }

        /// <summary>
        /// Same lazy load as the folder class: it runs once per object, keeps a name set before
        /// loading, and throws unless exactly one row matches.
        /// </summary>
        protected override bool CollectProperties()
        {
            lock (this)
            {
                if (m_bHavePropertiesBeenCollected == true)
                {
                    return true;
                }

                using (NamespaceFoldersTable table = new NamespaceFoldersTable())
                {
                    table.Criteria = String.Format(
                        "{0} = {1}",
                        NamespaceFoldersTable.ms_fld_namespacefolders_id, int.Parse(Id.InstanceData));

                    table.Query();
                    if (table.RecordCount == 1)
                    {
                        if (m_HasChanged == false)
                        {
                            m_LinkName = table.FolderName;
                        }
                        m_FolderID = table.ParentId;
                    }
                    else
                        throw new ApplicationException("Error searching NamespaceLinks for key " + Id);
                }
                m_bHavePropertiesBeenCollected = true;
            }

            return m_bHavePropertiesBeenCollected;
        }

        /// <summary>
        /// Uses the same delete call as NamespaceFolderObject because links are stored in the
        /// NamespaceFolders table.
        /// </summary>
        protected override void DeleteUnderlyingResource()
        {
            lock (this)
            {
                nv_Delete_NamespaceFolders.ExecuteWithThrow(int.Parse(Id.InstanceData));
            }
        }
    }
}
