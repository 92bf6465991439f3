/*
 * Declares two callback delegates with the same (results, context) shape, and a contract for
 * resolving a network name either directly to a string or asynchronously through a callback that
 * gets the caller's context back.
 */
using System;
using renvaTix.Server.DataCollector;

namespace renvaTix.Server.DataCollector
{
    // delegates
    public delegate void AsyncOperationCompleted(Object results, Object context);
    public delegate void OnNetworkNameResolved(Object results, Object context);

    public interface INetworkNamesObject : IBaseObject
    {
        void  Flush();
        string ResolveNetworkName(string strName);
        void AsyncResolveNetworkName(string strName, AsyncOperationCompleted callback, Object context);
    }
}
