// Stand-in for WMI's client (System.Management): one Win32_Volume instance and its properties.
using System.Collections.Generic;

namespace Stubs.Management
{
	/// <summary>A volume, its properties read by name: Caption, DeviceID, DriveLetter.</summary>
	public sealed class ManagementBaseObject
	{
		private readonly Dictionary<string, object> m_oProperties = new Dictionary<string, object>();

		internal ManagementBaseObject(string strCaption, string strDeviceID, string strDriveLetter)
		{
			m_oProperties["Caption"] = strCaption;
			m_oProperties["DeviceID"] = strDeviceID;
			m_oProperties["DriveLetter"] = strDriveLetter;
		}

		/// <summary>A property's value; a name that the class lacks throws, as WMI's "Not found".</summary>
		public object this[string strPropertyName]
		{
			get
			{
				object oValue;
				if (!m_oProperties.TryGetValue(strPropertyName, out oValue))
					throw new ManagementException("Not found");
				return oValue;
			}
		}
	}
}
