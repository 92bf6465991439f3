using System;
using System.Collections;
using System.Runtime.CompilerServices;

using renvaTix.Server.NetworkManagement;
using talsaTro;
using talsaTro.Remoting;
using talsaTro.Collections;


namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Exception thrown when we're asked for a UriType that doesn't exist on the system
	/// </summary>
	[Serializable]
	public class UriTypeNotFound : talsaTro.ErrorHandling.XRecoverable
	{
		public UriTypeNotFound ( string message, Uri uri ) : base( message )
		{
		}
	}


	/// <summary>
	/// Exception thrown when the bad uri is requested
	/// </summary>
	[Serializable]
	public class UriTypeBad : talsaTro.ErrorHandling.XRecoverable
	{
		public UriTypeBad ( string message, Uri uri ) : base( message )
		{
		}
	}


	/// <summary>
	/// The one and only object factory instance for the entire process. Allows a client to request an instance of a BaseObject
	///  by URI or by name.  Handles cache management and creation of base objects to all clients within the same process.
	/// </summary>
	public class ObjectFactory
	{
		/// <summary>
		/// delegate and event that propagate messages to all objects for any internal coordination they may need to do with one another.
		/// </summary>
		private MessageArrivedHandler OnMessageArrived;
		/// <summary>
		/// Synchronized accessors serialize subscribe and unsubscribe on this instance.
		/// </summary>
		public event MessageArrivedHandler MessageArrived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnMessageArrived += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnMessageArrived -= value;
			}
		}

		/// <summary>
		/// The per-type cache containers of this factory, keyed by the contained type.
		/// </summary>
		private CaseInsensitiveHashtable m_caches = new CaseInsensitiveHashtable( 20 );

		/// <summary>
		/// Used to determine the default policy for a cached item, and the interval that it should be used before refreshing the data.
		/// </summary>
		private TimeSpan m_tsDefaultTTL = TimeSpan.FromMinutes( 1 );
		/// <summary>
		/// MaxValue means default containers never refresh; only the one-minute TTL ages their
		/// items.
		/// </summary>
		private TimeSpan m_tsDefaultRefresh = TimeSpan.MaxValue ;

		/// <summary>
		/// Some DLL's actually want to be ObjectFactory enabled.  We don't actually load these DLL's into
		/// the ObjectFactory dll.  We just look them up.  We need a list of object assemblies for that to work.
		/// </summary>
		private ArrayList m_objectAssemblies = new ArrayList();

		/// <summary>
		/// About 360 days; used as the lifetime for the NetworkNamesObject singleton.
		/// </summary>
		internal static TimeSpan TTL_PracticallyForEver = TimeSpan.FromDays( 360 );

		/// <summary>
		/// Create the new ObjectFactory as needed.
		/// </summary>
		public ObjectFactory()
		{
			Initialize();
		}

		/// <summary>
		/// Add a container for a particular type.
		/// </summary>
		/// <param name="t"></param>
		/// <param name="tsRefresh"></param>
		/// <param name="tsTTL"></param>
		public void AddContainerFor( Type t, TimeSpan tsRefresh, TimeSpan tsTTL )
		{
			// Hashtable.Add throws if a container for this type already exists.
			AddContainer( t, new CacheItemContainer( this, t, tsRefresh, tsTTL ) );
		}

		internal void AddContainer( Type containedType, CacheItemContainer container )
		{
			m_caches.Add( containedType, container );
		}

		/// <summary>
		/// Send a message to all objects
		/// </summary>
		/// <param name="msg"></param>
		public void BroadcastMessage( Message msg )
		{
			// The delegate is read twice without a lock, so a handler removed in between can make
			// the second read null.
			if (OnMessageArrived != null)
			{
				OnMessageArrived( msg );
			}
		}

		/// <summary>
		/// Clear all containers in the system.  Flushes all objects from the system, whether their policy is respected or not.
		/// </summary>
		public void ClearCache()
		{
			// Recreates the MachineObjectCache and the NetworkNames container with their own
			// policies, so later requests do not get default containers for them.
			lock( m_caches.SyncRoot )
			{
				m_caches.Clear();
				AddSystemContainers();
			}
		}

		private CacheItemContainer GetContainerFor( Type containedType )
		{
			// Check app thread state
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
			}

			CacheItemContainer container = null;

			// Check-and-add under one lock so two threads cannot both create a container for the
			// same type.
			lock( m_caches.SyncRoot )
			{
				// If we don't have a container, add one with the default configuration
				if ( !m_caches.ContainsKey( containedType ) )
				{
					// Runs while m_caches.SyncRoot is held. AddContainer takes no lock of its own,
					// so this does not deadlock.
					AddContainerFor( containedType, m_tsDefaultRefresh, m_tsDefaultTTL );
				}
				
				// Get a reference to the container we are to use
				container = (CacheItemContainer)m_caches[ containedType ];
			}

			return container;
		}

		/// <summary>
		/// Get a reference to the object specified.  Optionally create the object and return it in the cache
		/// </summary>
		/// <param name="Id">Uri of the object in question.</param>
		/// <param name="bAutoCreate">True if the object should be created when null</param>
		/// <param name="maxAge">The maximum age of the cached object.</param>
		/// <returns></returns>
		public BaseObject GetObject(Uri Id, bool bAutoCreate, TimeSpan maxAge )
		{
			// Check app thread state
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
			}

			BaseObject baseObj = null;

			// Get the right container for this uri
			Type t = GetSystemTypeForUri( Id );

			// Make sure the uri actually points to a BaseObject
			if ( typeof( BaseObject ).IsAssignableFrom( t ) )
			{
				// Get the per-type container for this URI
				CacheItemContainer container = GetContainerFor( t );

				// Query the container for the object
				if (container != null)
				{
					// The container decides on age and creation. A null item, for example with
					// bAutoCreate false and nothing cached, gives a null return.
					CacheItem item = container.GetItem( Id, bAutoCreate, maxAge );
					if ( item != null )
					{
						// Return the object
						baseObj = item.Value;
					}
				}
			}
			else
			{
				// Names that resolve to a type outside the BaseObject hierarchy are rejected
				// rather than returning null.
				throw new UriTypeBad( string.Format("{0} is not a BaseObject", Id.TypeName), Id );
			}

			return baseObj;
		}

		/// <summary>
		/// Get a specified object.  If the object is not already in the Cache, then create it and add it to the cache.
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		public BaseObject GetObject(Uri Id)
		{
			return GetObject( Id, true );
		}


		/// <summary>
		/// Get a specified object.  If the cached version is not present, optionally create a cacheable version.
		/// If the cache version of the object is not present and bAutoCreate is false, null will be returned.
		/// </summary>
		/// <param name="Id"></param>
		/// <param name="bAutoCreate"></param>
		/// <returns></returns>
		public BaseObject GetObject( Uri Id, bool bAutoCreate )
		{
			// TimeSpan.MaxValue as maxAge accepts a cached object of any age.
			return GetObject( Id, bAutoCreate, TimeSpan.MaxValue );
		}

		/// <summary>
		/// Gets an object by instantiating a BaseObject-derived class via Reflection.
		/// </summary>
		/// <param name="strFullName"></param>
		/// <param name="eTypeHint"></param>
		/// <returns></returns>
		public BaseObject GetObjectByName(string strFullName, TypeHint eTypeHint )
		{
			return GetObjectByName( strFullName, eTypeHint, true );
		}

		/// <summary>
		/// Gets an object by instantiating a BaseObject-derived class via Reflection.
		/// </summary>
		/// <param name="strFullName"></param>
		/// <param name="eTypeHint"></param>
		/// <param name="bCreateIfNotFound">True to always return an object for the specified name, regardless of whether it really exists and is accessible</param>
		/// <returns></returns>
		public BaseObject GetObjectByName(string strFullName, TypeHint eTypeHint, bool bCreateIfNotFound )
		{
			return GetObjectByName( strFullName, eTypeHint, bCreateIfNotFound, TimeSpan.MaxValue );
		}
		
		/// <summary>
		/// Gets an object by instantiating a BaseObject-derived class via Reflection.
		/// </summary>
		/// <param name="strFullName"></param>
		/// <param name="eTypeHint"></param>
		/// <returns></returns>
		public BaseObject GetObjectByName(string strFullName, TypeHint eTypeHint, bool bCreateIfNotFound, TimeSpan tsMaxAge )
		{
			BaseObject oReturn = null;

			// Determine if it's a share or a machine
			switch (eTypeHint)
			{
				case TypeHint.Path:
				{
					talsaTro.Path path = new talsaTro.Path( strFullName );

					// Only a bare \\machine or \\machine\share path yields an object. Deeper paths
					// and non-UNC names return null, as does any other TypeHint.
					if (path.IsUncPath && !path.HasSubpath)
					{
						Uri uri ;
						if (path.HasShare)
						{
							uri = new Uri( typeof(WindowsShareObject), strFullName );
						}
						else
						{
							uri = new Uri( typeof(MachineObject), strFullName );
						}
						oReturn = GetObject( uri, bCreateIfNotFound, tsMaxAge );
					}
				}
					break;

				default:
				{
					break;
				}
			}
			
			return oReturn;
		}

		private Type GetSystemTypeForUri( Uri uri )
		{
			// try to get a system in the definining assembly
			Type type = Type.GetType( uri.TypeName );
			
			// If we're not finding it, look in our registered object assemblies
			if ( type == null )
			{
				foreach ( System.Reflection.Assembly assembly in m_objectAssemblies )
				{
					// Assemblies are searched in registration order; the first match wins.
					type = assembly.GetType( uri.TypeName, false /*don't throw if it doesn't exist*/ );
					if (type != null)
						break;
				}

				if ( type == null )
				{
					throw new UriTypeNotFound( string.Format( "Could not find a System Type for {0}", uri.TypeName), uri  );
				}
			}

			return type;
		}

		/// <summary>
		/// Perform initialization of the cache containers and of the registered object assemblies.
		/// </summary>
		private void Initialize()
		{
			// Clear any items in the existing cache list
			m_caches.Clear();
			// The assembly list is cleared outside its lock. This only runs from the constructor,
			// before the instance can be shared.
			m_objectAssemblies.Clear();

			// Register the ObjectFactory assembly with itself.. this is so that objects defined here
			// can be resolved via their type name (as we do across processes)
			lock( m_objectAssemblies.SyncRoot )
				m_objectAssemblies.Add( this.GetType().Assembly );

			AddSystemContainers();
		}

		/// <summary>
		/// Adds the containers of the system objects, each with its own policy.
		/// </summary>
		private void AddSystemContainers()
		{
			/*** Add the system objects to the ObjectFactory ***/

			// Windows Machine Objects
			System.Type t = typeof( MachineObject );

			// Machine objects get the aliasing cache so one machine reached under two names maps
			// to one object.
			AddContainer( t, new MachineObjectCache( this, t, TimeSpan.MaxValue, TimeSpan.FromMinutes(1) ) );

			// Keeps the NetworkNamesObject singleton, and with it its worker thread and name
			// cache, alive for about 360 days.
			AddContainerFor( typeof( NetworkNamesObject ), TimeSpan.MaxValue, TTL_PracticallyForEver );
		}

		/// <summary>
		/// Removes an object from the ObjectFactory
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public bool RemoveObject( Uri uri )
		{
			// Check app thread state
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
			}

			Type t = GetSystemTypeForUri( uri );

			// Make sure the uri actually points to a BaseObject
			if ( typeof( BaseObject ).IsAssignableFrom( t ) )
			{
				// Get the per-type container for this URI
				CacheItemContainer container = GetContainerFor( t );
				if (container != null)
				{
					// Non-BaseObject types are not rejected here; they just return false.
					return container.RemoveItem( uri );
				}
			}

			return false;
		}


		/// <summary>
		/// Registers an assembly containing objects that descend from BaseObject.
		/// </summary>
		/// <param name="sAssemblyFileName"></param>
		public void RegisterObjectAssembly( string sAssemblyFileName )
		{
			// Get the assembly
			System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadWithPartialName( sAssemblyFileName );
			// A name that cannot be loaded can add null to the list; GetSystemTypeForUri would
			// then fail on it.
			lock( m_objectAssemblies.SyncRoot )
				m_objectAssemblies.Add( assembly );
		}
	}
}
