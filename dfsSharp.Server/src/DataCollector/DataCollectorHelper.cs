using System;
using System.Collections;

using renvaTix.Server.DataCollector;

namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// DataCollectorHelper is a static class containing assorted helper methods for the renvaTix.Server.Datacollectors
	/// </summary>
	public abstract class DataCollectorHelper
	{
		private DataCollectorHelper()
		{
			
		}

		/// <summary>
		/// Forces every node below the given object to be collected, depth first; a deep tree means
		/// deep recursion.
		/// </summary>
		public static void	CollectChildrenRecursively( IBaseObject oBaseObject )
		{
			if( oBaseObject == null )
				throw new InvalidOperationException();

			ArrayList	oChildList = oBaseObject.GetChildren( null );
			foreach( IBaseObject baseObject in oChildList )
			{
				CollectChildrenRecursively( baseObject );
			}
		}


	}
}
