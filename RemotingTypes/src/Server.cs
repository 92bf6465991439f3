/*
 * An abstract base for the remoted server object. Derived classes implement lookups of IBaseObject
 * by Uri or by full name, refreshing an object, and returning the root object. The static Uri and
 * ServerPort properties give fixed endpoint constants.
 */
using System;

using talsaTro;
using talsaTro.ErrorHandling;

using renvaTix.Server.DataCollector;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace RemotingTypes
{

	/// <summary>
	/// Because the class derives from MarshalByRefObject, remoting clients call the server instance
	/// through a proxy instead of receiving a copy of it.
	/// </summary>
	abstract public class Server : System.MarshalByRefObject
	{
		// constructor
		protected Server()
		{
		}

        public static string Uri
        {
            get { return "StorageXServerListener"; }
        }

        public static int ServerPort
        {
            get { return 6005; }
        }

		public abstract IBaseObject GetObject(renvaTix.Server.DataCollector.Uri uri);
        public abstract IBaseObject GetObject(renvaTix.Server.DataCollector.Uri uri, 
            bool bCreateIfNotFound, 
            TimeSpan tsMaxAge);

		public abstract IBaseObject GetObjectByName(string strFullName, TypeHint eTypeHint);
        public abstract IBaseObject GetObjectByName(
           string strFullName, 
           TypeHint eTypeHint, 
           bool bCreateIfNotFound, 
           TimeSpan tsMaxAge);
       

		// Refresh an object on the server
		public abstract IBaseObject RefreshObject(renvaTix.Server.DataCollector.Uri uri);

		// Derived classes should return the root object.
		virtual public IBaseObject RootObject
		{
			get
			{
				// The base getter always throws, so every concrete server must override
				// RootObject.
				throw new talsaTro.ErrorHandling.AllatorApplicationException("RemotingTypes.Server: Can't call get RootObject directly");
			}
		}
	}
}
