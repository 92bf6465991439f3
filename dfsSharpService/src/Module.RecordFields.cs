/*
 * Reads and writes fields of native structures through fixed byte offsets, so every offset here
 * must match the layout the rest of the program uses. The list-building RPC results follow a
 * two-step protocol: an Alloc function calls geu with the result's int at offset 8, a per-type
 * element size and the result's int at offset 12, and fills r. Matching Set functions then take
 * that r as their element and write one slot in it: string slots go through ggb with the same
 * offset-8 int, and number or time slots are stored directly. Set functions that take no element
 * write into the result's own data, reached by passing the result itself to dys. The remaining
 * helpers pair up around shared fields: lock and unlock on one task address, a registration flag,
 * reference counters at offset 4, and record initializers whose fields the matching destroy
 * helpers release.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module
{
	/// <summary>
	/// Returns true only when the int at offset 28 is nonzero, the value gkk returns a pointer to
	/// is nonzero, and the kind-specific check passes. A leading int of 1 requires emx and a
	/// leading int of 4 requires emy. Any other leading value passes on the first two conditions
	/// alone.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IsPathValid(NPath* o)
	{
		if (*(int*)((byte*)o + 28) != 0 && *gkk(o) != 0)
		{
			if (1 == *(int*)o && !emx(o))
			{
				return false;
			}
			if (4 == *(int*)o && !emy(o))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hands dwt the address stored in the first field plus four bytes per index, so elements are
	/// 4-byte slots. For example, a base of 0x1000 and an index of 3 give 0x100C. nIndex is not
	/// checked here, so callers must keep it below the value at offset 4, which Add uses as the
	/// next index.
	/// </summary>
	public unsafe static NCString* GetAt(NCStringArray* o, NCString* r, int nIndex)
	{
		dwt(r, nIndex * 4 + *(int*)o);
		return r;
	}

	/// <summary>
	/// Reads the int at offset 4 before calling gkl, so the return value is the index the new
	/// element was stored at. For example, if offset 4 holds 5, the element goes to index 5 and 5
	/// is returned.
	/// </summary>
	public unsafe static int Add(NCStringArray* o, NCString* newElement)
	{
		int num = *(int*)((byte*)o + 4);
		gkl(o, num, newElement);
		return num;
	}

	/// <summary>
	/// Returns the same r that GetAt filled.
	/// </summary>
	public unsafe static NCString* GetItem(NCStringArray* o, NCString* r, int nIndex)
	{
		Module.GetAt(o, r, nIndex);
		return r;
	}

	/// <summary>
	/// The byte at offset 4 records whether this registrar is already registered. When it is set,
	/// the call returns 0 without calling gkm, so registering twice does nothing the second time.
	/// </summary>
	public unsafe static int RegisterPause(NThread.PauseRegistrar* o)
	{
		int result = 0;
		if (*(byte*)((byte*)o + 4) == 0)
		{
			uint num = (uint)(*(int*)o);
			// A zero value at offset 0 cannot be registered and yields the -520158973 failure
			// code, and the flag stays clear.
			if (0U == num)
			{
				result = -520158973;
			}
			else
			{
				result = gkm(num);
				// The flag is set only when gkm reports a non-negative result, so a failed
				// registration leaves the registrar free to try again.
				if (result >= 0)
				{
					*(sbyte*)((byte*)o + 4) = 1;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Mirrors RegisterPause and does nothing, returning 0, unless the flag at offset 4 is set.
	/// </summary>
	public unsafe static int UnregisterPause(NThread.PauseRegistrar* o)
	{
		int result = 0;
		if (*(byte*)((byte*)o + 4) != 0)
		{
			uint num = (uint)(*(int*)o);
			if (0U == num)
			{
				result = -520158973;
			}
			else
			{
				// The flag is cleared whatever gkn returns, so a failed unregister is still
				// recorded as unregistered and is not repeated by a later call.
				result = gkn(num);
				*(sbyte*)((byte*)o + 4) = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// The pointer at offset 8 may be zero, in which case nothing is locked. Otherwise emu receives
	/// the address 8 bytes past it, the same address UnlockTask passes to emv, so every lock must
	/// be matched by an unlock on the same task.
	/// </summary>
	public unsafe static void LockTask(NTask* o)
	{
		uint num = (uint)(*(int*)((byte*)o + 8));
		if (num != 0U)
		{
			emu(num + 8U);
		}
	}

	/// <summary>
	/// Undoes LockTask by passing emv the same address that LockTask passed to emu, and is likewise
	/// a no-op when the pointer at offset 8 is zero.
	/// </summary>
	public unsafe static void UnlockTask(NTask* o)
	{
		uint num = (uint)(*(int*)((byte*)o + 8));
		if (num != 0U)
		{
			emv(num + 8U);
		}
	}

	/// <summary>
	/// Stores pTask in the lock's first field and locks it at once. DestroyAutoLock reads that
	/// field back and unlocks, so the pair brackets a scope. A null task is stored as zero, so
	/// neither side locks or unlocks anything.
	/// </summary>
	[SpecialName]
	public unsafe static NTask.AutoLock* ConstructAutoLock(NTask.AutoLock* o, NTask* pTask)
	{
		*(int*)o = (int)pTask;
		if (pTask != null)
		{
			Module.LockTask(pTask);
		}
		return o;
	}

	/// <summary>
	/// Unlocks the task whose pointer ConstructAutoLock stored in the first field; zero means no
	/// task was locked.
	/// </summary>
	public unsafe static void DestroyAutoLock(NTask.AutoLock* o)
	{
		uint num = (uint)(*(int*)o);
		if (num != 0U)
		{
			Module.UnlockTask((NTask*)num);
		}
	}

	public unsafe static uint GetCollectionCount(dfsNetUtils.DNetCollectionBase* o)
	{
		return (uint)(*(int*)((byte*)o + 12));
	}

	/// <summary>
	/// Prefers the inline wide string at offset 120 whenever lstrlenW reports at least one
	/// character.
	/// </summary>
	public unsafe static ushort* GetDeviceName(dfsNetUtils.DNetAppDevice* o)
	{
		dfsNetUtils.DNetAppDevice* ptr = (dfsNetUtils.DNetAppDevice*)((byte*)o + 120);
		if (lstrlenW((ushort*)ptr) > 0)
		{
			return (ushort*)ptr;
		}
		// An empty inline name falls back to the string object at offset 8, read through ehz.
		return ehz((std.u*)((byte*)o + 8));
	}

	/// <summary>
	/// Clears the record field by field. The int at offset 172 is set to -1 rather than 0, and
	/// bytes 108 through 163 are not written here, so they keep whatever they held before.
	/// </summary>
	public unsafe static void InitReplication(dfsStateBucket.Replication* o)
	{
		*(int*)o = 0;
		*(int*)((byte*)o + 4) = 0;
		*(long*)((byte*)o + 8) = 0L;
		*(long*)((byte*)o + 16) = 0L;
		*(long*)((byte*)o + 24) = 0L;
		*(long*)((byte*)o + 32) = 0L;
		*(long*)((byte*)o + 40) = 0L;
		*(long*)((byte*)o + 48) = 0L;
		*(long*)((byte*)o + 56) = 0L;
		*(long*)((byte*)o + 64) = 0L;
		*(long*)((byte*)o + 72) = 0L;
		*(long*)((byte*)o + 80) = 0L;
		*(long*)((byte*)o + 88) = 0L;
		*(long*)((byte*)o + 96) = 0L;
		*(int*)((byte*)o + 104) = 0;
		*(int*)((byte*)o + 172) = -1;
		*(long*)((byte*)o + 176) = 0L;
		*(long*)((byte*)o + 184) = 0L;
		*(int*)((byte*)o + 164) = 0;
		*(int*)((byte*)o + 168) = 0;
	}

	/// <summary>
	/// Zeroes three 64-bit fields at offsets 0, 8 and 16 and the two single-byte fields at 24 and
	/// 25.
	/// </summary>
	public unsafe static void InitPolicySchedule(dfsStateBucket.PolicySchedule* o)
	{
		*(long*)o = 0L;
		*(long*)((byte*)o + 8) = 0L;
		*(long*)((byte*)o + 16) = 0L;
		*(sbyte*)((byte*)o + 24) = 0;
		*(sbyte*)((byte*)o + 25) = 0;
	}

	/// <summary>
	/// Clears the four leading byte fields, hands the field at offset 4 to egi with 0, and zeroes
	/// the int at offset 8. DestroyArchivalMigrationScan later releases the offset-4 value when it
	/// is nonzero.
	/// </summary>
	public unsafe static void InitArchivalMigrationScan(dfsStateBucket.ArchivalMigrationScan* o)
	{
		*(sbyte*)o = 0;
		*(sbyte*)((byte*)o + 1) = 0;
		*(sbyte*)((byte*)o + 2) = 0;
		*(sbyte*)((byte*)o + 3) = 0;
		egi((el*)((byte*)o + 4), 0);
		*(int*)((byte*)o + 8) = 0;
	}

	/// <summary>
	/// A null argument leaves the string at offset 68 unchanged instead of clearing it.
	/// </summary>
	public unsafe static void SetDefaultSerialNumber(NLicenseKeyRing* o, ushort* DefaultSerialNumber)
	{
		if (DefaultSerialNumber != null)
		{
			ehx((std.u*)((byte*)o + 68), DefaultSerialNumber);
		}
	}

	/// <summary>
	/// The result's int at offset 8 goes to ggb together with the target slot, which is dys of the
	/// result itself plus 12 bytes. A false return from ggb becomes -2147467259 and a true return
	/// becomes 0. The other result setters that take no element follow the same pattern and differ
	/// only in the slot offset.
	/// </summary>
	public unsafe static int SetBuildRootSynchManifestValue(dfsSvrAPI_Server.BuildRootSynchManifestResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int SetProcessRootSynchManifestValue(dfsSvrAPI_Server.ProcessRootSynchManifestResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int SetBuildNSCreationManifestValue(dfsSvrAPI_Server.BuildNSCreationManifestResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int SetProcessNSCreationManifestValue(dfsSvrAPI_Server.ProcessNSCreationManifestResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Each element requested here is 4 bytes and holds a single string slot, which
	/// SetNSCreationVolumesSharePath fills at offset 0 of the element.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocNSCreationVolumesSharePath(dfsSvrAPI_Server.GetNSCreationVolumesSharePathsResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	/// <summary>
	/// When dyt reports true for the element, nothing is written and -520158973 is returned.
	/// Otherwise ggb fills the slot at offset 0 of dys(element), and its false result maps to
	/// -2147467259.
	/// </summary>
	public unsafe static int SetNSCreationVolumesSharePath(dfsSvrAPI_Server.GetNSCreationVolumesSharePathsResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	/// <summary>
	/// Same pattern as the other result setters, but the slot is at offset 8 rather than 12.
	/// </summary>
	public unsafe static int SetLocalPathDefShareValue(dfsSvrAPI_Server.GetLocalPathDefShareResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int SetMachineSNMPCommunityValue(dfsSvrAPI_Server.GetMachineSNMPCommunityResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Elements are 8 bytes, holding two string slots that SetNSCreationSearchItemFirst writes at
	/// offset 0 and SetNSCreationSearchItemSecond writes at offset 4.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocNSCreationSearchItem(dfsSvrAPI_Server.GetNSCreationSearchItemsResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 8u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetNSCreationSearchItemFirst(dfsSvrAPI_Server.GetNSCreationSearchItemsResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetNSCreationSearchItemSecond(dfsSvrAPI_Server.GetNSCreationSearchItemsResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys(element) + 4), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetAsynchNSCreationSearchItemsValue(dfsSvrAPI_Server.AsynchGetNSCreationSearchItemsResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// First and Second write the slots at offsets 8 and 12 of the same result data.
	/// </summary>
	public unsafe static int SetMachineNetAppOptions2First(dfsSvrAPI_Server.GetMachineNetAppOptions2Result* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int SetMachineNetAppOptions2Second(dfsSvrAPI_Server.GetMachineNetAppOptions2Result* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// First and Second write the slots at offsets 8 and 12 of the same result data.
	/// </summary>
	public unsafe static int SetLocalPathDefUncPathFirst(dfsSvrAPI_Server.GetLocalPathDefUncPathResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int SetLocalPathDefUncPathSecond(dfsSvrAPI_Server.GetLocalPathDefUncPathResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Elements are 36 bytes: four string slots at offsets 0, 4, 8 and 12, three 32-bit values at
	/// 16, 20 and 24, and a 64-bit time at 28. Since 28 + 8 = 36, the time field ends exactly at
	/// the element's end.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocConnectedClient(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 36u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetConnectedClientString0(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetConnectedClientString1(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys(element) + 4), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetConnectedClientString2(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys(element) + 8), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetConnectedClientString3(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys(element) + 12), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	/// <summary>
	/// Integer slots skip ggb and are stored directly, so the only failure left is the dyt check.
	/// </summary>
	public unsafe static int SetConnectedClientValue0(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, uint value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(int*)((byte*)dys(element) + 16) = (int)value;
			result = 0;
		}
		return result;
	}

	public unsafe static int SetConnectedClientValue1(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, uint value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(int*)((byte*)dys(element) + 20) = (int)value;
			result = 0;
		}
		return result;
	}

	public unsafe static int SetConnectedClientValue2(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, uint value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(int*)((byte*)dys(element) + 24) = (int)value;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Copies all 8 bytes of the time value into offset 28 of the element.
	/// </summary>
	public unsafe static int SetConnectedClientTime(dfsSvrAPI_Server.GetConnectedClientListResult* o, NRpcVoidPtr* element, t_FILETIME_UInt64* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(long*)((byte*)dys(element) + 28) = *(long*)value;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Elements are 12 bytes: string slots at 0 and 4 and a 32-bit value at 8. The remove-user list
	/// below uses the same layout.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocAddHomeFolderUser(dfsSvrAPI_Server.AddHomeFolderUserListResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 12u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetAddHomeFolderUserString0(dfsSvrAPI_Server.AddHomeFolderUserListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetAddHomeFolderUserString1(dfsSvrAPI_Server.AddHomeFolderUserListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys(element) + 4), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetAddHomeFolderUserValue(dfsSvrAPI_Server.AddHomeFolderUserListResult* o, NRpcVoidPtr* element, uint value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(int*)((byte*)dys(element) + 8) = (int)value;
			result = 0;
		}
		return result;
	}

	public unsafe static int SetAddHomeFolderUserResultValue(dfsSvrAPI_Server.AddHomeFolderUserResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Same 12-byte layout as the add-user list: two string slots followed by one 32-bit value at
	/// offset 8.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocRemoveHomeFolderUser(dfsSvrAPI_Server.RemoveHomeFolderUserListResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 12u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetRemoveHomeFolderUserString0(dfsSvrAPI_Server.RemoveHomeFolderUserListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetRemoveHomeFolderUserString1(dfsSvrAPI_Server.RemoveHomeFolderUserListResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys(element) + 4), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetRemoveHomeFolderUserValue(dfsSvrAPI_Server.RemoveHomeFolderUserListResult* o, NRpcVoidPtr* element, uint value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(int*)((byte*)dys(element) + 8) = (int)value;
			result = 0;
		}
		return result;
	}

	public unsafe static int SetRemoveHomeFolderUserResultValue(dfsSvrAPI_Server.RemoveHomeFolderUserResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Elements are 4 bytes with one string slot at offset 0.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocPhysicalViewFolderMachine(dfsSvrAPI_Server.GetPhysicalViewFolderMachinesResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetPhysicalViewFolderMachine(dfsSvrAPI_Server.GetPhysicalViewFolderMachinesResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	/// <summary>
	/// Elements are 4 bytes with one string slot at offset 0.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocPhysicalViewFolderPhysFolder(dfsSvrAPI_Server.GetPhysicalViewFolderPhysFoldersResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetPhysicalViewFolderPhysFolder(dfsSvrAPI_Server.GetPhysicalViewFolderPhysFoldersResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	/// <summary>
	/// Elements are 12 bytes: a name slot at 0 and a 64-bit time at 4, which ends at byte 12.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocServerStyleSheetFile(dfsSvrAPI_Server.GetServerStyleSheetFilesResult* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 12u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetServerStyleSheetFileName(dfsSvrAPI_Server.GetServerStyleSheetFilesResult* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	/// <summary>
	/// Stores the 8-byte time at offset 4, right after the name slot.
	/// </summary>
	public unsafe static int SetServerStyleSheetFileTime(dfsSvrAPI_Server.GetServerStyleSheetFilesResult* o, NRpcVoidPtr* element, t_FILETIME_UInt64* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(long*)((byte*)dys(element) + 4) = *(long*)value;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Unlike the other result setters, the slot here sits at offset 72 of the result data.
	/// </summary>
	public unsafe static int SetMachineConfigSettings2Value(dfsSvrAPI_Server.GetMachineConfigSettings2Result* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 72), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Elements are 12 bytes: a name slot at 0 and two 32-bit values at 4 and 8.
	/// </summary>
	public unsafe static NRpcVoidPtr* AllocMachineConfigSetting2(dfsSvrAPI_Server.GetMachineConfigSettings2Result* o, NRpcVoidPtr* r)
	{
		geu(*(int*)((byte*)o + 8), r, 12u, (uint)(*(int*)((byte*)o + 12)));
		return r;
	}

	public unsafe static int SetMachineConfigSetting2Name(dfsSvrAPI_Server.GetMachineConfigSettings2Result* o, NRpcVoidPtr* element, ushort* value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			int num;
			if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value))
			{
				num = -2147467259;
			}
			else
			{
				num = 0;
			}
			result = num;
		}
		return result;
	}

	public unsafe static int SetMachineConfigSetting2Value0(dfsSvrAPI_Server.GetMachineConfigSettings2Result* o, NRpcVoidPtr* element, uint value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(int*)((byte*)dys(element) + 4) = (int)value;
			result = 0;
		}
		return result;
	}

	public unsafe static int SetMachineConfigSetting2Value1(dfsSvrAPI_Server.GetMachineConfigSettings2Result* o, NRpcVoidPtr* element, uint value)
	{
		int result;
		if (dyt(element))
		{
			result = -520158973;
		}
		else
		{
			*(int*)((byte*)dys(element) + 8) = (int)value;
			result = 0;
		}
		return result;
	}

	public unsafe static int SetPermissionBasedNSSearchItemsValue(dfsSvrAPI_Server.AsyncGetPermissionBasedNSSearchItemsResult* o, ushort* value)
	{
		int result;
		if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value))
		{
			result = -2147467259;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static void DestroyVv(std.vv* o)
	{
		fhv((std.vu*)o);
	}

	/// <summary>
	/// The field passed to ehy is at offset 8 here, at 0 for MigrationSubtask, and at 4 for
	/// ScriptExecutionState and DisasterRecovery. Every call passes true and 0.
	/// </summary>
	public unsafe static void DestroyMigrationTask(dfsStateBucket.MigrationTask* o)
	{
		ehy((std.u*)((byte*)o + 8), true, 0u);
	}

	public unsafe static void DestroyMigrationSubtask(dfsStateBucket.MigrationSubtask* o)
	{
		ehy((std.u*)o, true, 0u);
	}

	public unsafe static void DestroyScriptExecutionState(dfsStateBucket.ScriptExecutionState* o)
	{
		ehy((std.u*)((byte*)o + 4), true, 0u);
	}

	public unsafe static void DestroyDisasterRecovery(dfsStateBucket.DisasterRecovery* o)
	{
		ehy((std.u*)((byte*)o + 4), true, 0u);
	}

	public unsafe static void DestroyDisasterRecoveryFailure(dfsStateBucket.DisasterRecoveryFailure* o)
	{
		fig((std.ko*)((byte*)o + 4));
	}

	public unsafe static void DestroyFilerDisasterRecoveryResource(dfsStateBucket.FilerDisasterRecoveryResource* o)
	{
		ghk((NCStringArray*)((byte*)o + 4));
	}

	/// <summary>
	/// The value at offset 4 is released through dxy only when it is nonzero, so a scan that was
	/// only initialized can be destroyed without a call.
	/// </summary>
	public unsafe static void DestroyArchivalMigrationScan(dfsStateBucket.ArchivalMigrationScan* o)
	{
		uint num = (uint)(*(int*)((byte*)o + 4));
		if (num != 0U)
		{
			dxy(num);
		}
	}

	public unsafe static void DestroyNSCreation(dfsStateBucket.NSCreation* o)
	{
		ghk((NCStringArray*)((byte*)o + 4));
	}

	public unsafe static void DestroyMultiprotocolStateObject(dfsStateBucket.MultiprotocolStateObject* o)
	{
		fii((std.kq*)((byte*)o + 4));
	}

	public unsafe static void DestroyWl(ATL.wl* o)
	{
		fhc((ATL.yn*)o);
	}

	/// <summary>
	/// Ignores both arguments and returns the fixed code -520158951; OnUnhandledMessage2 returns
	/// the same code.
	/// </summary>
	public unsafe static int OnUnhandledMessage(NThread* __unnamed000, NMsgHandlerData* __unnamed001)
	{
		return -520158951;
	}

	public unsafe static int OnUnhandledMessage2(NThread* __unnamed000, NMsgHandlerData* __unnamed001)
	{
		return -520158951;
	}

	/// <summary>
	/// Only FileName is used. A null or empty name is skipped, DeleteFileW's result is discarded,
	/// and every path returns 0, so the callback never reports a failure.
	/// </summary>
	public unsafe static int DeleteFileCallback(int __unnamed000, ushort* __unnamed001, ushort* FileName, void* __unnamed003)
	{
		if (FileName != null && *FileName != 0)
		{
			DeleteFileW(FileName);
		}
		return 0;
	}

	/// <summary>
	/// Drops the thread argument and forwards the context, URI and data to eur unchanged.
	/// </summary>
	public unsafe static int HandleXmlRequest(NThread* __unnamed000, ClientManager.t_ClientContextObject* pClientContext, ushort* Uri, NXmlNode* Data)
	{
		return eur(pClientContext, Uri, Data);
	}

	/// <summary>
	/// Forwards every argument to euw and adds 0 as the final argument.
	/// </summary>
	public unsafe static int HandlePolicyRequest(NThread* pThread, ClientManager.t_ClientContextObject* pClientContext, ushort* Uri, ushort* PolicyUri)
	{
		return euw(pThread, pClientContext, Uri, PolicyUri, 0);
	}

	/// <summary>
	/// Despite its name, the first parameter is not read. A null or empty FileName is skipped, and
	/// every path returns 0.
	/// </summary>
	public unsafe static int ReleaseFileCallback(int result, ushort* __unnamed001, ushort* FileName, void* __unnamed003)
	{
		if (FileName != null && *FileName != 0)
		{
			glb(FileName);
		}
		return 0;
	}

	/// <summary>
	/// Returns the fixed code -2147467263 without looking at any argument;
	/// UnsupportedGetMachineConfigSettings does the same.
	/// </summary>
	public unsafe static int UnsupportedRequest(NThread* __unnamed000, ClientManager.t_ClientContextObject* __unnamed001, ushort* __unnamed002, [MarshalAs(UnmanagedType.U1)] bool __unnamed003, ushort* __unnamed004)
	{
		return -2147467263;
	}

	public unsafe static void DestroyXm(std.xm* o)
	{
		fil((std.ym*)o);
	}

	/// <summary>
	/// Starts the first field at _afxPchNil, and DestroyProxyMachine later passes that same object
	/// to gen as an NCString.
	/// </summary>
	[SpecialName]
	public unsafe static t_ProxyMachine* InitProxyMachine(t_ProxyMachine* o)
	{
		*(int*)o = _afxPchNil;
		return o;
	}

	public unsafe static void DestroyProxyMachine(t_ProxyMachine* o)
	{
		gen((NCString*)o);
	}

	public unsafe static int UnsupportedGetMachineConfigSettings(NThread* __unnamed000, ClientManager.t_ClientContextObject* __unnamed001, ushort* __unnamed002, dfsSvrAPI_Server.GetMachineConfigSettingsResult* __unnamed003)
	{
		return -2147467263;
	}

	public unsafe static void DestroyXw(std.xw* o)
	{
		fik((std.yh*)o);
	}

	/// <summary>
	/// Passes 0 and uint.MaxValue to ehx as its two extra arguments.
	/// </summary>
	[SpecialName]
	public unsafe static std.u* AssignString(std.u* o, std.u* _Right)
	{
		return ehx(o, _Right, 0u, uint.MaxValue);
	}

	/// <summary>
	/// The int at offset 20 is the value CompareString passes to fey as the size of o, so zero here
	/// means empty.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IsStringEmpty(std.u* o)
	{
		return *(int*)((byte*)o + 20) == 0;
	}

	/// <summary>
	/// Passes fey the size of o from offset 20, the characters of _Right from ehz, and the size of
	/// _Right from its own offset 20.
	/// </summary>
	public unsafe static int CompareString(std.u* o, std.u* _Right)
	{
		uint num = (uint)(*(int*)((byte*)_Right + 20));
		return fey(o, 0U, (uint)(*(int*)((byte*)o + 20)), ehz(_Right), num);
	}

	/// <summary>
	/// The length comes from wcslen, so _Ptr must be non-null and zero-terminated.
	/// </summary>
	public unsafe static int CompareString(std.u* o, ushort* _Ptr)
	{
		return fey(o, 0U, (uint)(*(int*)((byte*)o + 20)), _Ptr, wcslen(_Ptr));
	}

	/// <summary>
	/// A zero pointer in the first field is skipped; any other value is released through dxy.
	/// DestroyCr below does the same.
	/// </summary>
	public unsafe static void DestroyCo(co* o)
	{
		uint num = (uint)(*(int*)o);
		if (num != 0U)
		{
			dxy(num);
		}
	}

	[SpecialName]
	public unsafe static std.vv* InitVv(std.vv* o)
	{
		fjf((std.vu*)o);
		return o;
	}

	public unsafe static void DestroyCr(cr* o)
	{
		uint num = (uint)(*(int*)o);
		if (num != 0U)
		{
			dxy(num);
		}
	}

	/// <summary>
	/// Assigning the pointer already held returns at once. Without this check the old object would
	/// be released before the new reference was taken. For any other pointer, the old one, when
	/// nonzero, is released through dxy, the new one is stored, and the counter at offset 4 of a
	/// non-null target is incremented atomically.
	/// </summary>
	[SpecialName]
	public unsafe static cr* AssignCr(cr* o, NDataItem* pTarget)
	{
		uint num = (uint)(*(int*)o);
		if (pTarget != (NDataItem*)((ulong)num))
		{
			if (num != 0U)
			{
				dxy(num);
			}
			*(int*)o = (int)pTarget;
			if (pTarget != null)
			{
				InterlockedIncrement((int*)((byte*)pTarget + 4));
			}
		}
		return o;
	}

	/// <summary>
	/// Copies the stored pointer and, when it is nonzero, atomically increments the counter at
	/// offset 4 of the object it points to. A zero pointer is copied without touching any counter.
	/// </summary>
	[SpecialName]
	public unsafe static el* CopyEl(el* o, el* @ref)
	{
		int num = *(int*)@ref;
		*(int*)o = num;
		if (num != 0)
		{
			InterlockedIncrement((int*)(num + 4));
		}
		return o;
	}

	public unsafe static void DestroyDy(std.dy* o)
	{
		fhz(o);
	}

	/// <summary>
	/// Begin and end positions are the ints at offsets 4 and 8; DySize derives the count from the
	/// same two fields.
	/// </summary>
	public unsafe static std.dy.iterator* DyBegin(std.dy* o, std.dy.iterator* r)
	{
		*(int*)r = *(int*)((byte*)o + 4);
		return r;
	}

	public unsafe static std.dy.iterator* DyEnd(std.dy* o, std.dy.iterator* r)
	{
		*(int*)r = *(int*)((byte*)o + 8);
		return r;
	}

	/// <summary>
	/// A zero begin pointer means zero elements. Otherwise the byte distance from begin to end is
	/// divided by the 28-byte element size; for example, begin 0x1000 and end 0x1054 give 84 / 28 =
	/// 3.
	/// </summary>
	public unsafe static uint DySize(std.dy* o)
	{
		uint num = (uint)(*(int*)((byte*)o + 4));
		int num2;
		if (num == 0U)
		{
			num2 = 0;
		}
		else
		{
			num2 = (*(int*)((byte*)o + 8) - (int)num) / 28;
		}
		return (uint)num2;
	}

	[SpecialName]
	public unsafe static std.cw* InitCw(std.cw* o)
	{
		fjn((std.ii*)o);
		return o;
	}

	/// <summary>
	/// Sets the field at offset 4 from fid(o) and zeroes the field at offset 8. DestroyJt hands the
	/// same object to fie.
	/// </summary>
	[SpecialName]
	public unsafe static std.jt* InitJt(std.jt* o)
	{
		*(int*)((byte*)o + 4) = fid(o);
		*(int*)((byte*)o + 8) = 0;
		return o;
	}

	public unsafe static void DestroyJt(std.jt* o)
	{
		fie(o);
	}

	/// <summary>
	/// Same count rule as DySize with 40-byte elements: a zero begin gives 0, and otherwise 120
	/// bytes between begin and end would give 3.
	/// </summary>
	public unsafe static uint KoSize(std.ko* o)
	{
		uint num = (uint)(*(int*)((byte*)o + 4));
		int num2;
		if (num == 0U)
		{
			num2 = 0;
		}
		else
		{
			num2 = (*(int*)((byte*)o + 8) - (int)num) / 40;
		}
		return (uint)num2;
	}

	/// <summary>
	/// Same count rule with 24-byte elements; for example, 48 bytes between begin and end give 2.
	/// </summary>
	public unsafe static uint KqSize(std.kq* o)
	{
		uint num = (uint)(*(int*)((byte*)o + 4));
		int num2;
		if (num == 0U)
		{
			num2 = 0;
		}
		else
		{
			num2 = (*(int*)((byte*)o + 8) - (int)num) / 24;
		}
		return (uint)num2;
	}

	/// <summary>
	/// Compares only the first 32-bit field of each iterator, which holds the position that DyBegin
	/// and DyEnd write.
	/// </summary>
	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IteratorNotEqual(std.dy.const_iterator* o, std.dy.const_iterator* _Right)
	{
		int result;
		if (*(int*)o == *(int*)_Right)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	/// <summary>
	/// Copies two 32-bit fields and touches no counter; CopyUi through CopyUm below do the same for
	/// their own types.
	/// </summary>
	[SpecialName]
	public unsafe static uh* CopyUh(uh* o, uh* @ref)
	{
		*(int*)o = *(int*)@ref;
		*(int*)((byte*)o + 4) = *(int*)((byte*)@ref + 4);
		return o;
	}

	[SpecialName]
	public unsafe static ui* CopyUi(ui* o, ui* @ref)
	{
		*(int*)o = *(int*)@ref;
		*(int*)((byte*)o + 4) = *(int*)((byte*)@ref + 4);
		return o;
	}

	[SpecialName]
	public unsafe static uj* CopyUj(uj* o, uj* @ref)
	{
		*(int*)o = *(int*)@ref;
		*(int*)((byte*)o + 4) = *(int*)((byte*)@ref + 4);
		return o;
	}

	[SpecialName]
	public unsafe static uk* CopyUk(uk* o, uk* @ref)
	{
		*(int*)o = *(int*)@ref;
		*(int*)((byte*)o + 4) = *(int*)((byte*)@ref + 4);
		return o;
	}

	[SpecialName]
	public unsafe static ul* CopyUl(ul* o, ul* @ref)
	{
		*(int*)o = *(int*)@ref;
		*(int*)((byte*)o + 4) = *(int*)((byte*)@ref + 4);
		return o;
	}

	[SpecialName]
	public unsafe static um* CopyUm(um* o, um* @ref)
	{
		*(int*)o = *(int*)@ref;
		*(int*)((byte*)o + 4) = *(int*)((byte*)@ref + 4);
		return o;
	}
}
