/*
 * Builds the child list of namespace roots: collection reads every row of the roots table, and
 * AddRoot inserts a new root row first. Both paths turn a row id into a Uri, ask the owning
 * factory for that object, set its ParentId to this object's Id and attach it as a child.
 */
using System;
using talsaTro;
using talsaTro.ADO;
using talsaTro.ErrorHandling;

namespace renvaTix.Server.DataCollector
{
	public class NamespaceRootsObject : BaseObject, INamespaceRootsObject
	{
		public NamespaceRootsObject(ObjectFactory owningFactory, Uri uri)
			: base(owningFactory, uri)
		{
		}

		protected override void CollectChildrenOfType(Type childType)
		{
			// Stops before any database work when shutdown is signaled.
			if (Logging.IsShutdownSignaled())
				throw new XApplicationShutdown();

			// Loads nothing unless INamespaceRootObject can be assigned to the requested type.
			if (childType.IsAssignableFrom(typeof(INamespaceRootObject)))
			{
				using (NamespaceRootsTable table = new NamespaceRootsTable())
				{
					table.Query();
					while (!table.IsEoF())
					{
						Uri namespaceRootUri = new Uri(typeof(NamespaceRootObject), table.Id);
						BaseObject namespaceRootObject = Factory.GetObject(namespaceRootUri);
						// Rows the factory returns no object for are skipped, so one bad row
						// doesn't stop the load.
						if (namespaceRootObject != null)
						{
							namespaceRootObject.ParentId = this.Id;
							this.AddChildOfType(childType, namespaceRootObject);
						}
						table.MoveNext();
					}
				}
			}
		}

		public INamespaceRootObject AddRoot(string rootName)
		{
			lock (this)
			{
				int rootId;
				// The insert hands back the new row's id in rootId, which keys the Uri below.
				nv_Insert_NamespaceRoots.ExecuteWithThrow(rootName, 0, out rootId);

				Uri namespaceRootUri = new Uri(typeof(NamespaceRootObject), rootId);
				BaseObject namespaceRootObject = Factory.GetObject(namespaceRootUri);
				// Unlike collection, a missing object here throws, since the caller expects the
				// new root returned.
				if (namespaceRootObject == null)
					throw new ApplicationException("Error getting object for uri " + namespaceRootUri);

				namespaceRootObject.ParentId = this.Id;
				this.AddChildOfType(typeof(INamespaceRootObject), namespaceRootObject);
				return (INamespaceRootObject)namespaceRootObject;
			}
		}
	}
}
