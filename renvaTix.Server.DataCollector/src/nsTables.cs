/*
 * Maps two tables onto typed row classes and exposes each target row as a lazily loaded object.
 * Each table class binds public fields to column names through ColumnAttributes and sets
 * InternalTableName in both constructors; the same constants serve as names in query criteria.
 * NamespaceTargetObject works like the root object. Its first property access queries
 * NamespaceTargetsTable by the id parsed from its Uri and caches path, online flag and link id.
 * Setters raise m_HasChanged, Commit writes all three back through nv_Update_NamespaceTargets, and
 * deletion calls nv_Delete_NamespaceTargets.
 */
using System;
using System.IO;
using talsaTro.ADO;

namespace renvaTix.Server.DataCollector
{
	#region NamespaceRoots
	public class NamespaceRootsTable : NBaseTableWritable
	{
		/// <summary>
		/// Static, so both constructors share one table name without needing an instance.
		/// </summary>
		public static string TableName
		{
			get {return "NamespaceRoots";}
		}

		/// <summary>
		/// These constants serve both as column bindings and as names in criteria strings built
		/// with String.Format.
		/// </summary>
		public const string ms_fld_namespaceroots_id				= "namespaceroots_id";
		[ColumnAttributes(ms_fld_namespaceroots_id)]
		public int								Id;
		public const string ms_fld_namespaceroots_name				= "namespaceroots_name";
		[ColumnAttributes(ms_fld_namespaceroots_name)]
		public string							Name;
		/// <summary>
		/// Named like the folders table's id column, so RootFolderID holds a NamespaceFolders id,
		/// which RootFolder then validates.
		/// </summary>
		public const string ms_fld_namespacefolders_id = "namespacefolders_id";
		[ColumnAttributes(ms_fld_namespacefolders_id)]
		public int								RootFolderID;

		/// <summary>
		/// The object classes use this parameterless form inside a using block, so each query's
		/// table instance is disposed afterwards.
		/// </summary>
		public NamespaceRootsTable()
		{
			this.InternalTableName	= TableName;
		}
		public NamespaceRootsTable(string strConnectionString) : base(strConnectionString)
		{
			this.InternalTableName	= TableName;
		}
	}
	#endregion

	#region NamespaceTargets
	public class NamespaceTargetsTable : NBaseTableWritable
	{
		public static string TableName
		{
			get {return "NamespaceTargets";}
		}

		public const string ms_fld_namespacetargets_id				= "namespacetargets_id";
		[ColumnAttributes(ms_fld_namespacetargets_id)]
		public int								Id;
		public const string ms_fld_namespacetargets_path			= "namespacetargets_path";
		[ColumnAttributes(ms_fld_namespacetargets_path)]
		public string							Path;
		public const string ms_fld_namespacetargets_online			= "namespacetargets_online";
		[ColumnAttributes(ms_fld_namespacetargets_online)]
		public bool								Online;
		/// <summary>
		/// Read from namespacefolders_id, so a target points at a folder row.
		/// </summary>
		public const string ms_fld_namespacefolders_id = "namespacefolders_id";
		[ColumnAttributes(ms_fld_namespacefolders_id)]
		public int								LinkId;

		public NamespaceTargetsTable()
		{
			this.InternalTableName	= TableName;
		}
		public NamespaceTargetsTable(string strConnectionString) : base(strConnectionString)
		{
			this.InternalTableName	= TableName;
		}
	}
	#endregion

	public class NamespaceTargetObject : BaseObject, INamespaceTargetObject
	{
		/// <summary>
		/// Loaded from LinkId but never changed by this class; Commit writes the loaded value back.
		/// </summary>
		internal int m_LinkID;
		internal string m_Path;
		internal bool m_Online;

		internal bool m_HasChanged					= false;

		public NamespaceTargetObject(ObjectFactory owningFactory, Uri uri) : base(owningFactory, uri)
		{
		}

		#region Properties

		#region Overrides of BaseObject
		/// <summary>
		/// Name and Path share m_Path, so setting either one renames the target's path.
		/// </summary>
		public override string Name
		{
			get
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				return m_Path;
			}
			set
			{
				// Loading first keeps a later lazy load from replacing the assigned value.
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				m_Path = value;
				m_HasChanged = true;
			}
		}
		#endregion

		#region Implementation of INamespaceTargetObject

		public string Path
		{
			get
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				return m_Path;
			}
			set
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				m_Path = value;
				m_HasChanged = true;
			}
		}

		public bool Online
		{
			get
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				return m_Online;
			}
			set
			{
				if(!m_bHavePropertiesBeenCollected)
				{
					CollectProperties();
				}
				m_Online = value;
				m_HasChanged = true;
			}
		}

		#endregion

		#endregion

		#region Methods
		public override void Commit()
		{
			//the commit lock
			lock(this)
			{
				if(m_HasChanged == true)
				{
					// Sends all three cached fields, so a change to only one of them still
					// rewrites the whole row.
					nv_Update_NamespaceTargets.ExecuteWithThrow(
						int.Parse(this.Id.InstanceData), 
						m_Path, 
						m_Online,
						m_LinkID);
					m_HasChanged = false;
				}
			}
		}

		protected override bool CollectProperties()
		{
			//the commit lock
			lock(this)
			{
				//only need to do this once
				if(m_bHavePropertiesBeenCollected == true)
					return true;

				using(NamespaceTargetsTable table = new NamespaceTargetsTable())
				{
					// For InstanceData "42" the criteria becomes "namespacetargets_id = 42";
					// non-numeric data makes int.Parse throw first.
					table.Criteria = String.Format("{0} = {1}", 
						NamespaceTargetsTable.ms_fld_namespacetargets_id, 
						int.Parse(this.Id.InstanceData));

					table.Query();

					// Any count other than one throws before the flag is set, so later accesses
					// query again.
					if(table.RecordCount == 1)
					{
						m_Path = table.Path;
						m_Online = table.Online;
						m_LinkID = table.LinkId;
					}
					else
						throw new System.ApplicationException("Error searching NamespaceTargets for uri " + this.Id);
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
				// Deletes without loading properties first, unlike the root object, because a
				// target owns no other row.
				nv_Delete_NamespaceTargets.ExecuteWithThrow(int.Parse(this.Id.InstanceData));
			}
		}
		#endregion
	}
}
