/*
 * Provides one process-wide object factory that registers this assembly's object types when the
 * class is first used. It serves the tree's root by requesting the SxRootObject with instance data
 * Top.
 */
using System;
using renvaTix.Server.DataCollector;
using renvaTix.Server.RemotingServices;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.RemotingServices
{
        /// <summary>
        /// Custom implementation the data factory singleton.
        /// </summary>
	public class SxObjectFactoryServer : 
			ObjectFactoryServer
	{
		private static ObjectFactory s_ObjectFactory = new ObjectFactory(); 

		static SxObjectFactoryServer()
		{
			// Register the assembly which contains our custom managed objects
			s_ObjectFactory.RegisterObjectAssembly( typeof( SxObjectFactoryServer ).Assembly.FullName );
		}

		public SxObjectFactoryServer()
		{
		}

		public static ObjectFactory FactorySingleton
		{
			get	{	return s_ObjectFactory; }
		}

		/// <summary>
		/// Every server instance returns the same static factory, so all instances share its
		/// objects.
		/// </summary>
		public override ObjectFactory Factory
		{	
			get { return SxObjectFactoryServer.FactorySingleton; }
		}


		public override IBaseObject RootObject
		{	
			get 
			{
				return GetObject( new Uri(	typeof( DataCollector.SxRootObject ),
														"Top" ) );
			}
		}
	}
}
