#region Using directives

using System;
using System.Collections;
using System.Text;
using System.Threading;

using talsaTro.WMI;
using talsaTro;


#endregion

namespace dfsVSS
{
	#region VSSHandler Class

	/// <summary>
	/// This class controls the handling of the VolumeShadowCopy.
	/// </summary>
	/// <remarks>The class does not require the object to be instantiated because all
	/// functions are static functions.</remarks>
	public class VSSHandler
	{
		#region Member Variables - Protected

		protected static object ms_VolumeLock = new object();
		protected static object ms_ShadowCopyLock = new object();
		protected static Hashtable ms_MappedShadowCopies = new Hashtable();
		protected static Hashtable ms_ShadowCopiesInUse = new Hashtable();
		#endregion

		#region Constructor
		/// <summary>
		/// All the methods of this class are static.  Therefore an object
		/// need not be instantiated
		/// </summary>
		public VSSHandler()
		{
		}
		#endregion

		#region External Interface

		/// <summary>
		/// This function retrieves the volume specified by its name
		/// </summary>
		/// <param name="pVolumeName">[in] Name (caption) of the volume to select</param>
		/// <param name="pOutVolume">[in,out] WMIVolume object that matches the specified name</param>
		/// <returns>If the method succeeds, the return value is 0. If the method fails, the return value is an error.</returns>
		public static int GetVolume(String pVolumeName, ref WMIVolume pOutVolume)
		{
			bool bLocked = false;
			try
			{
				if (pVolumeName == null)
					throw new ArgumentNullException("Empty argument (VolumeName)");

				// The lock is taken only after the null check, and bLocked is set only once Enter
				// returns, so the finally block never exits a monitor this call does not hold.
				Monitor.Enter(ms_VolumeLock);
				bLocked = true;

				ArrayList volumes;

				WMIVolumeCollection oVolumes = new WMIVolumeCollection();

				volumes = null;
				WMIVolume oVolume = null;
				IEnumerator enVolumeListEnumerator = null;
				String strCurrentWMIVolumeName = null;
				bool bFound = false;

				oVolumes.CollectChildren();
				volumes = oVolumes.Volumes;

				// Both sides are upper-cased so the caption match ignores case; CompareTo still
				// uses the current culture's ordering.
				pVolumeName = pVolumeName.ToUpper();
				enVolumeListEnumerator = volumes.GetEnumerator();
				while (enVolumeListEnumerator != null && enVolumeListEnumerator.MoveNext() == true)
				{
					oVolume = (WMIVolume)enVolumeListEnumerator.Current;

					if (oVolume != null)
					{
						// Caption is upper-cased before the null test below, so a volume with no
						// caption throws here, and the catch turns that into the generic failure
						// code.
						strCurrentWMIVolumeName = oVolume.Caption.ToUpper();

						// Check if is the specified volume and continue only
						// if it is not the case.
						if (strCurrentWMIVolumeName != null && 0 == strCurrentWMIVolumeName.CompareTo(pVolumeName))
						{
							bFound = true;
							break;
						}
					}
				}

				// When nothing matches, this distinct code is returned instead of the generic
				// failure, and pOutVolume is left as the caller passed it.
				if (!bFound)
					return -535821564;

				// Log the found volume name.
				StringBuilder sb = new StringBuilder("VSSHandler::GetVolume: Found volume id '");
				sb.Append(oVolume.DeviceID);
				sb.Append("', drive letter '");
				sb.Append(oVolume.DriveLetter);
				sb.Append("' for volume '");
				sb.Append(strCurrentWMIVolumeName);
				sb.Append("'");
				Logging.LogPrintf(0, Logging.LogSeverity.Information, sb.ToString());

				// Make a copy of the found volume.
                oVolume.Clone(out pOutVolume);

				//Free the resources
				oVolumes.Clear();
				oVolumes = null;

				volumes.Clear();
				volumes = null;

				oVolume = null;
				enVolumeListEnumerator = null;

				return 0;
			}
			catch (Exception e)
			{
				Logging.LogException(e, "VSSHandler::GetVolume");
				return -520158965;
			}
			finally
			{
				if (bLocked)
					Monitor.Exit(ms_VolumeLock);
			}
		}

		/// <summary>
		/// This function retrieves the volume specified by the volume device id
		/// </summary>
		/// <param name="pVolumeDeviceId">[in] Device Id of the volume to select e.g. \\\\?\\Volume{1cb9c063-fa9b-11da-9378-806e6f6e6963}\\</param>
		/// <param name="pOutVolume">[in,out] WMIVolume Object of the specified volume.</param>
		/// <returns>If the method succeeds, the return value is 0. If the method fails, the return value is an error.</returns>
		public static int GetVolumeById(String pVolumeDeviceId, ref WMIVolume pOutVolume)
		{
			bool bLocked = false;
			try
			{
				if (pVolumeDeviceId == null)
					throw new ArgumentNullException("Empty Argument (VolumeDeviceId)");

				Monitor.Enter(ms_VolumeLock);
				bLocked = true;

				ArrayList volumes;

				WMIVolumeCollection oVolumes = new WMIVolumeCollection();

				volumes = null;
				WMIVolume oVolume = null;
				String strCurrentWMIVolumeDeviceId = null;
				IEnumerator enVolumeListEnumerator = null;
				bool bFound = false;

				oVolumes.CollectChildren();
				volumes = oVolumes.Volumes;

				pVolumeDeviceId = pVolumeDeviceId.ToUpper();
				enVolumeListEnumerator = volumes.GetEnumerator();
				// The first volume whose id matches wins; later duplicates are ignored.
				while (enVolumeListEnumerator != null && enVolumeListEnumerator.MoveNext() == true)
				{
					oVolume = (WMIVolume)enVolumeListEnumerator.Current;

					if (oVolume != null)
					{
						strCurrentWMIVolumeDeviceId = oVolume.DeviceID;
						// The device id is upper-cased before the null test, so a volume without a
						// DeviceID throws here and is reported as the generic failure.
						strCurrentWMIVolumeDeviceId = strCurrentWMIVolumeDeviceId.ToUpper();

						// Check if is the specified volume and continue only
						// if it is not the case.
						if (strCurrentWMIVolumeDeviceId != null && 0 == strCurrentWMIVolumeDeviceId.CompareTo(pVolumeDeviceId))
						{
							bFound = true;
							break;
						}
					}
				}

				if (!bFound)
					return -535821564;

				// Make a copy of the found volume.
                oVolume.Clone(out pOutVolume);

				//Free the resources
				oVolumes.Clear();
				oVolumes = null;

				volumes.Clear();
				volumes = null;

				return 0;
			}
			catch (Exception e)
			{
				Logging.LogExceptionEx(e);
				return -520158965;
			}
			finally
			{
				if (bLocked)
					Monitor.Exit(ms_VolumeLock);
			}
		}

		/// <summary>
		/// This function exposes a shadow copy as a network share.
		/// </summary>
		/// <param name="strShadowCopyId">[in]VSS Shadow Copy Set Id</param>
		/// <param name="pstrExposedUNCPath">[in,out]Exposed share name</param>
		/// <returns>If the method succeeds, the return value is 0. If the method fails, the return value is an error.</returns>
		public static int ExposeAsShare(String strShadowCopyId, ref String pstrExposedUNCPath)
		{
			return -2147467263;
		}

		/// <summary>
		/// This function checks whether a shadow copy is in use.
		/// </summary>
		/// <param name="strShadowCopyId">[in]The id of the shadow copy.</param>
		/// <returns>True if is in use, False if not.</returns>
		public static bool IsShadowCopyInUse(String strShadowCopyId)
		{
			bool bLocked = false;
			try
			{
				if (strShadowCopyId == null)
					throw new ArgumentNullException("Empty argument (ShadowCopyId)");

				// The in-use table is guarded by its own SyncRoot, not by ms_ShadowCopyLock, so
				// every access to the count must lock the same object.
				Monitor.Enter(ms_ShadowCopiesInUse.SyncRoot);
				bLocked = true;

				if (ms_ShadowCopiesInUse.Contains(strShadowCopyId))
					return true;
				else
					return false;
			}
			catch (Exception e)
			{
				Logging.LogExceptionEx(e);
			}
			finally
			{
				if (bLocked)
					Monitor.Exit(ms_ShadowCopiesInUse.SyncRoot);
			}

			// Reached only after an exception, so a null id reports "not in use" rather than
			// failing.
			return false;
		}

		/// <summary>
		/// This should be called after
		/// a shadow copy is not used anymore by anyone.  It decreases the reference count of
		/// the usage of a shadow copy. As soon as the reference count is zero, the shadow copy
		/// is removed from table of used shadow copies.
		/// </summary>
		/// <param name="strShadowCopyId">[in]The id of the shadow copy.</param>
		/// <returns>True unless an exception occurred (also when the id is unknown or still in use).</returns>
		public static bool MarkShadowCopyAsNotInUse(String strShadowCopyId)
		{
			bool bLocked = false;
			try
			{
				if (strShadowCopyId == null)
					throw new ArgumentNullException("Empty Argument (ShadowCopyId)");

				Monitor.Enter(ms_ShadowCopiesInUse.SyncRoot);
				bLocked = true;

				if (ms_ShadowCopiesInUse.Contains(strShadowCopyId))
				{
					// The stored count may be any convertible value; it is read through
					// Convert.ToInt32 rather than cast. E.g. a stored 3 becomes 2 and is written
					// back; a stored 1 becomes 0 and the entry is removed.
					int iUseCount = Convert.ToInt32(ms_ShadowCopiesInUse[strShadowCopyId]);

					iUseCount--;

					// Only exactly zero removes the entry, so a count that was already zero or
					// below goes negative and stays in the table.
					if (iUseCount == 0)
						ms_ShadowCopiesInUse.Remove(strShadowCopyId);
					else
						ms_ShadowCopiesInUse[strShadowCopyId] = iUseCount;
				}
				// True is also returned when the id was never in the table, so callers cannot tell
				// an unknown id from a real release; false means only that an exception occurred.
				return true;
			}
			catch (Exception e)
			{
				Logging.LogExceptionEx(e);
			}
			finally
			{
				if (bLocked)
					Monitor.Exit(ms_ShadowCopiesInUse.SyncRoot);
			}

			return false;
		}

		#endregion
	}

	#endregion
}
