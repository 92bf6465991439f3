/*
 * Finds volumes through VSSHandler, which returns 0 and fills the ref volume on success. The root
 * file system is found by caption and again by its DeviceID, and an unknown caption gives a fixed
 * non-zero code.
 */
using dfsVSS;
using talsaTro.WMI;
using Xunit;

namespace dfsSharp.Tests
{
	/// <summary>
	/// VSS volumes, this machine's mounted file systems through WMI's stand-in.
	/// </summary>
	public class VolumeTests
	{
		[Fact]
		public void VolumeIsFoundByCaptionAndByItsIdAndAnUnknownCaptionIsNotFound()
		{
			WMIVolume volume = null;
			Assert.Equal( 0, VSSHandler.GetVolume( "/", ref volume ) );
			Assert.Equal( "/", volume.Caption );

			WMIVolume byId = null;
			Assert.Equal( 0, VSSHandler.GetVolumeById( volume.DeviceID, ref byId ) );
			Assert.Equal( "/", byId.Caption );

			Assert.Equal( -535821564, VSSHandler.GetVolume( "/no/such/volume/", ref byId ) );
		}
	}
}
