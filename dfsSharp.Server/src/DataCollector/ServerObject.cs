/*
 * Forms the server root of the object tree by fetching a fixed set of single-instance child nodes
 * from the factory, each keyed by its type and a fixed name. Every child goes through the same
 * steps: build the Uri, ask the factory, set ParentId to this object's Id, then add it under the
 * requested type. A child the factory cannot return is left out without error.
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
	public class ServerObject : BaseObject
		, IServerObject
		, INetworkNamesObjectContainer
		, IReportsObjectContainer
		, IInfrastructureObjectContainer
		, IConfigurationObjectContainer
		, IRuntimeObjectContainer
		, INamespaceRootsObjectContainer
	{
		public static string ms_ObjectName = "Server";

		public ServerObject( ObjectFactory owningFactory, Uri uri ) : base( owningFactory, uri )
		{
		}

		protected override void CollectChildrenOfType( Type typeToCollect )
		{
            // Shutdown is checked once, before any lookup, and the exception propagates to the
            // caller.
            if ( Logging.IsShutdownSignaled() ) { throw new XApplicationShutdown(); }

   			// A general type such as typeof(object) matches every block, so all children are
   			// gathered in one call. A concrete child type matches only its own block.
   			if ( typeToCollect.IsAssignableFrom( typeof(NetworkNamesObject) ) )
			{
				BaseObject child = null;
				child = Factory.GetObject( new Uri( typeof(NetworkNamesObject),
				                                    NetworkNamesObject.ms_ObjectName ) );

			    if (child != null)
			    {
			        // ParentId is set before AddChildOfType, so the child already refers to this
			        // server node when it is added.
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}


			if ( typeToCollect.IsAssignableFrom( typeof(ReportsObject) ) )
			{
				BaseObject child = null;

				child = Factory.GetObject( new Uri( typeof(ReportsObject),
				                                    ReportsObject.ms_ObjectName ) );

			    if (child != null)
			    {
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}

			if ( typeToCollect.IsAssignableFrom( typeof(InfrastructureObject) ) )
			{
				BaseObject child = null;

				child = Factory.GetObject( new Uri( typeof(InfrastructureObject),
				                                    InfrastructureObject.ms_ObjectName ) );

			    if (child != null)
			    {
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}

			// This block repeats the infrastructure lookup above. AddChildOfType keeps one entry
			// per id, so the infrastructure object is still listed once.
			if ( typeToCollect.IsAssignableFrom( typeof(InfrastructureObject) ) )
			{
				BaseObject child = null;

				child = Factory.GetObject( new Uri( typeof(InfrastructureObject),
				                                    InfrastructureObject.ms_ObjectName ) );

			    if (child != null)
			    {
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}

			if ( typeToCollect.IsAssignableFrom( typeof(ConfigurationObject) ) )
			{
				BaseObject child = null;

				child = Factory.GetObject( new Uri( typeof(ConfigurationObject),
				                                    ConfigurationObject.ms_ObjectName ) );

			    if (child != null)
			    {
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}

			if ( typeToCollect.IsAssignableFrom( typeof(RuntimeObject) ) )
			{
				BaseObject child = null;

				child = Factory.GetObject( new Uri( typeof(RuntimeObject),
				                                    RuntimeObject.ms_ObjectName ) );

			    if (child != null)
			    {
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}

			if ( typeToCollect.IsAssignableFrom( typeof(NamespaceRootsObject) ) )
			{
				BaseObject child = null;

				// This lookup uses a literal instance string instead of the type's ms_ObjectName
				// field. That string is the key the factory receives for the namespace roots node.
				child = Factory.GetObject( new Uri( typeof(NamespaceRootsObject),
				                                    "Namespace Roots" ) );

			    if (child != null)
			    {
			        child.ParentId = Id;
			        AddChildOfType(typeToCollect, child);
			    }
			}
		}
	}
}
