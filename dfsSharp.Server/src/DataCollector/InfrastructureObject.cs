/*
 * Represents the infrastructure node, whose children are four fixed objects: the agents, agent
 * types, credentials manager and machines configuration objects. CollectChildrenOfType asks the
 * factory for each one by its type's object name and adds it when its type fits the requested
 * type, setting this object as its parent.
 */
using System;

using renvaTix;

using talsaTro.ErrorHandling;
using talsaTro;
using static talsaTro.Logging;

using renvaTix.Server.DataCollector;

using Uri = renvaTix.Server.DataCollector.Uri;



namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// Summary description for InfrastructureObject.
	/// </summary>
	public class InfrastructureObject : renvaTix.Server.DataCollector.BaseObject, RemotingTypes.IInfrastructureObject, RemotingTypes.IAgentsObjectContainer, RemotingTypes.IAgentTypesObjectContainer, RemotingTypes.IMachinesConfigObjectContainer, RemotingTypes.ICredentialsManagerObjectContainer
	{
		public	static string			ms_ObjectName = "Infrastructure";

		public InfrastructureObject( ObjectFactory owningFactory, Uri uri )
			: base( owningFactory, uri )
		{
		}

		protected override void CollectChildrenOfType( Type typeToCollect )
		{
			// look for backup thread shutdown here---and other places
			if( Logging.IsShutdownSignaled() )
			{
				// The shutdown check runs once, before any child is fetched.
				throw new XApplicationShutdown();
			}

			BaseObject	oChildObject = null;
			ObjectFactory factory = base.Factory;

			// The four checks are independent, so a requested type common to several children
			// collects each of them, in this order.
			if( typeToCollect.IsAssignableFrom( typeof( AgentsObject ) ) )
			{
				oChildObject = factory.GetObject( new Uri( typeof(AgentsObject), AgentsObject.ms_ObjectName ) );
				// A null from the factory is skipped, so that child is simply left out of the
				// list.
				if( oChildObject != null )
				{
					oChildObject.ParentId = Id;
					AddChildOfType( typeToCollect, oChildObject );
				}
			}
				
			if( typeToCollect.IsAssignableFrom( typeof( AgentTypesObject ) ) )
			{
				oChildObject = factory.GetObject( new Uri( typeof(AgentTypesObject), AgentTypesObject.ms_ObjectName ) );
				if( oChildObject != null )
				{
					oChildObject.ParentId = Id;
					AddChildOfType( typeToCollect, oChildObject );
				}
			}
				
			if( typeToCollect.IsAssignableFrom( typeof( CredentialsManagerObject ) ) )
			{
				oChildObject = factory.GetObject( new Uri( typeof(CredentialsManagerObject), CredentialsManagerObject.ms_ObjectName ) );
				if( oChildObject != null )
				{
					oChildObject.ParentId = Id;
					AddChildOfType( typeToCollect, oChildObject );
				}
			}
				
			if( typeToCollect.IsAssignableFrom( typeof( MachinesConfigObject ) ) )
			{
				oChildObject = factory.GetObject( new Uri( typeof(MachinesConfigObject), MachinesConfigObject.ms_ObjectName ) );
				if( oChildObject != null )
				{
					oChildObject.ParentId = Id;
					AddChildOfType( typeToCollect, oChildObject );
				}
			}
		}

	}
}
