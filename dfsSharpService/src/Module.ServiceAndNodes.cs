internal partial class Module
{
    /// <summary>
    /// Copies the 4-byte pointer value stored at _Val into the slot at _Ptr. A null _Ptr means
    /// there is no slot, so nothing is written and _Val is not read.
    /// </summary>
    public static unsafe void ConstructInPlace(std.og._Node** _Ptr, std.og._Node** _Val) {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)_Val;
        }
    }

    public static unsafe ushort* AllocateWideChars(uint _Count, ushort* hint) {
        return (ushort*)@new(_Count << 1);
    }

    /// <summary>
    /// Copies the two 28-byte std.u parts at offsets 0 and 28 one after the other, which together
    /// fill the 56-byte element stepped over in DestroyRange and CopyBackward below. Each ehx call
    /// gets the full 0 to uint.MaxValue range, as CopyBackward for std.u does.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe dfsSvrAPI.t_SetServerLicense2_FullKeys* CopyConstruct(dfsSvrAPI.t_SetServerLicense2_FullKeys* self, dfsSvrAPI.t_SetServerLicense2_FullKeys* source) {
        ehx((std.u*)self, (std.u*)source, 0U, uint.MaxValue);
        ehx((std.u*)((byte*)self + 28), (std.u*)((byte*)source + 28), 0U, uint.MaxValue);
        return self;
    }

    /// <summary>
    /// The value in this node kind starts 8 bytes in and is released as an NCString through gen.
    /// The other node kinds below keep their value 12 bytes in.
    /// </summary>
    public static unsafe void DestroyNodeValue(std.ju._Node* self) {
        std.ju._Node* value = (std.ju._Node*)((byte*)self + 8);
        gen((NCString*)value);
    }

    /// <summary>
    /// The NCString value sits 12 bytes in here, not 8 as in the ju node.
    /// </summary>
    public static unsafe void DestroyNodeValue(std.xy._Node* self) {
        gen((NCString*)((byte*)self + 12));
    }

    /// <summary>
    /// The value at offset 12 is released through fnq, as for zi nodes.
    /// </summary>
    public static unsafe void DestroyNodeValue(std.no._Node* self) {
        fnq((std.qx*)((byte*)self + 12));
    }

    public static unsafe void DestroyNodeValue(std.zi._Node* self) {
        fnq((std.qx*)((byte*)self + 12));
    }

    /// <summary>
    /// Same offset-12 layout as the nodes above, but the value goes to fnr.
    /// </summary>
    public static unsafe void DestroyNodeValue(std.zq._Node* self) {
        fnr((std.aan*)((byte*)self + 12));
    }

    /// <summary>
    /// The value at offset 12 is a DVolumeData, released through fns.
    /// </summary>
    public static unsafe void DestroyNodeValue(std.za._Node* self) {
        fns((dfsNamespaceCreationHelper.DVolumeData*)((byte*)self + 12));
    }

    /// <summary>
    /// The value at offset 12 is a DQTreeData, released through fnt.
    /// </summary>
    public static unsafe void DestroyNodeValue(std.zb._Node* self) {
        fnt((dfsNamespaceCreationHelper.DQTreeData*)((byte*)self + 12));
    }

    /// <summary>
    /// Walks the half-open range [_First, _Last) in 28-byte steps. An empty range does nothing.
    /// _Last must be a whole number of 28-byte steps past _First, because the loop stops only on
    /// exact equality.
    /// </summary>
    public static unsafe void DestroyRange(std.u* _First, std.u* _Last, std.ib* _Al, std._Nonscalar_ptr_iterator_tag tag) {
        if (_First != _Last)
        {
            do
            {
                // Flags 0 runs the teardown only, so the storage stays with whoever owns the
                // range.
                DeletingDestroy(_First, 0U);
                _First = (std.u*)((byte*)_First + 28);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// Builds a default iterator tag and returns foe's result unchanged.
    /// </summary>
    public static unsafe nvScheduler2.NSchedule* UninitializedCopy(nvScheduler2.NSchedule* _First, nvScheduler2.NSchedule* _Last, nvScheduler2.NSchedule* _Dest, std.hw* _Al) {
        std._Nonscalar_ptr_iterator_tag tag;
        tag = default;
        return foe(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Same forwarding as above for 28-byte std.u elements, through fof.
    /// </summary>
    public static unsafe std.u* UninitializedCopy(std.u* _First, std.u* _Last, std.u* _Dest, std.ib* _Al) {
        std._Nonscalar_ptr_iterator_tag tag;
        tag = default;
        return fof(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Copies from the back toward the front, so a destination that overlaps the source from above
    /// is read before it is overwritten. Both pointers are stepped back before each copy. For two
    /// elements with the destination ending at D, the element at _Last-28 goes to D-28, then the
    /// element at _Last-56 goes to D-56, and D-56 is returned as the new start of the destination.
    /// </summary>
    public static unsafe std.u* CopyBackward(std.u* _First, std.u* _Last, std.u* _Dest, std._Nonscalar_ptr_iterator_tag tag) {
        if (_First != _Last)
        {
            do
            {
                _Last = (std.u*)((byte*)_Last - 28);
                _Dest = (std.u*)((byte*)_Dest - 28);
                ehx(_Dest, _Last, 0U, uint.MaxValue);
            } while (_Last != _First);
        }

        return _Dest;
    }

    /// <summary>
    /// HistoryEntry elements are 40 bytes apart. Each one is torn down in place by Destroy and not
    /// freed.
    /// </summary>
    public static unsafe void DestroyRange(dfsStateBucket.DisasterRecoveryFailure.HistoryEntry* _First, dfsStateBucket.DisasterRecoveryFailure.HistoryEntry* _Last, std.kn* _Al, std._Nonscalar_ptr_iterator_tag tag) {
        if (_First != _Last)
        {
            do
            {
                Destroy(_First);
                _First = (dfsStateBucket.DisasterRecoveryFailure.HistoryEntry*)((byte*)_First + 40);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// t_StateReason elements are 24 bytes apart, and Destroy releases only the part at offset 8 of
    /// each.
    /// </summary>
    public static unsafe void DestroyRange(dfsStateBucket.MultiprotocolStateObject.t_StateReason* _First, dfsStateBucket.MultiprotocolStateObject.t_StateReason* _Last, std.kp* _Al, std._Nonscalar_ptr_iterator_tag tag) {
        if (_First != _Last)
        {
            do
            {
                Destroy(_First);
                _First = (dfsStateBucket.MultiprotocolStateObject.t_StateReason*)((byte*)_First + 24);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// t_FAILOVER elements are 8 bytes apart, and fom handles each one.
    /// </summary>
    public static unsafe void DestroyRange(DDisasterRecovery.t_FAILOVER* _First, DDisasterRecovery.t_FAILOVER* _Last, std.yo* _Al, std._Nonscalar_ptr_iterator_tag tag) {
        if (_First != _Last)
        {
            do
            {
                fom(_First);
                _First = (DDisasterRecovery.t_FAILOVER*)((byte*)_First + 8);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// Elements are 56 bytes apart, matching the two 28-byte parts copied by CopyConstruct. Each
    /// one goes to exu.
    /// </summary>
    public static unsafe void DestroyRange(dfsSvrAPI.t_SetServerLicense2_FullKeys* _First, dfsSvrAPI.t_SetServerLicense2_FullKeys* _Last, std.yp* _Al, std._Nonscalar_ptr_iterator_tag tag) {
        if (_First != _Last)
        {
            do
            {
                exu(_First);
                _First = (dfsSvrAPI.t_SetServerLicense2_FullKeys*)((byte*)_First + 56);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// Forwards to fog with a default iterator tag and returns its result.
    /// </summary>
    public static unsafe dfsSvrAPI.t_SetServerLicense2_FullKeys* UninitializedCopy(dfsSvrAPI.t_SetServerLicense2_FullKeys* _First, dfsSvrAPI.t_SetServerLicense2_FullKeys* _Last, dfsSvrAPI.t_SetServerLicense2_FullKeys* _Dest, std.yp* _Al) {
        std._Nonscalar_ptr_iterator_tag tag;
        tag = default;
        return fog(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Same back-to-front scheme as the std.u overload, but in 56-byte steps, building each
    /// destination element with CopyConstruct. The returned pointer is the lowest destination
    /// element written.
    /// </summary>
    public static unsafe dfsSvrAPI.t_SetServerLicense2_FullKeys* CopyBackward(dfsSvrAPI.t_SetServerLicense2_FullKeys* _First, dfsSvrAPI.t_SetServerLicense2_FullKeys* _Last, dfsSvrAPI.t_SetServerLicense2_FullKeys* _Dest, std._Nonscalar_ptr_iterator_tag tag) {
        if (_First != _Last)
        {
            do
            {
                _Last = (dfsSvrAPI.t_SetServerLicense2_FullKeys*)((byte*)_Last - 56);
                _Dest = (dfsSvrAPI.t_SetServerLicense2_FullKeys*)((byte*)_Dest - 56);
                CopyConstruct(_Dest, _Last);
            } while (_Last != _First);
        }

        return _Dest;
    }

    /// <summary>
    /// The constructed flag is set only after efw returns. If efw throws, the finally block still
    /// sees false and passes the storage to delete before the exception moves on. A null _Ptr skips
    /// construction but still counts as done, so delete is not called.
    /// </summary>
    public static unsafe void ConstructInPlace(std.u* _Ptr, std.u* _Val) {
        var original = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr != null)
            {
                efw(_Ptr, _Val);
            }

            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)original, (void*)_Ptr);
            }

        }
    }

    /// <summary>
    /// Same throw-guarded pattern as the std.u overload, with ext doing the construction.
    /// </summary>
    public static unsafe void ConstructInPlace(dfsSvrAPI.t_SetServerLicense2_FullKeys* _Ptr, dfsSvrAPI.t_SetServerLicense2_FullKeys* _Val) {
        var original = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr != null)
            {
                ext(_Ptr, _Val);
            }

            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)original, (void*)_Ptr);
            }

        }
    }

    /// <summary>
    /// ehy runs first. The memory is then freed only when bit 0 of flags is set, so flags 0 (as
    /// DestroyRange uses) leaves the storage alone. self is returned in both cases and must not be
    /// used again after a freeing call.
    /// </summary>
    public static unsafe void* DeletingDestroy(std.u* self, uint flags) {
        ehy(self, true, 0U);
        if ((flags & 1U) != 0U)
        {
            delete((void*)self);
        }

        return (void*)self;
    }

    /// <summary>
    /// Only the std.u part 12 bytes into the entry is released, with the same ehy arguments as
    /// DeletingDestroy.
    /// </summary>
    public static unsafe void Destroy(dfsStateBucket.DisasterRecoveryFailure.HistoryEntry* self) {
        ehy((std.u*)((byte*)self + 12), true, 0U);
    }

    public static unsafe void Destroy(dfsStateBucket.MultiprotocolStateObject.t_StateReason* self) {
        fhz((std.dy*)((byte*)self + 8));
    }

    /// <summary>
    /// Returns true only when the int at offset 8 equals the fixed tag value and the int at offset
    /// 12 is nonzero. A wrong tag makes the result false whatever offset 12 holds.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool IsMapped(NFileMap* self) {
        byte mapped;
        if (1682989389 == *(int*)((byte*)self + 8) && *(int*)((byte*)self + 12) != 0)
        {
            mapped = 1;
        }
        else
        {
            mapped = 0;
        }

        return mapped != 0;
    }

    /// <summary>
    /// Gives back the offset-12 value as a pointer only when IsMapped passes, and null otherwise.
    /// The int-to-pointer cast assumes 4-byte pointers, like the rest of this layout.
    /// </summary>
    public static unsafe void* GetMappedView(NFileMap* self) {
        int result;
        if (IsMapped(self))
        {
            result = *(int*)((byte*)self + 12);
        }
        else
        {
            result = 0;
        }

        return (void*)result;
    }

    /// <summary>
    /// The path counts as empty only when all three ints at offsets 20, 24 and 28 are zero. Any
    /// nonzero one of them makes it non-empty.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool IsEmpty(NPath* self) {
        int empty;
        if (0 == *(int*)((byte*)self + 20) && 0 == *(int*)((byte*)self + 24) && 0 == *(int*)((byte*)self + 28))
        {
            empty = 1;
        }
        else
        {
            empty = 0;
        }

        return empty != 0;
    }

    /// <summary>
    /// True for exactly the four values 15, 16, 24 and 1. Every other status, 0 included, gives
    /// false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static bool IsExpectedStatus(int status) {
        int expected;
        if (15 != status && 16 != status && 24 != status && 1 != status)
        {
            expected = 0;
        }
        else
        {
            expected = 1;
        }

        return expected != 0;
    }

    /// <summary>
    /// Each directory getter passes goj an NPath embedded in the driver and a second argument of 0.
    /// This one reads the NPath at offset 988.
    /// </summary>
    public static unsafe ushort* GetTopDirectory(DReplicationAgentDriver* self) {
        return goj((NPath*)((byte*)self + 988), 0);
    }

    /// <summary>
    /// Same as GetTopDirectory, but reads the NPath at offset 1376.
    /// </summary>
    public static unsafe ushort* GetPropertyDirectory(DReplicationAgentDriver* self) {
        return goj((NPath*)((byte*)self + 1376), 0);
    }

    /// <summary>
    /// Same again, reading the NPath at offset 2152. These three offsets must follow the driver's
    /// layout.
    /// </summary>
    public static unsafe ushort* GetTempDirectory(DReplicationAgentDriver* self) {
        return goj((NPath*)((byte*)self + 2152), 0);
    }

    /// <summary>
    /// ecq is called before the factory is used. The object is looked up by a Uri built from the
    /// SnapshotsInUseObject type and its ms_ObjectName. The as cast yields null when the returned
    /// object does not implement the interface, so callers must check for null.
    /// </summary>
    public static RemotingTypes.ISnapshotsInUseObject GetSnapshotsInUseObject() {
        ecq();
        var activator = dfsSharp.Server.RemotingServices.SxObjectFactoryServer.FactorySingleton;
        var uri = new renvaTix.Server.DataCollector.Uri(typeof(dfsSharp.Server.DataCollector.SnapshotsInUseObject), dfsSharp.Server.DataCollector.SnapshotsInUseObject.ms_ObjectName);
        return activator.GetObject(uri) as RemotingTypes.ISnapshotsInUseObject;
    }

    /// <summary>
    /// Suppresses only one case: state 7 while the int at offset 60 is 8 or 2. That case writes a
    /// zero byte to *bLogError and returns false. Every other combination, for example state 7 with
    /// 5 at offset 60, is decided by hag, which is then responsible for bLogError.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ShouldReportState(DReplicationAgentDriver* self, int state, bool* bLogError) {
        if (7 == state)
        {
            int current = *(int*)((byte*)self + 60);
            if (8 == current || 2 == current)
            {
                *(sbyte*)bLogError = 0;
                return false;
            }
        }

        return hag((NTask*)self, state, bLogError);
    }

    /// <summary>
    /// A zero slot is skipped. A nonzero held pointer goes to dxy, and the slot itself is left as
    /// it was.
    /// </summary>
    public static unsafe void Destroy(aby* self) {
        uint current = (uint)(*(int*)self);
        if (current != 0U)
        {
            dxy(current);
        }
    }

    /// <summary>
    /// Stores the target pointer in the first 4 bytes and atomically increments the count at offset
    /// 4 of the target. A null target is stored as zero, with no increment.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe aby* Construct(aby* self, DReplicationAgentDriver* pTarget) {
        *(int*)self = (int)pTarget;
        if (pTarget != null)
        {
            InterlockedIncrement((int*)((byte*)pTarget + 4));
        }

        return self;
    }

    /// <summary>
    /// Only the fields at offsets 4 and 8 are compared. Two iterators that differ only in their
    /// first 4 bytes count as equal.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool AreEqual(NLogStream.iterator_base* self, NLogStream.iterator_base* it) {
        int equal;
        if (*(int*)((byte*)self + 4) == *(int*)((byte*)it + 4) && *(int*)((byte*)self + 8) == *(int*)((byte*)it + 8))
        {
            equal = 1;
        }
        else
        {
            equal = 0;
        }

        return equal != 0;
    }

    /// <summary>
    /// The forward and reverse iterators share the iterator_base layout, so both are initialised by
    /// gfz.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe NLogStream.iterator* Construct(NLogStream.iterator* self, NLogStream* pLogStream, NLogRec* pLogRec) {
        gfz((NLogStream.iterator_base*)self, pLogStream, pLogRec);
        return self;
    }

    /// <summary>
    /// Defined as the plain negation of AreEqual, so it follows the same two-field rule.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool AreNotEqual(NLogStream.iterator* self, NLogStream.iterator* it) {
        return !AreEqual((NLogStream.iterator_base*)self, (NLogStream.iterator_base*)it);
    }

    /// <summary>
    /// Built exactly like the forward iterator, through gfz on the shared base.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe NLogStream.reverse_iterator* Construct(NLogStream.reverse_iterator* self, NLogStream* pLogStream, NLogRec* pLogRec) {
        gfz((NLogStream.iterator_base*)self, pLogStream, pLogRec);
        return self;
    }

    /// <summary>
    /// Same two-field comparison as the forward iterator.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool AreNotEqual(NLogStream.reverse_iterator* self, NLogStream.reverse_iterator* it) {
        return !AreEqual((NLogStream.iterator_base*)self, (NLogStream.iterator_base*)it);
    }

    /// <summary>
    /// self is never read. The end iterator depends only on what gfz makes of a null stream and a
    /// null record, so every stream yields the same end value.
    /// </summary>
    public static unsafe NLogStream.iterator* End(NLogStream* self, NLogStream.iterator* result) {
        Construct(result, null, null);
        return result;
    }

    /// <summary>
    /// Same null-stream, null-record construction as End, for the reverse direction.
    /// </summary>
    public static unsafe NLogStream.reverse_iterator* ReverseEnd(NLogStream* self, NLogStream.reverse_iterator* result) {
        Construct(result, null, null);
        return result;
    }

    /// <summary>
    /// Zeroes all three 4-byte fields, which covers the two fields compared by AreEqual.
    /// </summary>
    public static unsafe void Reset(NLogStream.iterator* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
    }

    /// <summary>
    /// Same 12-byte reset as the forward iterator.
    /// </summary>
    public static unsafe void Reset(NLogStream.reverse_iterator* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
    }

    /// <summary>
    /// Reads the int at offset 4 as unsigned, so a stored negative value shows up as a very large
    /// length.
    /// </summary>
    public static unsafe uint GetLength(NBuffer* self) {
        return (uint)(*(int*)((byte*)self + 4));
    }

    /// <summary>
    /// Valid only when the first 4 bytes hold the fixed tag value. No other field is checked.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool IsValid(NThreadPool* self) {
        return -1924115378 == *(int*)self;
    }

    /// <summary>
    /// Does no initialisation at all. The object's bytes stay as they were before the call, and the
    /// matching Destroy below likewise does nothing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe NVault* Construct(NVault* self) {
        return self;
    }

    public static unsafe void Destroy(NVault* self) {
    }

    /// <summary>
    /// The count at offset 48 is decremented atomically. Only the call that brings it to zero goes
    /// on to destroy and free the connection, using flag 1. This counter pairs with the increment
    /// in the ts Construct further down.
    /// </summary>
    public static unsafe void Release(NClientConnection* self) {
        if (InterlockedDecrement((int*)((byte*)self + 48)) == 0 && self != null)
        {
            DeletingDestroy(self, 1U);
        }
    }

    /// <summary>
    /// hdj runs first. When bit 0 of flags is set, hdi is then given the pointer along with the
    /// size 52.
    /// </summary>
    public static unsafe void* DeletingDestroy(NClientConnection* self, uint flags) {
        hdj(self);
        if ((flags & 1U) != 0U)
        {
            hdi((void*)self, 52U);
        }

        return (void*)self;
    }

    /// <summary>
    /// Returns the int at offset 36 of the connection as unsigned.
    /// </summary>
    public static unsafe uint GetHandshakeState(NClientConnectionWithHandshakeMgr* self) {
        return (uint)(*(int*)((byte*)self + 36));
    }

    public static uint GetGlobalFlags() {
        return dvr;
    }

    /// <summary>
    /// The database is handed to hdl as an NDatabase at the same address, with no offset
    /// adjustment.
    /// </summary>
    public static unsafe void Destroy(dfsDb.DDatabase* self) {
        hdl((nvDb.NDatabase*)self);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static bool IsGlobalSwitchSet() {
        return dhx;
    }

    /// <summary>
    /// Sets up the collection through its std.ya view by calling fzd with 0. GetCount below reads
    /// the same std.ya layout.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe NLicenseKeyRing.KeyInfoCollection* Construct(NLicenseKeyRing.KeyInfoCollection* self) {
        fzd((std.ya*)self, 0U);
        return self;
    }

    public static unsafe void Destroy(NLicenseKeyRing.KeyInfoCollection* self) {
        fze((std.ya*)self);
    }

    /// <summary>
    /// Copies the brand default into dil, the value that GetSchedulerThreads returns. Calls that
    /// come after this see the default.
    /// </summary>
    public static void ResetSchedulerThreads() {
        dil = g_dfsBrandServerDefaultSchedulerThreads;
    }

    public static unsafe void Destroy(std.agm* self) {
        Destroy((std.ahf*)self);
    }

    /// <summary>
    /// Returns the same fixed constant every time. No object state is read.
    /// </summary>
    public static unsafe uint GetServiceVersion(DServerService* self) {
        return 84279296U;
    }

    public static unsafe uint GetServiceBuild(DServerService* self) {
        return 294U;
    }

    public static unsafe uint GetBrand(DServerService* self) {
        return g_dfsBrandCurrent;
    }

    public static uint GetServiceFlags() {
        return dhe;
    }

    public static uint GetServiceOptions() {
        return dih;
    }

    /// <summary>
    /// CanPause, CanStop and CanShutdown all return true whatever the service's state.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool CanPause(DServerService* self) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool CanStop(DServerService* self) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool CanShutdown(DServerService* self) {
        return true;
    }

    /// <summary>
    /// Returns 0 for any service and transport.
    /// </summary>
    public static unsafe int AddTransport(DServerService* self, NNetworkTransport* pNetworkTransport) {
        return 0;
    }

    public static unsafe uint GetSchedulerThreads(DServerService* self) {
        return dil;
    }

    public static unsafe int OnInitialize(DServerService* self) {
        return 0;
    }

    public static unsafe uint GetWorkerThreads(DServerService* self) {
        return dib;
    }

    public static unsafe uint GetIoThreads(DServerService* self) {
        return dig;
    }

    public static unsafe ushort* GetServiceName(DServerService* self) {
        return g_dfsBrandServerServiceName_w;
    }

    public static unsafe ushort* GetDirectoryName(DServerService* self) {
        return g_dfsBrandServerDirectoryName_w;
    }

    public static unsafe ushort* GetDisplayName(DServerService* self) {
        return g_dfsBrandServerDisplayName_w;
    }

    public static unsafe ushort* GetDescription(DServerService* self) {
        return g_dfsBrandServerDescription_w;
    }

    public static unsafe void Destroy(std.ags* self) {
        gen((NCString*)self);
    }

    /// <summary>
    /// Runs only when a service is given and hdo passes for it. It then repeats while the thread's
    /// first int holds the fixed tag value, the byte at offset 28 is zero, and hdo still passes.
    /// Each pass calls hdn with 3, 0 and 3000, then waits in gui with 1000. Because hdo is checked
    /// again every pass, a change in that condition ends the loop. The method returns 0 on every
    /// path.
    /// </summary>
    public static unsafe int ReportStopPending(NThread* pNThread, void* service) {
        if (service != null && hdo((NService*)service))
        {
            if (pNThread != null)
            {
                while (-1538698162 == *(int*)pNThread && 0 == *(byte*)((byte*)pNThread + 28) && hdo((NService*)service))
                {
                    hdn((NService*)service, 3U, 0U, 3000U);
                    gui(pNThread, 1000U);
                }
            }
        }

        return 0;
    }

    public static unsafe int OnStart(DServerService* self) {
        return 0;
    }

    public static unsafe void EnumObjectsCallback(ushort* Uri, el* @object, void* Cookie) {
        hfm(ftf(), @object);
    }

    public static unsafe void Destroy(std.ahp* self) {
        fzf((std.ahk*)self);
    }

    /// <summary>
    /// The element at offset 4 is set up by efw and torn down by ehy in the matching Destroy, so
    /// both must keep using the same offset.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Srv2SrvAPI.t_UploadServerSyncInformation_Elements* Construct(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* self) {
        efw((std.u*)((byte*)self + 4));
        return self;
    }

    public static unsafe void Destroy(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* self) {
        ehy((std.u*)((byte*)self + 4), true, 0U);
    }

    /// <summary>
    /// Writes bit 31 of dvq as a single byte, 0 or 1. For example, dvq = 0x80000000 gives 1 and dvq
    /// = 0x7FFFFFFF gives 0. pClientContext is not read, and the method returns 0.
    /// </summary>
    public static unsafe int GetWriteToNtLog(DServerService* self, ClientManager.t_ClientContextObject* pClientContext, bool* writeToNt) {
        *(sbyte*)writeToNt = (sbyte)(((uint)dvq >> 31) & 1);
        return 0;
    }

    /// <summary>
    /// Same hold-and-increment pattern as the aby Construct, with the count kept at offset 4 of the
    /// data collector.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe cq* Construct(cq* self, NDataCollector* pTarget) {
        *(int*)self = (int)pTarget;
        if (pTarget != null)
        {
            InterlockedIncrement((int*)((byte*)pTarget + 4));
        }

        return self;
    }

    /// <summary>
    /// Assigning the pointer already held changes nothing, so its count is left alone. Otherwise
    /// the old pointer, if nonzero, goes to dxy, the new one is stored, and its offset-4 count is
    /// incremented. Holding A and assigning B gives dxy(A), stores B and adds one to B's count.
    /// Assigning null releases the old pointer and stores zero.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe cq* Assign(cq* self, NDataCollector* pTarget) {
        uint current = (uint)(*(int*)self);
        if (!((uint)pTarget == current))
        {
            if (current != 0U)
            {
                dxy(current);
            }

            *(int*)self = (int)pTarget;
            if (pTarget != null)
            {
                InterlockedIncrement((int*)((byte*)pTarget + 4));
            }
        }

        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe hy* CopyConstruct(hy* self, hy* @ref) {
        int target = *(int*)@ref;
        *(int*)self = target;
        if (target != 0)
        {
            InterlockedIncrement((int*)(target + 4));
        }

        return self;
    }

    /// <summary>
    /// Same compare, release and acquire sequence as Assign for cq.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe hy* Assign(hy* self, NTaskManager* pTarget) {
        uint current = (uint)(*(int*)self);
        if (!((uint)pTarget == current))
        {
            if (current != 0U)
            {
                dxy(current);
            }

            *(int*)self = (int)pTarget;
            if (pTarget != null)
            {
                InterlockedIncrement((int*)((byte*)pTarget + 4));
            }
        }

        return self;
    }

    /// <summary>
    /// Passes the held connection to Release, which decrements the offset-48 count set up by
    /// Construct below.
    /// </summary>
    public static unsafe void Destroy(ts* self) {
        var current = (uint)(*(int*)self);
        if (current != 0U)
        {
            Release((NClientConnection*)current);
        }
    }

    /// <summary>
    /// Unlike the other holders, this one increments the count at offset 48 of the connection,
    /// because that is the counter Release decrements.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ts* Construct(ts* self, NClientConnection* pTarget) {
        *(int*)self = (int)pTarget;
        if (pTarget != null)
        {
            InterlockedIncrement((int*)((byte*)pTarget + 48));
        }

        return self;
    }

    /// <summary>
    /// Same hold-and-increment pattern as the other Construct overloads, for the database manager.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe cy* Construct(cy* self, dfsDb.DDbMgr* pTarget) {
        *(int*)self = (int)pTarget;
        if (pTarget != null)
        {
            InterlockedIncrement((int*)((byte*)pTarget + 4));
        }

        return self;
    }

    /// <summary>
    /// Same compare, release and acquire sequence, for the database manager.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe cy* Assign(cy* self, dfsDb.DDbMgr* pTarget) {
        uint current = (uint)(*(int*)self);
        if (!((uint)pTarget == current))
        {
            if (current != 0U)
            {
                dxy(current);
            }

            *(int*)self = (int)pTarget;
            if (pTarget != null)
            {
                InterlockedIncrement((int*)((byte*)pTarget + 4));
            }
        }

        return self;
    }

    /// <summary>
    /// Constructed entirely as its std.ahf view through fzz. Destroy for agm forwards to the
    /// std.ahf Destroy, which calls fzc.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe std.agm* Construct(std.agm* self) {
        fzz((std.ahf*)self);
        return self;
    }

    public static unsafe void Destroy(std.ahf* self) {
        fzc(self);
    }

    /// <summary>
    /// The begin iterator is just the 4-byte value stored at offset 4 of the container.
    /// </summary>
    public static unsafe std.ahf.iterator* GetBegin(std.ahf* self, std.ahf.iterator* result) {
        *(int*)result = *(int*)((byte*)self + 4);
        return result;
    }

    /// <summary>
    /// Same release-if-nonzero pattern as the aby Destroy.
    /// </summary>
    public static unsafe void Destroy(ahv* self) {
        uint current = (uint)(*(int*)self);
        if (current != 0U)
        {
            dxy(current);
        }
    }

    /// <summary>
    /// Same compare, release and acquire sequence as the other Assign overloads.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ahv* Assign(ahv* self, DClientViewManager* pTarget) {
        uint current = (uint)(*(int*)self);
        if (!((uint)pTarget == current))
        {
            if (current != 0U)
            {
                dxy(current);
            }

            *(int*)self = (int)pTarget;
            if (pTarget != null)
            {
                InterlockedIncrement((int*)((byte*)pTarget + 4));
            }
        }

        return self;
    }

    /// <summary>
    /// Same sequence again, with the count at offset 4 of the availability object.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe dx* Assign(dx* self, DServerAvailability* pTarget) {
        uint current = (uint)(*(int*)self);
        if (!((uint)pTarget == current))
        {
            if (current != 0U)
            {
                dxy(current);
            }

            *(int*)self = (int)pTarget;
            if (pTarget != null)
            {
                InterlockedIncrement((int*)((byte*)pTarget + 4));
            }
        }

        return self;
    }

    /// <summary>
    /// An unset first pointer at offset 4 means zero elements. Otherwise the end pointer at offset
    /// 8 minus the first, shifted right by 2, counts 4-byte elements. First 0x1000 and end 0x100C
    /// give 12 &gt;&gt; 2 = 3.
    /// </summary>
    public static unsafe uint GetCount(std.ya* self) {
        uint first = (uint)(*(int*)((byte*)self + 4));
        return first != 0U ? (uint)(*(int*)((byte*)self + 8) - (int)first >> 2) : 0U;
    }

    /// <summary>
    /// Copies both 4-byte fields, 8 bytes in all, without touching any reference count. The same
    /// plain copy is repeated for each of the types that follow.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe adr* CopyConstruct(adr* self, adr* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ads* CopyConstruct(ads* self, ads* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe adt* CopyConstruct(adt* self, adt* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    /// <summary>
    /// Set up as its std.ahk view through gae. The matching Destroy hands the same view to fzf.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe std.ahp* Construct(std.ahp* self) {
        gae((std.ahk*)self);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afa* CopyConstruct(afa* self, afa* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afb* CopyConstruct(afb* self, afb* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afc* CopyConstruct(afc* self, afc* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afd* CopyConstruct(afd* self, afd* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afe* CopyConstruct(afe* self, afe* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe aff* CopyConstruct(aff* self, aff* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afg* CopyConstruct(afg* self, afg* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afh* CopyConstruct(afh* self, afh* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afi* CopyConstruct(afi* self, afi* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afj* CopyConstruct(afj* self, afj* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afk* CopyConstruct(afk* self, afk* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afl* CopyConstruct(afl* self, afl* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afm* CopyConstruct(afm* self, afm* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afn* CopyConstruct(afn* self, afn* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afo* CopyConstruct(afo* self, afo* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afp* CopyConstruct(afp* self, afp* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afq* CopyConstruct(afq* self, afq* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afr* CopyConstruct(afr* self, afr* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afs* CopyConstruct(afs* self, afs* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe aft* CopyConstruct(aft* self, aft* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afu* CopyConstruct(afu* self, afu* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afv* CopyConstruct(afv* self, afv* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afw* CopyConstruct(afw* self, afw* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afx* CopyConstruct(afx* self, afx* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afy* CopyConstruct(afy* self, afy* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe afz* CopyConstruct(afz* self, afz* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }

    /// <summary>
    /// This is the last of the plain 8-byte copies, done the same way as adr.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe aga* CopyConstruct(aga* self, aga* @ref) {
        *(int*)self = *(int*)@ref;
        *(int*)((byte*)self + 4) = *(int*)((byte*)@ref + 4);
        return self;
    }
}
