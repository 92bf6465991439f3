using System;
using renvaTix.Server.DataCollector;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace renvaTix.Server.RemotingServices
{
    // ************************************************
    //  Object Factory Server interface.
    // ************************************************ 
    public interface IObjectFactoryServer
    {
        // The Root object.
        IBaseObject RootObject
        {
            get;
        }


        // Force a refresh of the object with URI 'uri' from
        //  the backing store, if possible.
        // Return the refreshed object on success.
        // Return 'null' on failure.
        IBaseObject RefreshObject(Uri uri);

        /// Retrieve the object with URI 'uri', asking for
        //  a refresh if it is older than 'tsMaxAge' age.
        // Return the object with that URI on success.
        // Return 'null' on failure.
        IBaseObject GetObject(Uri uri, System.TimeSpan tsMaxAge);

        // Retrieve the object with URI 'uri'.
        // Return the object with that URI on success.
        // Return 'null' on failure.
        IBaseObject GetObject(Uri uri);

        // Retrieve the object with the specified fully qualified
        //  name. The 'eTypeHint' parameter allows the client to
        //  hint to what type of object they are recovering. This
        //  can be used to help the server resolve this after /
        //  uses uses before cases.
        IBaseObject GetObjectByName(string strFullName, TypeHint eTypeHint);

        // Event to notify clients of objects that have arrived
        //  remotely.
        event MessageArrivedHandler MessageArrived;
    }
}
