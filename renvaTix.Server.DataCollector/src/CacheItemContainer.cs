using System;

using renvaTix;
using talsaTro;
using talsaTro.Collections;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// A case-insensitive cache of items of one type, keyed by object Id. It keeps a per-process
	/// performance counter of the item count.
	/// </summary>
	internal class CacheItemContainer
	{
		static CacheItemContainer()
		{
			_perfCounterCategoryName = "Allator";
			_perfCounterItemCountName = "CacheItem Count";

			// Delete the existing category if it exists.  This is due to a bug in Microsoft in which the
			// counter definition is kept in the registry.  Upgrades might mean that extra counters are added
			// which of course changes the registry.  It's easier to recreate the category with the new
			// definition so that is what we do.
			try
			{
				// Delete throws when the category does not exist, which is expected on first run,
				// so the error is ignored.
				System.Diagnostics.PerformanceCounterCategory.Delete(_perfCounterCategoryName);
			}
			catch(System.Exception)
			{
			}

			System.Diagnostics.CounterCreationDataCollection counterDefs = new System.Diagnostics.CounterCreationDataCollection();

			System.Diagnostics.CounterCreationData counter = new System.Diagnostics.CounterCreationData();
			counter.CounterType = System.Diagnostics.PerformanceCounterType.NumberOfItems32;
			counter.CounterName = _perfCounterItemCountName;

			counterDefs.Add(counter);

			System.Diagnostics.CounterCreationData totalBaseObjectsCounter = new System.Diagnostics.CounterCreationData();
			totalBaseObjectsCounter.CounterType = System.Diagnostics.PerformanceCounterType.NumberOfItems32;
			totalBaseObjectsCounter.CounterName = "Total BaseObjects";

			counterDefs.Add(totalBaseObjectsCounter);

			System.Diagnostics.CounterCreationData activeBaseObjectsCounter = new System.Diagnostics.CounterCreationData();
			activeBaseObjectsCounter.CounterType = System.Diagnostics.PerformanceCounterType.NumberOfItems32;
			activeBaseObjectsCounter.CounterName = "Active BaseObjects";

			counterDefs.Add(activeBaseObjectsCounter);


			// Creating the category needs rights to write counter definitions. If this throws, the
			// type initializer fails and the class is unusable for the rest of the process.
			System.Diagnostics.PerformanceCounterCategory.Create(_perfCounterCategoryName, 
				"Allator Product Counters", counterDefs);
			 
			
			// The instance is named after the process, so several collector processes each keep
			// their own count.
			_perfCounterItemCount = new System.Diagnostics.PerformanceCounter(_perfCounterCategoryName, 
				_perfCounterItemCountName,
				System.Diagnostics.Process.GetCurrentProcess().ProcessName, 
				false);
			_perfCounterItemCount.RawValue = 0;
		}

		/// <summary>
		/// Defaults: a 10-minute initial lease and a 30-minute refresh age. The renew time is not
		/// used here.
		/// </summary>
		private static System.TimeSpan DEFAULT_ITEM_LEASE_TIME=System.TimeSpan.FromMinutes(10);
		private static System.TimeSpan DEFAULT_ITEM_RENEW_TIME=System.TimeSpan.FromMinutes(1);
		private static System.TimeSpan DEFAULT_ITEM_REFRESH_TIME=System.TimeSpan.FromMinutes(30);

		private CaseInsensitiveHashtable	m_items = new CaseInsensitiveHashtable(100);	
		private System.TimeSpan				m_tsInitialLeaseTime;
		private System.TimeSpan				m_tsRefreshFreq;

		private System.Type					m_typeToContain = null;

		private ObjectFactory				m_objectFactory = null;

		private static string								_perfCounterCategoryName;
		private static string								_perfCounterItemCountName;
		private static System.Diagnostics.PerformanceCounter _perfCounterItemCount = null;

		public CacheItemContainer(ObjectFactory owningFactory, System.Type typeToContain)  : 
			this(owningFactory,typeToContain,DEFAULT_ITEM_REFRESH_TIME,DEFAULT_ITEM_LEASE_TIME)
		{

		}
		public CacheItemContainer(ObjectFactory owningFactory, System.Type typeToContain,System.TimeSpan tsRefreshFrequency) :
			this(owningFactory,typeToContain,tsRefreshFrequency,DEFAULT_ITEM_LEASE_TIME)
		{
		}

		public CacheItemContainer(ObjectFactory owningFactory, System.Type typeToContain,System.TimeSpan tsRefreshFrequency,System.TimeSpan tsInitialLeaseTime)
		{
			Initialize(owningFactory,typeToContain,tsRefreshFrequency,tsInitialLeaseTime);
		}


			
		/// <summary>
		/// Gets the initial lease time for items in the cache.
		/// </summary>
		public TimeSpan InitialLeaseTime
		{
			get
			{
				return m_tsInitialLeaseTime;
			}
		}
		/// <summary>
		/// Gets the refresh frequency.
		/// </summary>
		public TimeSpan RefreshFrequency
		{
			get
			{
				return m_tsRefreshFreq;
			}
		}

		///<summary>Cannot be called until object is fully constructed</summary>
		internal ObjectFactory Factory
		{
			get	{return m_objectFactory;}
		}

		/// <summary>
		/// Initializes the specified tsRefreshFrequency.
		/// </summary>
		/// <param name="tsRefreshFrequency">The refresh frequency.</param>
		/// <param name="tsInitialLeaseTime">The initial lease time.</param>
		private void Initialize(ObjectFactory owningFactory, System.Type typeToContain,System.TimeSpan tsRefreshFrequency,System.TimeSpan tsInitialLeaseTime)
		{
			m_objectFactory = owningFactory;
			m_typeToContain = typeToContain;
			m_tsRefreshFreq = tsRefreshFrequency;
			m_tsInitialLeaseTime = tsInitialLeaseTime;
		}
		/// <summary>
		/// Refreshes the item in the cache of this type if it is stale.  Staleness is 
		/// determined from the max age override passed in, or from the refresh
		/// frequency when no override is given
		/// </summary>
		/// <param name="item">The item.</param>
		private void RefreshItem(CacheItem item,System.TimeSpan maxAgeOverride)
		{
			if (item != null)
			{
				TimeSpan	maxAge;

				// MaxValue means "no override", and the container's refresh frequency applies
				// instead.
				if (maxAgeOverride != System.TimeSpan.MaxValue)
				{
					maxAge = maxAgeOverride;
				}
				else
				{
					maxAge = m_tsRefreshFreq;
				}

				if (item.IsStale(maxAge))
				{
					item.Refresh();
				}
			}
		}

		/// <summary>
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		protected virtual CacheItem CreateNewItem(Uri uri)
		{
			return new CacheItem(this,m_typeToContain,uri.InstanceData);
		}

		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="item">The item.</param>
		protected virtual void AddItem(CacheItem item)
		{
			// The counter changes under the same lock as the table, so the count follows adds and
			// removes.
			lock(m_items.SyncRoot)
			{
				// Reading item.Value here builds the object so its Id can serve as the key. Add
				// throws if that key is already present.
				m_items.Add(GetItemKey(item),item);
				_perfCounterItemCount.Increment();
			}
		}

		/// <summary>
		/// Method is used to determine the actual URI to retrieve in the case of 
		/// aliased systems.  The default implementation just returns the uri unchaged
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		internal virtual Uri ResolveUri(Uri uri) {return uri;}
		///<summary>Retrieves an item from the cache. automatically creates new item if not there</summary>
		///<param name="uri"></param>
		///<return>the item from the cache, or null if not there</return>
		public CacheItem GetItem(Uri uri,bool bAutoCreate)
		{
			// No override is given, so the container's refresh frequency applies.
			return GetItem(uri,bAutoCreate, System.TimeSpan.MaxValue);
		}
		public CacheItem GetItem(Uri uri,bool bAutoCreate, System.TimeSpan maxAgeOverride)
		{
			CacheItem	item = null;

			// Lookup uses the resolved uri, so aliased names share one entry.
			uri = ResolveUri(uri);

			lock(m_items.SyncRoot)
			{
				// The lookup key is uri.ToString(), while AddItem keys by the object's Id. These
				// match only when the two strings agree.
				item = m_items[uri.ToString()] as CacheItem;
				if (item == null)
				{
					if (bAutoCreate)
					{
						item = this.CreateNewItem(uri);
						this.AddItem(item);
					}
				}
			}
			// Refreshing happens outside the lock, so a slow refresh does not block other lookups.
			RefreshItem(item,maxAgeOverride);
			return item;
		}
		///<summary>Remove an item from the cache.</summary>
		///<param name="uri"></param>
		///<return>True if removed. false if never there..</return>
		public bool RemoveItem(Uri uri)
		{
			lock(m_items.SyncRoot)
			{
				object o = m_items[uri.ToString()];
				if (o == null)
				{
					return false;
				}
				else
				{
					m_items.Remove(uri.ToString());
					_perfCounterItemCount.Decrement();
					return true; 
				}
			}
		}

		///<summary>Generates a key for this item based on type and instance data.</summary>
		///<param name="item">Item to generate key for</param>
		///<return>the key</return>
		private string GetItemKey(CacheItem item)
		{
			return item.Value.Id.ToString();
		}

		/// <summary>
		/// Notify's cache to remove this item at the request of the item.
		/// </summary>
		/// <param name="item">Item to remove</param>
		internal void PruneItem(CacheItem item)
		{
			RemoveItem(item.Value.Id);
		}
	}
}
