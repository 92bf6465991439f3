using renvaTix.Server.DataCollector;

namespace RemotingTypes
{
    // The server's node under the entire network, and its infrastructure node that holds the
    // agents (the agent-management dialog walks root, server, infrastructure, agents).
    public interface IServerObject : IBaseObject, IBaseContainer
    {
    }

    public interface IInfrastructureObject : IBaseObject, IBaseContainer
    {
    }
}
