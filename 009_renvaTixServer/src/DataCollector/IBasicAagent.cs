using System;

namespace renvaTix.Server.DataCollector
{
    public delegate IBaseObject RemotedObjectReconnector(Uri objectUri);

    // RMS ObjectFactory client events.
    public delegate void MessageArrivedHandler(Message msg);

    public enum TypeHint
    {
        Unknown
        , Path
        , SID
    }
}
