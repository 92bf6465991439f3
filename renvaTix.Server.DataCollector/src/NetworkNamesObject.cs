using System;
using System.Threading;
using System.Collections;

using talsaTro;
using renvaTix.Server;
using renvaTix.Server.NetworkManagement;
using talsaTro.Remoting;
using talsaTro.Collections;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// One cached resolution result. Created drives the 60-minute expiry in ResolveNetworkName.
	/// </summary>
	[Serializable]
	class NetworkNameObject
	{
		internal string m_strName;
		internal DateTime m_dtCreated;

		public NetworkNameObject( string strNetworkName )
		{
			m_strName = strNetworkName;
			m_dtCreated = DateTime.Now;
		}
		public string Name
		{
			get{ return m_strName; }
		}
		public DateTime Created
		{
			get{ return m_dtCreated; }
		}
	}
	
	/// <summary>
	/// NetworkNamesObject provides a single instance access point to a losely unified network name/resolution subsystem.  
	/// </summary>
	public class NetworkNamesObject : BaseObject, INetworkNamesObject
	{
		/// <summary>
		/// Background thread that works through queued requests for the life of the process; it
		/// never blocks process exit.
		/// </summary>
		private Thread m_WorkerThread = null;
		/// <summary>
		/// This object should only be accessed as a Singleton object, since it manages the DNS
		/// resolution activities of the entire system.
		/// </summary>
		public static NetworkNamesObject GetSingletonObject( ObjectFactory factory )
		{
			return (NetworkNamesObject)factory.GetObject( new Uri(typeof(NetworkNamesObject), ms_ObjectName ));
		}

		
		/// <summary>
		/// Inner class used to hold calls to resolve network names asynchronously.
		/// </summary>
		private class AsyncNameResolver
		{
			private NetworkNamesObject m_networkNames;
			private string m_strName;
			private AsyncOperationCompleted m_callback;
			private object m_context;

			public AsyncNameResolver( NetworkNamesObject networkNames, string strName, AsyncOperationCompleted callback, object context)
			{
				m_networkNames = networkNames;
				m_strName = strName;
				m_callback = callback;
				m_context = context;
			}

			/// <summary>
			/// Runs on the worker thread. If resolution throws, the callback is never invoked and
			/// the requester stays on the unresolved name.
			/// </summary>
			public void Run()
			{
				string resolvedName = m_networkNames.ResolveNetworkName( m_strName );
				m_callback( resolvedName, m_context );
			}
		}

		/// <summary>
		/// A list of machine names that will be enqueued for async consideration
		/// </summary>
		private Queue m_AsyncResolverQueue = new Queue();

		/// <summary>
		/// Constructor for the singleton.  Customer callers (including factory) should not call this object directly.
		/// </summary>
		/// <param name="owningFactory"></param>
		/// <param name="uri"></param>
		public NetworkNamesObject( ObjectFactory owningFactory, Uri uri )
			: base( owningFactory, uri )
		{
			// Create a background thread to resolve pending names
			m_WorkerThread = new Thread( new ThreadStart(ResolverProc) );
			m_WorkerThread.IsBackground = true;
			m_WorkerThread.Start();
		}


		/// <summary>
		/// This is the proc that resolves all machine names to their WWN form.
		/// It is a globally shared pool of requests coming from all clients of this object
		/// </summary>
		private void ResolverProc()
		{
			// Only used as a prefix for logged messages.
			string logID = "dfsSharp.Server.DataCollector.NetworkNamesObject.ResolverProc";

			while (true)
			{
				try
				{
					// Count is read outside the lock. Only this thread dequeues, so a non-zero
					// count still holds when Dequeue runs.
					while (m_AsyncResolverQueue.Count > 0)
					{
						AsyncNameResolver oResolver;
						lock (m_AsyncResolverQueue.SyncRoot)
						{
							oResolver = (AsyncNameResolver)m_AsyncResolverQueue.Dequeue();
						}
						// Requests run one at a time, so a slow lookup delays every request queued
						// after it.
						oResolver.Run();
					}

					// Polls every millisecond while idle instead of waiting on a signal.
					Thread.Sleep( 1 );
				}
				catch (ThreadAbortException)
				{
					break; // Normal shutdown?
				}
				catch (Exception e)
				{
					// Logs and keeps looping so one failed resolution does not stop the worker.
					// The request that failed is already dequeued and is not retried.
					string strError = string.Format("{0}: Generic exception handler.", logID);
					Logging.LogException( e, strError );
				}
			}
		}


		/// <summary>
		/// Resolves a machine using Async callbacks.  
		/// </summary>
		/// <param name="strName"></param>
		/// <param name="callback"></param>
		public void AsyncResolveNetworkName( string strName, AsyncOperationCompleted callback, object context )
		{
			// Returns at once; the callback fires later on the worker thread with the same
			// context.
			lock (m_AsyncResolverQueue.SyncRoot)
			{
				m_AsyncResolverQueue.Enqueue( new AsyncNameResolver( this, strName, callback, context ) );
			}
		}


		/// <summary>
		/// Resolves a machine name using a connection to the realm controller
		/// </summary>
		/// <param name="strName"></param>
		/// <returns></returns>
		public string ResolveNetworkName( string strName )
		{
			// Check app thread state
			if (Logging.IsShutdownSignaled())
			{
				throw new talsaTro.ErrorHandling.XApplicationShutdown();
			}

			// This is driven by DNS.  DNS has a TTL in it's data records, but
			// this is mostly useless since we will see updates to the name service infrequently.
			// DNS name servers don't tell us when changes will occur.. so it is impossible to
			// ask them if anything is going to change.. and pounding on them is a bad idea.
			// So we will just cache and expire the results ourselves.
			lock( m_Names.SyncRoot )
			{
				// Look it up in the cache
				object oResult = m_Names[ strName ];

				// Found it, check if it has expired
				if ( oResult != null )
				{

					NetworkNameObject netname = (NetworkNameObject)oResult;
					// Entries older than 60 minutes are removed and looked up again. For example,
					// a name cached at 10:00 is served from cache until 11:00.
					if( netname.Created.AddMinutes( 60.0 ) < DateTime.Now )
					{
						m_Names.Remove( strName );
					}
					else
					{
						return netname.Name;
					}
				}
			}

			// Get the computer domain name
			NetworkUtils net = new NetworkUtils();;
			// Runs outside the lock, so two callers can both resolve the same name; the later
			// write wins.
			string strResolvedName = net.CanonicalizeNetworkName( strName );

			// Add a cache item to the list, so future requests are satisfied more quickly
			NetworkNameObject oNameRecord = new NetworkNameObject( strResolvedName );
			lock (m_Names.SyncRoot)
			{
				// Keyed by the requested name, case-insensitively, not by the resolved name.
				m_Names[ strName ] = oNameRecord;
			}

			return strResolvedName;
		}

		/// <summary>
		/// This function flushes all cached machine names, which means that any indicated machine of MRRE and 
		/// subsquently be looked up agains the current Reality Controller settings
		/// </summary>
		public void Flush()
		{
			// Clear all the cached namse that we have
			lock(m_Names.SyncRoot)
				m_Names.Clear();
		}


		/// <summary>
		/// This function *DOESN'T* actually start the network discovery process, but rather it checks to see
		/// if the last resolution request has made it to name cache, and returns the result.  If it does not
		/// exist in the cache, then it will return null
		/// </summary>
		/// <param name="strName"></param>
		/// <returns></returns>
		public string GetResolvedName( string strName )
		{
			// Read without taking the SyncRoot lock. Returns null both for names never resolved
			// and after Flush.
			NetworkNameObject netname = m_Names[ strName ] as NetworkNameObject;
			return netname != null ? netname.Name : null;
		}

		public static string ms_ObjectName = "Network Names";
		private CaseInsensitiveHashtable m_Names = new CaseInsensitiveHashtable( 20 );
	}
}
