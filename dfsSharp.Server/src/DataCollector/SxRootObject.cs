/*
 * Builds the top of the object tree, named after the local host, and supplies its four kinds of
 * children: the physical-resources node, the logical namespace, the reports node and the servers
 * node. The factory server requests this node as its root. When children of a type are requested,
 * CollectChildrenOfType checks for shutdown once. Then, for each child kind the requested type
 * accepts, it fetches the child from the shared factory by type and fixed name, sets ParentId to
 * this node's Id and adds it under the requested type.
 */
using System;
using System.Net;

using renvaTix.Server.DataCollector;
using talsaTro;
using talsaTro.ErrorHandling;

using dfsSharp.Server.ADO.Tables;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
        /// <summary>
        /// Root of the object tree, named after the local host. It contains the
        /// physical resources, the logical namespace, the reports and the servers.
        /// </summary>
        public class SxRootObject :
                BaseObject,
                RemotingTypes.ISxRootObject,
                RemotingTypes.ISxEntireNetworkObjectContainer,
                RemotingTypes.ILogicalNamespaceObjectContainer,
                RemotingTypes.IReportsObjectContainer,
                RemotingTypes.IServerObjectContainer
        {
                public SxRootObject( ObjectFactory owningFactory,
                                               Uri uri )
                        : base( owningFactory,
                                uri )
                {
                        // Sets the display name to the local machine's DNS host name, whatever
                        // instance data the Uri carried; the factory server requests the root with
                        // Top.
                        m_strName = Dns.GetHostName();
                }

                protected override void CollectChildrenOfType( Type typeToCollect )
                {
                        // The shutdown check runs once before any lookup, and the four lookups
                        // below are not interrupted by it.
                        if( Logging.IsShutdownSignaled() )
                        {
                                throw new XApplicationShutdown();
                        }

                        ObjectFactory Factory = this.Factory;
                        // Each block tests the requested type on its own, so a broad type matching
                        // several child kinds collects them in this order: physical resources,
                        // logical namespace, reports, servers.
                        if( typeToCollect.IsAssignableFrom( typeof( SxEntireNetworkObject ) ) )
                        {
                                BaseObject Object = null;

                                Object = Factory.GetObject( new Uri( typeof( SxEntireNetworkObject ),
                                                                                                        SxEntireNetworkObject.ms_ObjectName ) );
                                // A null result from the factory adds no child and raises no
                                // error.
                                if( Object != null )
                                {
                                        Object.ParentId = this.Id;
                                        AddChildOfType( typeToCollect, Object );
                                }

                        }
                        if( typeToCollect.IsAssignableFrom( typeof( LogicalNamespaceObject ) ) )
                        {
                                BaseObject Object = null;

                                Object = Factory.GetObject( new Uri( typeof( LogicalNamespaceObject ),
                                                                                                        LogicalNamespaceObject.ms_ObjectName ) );
                                if( Object != null )
                                {
                                        Object.ParentId = this.Id;
                                        AddChildOfType( typeToCollect, Object );
                                }

                        }
                        if( typeToCollect.IsAssignableFrom( typeof( ReportsObject ) ) )
                        {
                                BaseObject Object = null;

                                Object = Factory.GetObject( new Uri( typeof( ReportsObject ),
                                                                                                        ReportsObject.ms_ObjectName ) );
                                if( Object != null )
                                {
                                        Object.ParentId = this.Id;
                                        AddChildOfType( typeToCollect, Object );
                                }

                        }
						// Servers are looked up under ServerObject's fixed name like the other
						// three kinds, so this block adds at most one server node per request.
						if( typeToCollect.IsAssignableFrom( typeof( ServerObject ) ) )
						{
							BaseObject Object = null;

							Object = Factory.GetObject( new Uri( typeof( ServerObject ),
																								ServerObject.ms_ObjectName ) );
							if( Object != null )
							{
								Object.ParentId = this.Id;
								AddChildOfType( typeToCollect, Object );
							}

						}

				}
        }
}
