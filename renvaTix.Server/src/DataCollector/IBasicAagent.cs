/*
 * A delegate turning an object Uri into an IBaseObject, plus a lookup hint.
 */
using System;

namespace renvaTix.Server.DataCollector
{
    public delegate IBaseObject RemotedObjectReconnector(Uri objectUri);

    public enum TypeHint
    {
        Unknown
        , Path
        , SID
    }
}
