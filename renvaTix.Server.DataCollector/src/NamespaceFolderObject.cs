/*
 * Represents one folder row of the NamespaceFolders table as a BaseObject whose name and parent id
 * load lazily on first read and are written back by Commit. Children are read from rows whose
 * parent column equals this folder's id, and each row becomes a folder or link object through the
 * factory according to its IsLink flag. AddSubFolder and AddLink create rows through a
 * find-or-insert call and cache the new child. The array overloads walk a path of names and return
 * the last id without touching the cache. Every database call keys on Id.InstanceData parsed as an
 * int, so a non-numeric id throws.
 */
namespace renvaTix.Server.DataCollector
{
    using System;
    using System.Reflection;
    using System.DirectoryServices;
    using renvaTix.Server.DataCollector.Filters;
    using talsaTro.ADO;

    /// <summary>
    /// A namespace folder stored in the NamespaceFolders table.
    /// </summary>
    public class NamespaceFolderObject : BaseObject,
        INamespaceFolderObject,
        IBaseObject,
        INamespaceFolderObjectContainer,
        INamespaceLinkObjectContainer,
        IBaseContainer
    {
        internal int m_ParentID;
        internal string m_FolderName;
        /// <summary>
        /// Set by either name setter and cleared once Commit writes; while true, CollectProperties
        /// keeps the pending name instead of the stored one.
        /// </summary>
        internal bool m_HasChanged = false;

        public NamespaceFolderObject(ObjectFactory owningFactory , Uri uri) : base(owningFactory,uri)
        {
        }

        /// <summary>
        /// Reading the name loads the row on first use, so a plain get can query the database and
        /// throw if the row is missing.
        /// </summary>
        public override string Name
        {
            get
            {
                if (m_bHavePropertiesBeenCollected == false)
                {
                    CollectProperties();
                }

                return m_FolderName;
            }
            set
            {
                m_FolderName = value;
                m_HasChanged = true;
            }
        }

        /// <summary>
        /// Example: setting Name to X before any read and then committing loads the parent id,
        /// keeps X, writes the row with the link flag false and clears the change flag; with no
        /// change nothing is written.
        /// </summary>
        public override void Commit()
        {
            lock (this)
            {
                if (m_HasChanged == true)
                {
                    if (m_bHavePropertiesBeenCollected == false)
                    {
                        CollectProperties();
                    }

                    nv_Update_NamespaceFolders
                        .ExecuteWithThrow(int.Parse(Id.InstanceData), m_FolderName, m_ParentID, false);

                    m_HasChanged = false;
                }
            }
        }

        /// <summary>
        /// Find-or-insert returns the existing folder if this name already exists here; false marks
        /// the row as a folder, matching the IsLink split in CollectChildrenOfType.
        /// </summary>
        public INamespaceFolderObject AddSubFolder(string folderName)
        {
            lock (this)
            {
                Int32 folderId;
                nv_FindOrInsert_NamespaceFolders.ExecuteWithThrow(folderName, int.Parse(Id.InstanceData), false, out folderId);

                Uri uri = new Uri(typeof(NamespaceFolderObject), folderId);

                BaseObject boChild = Factory.GetObject(uri);

                if (boChild == null)
                {
                    // There was a problem.
                    // Since no exception was thrown, maybe we should throw
                    throw new ApplicationException("Unable to get object for uri " + uri);
                }

                boChild.ParentId = Id;
                // If children were never collected, this creates the folder bucket, so a later
                // GetChildren finds the key and skips the database query for that type.
                this.AddChildOfType(typeof(INamespaceFolderObject), boChild);
                return (INamespaceFolderObject)boChild;
            }
        }

        /// <summary>
        /// Each name is found or inserted under the previous id; for names a then b under folder 5,
        /// a might resolve to 12 and b to 20 under 12, returning 20. An empty array returns this
        /// folder's own id. No lock is taken.
        /// </summary>
        public Int32 AddSubFolder(String[] folderNames)
        {
            Int32 parentId = int.Parse(Id.InstanceData);
            foreach (String folderName in folderNames)
            {
                nv_FindOrInsert_NamespaceFolders.ExecuteWithThrow(folderName, parentId, false, out parentId);
            }

            return parentId;
        }

        /// <summary>
        /// Passes true to mark the row as a link, then adds each target through the link's
        /// AddTarget; a null targets array adds none.
        /// </summary>
        public INamespaceLinkObject AddLink(string linkName,string[] targets)
        {
            lock (this)
            {
                Int32 linkId;
                nv_FindOrInsert_NamespaceFolders.ExecuteWithThrow(linkName, int.Parse(Id.InstanceData), true, out linkId);

                Uri uri = new Uri(typeof(NamespaceLinkObject), linkId);

                BaseObject boChild = Factory.GetObject(uri);

                if (boChild == null)
                {
                    // There was a problem.
                    // Since no exception was thrown, maybe we should throw
                    throw new ApplicationException("Unable to get object for uri " + uri);
                }

                boChild.ParentId = Id;
                // Cached where CollectChildrenOfType caches links, beside the folders, so it is listed once.
                this.AddChildOfType(typeof(INamespaceFolderObject), boChild);
                INamespaceLinkObject linkObj = (INamespaceLinkObject)boChild;

                if (targets != null)
                {
                    foreach (string target in targets)
                    {
                        linkObj.AddTarget(target);
                    }
                }

                return linkObj;
            }
        }

        /// <summary>
        /// Used to add a link to the Namespace folder.
        /// </summary>
        public Int32 AddLink(string[] foldersAndLink, string[] targets)
        {
            // The last element is the link name and all earlier ones are folders; for a, b, L the
            // folders resolve first and L is found or inserted as a link under b.
            int newFoldersLength = foldersAndLink.Length - 1;
            string[] newFolders = new string[newFoldersLength];

            for (int i = 0; i < newFoldersLength; i++)
            {
                newFolders[i] = foldersAndLink[i];
            }

            Int32 linkParentId = AddSubFolder(newFolders);
            nv_FindOrInsert_NamespaceFolders.ExecuteWithThrow(foldersAndLink[newFoldersLength], linkParentId, true, out linkParentId);

            return linkParentId;
        }

        public string FolderName
        {
            get
            {
                if (m_bHavePropertiesBeenCollected == false)
                {
                    CollectProperties();
                }

                return m_FolderName;
            }
            set
            {
                m_FolderName = value;
                m_HasChanged = true;
            }
        }

        /// <summary>
        /// Only a request for the folder interface, or an interface it derives from, queries the
        /// table; all rows under this parent, links included, go into that requested type's bucket.
        /// Rows the factory returns null for are skipped.
        /// </summary>
        protected override void CollectChildrenOfType(Type childType)
        {
            if (childType.IsAssignableFrom(typeof(INamespaceFolderObject)))
            {
                using (NamespaceFoldersTable folders = new NamespaceFoldersTable())
                {
                    folders.Criteria = String.Format(
                        "{0} = {1}",
                        NamespaceFoldersTable.ms_fld_namespacefolders_parentid,
                        int.Parse(Id.InstanceData));

                    folders.Query();
                    while (!folders.IsEoF())
                    {
                        Uri uri;
                        if(folders.IsLink)
                        {
                            uri = new Uri(typeof(NamespaceLinkObject), folders.Id);
                        }
                        else
                        {
                            uri = new Uri(typeof(NamespaceFolderObject), folders.Id);
                        }
                        BaseObject boChild = Factory.GetObject(uri);

                        if(boChild != null)
                        {
                            boChild.ParentId = Id;
                            this.AddChildOfType(childType, boChild);
                        }

                        folders.MoveNext();
                    }
                }
            }
        }

        /// <summary>
        /// Locks this object, not PropertyCollectionSync, and returns at once when already loaded,
        /// so callers may call it unconditionally. Zero or several matching rows throw.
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
                        NamespaceFoldersTable.ms_fld_namespacefolders_id,int.Parse(Id.InstanceData));

                    table.Query();
                    if (table.RecordCount == 1)
                    {
                        if (m_HasChanged == false)
                        {
                            m_FolderName = table.FolderName;
                        }
                        m_ParentID = table.ParentId;
                    }
                    else
                        throw new ApplicationException("Error searching NamespaceFolders for id " + Id);
                }
                m_bHavePropertiesBeenCollected = true;
            }

            return m_bHavePropertiesBeenCollected;
        }

        /// <summary>
        /// DeleteResource follows this by resetting state and having the parent drop its cached
        /// reference.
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
