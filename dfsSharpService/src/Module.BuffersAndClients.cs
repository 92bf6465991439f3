/*
 * Low-level helpers that work on native memory through 32-bit offsets: two-int copy assignments, a
 * GCHandle slot holding a RemotingServer, reference-counted pointer assignment, and growable
 * arrays stored as three pointers at offsets 4, 8 and 12 (start of elements, end of live elements,
 * end of storage). For each array kind, a buy routine allocates storage for a requested capacity,
 * size and capacity routines turn pointer differences into element counts, and a tidy routine
 * destroys the live elements and frees the buffer. Range helpers fill, copy backward and destroy
 * runs of fixed-size elements, and thin wrappers forward to tag-typed overloads. Tree teardown
 * routines recurse through node children until they reach a node whose flag byte is set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using dfsAgentManager;
using dfsNetUtils;
using renvaTix.Server.RemotingServices;
using std;

internal partial class Module
{
    [SpecialName]
    public static unsafe agb* fxo(agb* o, agb* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agc* fxp(agc* o, agc* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agd* fxq(agd* o, agd* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe age* fxr(age* o, age* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agf* fxs(agf* o, agf* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agg* fxt(agg* o, agg* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agh* fxu(agh* o, agh* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agi* fxv(agi* o, agi* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agj* fxw(agj* o, agj* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agk* fxx(agk* o, agk* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    [SpecialName]
    public static unsafe agl* fxy(agl* o, agl* @ref)
    {
        *(int*)o = *(int*)@ref;
        *(int*)((ulong)o + 4uL) = *(int*)((ulong)(nint)@ref + 4uL);
        return o;
    }

    /// <summary>
    /// Puts a fresh GCHandle with a null target into the first 32-bit slot of o. fyb, fyc and fya
    /// rebuild the handle from that int, so this must run first. After fya the slot is 0 and holds
    /// no handle.
    /// </summary>
    [SpecialName]
    public static unsafe kr* fxz(kr* o)
    {
        GCHandle gCHandle = GCHandle.Alloc(null);
        IntPtr intPtr = (IntPtr)gCHandle;
        *(int*)o = intPtr.ToInt32();
        return o;
    }

    /// <summary>
    /// Frees the handle stored in o and zeroes the slot, so the same handle cannot be freed a
    /// second time through o.
    /// </summary>
    public static unsafe void fya(kr* o)
    {
        IntPtr intPtr = new IntPtr(*(int*)o);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)o = 0;
    }

    /// <summary>
    /// Retargets the existing handle to t without allocating a new one, so the handle value stored
    /// in o stays the same.
    /// </summary>
    [SpecialName]
    public static unsafe kr* fyb(kr* o, RemotingServer t)
    {
        IntPtr intPtr = new IntPtr(*(int*)o);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return o;
    }

    /// <summary>
    /// Reads back the handle's target and casts it to RemotingServer. A null target, as set by fxz,
    /// comes back as null.
    /// </summary>
    public static unsafe RemotingServer fyc(kr* o)
    {
        IntPtr intPtr = new IntPtr(*(int*)o);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (RemotingServer)gCHandle.Target;
    }

    /// <summary>
    /// The iterator's first word is a node address, and the element value sits 12 bytes into that
    /// node. gbj destroys a value at the same offset.
    /// </summary>
    public static unsafe ags* fye(ahf.iterator* o)
    {
        return (ags*)(*(int*)o + 12);
    }

    /// <summary>
    /// Returns true when the two iterators hold different node addresses and false when they hold
    /// the same one, so it acts as inequality. For example, nodes 0x2000 and 0x2000 give false.
    /// </summary>
    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool fyf(ahf.const_iterator* o, ahf.const_iterator* _Right)
    {
        int num;
        if (*(int*)o == *(int*)_Right)
        {
            num = 0;
            return num != 0;
        }

        num = 1;
        return num != 0;
    }

    public static unsafe void fyg(ahm* o)
    {
        fzk(o);
    }

    public static unsafe void fyi(ahl* o)
    {
        fzn(o);
    }

    /// <summary>
    /// Element count is (end of live elements minus start) shifted right by 3, which means 8-byte
    /// elements. For example, start 0x1000 and end 0x1030 give 48 / 8 = 6. A null start gives 0
    /// without reading offset 8.
    /// </summary>
    public static unsafe uint fyj(ahl* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 8uL) - (int)num >> 3;
        return (uint)num2;
    }

    /// <summary>
    /// Releases the held pointer through dxy only when it is non-zero, so an empty holder is left
    /// alone.
    /// </summary>
    public static unsafe void fyk(ahn* o)
    {
        uint num = (uint)(*(int*)o);
        if (num != 0)
        {
            dxy(num);
        }
    }

    /// <summary>
    /// Assigns a new target to a reference-counted holder. If pTarget equals the current pointer,
    /// nothing changes, which keeps self-assignment from releasing the object it is about to keep.
    /// Otherwise the old pointer is released through dxy and the new one is stored, and its counter
    /// at offset 4 is incremented atomically unless it is null.
    /// </summary>
    [SpecialName]
    public static unsafe ahn* fyl(ahn* o, NXmlNodeList* pTarget)
    {
        uint num = (uint)(*(int*)o);
        if ((nint)pTarget != (int)num)
        {
            if (num != 0)
            {
                dxy(num);
            }

            *(NXmlNodeList**)(int*)o = pTarget;
            if (pTarget != null)
            {
                InterlockedIncrement((int*)((ulong)(nint)pTarget + 4uL));
            }
        }

        return o;
    }

    public static unsafe void fym(aho* o)
    {
        fzr(o);
    }

    /// <summary>
    /// Count of 16-byte elements, computed as (offset 8 minus offset 4) &gt;&gt; 4. Storage that
    /// was never allocated reports 0.
    /// </summary>
    public static unsafe uint fyn(aho* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 8uL) - (int)num >> 4;
        return (uint)num2;
    }

    public static unsafe void fyp(ahq* o)
    {
        fzx(o);
    }

    /// <summary>
    /// Count of 4-byte elements, computed as (offset 8 minus offset 4) &gt;&gt; 2. A null start
    /// reports 0.
    /// </summary>
    public static unsafe uint fyr(ahr* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 8uL) - (int)num >> 2;
        return (uint)num2;
    }

    /// <summary>
    /// Copy-constructs a reference holder by copying the pointer and, when it is non-zero,
    /// atomically incrementing the counter 4 bytes into the pointed-to object. Both holders then
    /// share one reference each.
    /// </summary>
    [SpecialName]
    public static unsafe xp* fys(xp* o, xp* @ref)
    {
        int num = *(int*)@ref;
        *(int*)o = num;
        if (num != 0)
        {
            InterlockedIncrement(num + 4);
        }

        return o;
    }

    /// <summary>
    /// Stores the raw pointer without touching any count. fyv reads it back unchanged.
    /// </summary>
    [SpecialName]
    public static unsafe ahs* fyt(ahs* o, DPkgInstaller* _Ptr)
    {
        *(DPkgInstaller**)(int*)o = _Ptr;
        return o;
    }

    public static unsafe DPkgInstaller* fyv(ahs* o)
    {
        return *(DPkgInstaller**)(int*)o;
    }

    /// <summary>
    /// Tears down the subtree under _Rootnode. Each pass recurses into the child at offset 8, steps
    /// to the child at offset 0, destroys the current node's value through gbj and frees the node.
    /// The loop stops at a node whose byte at offset 21 is non-zero, so that marked node is never
    /// freed here.
    /// </summary>
    public static unsafe void fyw(ahf* o, ahu._Node* _Rootnode)
    {
        ahu._Node* ptr = _Rootnode;
        if (*(sbyte*)((ulong)(nint)_Rootnode + 21uL) == 0)
        {
            do
            {
                fyw(o, *(ahu._Node**)((ulong)(nint)ptr + 8uL));
                ptr = *(ahu._Node**)(int*)ptr;
                gbj(_Rootnode);
                delete(_Rootnode);
                _Rootnode = ptr;
            } while (*(sbyte*)((ulong)(nint)ptr + 21uL) == 0);
        }
    }

    /// <summary>
    /// Allocates room for _Capacity 4-byte elements. All three pointers are cleared first so that a
    /// zero request returns false with empty storage. 1073741823 is the largest count whose byte
    /// size, 4 times the count, still fits in 32 bits, and larger requests go to gac before the
    /// allocation. On success, start and live end both point at the new block and the storage end
    /// is start + _Capacity*4.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool fzd(ya* o, uint _Capacity)
    {
        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
        if (_Capacity == 0)
        {
            return false;
        }

        if (1073741823 < _Capacity)
        {
            gac(o);
        }

        int num = @new(_Capacity * 4);
        *(int*)((ulong)o + 4uL) = num;
        *(int*)((ulong)o + 8uL) = num;
        *(int*)((ulong)o + 12uL) = (int)(_Capacity * 4) + num;
        return true;
    }

    /// <summary>
    /// Frees the 4-byte-element buffer without running any per-element cleanup, then clears all
    /// three pointers so later size calls return 0.
    /// </summary>
    public static unsafe void fze(ya* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        if (num != 0)
        {
            delete(num);
        }

        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
    }

    /// <summary>
    /// Capacity, not size: it uses the storage end at offset 12, so (offset 12 minus offset 4)
    /// &gt;&gt; 3 counts the 8-byte slots allocated. fzh beside it uses offset 8 for the live
    /// count.
    /// </summary>
    public static unsafe uint fzg(ahm* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 12uL) - (int)num >> 3;
        return (uint)num2;
    }

    public static unsafe uint fzh(ahm* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 8uL) - (int)num >> 3;
        return (uint)num2;
    }

    /// <summary>
    /// Same buy pattern for 8-byte elements. 536870911 times 8 is the largest byte size that fits
    /// in 32 bits, and above it gah is called. For example, _Capacity 10 gives an 80-byte block
    /// with the storage end at start + 80.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool fzj(ahm* o, uint _Capacity)
    {
        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
        if (_Capacity == 0)
        {
            return false;
        }

        if (536870911 < _Capacity)
        {
            gah(o);
        }

        int num = @new(_Capacity * 8);
        *(int*)((ulong)o + 4uL) = num;
        *(int*)((ulong)o + 8uL) = num;
        *(int*)((ulong)o + 12uL) = (int)(_Capacity * 8) + num;
        return true;
    }

    /// <summary>
    /// Frees the 8-byte-element buffer with no per-element destruction and resets the pointers. fyg
    /// reaches this routine.
    /// </summary>
    public static unsafe void fzk(ahm* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        if (num != 0)
        {
            delete(num);
        }

        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
    }

    /// <summary>
    /// Fills _Count copies of _Val starting at _Ptr and returns the address just past them, _Ptr +
    /// _Count*8. For example, 3 copies return _Ptr + 24.
    /// </summary>
    public static unsafe Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* fzl(ahm* o, Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _Ptr, uint _Count, Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _Val)
    {
        gay(_Ptr, _Count, _Val, (ahy*)o);
        return (Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData*)((int)(_Count * 8) + (nint)_Ptr);
    }

    /// <summary>
    /// Buy routine for the ahl layout. It has the same 8-byte arithmetic and 536870911 limit as
    /// fzj, but calls gai on overflow.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool fzm(ahl* o, uint _Capacity)
    {
        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
        if (_Capacity == 0)
        {
            return false;
        }

        if (536870911 < _Capacity)
        {
            gai(o);
        }

        int num = @new(_Capacity * 8);
        *(int*)((ulong)o + 4uL) = num;
        *(int*)((ulong)o + 8uL) = num;
        *(int*)((ulong)o + 12uL) = (int)(_Capacity * 8) + num;
        return true;
    }

    public static unsafe void fzn(ahl* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        if (num != 0)
        {
            delete(num);
        }

        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
    }

    /// <summary>
    /// Capacity in 16-byte slots: (storage end minus start) &gt;&gt; 4.
    /// </summary>
    public static unsafe uint fzo(aho* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 12uL) - (int)num >> 4;
        return (uint)num2;
    }

    /// <summary>
    /// Buy routine for 16-byte elements. 268435455 times 16 still fits in 32 bits, and larger
    /// counts call gak.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool fzq(aho* o, uint _Capacity)
    {
        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
        if (_Capacity == 0)
        {
            return false;
        }

        if (268435455 < _Capacity)
        {
            gak(o);
        }

        int num = @new(_Capacity * 16);
        *(int*)((ulong)o + 4uL) = num;
        *(int*)((ulong)o + 8uL) = num;
        *(int*)((ulong)o + 12uL) = (int)(_Capacity * 16) + num;
        return true;
    }

    /// <summary>
    /// Unlike the plain-data tidies, this runs gbc over the live range [offset 4, offset 8) to
    /// destroy each NBuffer before freeing the block. The pointer at offset 4 is read again for the
    /// delete because it is still intact at that point.
    /// </summary>
    public static unsafe void fzr(aho* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        if (num != 0)
        {
            gbc((NBuffer*)num, *(NBuffer**)(int*)((ulong)o + 8uL), (aia*)o);
            delete(*(int*)((ulong)o + 4uL));
        }

        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
    }

    /// <summary>
    /// Fills _Count NBuffer copies of _Val from _Ptr and returns _Ptr + _Count*16, the first slot
    /// after the filled run.
    /// </summary>
    public static unsafe NBuffer* fzs(aho* o, NBuffer* _Ptr, uint _Count, NBuffer* _Val)
    {
        gaz(_Ptr, _Count, _Val, (aia*)o);
        return (NBuffer*)((int)(_Count * 16) + (nint)_Ptr);
    }

    /// <summary>
    /// Capacity in 32-byte slots, computed as (offset 12 minus offset 4) &gt;&gt; 5. fzu beside it
    /// gives the live count from offset 8.
    /// </summary>
    public static unsafe uint fzt(ahq* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 12uL) - (int)num >> 5;
        return (uint)num2;
    }

    public static unsafe uint fzu(ahq* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 8uL) - (int)num >> 5;
        return (uint)num2;
    }

    /// <summary>
    /// Buy routine for 32-byte elements. 134217727 is the largest count whose size times 32 fits in
    /// 32 bits, and larger counts call gan.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool fzw(ahq* o, uint _Capacity)
    {
        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
        if (_Capacity == 0)
        {
            return false;
        }

        if (134217727 < _Capacity)
        {
            gan(o);
        }

        int num = @new(_Capacity * 32);
        *(int*)((ulong)o + 4uL) = num;
        *(int*)((ulong)o + 8uL) = num;
        *(int*)((ulong)o + 12uL) = (int)(_Capacity * 32) + num;
        return true;
    }

    /// <summary>
    /// Destroys each 32-byte element in the live range through gbf before freeing storage and
    /// clearing the three pointers.
    /// </summary>
    public static unsafe void fzx(ahq* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        if (num != 0)
        {
            gbf((Srv2SrvAPI.t_UploadServerSyncInformation_Elements*)num, *(Srv2SrvAPI.t_UploadServerSyncInformation_Elements**)(int*)((ulong)o + 8uL), (aib*)o);
            delete(*(int*)((ulong)o + 4uL));
        }

        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
    }

    /// <summary>
    /// Fills _Count elements and returns _Ptr + _Count*32. For example, 2 elements return _Ptr +
    /// 64.
    /// </summary>
    public static unsafe Srv2SrvAPI.t_UploadServerSyncInformation_Elements* fzy(ahq* o, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Ptr, uint _Count, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Val)
    {
        gba(_Ptr, _Count, _Val, (aib*)o);
        return (Srv2SrvAPI.t_UploadServerSyncInformation_Elements*)((int)(_Count * 32) + (nint)_Ptr);
    }

    /// <summary>
    /// Copy-constructs a 32-byte element: the leading int is copied directly, and the part starting
    /// at offset 4 is built from the source's part through efw. gbi is the assignment counterpart.
    /// </summary>
    [SpecialName]
    public static unsafe Srv2SrvAPI.t_UploadServerSyncInformation_Elements* fuw(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* o, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* r)
    {
        *(int*)o = *(int*)r;
        efw((u*)((ulong)o + 4uL), (u*)((ulong)(nint)r + 4uL));
        return o;
    }

    /// <summary>
    /// Same teardown as fyw for aig nodes, except that the byte marking where the loop stops is at
    /// offset 45 and values are destroyed through gbk.
    /// </summary>
    public static unsafe void gau(ahk* o, aig._Node* _Rootnode)
    {
        aig._Node* ptr = _Rootnode;
        if (*(sbyte*)((ulong)(nint)_Rootnode + 45uL) == 0)
        {
            do
            {
                gau(o, *(aig._Node**)((ulong)(nint)ptr + 8uL));
                ptr = *(aig._Node**)(int*)ptr;
                gbk(_Rootnode);
                delete(_Rootnode);
                _Rootnode = ptr;
            } while (*(sbyte*)((ulong)(nint)ptr + 45uL) == 0);
        }
    }

    /// <summary>
    /// Selects the overload that takes a _Nonscalar_ptr_iterator_tag by passing a default tag. The
    /// same pattern is used by the wrappers up to gbh.
    /// </summary>
    public static unsafe void gay(Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _First, uint _Count, Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _Val, ahy* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        gbm(_First, _Count, _Val, _Al, tag);
    }

    public static unsafe void gaz(NBuffer* _First, uint _Count, NBuffer* _Val, aia* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        gbn(_First, _Count, _Val, _Al, tag);
    }

    public static unsafe void gba(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _First, uint _Count, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Val, aib* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        gbo(_First, _Count, _Val, _Al, tag);
    }

    public static unsafe Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* gbb(Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _First, Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _Last, Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _Dest)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return gbq(_First, _Last, _Dest, tag);
    }

    /// <summary>
    /// This three-argument gbc is not recursive: the added tag argument resolves to the
    /// four-argument overload further down, which does the loop.
    /// </summary>
    public static unsafe void gbc(NBuffer* _First, NBuffer* _Last, aia* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        gbc(_First, _Last, _Al, tag);
    }

    /// <summary>
    /// Assigns _Val to each 16-byte NBuffer from _First up to but not including _Last through hdw.
    /// An empty range does nothing.
    /// </summary>
    public static unsafe void gbd(NBuffer* _First, NBuffer* _Last, NBuffer* _Val)
    {
        if (_First != _Last)
        {
            do
            {
                hdw(_First, _Val);
                _First = (NBuffer*)((ulong)_First + 16uL);
            } while (_First != _Last);
        }
    }

    public static unsafe NBuffer* gbe(NBuffer* _First, NBuffer* _Last, NBuffer* _Dest)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return gbs(_First, _Last, _Dest, tag);
    }

    /// <summary>
    /// Forwards to the four-argument gbf overload through its tag parameter. It does not call
    /// itself.
    /// </summary>
    public static unsafe void gbf(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _First, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Last, aib* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        gbf(_First, _Last, _Al, tag);
    }

    /// <summary>
    /// Assigns _Val through gbi to every 32-byte element in [_First, _Last). When _First equals
    /// _Last, no element is touched.
    /// </summary>
    public static unsafe void gbg(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _First, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Last, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Val)
    {
        if (_First != _Last)
        {
            do
            {
                gbi(_First, _Val);
                _First = (Srv2SrvAPI.t_UploadServerSyncInformation_Elements*)((ulong)_First + 32uL);
            } while (_First != _Last);
        }
    }

    public static unsafe Srv2SrvAPI.t_UploadServerSyncInformation_Elements* gbh(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _First, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Last, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Dest)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return gbu(_First, _Last, _Dest, tag);
    }

    /// <summary>
    /// Assignment for a 32-byte element: the int at offset 0 is copied, then ehx is called on the
    /// sub-object at offset 4 with 0 and uint.MaxValue as its last two arguments.
    /// </summary>
    [SpecialName]
    public static unsafe Srv2SrvAPI.t_UploadServerSyncInformation_Elements* gbi(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* o, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* r)
    {
        *(int*)o = *(int*)r;
        ehx((u*)((ulong)o + 4uL), (u*)((ulong)(nint)r + 4uL), 0u, uint.MaxValue);
        return o;
    }

    /// <summary>
    /// Destroys the NCString value held 12 bytes into a tree node. fyw calls it before freeing the
    /// node.
    /// </summary>
    public static unsafe void gbj(ahu._Node* o)
    {
        ahu._Node* o2 = (ahu._Node*)((ulong)o + 12uL);
        gen((NCString*)o2);
    }

    /// <summary>
    /// Destroys a node's value at offset 12 by calling gbl, which passes the sub-object 4 bytes
    /// into that value to ehy.
    /// </summary>
    public static unsafe void gbk(aig._Node* o)
    {
        gbl((air*)((ulong)o + 12uL));
    }

    public static unsafe void gbl(air* o)
    {
        ehy((u*)((ulong)o + 4uL), true, 0u);
    }

    public static unsafe Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* gbp(Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _First, Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _Last, Srv2SrvAPI.t_GetSyncInfo_SubSystemClientData* _Dest, ahy* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return gbv(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Calls ger on each 16-byte NBuffer in [_First, _Last) in forward order. The allocator and tag
    /// arguments are not used.
    /// </summary>
    public static unsafe void gbc(NBuffer* _First, NBuffer* _Last, aia* _Al, _Nonscalar_ptr_iterator_tag tag)
    {
        if (_First != _Last)
        {
            do
            {
                ger(_First);
                _First = (NBuffer*)((ulong)_First + 16uL);
            } while (_First != _Last);
        }
    }

    public static unsafe NBuffer* gbr(NBuffer* _First, NBuffer* _Last, NBuffer* _Dest, aia* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return gbw(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Copies backward: both pointers step down 16 bytes before each hdw assignment, so the last
    /// element is copied first. When the destination range overlaps the source to its right, each
    /// source element is read before it is overwritten. The result is the lowest destination
    /// address written, for example _Dest - 32 for two elements.
    /// </summary>
    public static unsafe NBuffer* gbs(NBuffer* _First, NBuffer* _Last, NBuffer* _Dest, _Nonscalar_ptr_iterator_tag tag)
    {
        if (_First != _Last)
        {
            do
            {
                _Last = (NBuffer*)((ulong)_Last - 16uL);
                _Dest = (NBuffer*)((ulong)_Dest - 16uL);
                hdw(_Dest, _Last);
            } while (_Last != _First);
        }

        return _Dest;
    }

    /// <summary>
    /// Runs fux on every 32-byte element of the range in order. fzx uses it before freeing storage.
    /// </summary>
    public static unsafe void gbf(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _First, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Last, aib* _Al, _Nonscalar_ptr_iterator_tag tag)
    {
        if (_First != _Last)
        {
            do
            {
                fux(_First);
                _First = (Srv2SrvAPI.t_UploadServerSyncInformation_Elements*)((ulong)_First + 32uL);
            } while (_First != _Last);
        }
    }

    public static unsafe Srv2SrvAPI.t_UploadServerSyncInformation_Elements* gbt(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _First, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Last, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Dest, aib* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return gbx(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Backward copy for 32-byte elements using gbi, with the same order and return rule as gbs.
    /// Three elements end at _Dest - 96.
    /// </summary>
    public static unsafe Srv2SrvAPI.t_UploadServerSyncInformation_Elements* gbu(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _First, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Last, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Dest, _Nonscalar_ptr_iterator_tag tag)
    {
        if (_First != _Last)
        {
            do
            {
                _Last = (Srv2SrvAPI.t_UploadServerSyncInformation_Elements*)((ulong)_Last - 32uL);
                _Dest = (Srv2SrvAPI.t_UploadServerSyncInformation_Elements*)((ulong)_Dest - 32uL);
                gbi(_Dest, _Last);
            } while (_Last != _First);
        }

        return _Dest;
    }

    /// <summary>
    /// Constructs an NBuffer in place from _Val through geq when _Ptr is non-null. The flag becomes
    /// true on both normal paths, so the finally block only calls delete(ptr, _Ptr) when geq
    /// throws.
    /// </summary>
    public static unsafe void gby(NBuffer* _Ptr, NBuffer* _Val)
    {
        NBuffer* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                geq(_Ptr, _Val);
                flag = true;
            }
            else
            {
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Same guarded in-place construction for a 32-byte element, using fuw as the copy step.
    /// </summary>
    public static unsafe void gbz(Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Ptr, Srv2SrvAPI.t_UploadServerSyncInformation_Elements* _Val)
    {
        Srv2SrvAPI.t_UploadServerSyncInformation_Elements* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                fuw(_Ptr, _Val);
                flag = true;
            }
            else
            {
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Reads the 32-bit value at offset 292 of the volume information block.
    /// </summary>
    public static unsafe uint gcb(DNetVolumeInformation* o)
    {
        return (uint)(*(int*)((ulong)o + 292uL));
    }

    /// <summary>
    /// Passes the collection base embedded at offset 280 of the volume information to gvl,
    /// reinterpreting info as a void** slot for the result.
    /// </summary>
    public static unsafe int gcc(DNetVolumeInformation* o, uint index, NCString* name, DNetSnapshotInformation** info, bool* ownership)
    {
        return gvl((DNetCollectionBase*)((ulong)o + 280uL), index, name, (void**)info, ownership);
    }

    /// <summary>
    /// Builds an empty array by asking gcz for capacity 0, which clears the three pointers and
    /// allocates nothing.
    /// </summary>
    [SpecialName]
    public static unsafe i* gcn(i* o)
    {
        gcz(o, 0u);
        return o;
    }

    public static unsafe void gco(i* o)
    {
        gda(o);
    }

    /// <summary>
    /// Sets offset 4 from gdg(o) and zeroes offset 8. gdh later frees the pointer at offset 4 and
    /// clears it.
    /// </summary>
    [SpecialName]
    public static unsafe ajb* gcr(ajb* o)
    {
        *(int*)((ulong)o + 4uL) = gdg(o);
        *(int*)((ulong)o + 8uL) = 0;
        return o;
    }

    public static unsafe void gcs(ajb* o)
    {
        gdh(o);
    }

    /// <summary>
    /// Advances the iterator's address in place by one 28-byte element, matching the element size
    /// gdc allocates for.
    /// </summary>
    public static unsafe dy.iterator* gcu(dy.iterator* o)
    {
        *(int*)o = *(int*)o + 28;
        return o;
    }

    /// <summary>
    /// Capacity in 4-byte slots, computed as (offset 12 minus offset 4) &gt;&gt; 2.
    /// </summary>
    public static unsafe uint gcw(i* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 12uL) - (int)num >> 2;
        return (uint)num2;
    }

    public static unsafe uint gcx(i* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        int num2;
        if (num == 0)
        {
            num2 = 0;
            return (uint)num2;
        }

        num2 = *(int*)((ulong)o + 8uL) - (int)num >> 2;
        return (uint)num2;
    }

    /// <summary>
    /// Buy routine for 4-byte elements, identical in arithmetic to fzd but calling gdj on overflow.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool gcz(i* o, uint _Capacity)
    {
        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
        if (_Capacity == 0)
        {
            return false;
        }

        if (1073741823 < _Capacity)
        {
            gdj(o);
        }

        int num = @new(_Capacity * 4);
        *(int*)((ulong)o + 4uL) = num;
        *(int*)((ulong)o + 8uL) = num;
        *(int*)((ulong)o + 12uL) = (int)(_Capacity * 4) + num;
        return true;
    }

    /// <summary>
    /// Frees the int buffer with no per-element work, because the elements need no cleanup, and
    /// resets the pointers.
    /// </summary>
    public static unsafe void gda(i* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        if (num != 0)
        {
            delete(num);
        }

        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
    }

    /// <summary>
    /// Fills _Count ints with *_Val and returns _Ptr + _Count*4.
    /// </summary>
    public static unsafe int* gdb(i* o, int* _Ptr, uint _Count, int* _Val)
    {
        gds(_Ptr, _Count, _Val, (gk*)o);
        return (int*)((int)(_Count * 4) + (nint)_Ptr);
    }

    /// <summary>
    /// Buy routine for 28-byte elements. 153391689 times 28 is 4294967292, just under 2^32, so it
    /// is the largest count whose byte size fits in 32 bits, and larger counts call gdk.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool gdc(ajj* o, uint _Capacity)
    {
        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
        if (_Capacity == 0)
        {
            return false;
        }

        if (153391689 < _Capacity)
        {
            gdk(o);
        }

        int num = @new(_Capacity * 28);
        *(int*)((ulong)o + 4uL) = num;
        *(int*)((ulong)o + 8uL) = num;
        *(int*)((ulong)o + 12uL) = (int)(_Capacity * 28) + num;
        return true;
    }

    /// <summary>
    /// Destroys each element in [offset 4, offset 8) through gdu before freeing the block and
    /// zeroing the pointers.
    /// </summary>
    public static unsafe void gdd(ajj* o)
    {
        uint num = (uint)(*(int*)((ulong)o + 4uL));
        if (num != 0)
        {
            gdu((h*)num, *(h**)(int*)((ulong)o + 8uL), (aji*)o);
            delete(*(int*)((ulong)o + 4uL));
        }

        *(int*)((ulong)o + 4uL) = 0;
        *(int*)((ulong)o + 8uL) = 0;
        *(int*)((ulong)o + 12uL) = 0;
    }

    /// <summary>
    /// gdl runs before the delete, so it still has the pointer at offset 4 to work with. That
    /// pointer is then freed and cleared.
    /// </summary>
    public static unsafe void gdh(ajb* o)
    {
        gdl(o);
        delete(*(void**)(int*)((ulong)o + 4uL));
        *(int*)((ulong)o + 4uL) = 0;
    }

    /// <summary>
    /// Initialises a node with its next link at offset 0, its previous link at offset 4 and a copy
    /// of _Myvalarg built through gcf at offset 8. gdv destroys that same value.
    /// </summary>
    [SpecialName]
    public static unsafe ajm._Node* gdp(ajm._Node* o, ajm._Node* _Nextarg, ajm._Node* _Prevarg, ServerInfo* _Myvalarg)
    {
        *(ajm._Node**)(int*)o = _Nextarg;
        *(ajm._Node**)(int*)((ulong)o + 4uL) = _Prevarg;
        gcf((ServerInfo*)((ulong)o + 8uL), _Myvalarg);
        return o;
    }

    /// <summary>
    /// Scalar ints use the _Scalar_ptr_iterator_tag overloads, which here skip per-element
    /// construction (gdx) or use memmove (gdy).
    /// </summary>
    public static unsafe void gds(int* _First, uint _Count, int* _Val, gk* _Al)
    {
        _Scalar_ptr_iterator_tag tag = default(_Scalar_ptr_iterator_tag);
        gdx(_First, _Count, _Val, _Al, tag);
    }

    public static unsafe int* gdt(int* _First, int* _Last, int* _Dest)
    {
        _Scalar_ptr_iterator_tag tag = default(_Scalar_ptr_iterator_tag);
        return gdy(_First, _Last, _Dest, tag);
    }

    public static unsafe void gdu(h* _First, h* _Last, aji* _Al)
    {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        gdu(_First, _Last, _Al, tag);
    }

    public static unsafe void gdv(ajm._Node* o)
    {
        gcg((ServerInfo*)((ulong)o + 8uL));
    }

    public static unsafe int* gdw(int* _First, int* _Last, int* _Dest, gk* _Al)
    {
        _Scalar_ptr_iterator_tag tag = default(_Scalar_ptr_iterator_tag);
        return gdz(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Ignores the allocator and tag and fills through gea.
    /// </summary>
    public static unsafe void gdx(int* _First, uint _Count, int* _Val, gk* allocator, _Scalar_ptr_iterator_tag tag)
    {
        gea(_First, _Count, _Val);
    }

    /// <summary>
    /// Scalar backward copy in one memmove. The byte count is the element count times 4, and the
    /// data lands ending exactly at _Dest. For example, _First 0x100 and _Last 0x10C give 12 bytes
    /// copied to _Dest - 12, which is also the return value. memmove handles overlapping ranges.
    /// </summary>
    public static unsafe int* gdy(int* _First, int* _Last, int* _Dest, _Scalar_ptr_iterator_tag tag)
    {
        uint val = (uint)((int)((nint)_Last - (nint)_First >> 2) * 4);
        return (int*)memmove((void*)((int)_Dest - (int)val), _First, val);
    }
}
