/*
 * Lazily loads and caches one NamespaceRoots row, found by the integer parsed from
 * Id.InstanceData, and writes changes back only when Commit runs. Getters and setters call
 * CollectProperties on first use. Setters raise m_HasChanged so that Commit sends
 * nv_Update_NamespaceRoots. RootFolder checks the stored folder id against NamespaceFolders and
 * creates and links a new folder row when the id is missing or stale. It then gets the folder
 * object from the factory and registers it as a child. Collection, commit and delete all lock on
 * this.
 */
using System;
using Stubs.SqlClient;

namespace renvaTix.Server.DataCollector
{
	public class NamespaceRootObject : BaseObject, INamespaceRootObject
	{
		/// <summary>
		/// Holds a NamespaceFolders row id; 0 means no folder is recorded, so RootFolder creates
		/// one and DeleteUnderlyingResource skips the folder delete.
		/// </summary>
		internal int m_RootFolderID;
		internal string m_RootName;

		/// <summary>
		/// Cleared only by Commit after a successful update, so a failed update leaves the change
		/// pending.
		/// </summary>
		internal bool m_HasChanged					= false;

		public NamespaceRootObject(ObjectFactory owningFactory, Uri uri) : base(owningFactory, uri)
		{
		}

		#region Properties

		#region Overrides of BaseObject
		public override string Name
		{
			get
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				return m_RootName;
			}
			set
			{
				// Loading before assigning keeps a later lazy load from overwriting the new value
				// with the stored one.
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				m_RootName = value;
				m_HasChanged = true;
			}
		}
		#endregion

		#endregion

		#region Methods

		#region Overrides of BaseObject
		protected override void CollectChildrenOfType(Type childType)
		{
			if (talsaTro.Logging.IsShutdownSignaled() == true)
				throw new talsaTro.ErrorHandling.XApplicationShutdown();

			// True when childType is INamespaceFolderObject or one of its base types; reading
			// RootFolder registers the folder child as a side effect, and the local is discarded.
			if(childType.IsAssignableFrom(typeof(INamespaceFolderObject)))
			{
				INamespaceFolderObject objRootFolder = RootFolder;
			}
		}

		public override void Commit()
		{
			//the commit lock
			lock(this)
			{
				if(m_HasChanged == true)
				{
					nv_Update_NamespaceRoots.ExecuteWithThrow(
						int.Parse(this.Id.InstanceData), 
						m_RootName, 
						m_RootFolderID);
					m_HasChanged = false;
				}
			}
		}

		#endregion


		#region Implementation of INamespaceRootObject
		public string RootName
		{
			get
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				return m_RootName;
			}
			set
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				m_RootName = value;
				m_HasChanged = true;
			}
		}

		public INamespaceFolderObject RootFolder
		{
			get
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				//first, we validate our ID
				bool idValid = false;
				using(NamespaceFoldersTable nfTable = new NamespaceFoldersTable())
				{
					if(m_RootFolderID != 0)
					{
						nfTable.Criteria = String.Format("{0} = {1}", 
							NamespaceFoldersTable.ms_fld_namespacefolders_id, 
							m_RootFolderID);
						nfTable.Query();
						// Zero rows or more than one both count as invalid and lead to a new
						// folder being created.
						if(nfTable.RecordCount == 1)
						{
							this.m_RootFolderID = nfTable.Id;
							idValid = true;
						}
					}
				}
				
				if(idValid == false)
				{
					//all folders need to have a name, so let's make one up...
					string defaultName = this.Name + "RootFolder";
					// Creates a top-level, non-link folder named from the root, for example
					// "Sales" becomes "SalesRootFolder", and assigns the new id straight into
					// m_RootFolderID.
					nv_Insert_NamespaceFolders.ExecuteWithThrow(
						defaultName,
						0, 
						false, 
						out m_RootFolderID);
					// Persists the new link at once rather than waiting for Commit; because
					// m_RootName goes along with it, a pending rename is written here too, while
					// m_HasChanged stays set.
					nv_Update_NamespaceRoots.ExecuteWithThrow(
						int.Parse(this.Id.InstanceData), 
						m_RootName, 
						m_RootFolderID);
				}

				Uri uri = new Uri(typeof(NamespaceFolderObject), m_RootFolderID);

				// If the factory returns null, no child is registered and the property returns
				// null.
				BaseObject bo = Factory.GetObject(uri);
				if(bo != null)
				{
					bo.ParentId = this.Id;
					//it's going to be a folder, let everyone know
					AddChildOfType(typeof(INamespaceFolderObject), bo);
				}
				return (INamespaceFolderObject)bo;
			}
		}
		#endregion

		protected override bool CollectProperties()
		{
			//the commit lock
			lock(this)
			{
				//only need to do this once
				if(m_bHavePropertiesBeenCollected == true)
					return true;

				using(NamespaceRootsTable table = new NamespaceRootsTable())
				{
					// For InstanceData "42" the criteria becomes "namespaceroots_id = 42".
					table.Criteria = String.Format("{0} = {1}", 
						NamespaceRootsTable.ms_fld_namespaceroots_id, 
						int.Parse(this.Id.InstanceData));

					table.Query();

					// Any count other than one throws before the flag is set, so the next access
					// queries again.
					if(table.RecordCount == 1)
					{
						m_RootName = table.Name;
						m_RootFolderID = table.RootFolderID;
					}
					else
						throw new System.ApplicationException("Error searching NamespaceRoots for id " + this.Id);

				}
				m_bHavePropertiesBeenCollected = true;
			}
			return m_bHavePropertiesBeenCollected;
		}

		protected override void DeleteUnderlyingResource()
		{
			//the commit lock
			lock(this)
			{
				// Loads m_RootFolderID so the folder row can be removed after the root row; this
				// throws if the root row is already gone.
				CollectProperties();
				nv_Delete_NamespaceRoots.ExecuteWithThrow(int.Parse(this.Id.InstanceData));
				if(m_RootFolderID != 0)
					nv_Delete_NamespaceFolders.ExecuteWithThrow(m_RootFolderID);
			}
		}
		#endregion
	}
}
