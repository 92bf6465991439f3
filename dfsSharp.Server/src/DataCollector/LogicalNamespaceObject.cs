/*
 * Builds the child list of the logical-resources node. When DFS root objects are requested, it
 * reads each root's full name from the roots view, asks the owning factory for a DFSRootObject
 * with that name, makes this node its parent and adds it. A shutdown signal is checked before the
 * query and after each row, and aborts with XApplicationShutdown.
 */
using System;

using RemotingTypes;
using dfsSharp.Server.ADO.StoredProcedures;
using dfsSharp.Server.ADO.Tables;
using dfsSharp.Server.DataCollector;
using dfsInterop.Server;
using renvaTix.Server.DataCollector;
using talsaTro;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
	#region Class LogicalNamespaceObject

	public class LogicalNamespaceObject : BaseObject, ILogicalNamespaceObject
	{
		public static string ms_ObjectName = "Logical Resources";

		public LogicalNamespaceObject(ObjectFactory owningFactory, Uri uri)
		: base(owningFactory, uri)
		{}

		protected override void CollectChildrenOfType(Type typeToCollect)
		{
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
            }

			// IsAssignableFrom also matches base types of DFSRootObject, so a request for a
			// broader type collects roots too; any other type collects nothing.
			if (typeToCollect.IsAssignableFrom(typeof(DFSRootObject)))
			{
				BaseObject oChild;
				ObjectFactory oFactory = Factory;
				NsRootsViewWithFullName oRoots = new NsRootsViewWithFullName();

				try
				{
					oRoots.SelectFields = "fsnode_fullname";
					oRoots.Query();

					while (!oRoots.IsEoF()) 
					{
						oChild = oFactory.GetObject(new Uri(typeof(DFSRootObject), oRoots.fsnode_fullname));

						if (oChild != null)
						{
							oChild.ParentId = this.Id;
							AddChildOfType(typeToCollect, oChild);
						}

						if (Logging.IsShutdownSignaled())
						{
							throw new talsaTro.ErrorHandling.XApplicationShutdown();
						}

						oRoots.MoveNext();
					}
				}
				finally
				{
					if (oRoots != null)
						oRoots.Dispose();

					oRoots = null;
				}
			}
		}
	}

	#endregion
}
