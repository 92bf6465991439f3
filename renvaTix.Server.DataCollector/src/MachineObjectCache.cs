using System;
using System.Collections;

using renvaTix.Server.NetworkManagement;
using talsaTro.Collections;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// This class is a specialization of a CacheItemContainer that will contain Machine Objects.
	/// 
	/// These objects need to be unique, but the same machine may be requested under different names, so that
	/// machine objects that have the same machines by different names are not duplicated. This class is designed to 
	/// be a cache of machine objects that differentiates between a unique object and an alias for a unique object.
	/// 
	/// e.g.
	/// 
	/// domain\machine
	/// and 
	/// domain\machine.fully.qualified.name
	/// 
	/// are two URIs.  But they refer to the same machine
	/// 
	/// When the container is first passed a URI, it enqueues a request to resolve the machine name.  When the
	/// resolved name differs from the requested one, any cached item under the requested URI is marked as superseded
	/// and removed, and the resolved URI is recorded in m_resolvedUris under both the requested and the resolved URI.
	/// 
	/// Later requests for either URI then use the resolved URI.
	/// </summary>
	internal class MachineObjectCache : CacheItemContainer
	{
		/// <summary>
		/// Created on first use by the NetworkNames property, under a lock on this cache, so one
		/// instance is shared by every resolution this cache starts.
		/// </summary>
		private NetworkNamesObject m_oNetworkNames = null;
		private NetworkNamesObject NetworkNames
		{
			get
			{
				lock(this)
				{
					if (m_oNetworkNames == null)
					{
						// Goes through the factory so the same NetworkNamesObject is returned that
						// GetSingletonObject hands out.
						m_oNetworkNames = (NetworkNamesObject)Factory.GetObject(new renvaTix.Server.DataCollector.Uri(typeof( NetworkNamesObject ), NetworkNamesObject.ms_ObjectName ));
					}

					return m_oNetworkNames;
				}
			}
		}

		/// <summary>
		/// This hashtable is a list of all resolved Uris.   If the same a MachineObject is requested
		/// multiple times, each time some thread might ask us to go do a long, synchronous network resolution of the 
		/// name to determine the WWN, and it is possible for threads to stumble on top of one another trying to build the same
		/// object.  In order to avoid that, this lock queue is used to make one and only one request go out to do a resolution.
		/// 
		/// Subsequent calls just wait until the name is resolved and then return to use the resolved Uri.
		/// 
		/// </summary>
		private CaseInsensitiveHashtable m_resolvedUris = new CaseInsensitiveHashtable( 100 );

		public MachineObjectCache( renvaTix.Server.DataCollector.ObjectFactory factory, System.Type typeToContain, TimeSpan tsRefreshFrequency, TimeSpan tsInitialLeaseTime )
			: base( factory, typeToContain, tsRefreshFrequency, tsInitialLeaseTime )
		{
		}

		/// <summary>
		/// Returns the machine part of the Uri: with leading backslashes dropped, the text after the
		/// first backslash (domain\machine gives machine), or the whole name (\\machine gives machine).
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		private string GetNameFromUri( renvaTix.Server.DataCollector.Uri uri )
		{
			// Look for the \ at the front of the path name
			char[] backslash = "\\".ToCharArray();
			// Splits at the first backslash only, so "domain\machine.fully.qualified.name" yields
			// "machine.fully.qualified.name"; any later backslashes stay in the name.
			string[] parts = uri.InstanceData.TrimStart( backslash ).Split( backslash, 2 );
			if ( parts != null && parts.Length == 2)
			{
				// This is a path
				return parts[1];
			}

			// we need no conversion beyond the leading backslashes of \\machine
			return parts[0];
		}


		/// <summary>
		/// Runs on the resolver's worker thread, not on the thread that called ResolveUri. context
		/// is the Uri that was passed to AsyncResolveNetworkName.
		/// </summary>
		private void OnNameResolved( object result, object context )
		{
			renvaTix.Server.DataCollector.Uri  requestedUri = (renvaTix.Server.DataCollector.Uri)context;
			string newName = (string)result;
			string oldName = GetNameFromUri( requestedUri );

			// The name comparison is case-sensitive, so a result that differs only in case still
			// retires the cached object and adds a resolved entry.
			if ( newName != oldName )
			{
				// Look for the object cached under the requested (unresolved) Uri
				CacheItem item = GetItem( requestedUri, false );
				// The names are diferent esay enough, but we now need to actually fix up the URI.
				renvaTix.Server.DataCollector.Uri resolvedUri = new renvaTix.Server.DataCollector.Uri( requestedUri.TypeName, newName );

				// Add it to the hashtable so that the caller will use this version of the Uri the next time
				lock (((IDictionary)m_resolvedUris).SyncRoot)
				{
					// Both keys point to the resolved Uri, so later lookups under either name
					// return it and no new resolution is queued.
					m_resolvedUris[ requestedUri.ToString() ] = resolvedUri;
					m_resolvedUris[ resolvedUri.ToString() ] = resolvedUri;
				}

				// The object is marked only once the resolved Uri is recorded and the item is gone, so that a
				// proxy that reconnects on the mark reaches the resolved object and not the marked one again.
				if ( item != null ) // An object was cached under the requested name
				{
					// The cached value must implement ISupersedable or this cast throws. Marking
					// it lets SupersedableCtx reject calls through proxies already handed out.
					ISupersedable objSup = (ISupersedable)item.Value;
					RemoveItem( requestedUri );
					objSup.IsSuperseded = true;
				}
			}
		}

		/// <summary>
		/// This function is a callback used to validate the name of a machine Uri.  The underlying 
		/// DataCollection objects collect URIS are just poorly resolved, so we update them here to make sure
		/// that we have the right thing.
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		internal override renvaTix.Server.DataCollector.Uri ResolveUri( renvaTix.Server.DataCollector.Uri uri )
		{
			// Lock so no duplicate lookups happen at one time.
			lock (((IDictionary)m_resolvedUris).SyncRoot)
			{
				// See if we've already resolved this Uri.
				renvaTix.Server.DataCollector.Uri resolvedUri = (renvaTix.Server.DataCollector.Uri)m_resolvedUris[ uri.ToString() ];
				// A stored value is either the resolved Uri or the requested Uri itself, recorded
				// as a placeholder; either one is returned as is.
				if ( resolvedUri != null )
				{
					return resolvedUri;
				}

				// No resolved Uri, but did we add this Uri at some point?
				if ( !m_resolvedUris.ContainsKey( uri.ToString() ) )
				{
					// Lookup and enqueue happen inside the lock, so concurrent callers with the
					// same Uri queue only one resolution.
					string machineName = GetNameFromUri( uri );
					if ( machineName != null )
					{
						NetworkNames.AsyncResolveNetworkName( machineName, new AsyncOperationCompleted(this.OnNameResolved), uri );
					}

					// Recording the Uri right away marks it as pending. Until OnNameResolved runs,
					// callers receive the Uri as given.
					m_resolvedUris.Add( uri.ToString(), uri );
				}
			}

			// Reached only for an unseen Uri, so that caller keeps the unresolved name.
			return uri;
		}
	}
}
