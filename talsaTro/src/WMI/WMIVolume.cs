using System;
using System.Collections;
using Stubs.Management;

namespace talsaTro.WMI
{
	/// <summary>
	/// One volume of this machine, as WMI's Win32_Volume class describes it.
	/// </summary>
	public class WMIVolume
	{
		#region Members

		private string m_strCaption;
		private string m_strDeviceID;
		private string m_strDriveLetter;

		#endregion

		public WMIVolume()
		{
		}

		public WMIVolume( ManagementBaseObject oVolume )
		{
			m_strCaption = oVolume[ "Caption" ] as string;
			m_strDeviceID = oVolume[ "DeviceID" ] as string;
			m_strDriveLetter = oVolume[ "DriveLetter" ] as string;
		}

		#region Properties

		public string Caption
		{
			get { return m_strCaption; }
		}

		public string DeviceID
		{
			get { return m_strDeviceID; }
		}

		public string DriveLetter
		{
			get { return m_strDriveLetter; }
		}

		#endregion

		/// <summary>
		/// A copy of this volume that its caller owns.
		/// </summary>
		public void Clone( out WMIVolume oCopy )
		{
			oCopy = (WMIVolume)MemberwiseClone();
		}
	}

	/// <summary>
	/// The volumes of this machine, read from WMI by CollectChildren.
	/// </summary>
	public class WMIVolumeCollection
	{
		private ArrayList m_Volumes = new ArrayList();

		public WMIVolumeCollection()
		{
		}

		public ArrayList Volumes
		{
			get { return m_Volumes; }
		}

		public void CollectChildren()
		{
			m_Volumes.Clear();
			using ( ManagementObjectSearcher oSearcher = new ManagementObjectSearcher( "SELECT Caption, DeviceID, DriveLetter FROM Win32_Volume" ) )
			{
				foreach ( ManagementBaseObject oVolume in oSearcher.Get() )
				{
					m_Volumes.Add( new WMIVolume( oVolume ) );
				}
			}
		}

		public void Clear()
		{
			m_Volumes.Clear();
		}
	}
}
