/*
 * Supplies the physical-resources node of the object tree, whose children are the Windows network
 * object and the referenced-resources object. When children of a given type are requested,
 * CollectChildrenOfType first aborts if shutdown has been signaled. It then asks the shared
 * factory for each matching child by its type and fixed name, links the child to this node through
 * ParentId and registers it under the requested type.
 */
using System;

using renvaTix.Server.DataCollector;
using talsaTro;
using talsaTro.ErrorHandling;

using dfsSharp.Server.ADO.Tables;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
        /// <summary>
        /// Container for the physical resources: the Microsoft Windows network
        /// and the referenced resources.
        /// </summary>
        public class SxEntireNetworkObject :
                BaseObject,
                RemotingTypes.ISxEntireNetworkObject,
                IMicrosoftWindowsNetworkObjectContainer,
                RemotingTypes.IReferencedResourcesObjectContainer
        {
                /// <summary>
                /// Fixed instance name that SxRootObject puts in the Uri when it asks the factory
                /// for this node.
                /// </summary>
                public static String ms_ObjectName = "Physical Resources";


                public SxEntireNetworkObject( ObjectFactory owningFactory,
                                               Uri uri )
                        : base( owningFactory,
                                uri )
                {
                }

                /// <summary>
                /// The two type checks below are independent, so a requested type that both
                /// children can be assigned to, such as a shared base or interface, collects both
                /// of them, while an exact child type collects only that one.
                /// </summary>
                protected override void CollectChildrenOfType( Type typeToCollect )
                {
                        if( Logging.IsShutdownSignaled() )
                        {
                                throw new XApplicationShutdown();
                        }

                        BaseObject Object = null;
                        ObjectFactory Factory = this.Factory;

                        if( typeToCollect.IsAssignableFrom( typeof( MicrosoftWindowsNetworkObject ) ) )
                        {
                                Object = Factory.GetObject( new Uri( typeof( MicrosoftWindowsNetworkObject ),
                                                                                                                MicrosoftWindowsNetworkObject.ms_ObjectName ) );
                                // A child the factory does not produce comes back as null and is
                                // skipped without error.
                                if( Object != null )
                                {
                                        Object.ParentId = this.Id;
                                        AddChildOfType( typeToCollect, Object );
                                }
                        }

                        if( typeToCollect.IsAssignableFrom( typeof( ReferencedResourcesObject ) ) )
                        {
                                Object = Factory.GetObject( new Uri( typeof( ReferencedResourcesObject ),
                                                                                                                ReferencedResourcesObject.ms_ObjectName ) );
                                if( Object != null )
                                {
                                        Object.ParentId = this.Id;
                                        AddChildOfType( typeToCollect, Object );
                                }
                        }
                }
        }
}
