// Stand-in for WMI's client (System.Management): the objects that a query returned.
using System.Collections;
using System.Collections.Generic;

namespace Stubs.Management
{
	/// <summary>The answer of ManagementObjectSearcher.Get, enumerable as ManagementBaseObject.</summary>
	public sealed class ManagementObjectCollection : IEnumerable
	{
		private readonly List<ManagementBaseObject> m_arrObjects;

		internal ManagementObjectCollection(List<ManagementBaseObject> arrObjects)
		{
			m_arrObjects = arrObjects;
		}

		public IEnumerator GetEnumerator()
		{
			return m_arrObjects.GetEnumerator();
		}
	}
}
