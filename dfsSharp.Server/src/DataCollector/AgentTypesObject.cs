/*
 * Builds the child list of agent-type objects from the AgentTypes table. For each row, the type
 * and platform become an AgentTypeObject URI, the object is fetched from the factory, and it is
 * added as a child. Only those two columns are read here; each child loads its own port and user
 * lazily.
 */
using System;
using renvaTix.Server;
using renvaTix.Server.DataCollector;
using RemotingTypes;
using renvaTix;
using dfsSharp.Server.ADO;
using dfsSharp.Server.ADO.Tables;
using talsaTro;
using talsaTro.ErrorHandling;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
	public class AgentTypesObject : BaseObject, IAgentTypesObject
	{
		public AgentTypesObject(renvaTix.Server.DataCollector.ObjectFactory owningFactory, Uri uri)
            : base(owningFactory, uri)
		{
		}

        public static string ms_ObjectName = "Agent Types";  

        #region Base Overrides

        protected override void CollectChildrenOfType(System.Type typeToCollect)
        {
            if (Logging.IsShutdownSignaled()) throw new XApplicationShutdown();
            // IsAssignableFrom passes when the requested type is AgentTypeObject itself or one of
            // its base types or interfaces, e.g. BaseObject or IAgentTypeObject; for any other
            // type nothing is collected.
            if (typeToCollect.IsAssignableFrom(typeof(AgentTypeObject)))
            {
                BaseObject baseobj;
                ObjectFactory factory = this.Factory;

                using (AgentTypes types = new AgentTypes())
                {
                    types.SelectFields = AgentTypes.Fields.Type;
                    types.SelectFields = AgentTypes.Fields.PlatformType;

                    types.Query();
                    while (!types.IsEoF())
                    {
                        baseobj = factory.GetObject(new Uri(typeof(AgentTypeObject), 
                            UriHelpers.CreateAgentTypeUriInstanceData(types.Type, types.PlatformType)));
                        // A null from the factory is skipped. Unlike AgentsObject, no ParentId is
                        // set on these children.
                        if (baseobj != null)
                            AddChildOfType(typeToCollect, baseobj);
                        // Shutdown is checked before the query and after every row, so a long
                        // table stops at the next row by throwing XApplicationShutdown.
                        if (Logging.IsShutdownSignaled()) throw new XApplicationShutdown();
                        types.MoveNext();
                    }
                }
            }
        }
        #endregion         
    }

}
