using System;
using System.Diagnostics;

namespace renvaTix.Server.DataCollector
{
	/// <summary>
	/// Class to maintain all the performance counters used by the ObjectFactory.   
	/// (This class is poorly designed but makes it explict what our counters are.)
	/// </summary>
	class ObjectFactoryPerformanceCounters
	{
		//it would be good if the category name would be the process which loaded this dll but not knowing any alternate way, we will hard code this.
		static readonly string CategoryName = "Allator:ObjectFactory";		
		static readonly string CounterName_CacheItemCount = "CacheItem Count";
		static readonly string InstanceName = Process.GetCurrentProcess().ProcessName;

		static PerformanceCounter Counter_CacheItemCount;

		/// <summary>
		/// Any failure, such as missing rights to create the category, leaves the counter null, and
		/// the increment and decrement calls do nothing.
		/// </summary>
		static ObjectFactoryPerformanceCounters()
		{
			try
			{
				// The category is created only if missing. An existing one is not updated, so
				// adding counters later needs the category recreated.
				if ( !PerformanceCounterCategory.Exists( CategoryName ) )
				{
					CounterCreationDataCollection c = new CounterCreationDataCollection();

					CounterCreationData cd = new CounterCreationData();
					cd.CounterType = PerformanceCounterType.NumberOfItems64;
					cd.CounterName = CounterName_CacheItemCount;
					c.Add( cd );

					PerformanceCounterCategory.Create( CategoryName, "ObjectFactory subsystem counters", c );
				}

				// One writable instance per process name; processes with the same name share an
				// instance.
				Counter_CacheItemCount = new PerformanceCounter( CategoryName, CounterName_CacheItemCount, InstanceName, false );
				// Resets to zero at start because the cache begins empty.
				Counter_CacheItemCount.RawValue = 0;
			}
			catch (Exception)
			{
				/* don't use performance couunters */
			}
		}

		internal static void IncrementCacheItemCount()
		{
			if (Counter_CacheItemCount != null)
			{
				Counter_CacheItemCount.Increment();
			}
		}

		internal static void DecrementCacheItemCount()
		{
			if (Counter_CacheItemCount != null)
			{
				Counter_CacheItemCount.Decrement();
			}
		}
	}
}
