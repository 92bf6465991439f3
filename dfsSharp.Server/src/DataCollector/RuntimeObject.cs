/*
 * Gives the runtime node a single kind of child, the snapshots-in-use object. That object is
 * fetched from the factory by its type and its ms_ObjectName, then parented to this node.
 */
using System;

using renvaTix.Server;
using renvaTix.Server.DataCollector;
using talsaTro;
using talsaTro.ErrorHandling;

using dfsSharp.Server.ADO;

using RemotingTypes;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
	public class RuntimeObject : BaseObject, IRuntimeObject, ISnapshotsInUseObjectContainer
	{
        public static string ms_ObjectName = "RuntimeObjects";

		public RuntimeObject( ObjectFactory owningFactory, Uri uri ) : base( owningFactory, uri )
		{
		}

		protected override void CollectChildrenOfType( Type typeToCollect )
		{
		    string methodName = "dfsSharp.Server.DataCollector.RuntimeObject.CollectChildrenOfType";
		    string errorMsg = string.Format( "{0}: Error retrieving children collection for object: {1}", methodName, Id );

			BaseObject child = null;

			if ( typeToCollect.IsAssignableFrom( typeof(SnapshotsInUseObject) ) )
			{
				child = Factory.GetObject( new Uri( typeof(SnapshotsInUseObject),
				                                    SnapshotsInUseObject.ms_ObjectName ) );

			    // When the factory returns null, the node has no snapshots child, and nothing is
			    // logged or thrown.
			    if (child != null)
			    {
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}
		}
	}
}
