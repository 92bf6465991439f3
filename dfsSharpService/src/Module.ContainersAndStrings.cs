internal partial class Module {
    /// <summary>
    /// Returns how many 32-byte elements lie between the start pointer at offset 4 and the pointer
    /// at offset 8. A null start means no storage, so the count is 0 and offset 8 is not read.
    /// </summary>
    public static unsafe uint ehi(std.km* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            // Subtraction binds tighter than the shift, so this is (end − start) >> 5; e.g. start
            // 0x1000 and end 0x1060 give 0x60 >> 5 = 3.
            count = *(int*)((byte*)o + 8) - (int) first >> 5;
        }
        return (uint)count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe dx* ehk(dx* o, dx* @ref)
    {
        int pointer = *(int*)@ref;
        *(int*)o = pointer;
        if (pointer != 0)
        {
            InterlockedIncrement(pointer + 4);
        }
        return o;
    }

    /// <summary>
    /// Hands the pointer held in o to dxy, skipping a null pointer. o itself is not cleared here.
    /// </summary>
    public static unsafe void ehl(dw* o)
    {
        uint target = (uint)*(int*)o;
        if (target != 0)
        {
            dxy(target);
        }
        return;
    }

    /// <summary>
    /// Stores pTarget into o and, for a non-null target, atomically bumps the counter at byte 4 of
    /// the target. This mirrors ehk but takes a raw object pointer instead of another holder.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe dw* ehm(dw* o, DServerService* pTarget)
    {
        *(int*)o = (int)pTarget;
        if (pTarget != null)
        {
            InterlockedIncrement((int*)((byte*)pTarget + 4));
        }
        return o;
    }

    /// <summary>
    /// Forwards to eji, which empties the container and frees its head node.
    /// </summary>
    public static unsafe void eho(std.ez* o)
    {
        eji(o);
        return;
    }

    /// <summary>
    /// Same counting as ehi but with 4-byte elements, computed as (end − start) &gt;&gt; 2; a
    /// 12-byte span yields 3.
    /// </summary>
    public static unsafe uint ehp(std.fh* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((byte*)o + 8) - (int) first >> 2;
        }
        return (uint)count;
    }

    /// <summary>
    /// Dereferences the iterator; its only state is the current element address stored in its first
    /// four bytes.
    /// </summary>
    public static unsafe DGenRptConfig.Column* ehr(std.fr.iterator* o)
    {
        return (DGenRptConfig.Column*)*(int*)o;
    }

    /// <summary>
    /// Advances by one element. The 36-byte stride matches the Column layout that elt copies, whose
    /// last field starts at byte 32.
    /// </summary>
    public static unsafe std.fr.iterator* ehs(std.fr.iterator* o)
    {
        *(int*)o = *(int*)o + 36;
        return o;
    }

    /// <summary>
    /// Iterator inequality: true when the two stored addresses differ, false when both name the
    /// same element.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool eht(std.fr.const_iterator* o, std.fr.const_iterator* _Right)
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
    /// Measures the null-terminated narrow string with strlen, then delegates to the three-argument
    /// ehu overload.
    /// </summary>
    public static unsafe std.h* ehu(std.h* o, sbyte* _Ptr)
    {
        uint length = strlen(_Ptr);
        return ehu(o, _Ptr, length);
    }

    /// <summary>
    /// While the capacity field at offset 24 is below 16, characters live inline starting at offset
    /// 4. From 16 on, offset 4 instead holds a pointer to heap storage. hmz makes the same choice.
    /// </summary>
    public static unsafe sbyte* ehw(std.h* o)
    {
        void* buffer;
        if (16 <= (uint)*(int*)((byte*)o + 24)) // offset 24 is o.res
        {
            buffer = (void*)*(int*)((byte*)o + 4);
        }
        else
        {
            buffer = (byte*)o + 4;
        }
        return (sbyte*)buffer;
    }

    /// <summary>
    /// Wide counterpart of ehu: the length comes from wcslen, then the length-taking ehx overload
    /// does the work.
    /// </summary>
    public static unsafe std.u* ehx(std.u* o, ushort* _Ptr)
    {
        return ehx(o, _Ptr, wcslen(_Ptr));
    }

    /// <summary>
    /// Wide version of ehw. The inline limit is 8 because the same inline bytes hold half as many
    /// 2-byte characters.
    /// </summary>
    public static unsafe ushort* ehz(std.u* o)
    {
        void* buffer;
        if (8 <= (uint)*(int*)((byte*)o + 24)) // offset 24 is 'o.res'
        {
            buffer = (void*)*(int*)((byte*)o + 4);
        }
        else
        {
            buffer = (byte*)o + 4;
        }
        return (ushort*)buffer;
    }

    /// <summary>
    /// Same as ehk for another holder type: copies the pointer and increments the counter at offset
    /// 4 of a non-null target.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe co* eic(co* o, co* @ref)
    {
        int pointer = *(int*)@ref;
        *(int*)o = pointer;
        if (pointer != 0)
        {
            InterlockedIncrement(pointer + 4);
        }
        return o;
    }

    /// <summary>
    /// Counts 48-byte slots between the start pointer and the pointer at offset 12, i.e. the room
    /// in the block rather than the elements in use; a 144-byte span gives 3.
    /// </summary>
    public static unsafe uint eid(std.hx* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = (*(int*)((byte*)o + 12) - (int) first) / 48;
        }
        return (uint)count;
    }

    /// <summary>
    /// Allocates room for _Capacity 48-byte elements. The three pointers are zeroed first so that a
    /// zero request leaves an empty object; that case returns false with nothing allocated.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool eif(std.hx* o, uint _Capacity)
    {
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        if (_Capacity == 0)
        {
            return false;
        }
        // 89478485 is the largest count whose byte size fits in 32 bits (89478485 × 48 =
        // 4294967280), so larger requests go to ejo before allocation.
        if (89478485 < _Capacity)
        {
            ejo(o);
        }
        // After allocation, start and end-of-elements both point at the new block (empty, with
        // room). End-of-storage is start plus _Capacity × 48, e.g. start + 144 for 3.
        nvScheduler2.NSchedule* storage = fmp(_Capacity, 0);
        *(int*)((byte*)o + 4) = (int)storage;
        *(int*)((byte*)o + 8) = (int)storage;
        *(int*)((byte*)o + 12) = (int) (_Capacity * 48 + (uint) storage);
        return true;
    }

    /// <summary>
    /// Runs fml over [start, end-of-elements), frees the block, then zeroes all three pointers so
    /// that a second call does nothing and the counters report 0. The elements are processed before
    /// their storage is deleted.
    /// </summary>
    public static unsafe void eig(std.hx* o)
    {
        uint first;
        first = (uint)*(int*)((byte*)o + 4);
        if (first != 0)
        {
            fml(first, *(int*)((byte*)o + 8), (std.hw*)o);
            delete(*(int*)((byte*)o + 4));
        }
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        return;
    }

    /// <summary>
    /// Passes the _Count slots starting at _Ptr, plus _Val, to fna and returns the address just
    /// past them using the 48-byte stride.
    /// </summary>
    public static unsafe nvScheduler2.NSchedule* eih(std.hx* o, nvScheduler2.NSchedule* _Ptr, uint _Count, nvScheduler2.NSchedule* _Val)
    {
        fna(_Ptr, _Count, _Val, (std.hw*)o);
        return (nvScheduler2.NSchedule*)((byte*)_Ptr + _Count * 48);
    }

    /// <summary>
    /// Same teardown as eig: gjg runs over the used range, the block is freed, and the pointers are
    /// reset to zero.
    /// </summary>
    public static unsafe void eik(std.kh* o)
    {
        uint first;
        first = (uint)*(int*)((byte*)o + 4);
        if (first != 0)
        {
            gjg(first, *(int*)((byte*)o + 8), (std.pe*)o);
            delete(*(int*)((byte*)o + 4));
        }
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        return;
    }

    /// <summary>
    /// Slot count with 16-byte elements, measured up to the end-of-storage pointer at offset 12.
    /// </summary>
    public static unsafe uint eil(std.ki* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((byte*)o + 12) - (int) first >> 4;
        }
        return (uint)count;
    }

    /// <summary>
    /// Counterpart of eil that measures to offset 8, the end of the used elements; a 48-byte span
    /// gives 3.
    /// </summary>
    public static unsafe uint eim(std.ki* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((byte*)o + 8) - (int) first >> 4;
        }
        return (uint)count;
    }

    /// <summary>
    /// Teardown: gic processes [start, end-of-elements), the block is deleted, and the three
    /// pointers are cleared.
    /// </summary>
    public static unsafe void eio(std.ki* o)
    {
        uint first;
        first = (uint)*(int*)((byte*)o + 4);
        if (first != 0)
        {
            gic(first, *(int*)((byte*)o + 8), (std.pf*)o);
            delete(*(int*)((byte*)o + 4));
        }
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        return;
    }

    /// <summary>
    /// Hands the slots and _Val to ghz, then returns _Ptr advanced by _Count 16-byte elements
    /// (_Count &lt;&lt; 4).
    /// </summary>
    public static unsafe DGenRptConfig.FileFilterTime* eip(std.ki* o, DGenRptConfig.FileFilterTime* _Ptr, uint _Count, DGenRptConfig.FileFilterTime* _Val)
    {
        ghz(_Ptr, _Count, _Val, (std.pf*)o);
        return (DGenRptConfig.FileFilterTime*)((byte*)_Ptr + (_Count << 4));
    }

    /// <summary>
    /// Slot count up to offset 12 with 8-byte elements.
    /// </summary>
    public static unsafe uint eiq(std.kj* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((byte*)o + 12) - (int) first >> 3;
        }
        return (uint)count;
    }

    /// <summary>
    /// Used-element count up to offset 8 with 8-byte elements; a 40-byte span gives 5.
    /// </summary>
    public static unsafe uint eir(std.kj* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((byte*)o + 8) - (int) first >> 3;
        }
        return (uint)count;
    }

    /// <summary>
    /// Teardown through gie, deletion of the block, then pointer reset.
    /// </summary>
    public static unsafe void eit(std.kj* o)
    {
        uint first;
        first = (uint)*(int*)((byte*)o + 4);
        if (first != 0)
        {
            gie(first, *(int*)((byte*)o + 8), (std.pg*)o);
            delete(*(int*)((byte*)o + 4));
        }
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        return;
    }

    /// <summary>
    /// Same as eip with an 8-byte stride (_Count &lt;&lt; 3).
    /// </summary>
    public static unsafe DGenRptConfig.FileFilterAttr* eiu(std.kj* o, DGenRptConfig.FileFilterAttr* _Ptr, uint _Count, DGenRptConfig.FileFilterAttr* _Val)
    {
        gia(_Ptr, _Count, _Val, (std.pg*)o);
        return (DGenRptConfig.FileFilterAttr*)((byte*)_Ptr + (_Count << 3));
    }

    /// <summary>
    /// Slot count with 12-byte elements. Division is used here because 12 is not a power of two.
    /// </summary>
    public static unsafe uint eiv(std.kk* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = (*(int*)((byte*)o + 12) - (int) first) / 12;
        }
        return (uint)count;
    }

    /// <summary>
    /// Used-element count with 12-byte elements; 36 bytes gives 3.
    /// </summary>
    public static unsafe uint eiw(std.kk* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = (*(int*)((byte*)o + 8) - (int) first) / 12;
        }
        return (uint)count;
    }

    /// <summary>
    /// Teardown through gig, delete, then pointer reset.
    /// </summary>
    public static unsafe void eiy(std.kk* o)
    {
        uint first;
        first = (uint)*(int*)((byte*)o + 4);
        if (first != 0)
        {
            gig(first, *(int*)((byte*)o + 8), (std.ph*)o);
            delete(*(int*)((byte*)o + 4));
        }
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        return;
    }

    /// <summary>
    /// Returns _Ptr advanced by _Count 12-byte elements after handing them to gib.
    /// </summary>
    public static unsafe DGenRptConfig.FileFilterSize* eiz(std.kk* o, DGenRptConfig.FileFilterSize* _Ptr, uint _Count, DGenRptConfig.FileFilterSize* _Val)
    {
        gib(_Ptr, _Count, _Val, (std.ph*)o);
        return (DGenRptConfig.FileFilterSize*)((byte*)_Ptr + _Count * 12);
    }

    /// <summary>
    /// Slot count with 36-byte Column elements, measured to the pointer at offset 12.
    /// </summary>
    public static unsafe uint eja(std.fr* o)
    {
        uint first;
        int count;
        first = (uint)*(int*)((byte*)o + 4);
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = (*(int*)((byte*)o + 12) - (int) first) / 36;
        }
        return (uint)count;
    }

    /// <summary>
    /// Column version of eif: zeroes the pointers, rejects a zero request with false, allocates
    /// through gfg, and sets end-of-storage to start + _Capacity × 36.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ejc(std.fr* o, uint _Capacity)
    {
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        if (_Capacity == 0)
        {
            return false;
        }
        // 119304647 × 36 = 4294967292, the largest such product under 2^32, so bigger counts go to
        // eka. ejy reports this same limit.
        if (119304647 < _Capacity)
        {
            eka(o);
        }
        DGenRptConfig.Column* storage = gfg(_Capacity, 0);
        *(int*)((byte*)o + 4) = (int)storage;
        *(int*)((byte*)o + 8) = (int)storage;
        *(int*)((byte*)o + 12) = (int) (_Capacity * 36 + (uint) storage);
        return true;
    }

    /// <summary>
    /// Runs gjd over the Column range [_First, _Last) without freeing memory.
    /// </summary>
    public static unsafe void ejd(std.fr* o, DGenRptConfig.Column* _First, DGenRptConfig.Column* _Last)
    {
        gjd(_First, _Last, (std.kl*)o);
        return;
    }

    /// <summary>
    /// Column teardown: gjd over the used range, free, then zero all pointers.
    /// </summary>
    public static unsafe void eje(std.fr* o)
    {
        uint first;
        first = (uint)*(int*)((byte*)o + 4);
        if (first != 0)
        {
            gjd(first, *(int*)((byte*)o + 8), (std.kl*)o);
            delete(*(int*)((byte*)o + 4));
        }
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        return;
    }

    /// <summary>
    /// Hands the range to gje and returns the address _Count Columns (36 bytes each) past _Ptr.
    /// </summary>
    public static unsafe DGenRptConfig.Column* ejf(std.fr* o, DGenRptConfig.Column* _Ptr, uint _Count, DGenRptConfig.Column* _Val)
    {
        gje(_Ptr, _Count, _Val, (std.kl*)o);
        return (DGenRptConfig.Column*)((byte*)_Ptr + _Count * 36);
    }

    /// <summary>
    /// Component teardown via gjz over the used range before delete. The pointers are zeroed
    /// afterwards whether or not storage existed.
    /// </summary>
    public static unsafe void ejg(std.km* o)
    {
        uint first;
        first = (uint)*(int*)((byte*)o + 4);
        if (first != 0)
        {
            gjz(first, *(int*)((byte*)o + 8), (std.pi*)o);
            delete(*(int*)((byte*)o + 4));
        }
        *(int*)((byte*)o + 4) = 0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        return;
    }

    /// <summary>
    /// eke runs first, while the head node at offset 4 is still valid. gfk is then applied to the
    /// head's two pointer fields, the head is deleted, and the field is nulled so that later calls
    /// see no head.
    /// </summary>
    public static unsafe void eji(std.ez* o)
    {
        eke(o);
        gfk(*(int*)((byte*)o + 4));
        gfk(*(int*)((byte*)o + 4) + 4);
        delete(*(int*)((byte*)o + 4));
        *(int*)((byte*)o + 4) = 0;
        return;
    }

    /// <summary>
    /// Removes up to _Count characters from the narrow string, starting at _Off. The size lives at
    /// offset 20; an offset beyond it is passed to ghp.
    /// </summary>
    public static unsafe std.h* ejj(std.h* o, uint _Off, uint _Count)
    {
        uint remaining;
        uint newSize;
        if ((uint)*(int*)((byte*)o + 20) < _Off)
        {
            ghp((std._String_base*)o);
        }
        // The count is clamped to what lies after _Off, so erasing past the end trims to the end;
        // size 10, _Off 7, _Count 5 removes 3.
        remaining = (uint)*(int*)((byte*)o + 20) - _Off;
        if (remaining < _Count)
        {
            _Count = remaining;
        }
        if (0 < _Count)
        {
            // Slides the tail after the removed run down over it, using memmove because source and
            // destination overlap. The size then shrinks and a terminator is written at the new
            // end; in the example, 0 bytes move, the size becomes 7 and index 7 gets 0.
            memmove((void*)(hmz(o) + _Off), (void*)(hmz(o) + _Off + _Count), remaining - _Count);
            newSize = (uint)*(int*)((byte*)o + 20) - _Count;
            *(int*)((byte*)o + 20) = (int)newSize;
            *(hmz(o) + newSize) = 0;
        }
        return o;
    }

    /// <summary>
    /// Prepares storage for _Newsize characters and returns true only for a nonzero size. Sizes
    /// above 4294967294 are passed to ghy first.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ejk(std.h* o, uint _Newsize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Trim)
    {
        if (4294967294 < _Newsize)
        {
            ghy((std._String_base*)o);
        }
        // If the capacity at offset 24 is smaller than the request, ekk grows the buffer while
        // keeping the current size. Otherwise, a zero request without trimming empties the string
        // in place by zeroing the size and writing a terminator.
        if ((uint)*(int*)((byte*)o + 24) < _Newsize) // offset 24 is o.res
        {
            ekk(o, _Newsize, (uint)*(int*)((byte*)o + 20));
        }
        else if (_Trim && _Newsize < 16)
        {
            // A trimmed request under 16 fits inline. ehv is given the smaller of the request and
            // the current size as the number of characters to keep; size 20 with request 5 keeps
            // 5.
            uint keep;
            uint size = (uint)*(int*)((byte*)o + 20);
            if (_Newsize < size)
            {
                keep = _Newsize;
            }
            else
            {
                keep = size;
            }
            ehv(o, true, keep);
        }
        else if (_Newsize == 0)
        {
            *(int*)((byte*)o + 20) = 0; // offset 20 is o.Mysize
            *hmz(o) = 0;
        }
        return 0 < _Newsize;
    }

    /// <summary>
    /// Same inline-versus-heap choice as ehw; ejj, ejk and ekl read characters through it.
    /// </summary>
    public static unsafe sbyte* hmz(std.h* o)
    {
        void* buffer;
        if (16 <= (uint)*(int*)((byte*)o + 24)) // offset 24 is 'o.res'
        {
            buffer = (void*)*(int*)((byte*)o + 4);
        }
        else
        {
            buffer = (byte*)o + 4;
        }
        return (sbyte*)buffer;
    }

    /// <summary>
    /// Wide counterpart of ejj: same bounds check, clamp and overlapping move, but the byte count
    /// is doubled (&lt;&lt; 1) because each character is 2 bytes. ejm then stores the reduced size
    /// and the terminator.
    /// </summary>
    public static unsafe std.u* ejl(std.u* o, uint _Off, uint _Count)
    {
        uint remaining;
        if ((uint)*(int*)((byte*)o + 20) < _Off) // 'o.Mysize'
        {
            ghp((std._String_base*)o);
        }
        remaining = (uint)*(int*)((byte*)o + 20) - _Off;
        if (remaining < _Count)
        {
            _Count = remaining;
        }
        if (0 < _Count)
        {
            memmove((void*)(hna(o) + _Off), (void*)(hna(o) + _Off + _Count), remaining - _Count << 1);
            ejm(o, (uint)*(int*)((byte*)o + 20) - _Count);
        }
        return o;
    }

    /// <summary>
    /// Writes _Newsize into the size field and a zero character at that index; _Newsize must be
    /// within the current capacity.
    /// </summary>
    public static unsafe void ejm(std.u* o, uint _Newsize)
    {
        *(int*)((byte*)o + 20) = (int)_Newsize;
        *(hna(o) + _Newsize) = 0;
    }

    /// <summary>
    /// Wide storage accessor, identical in logic to ehz.
    /// </summary>
    public static unsafe ushort* hna(std.u* o)
    {
        void* buffer;
        if (8 <= (uint)*(int*)((byte*)o + 24)) // 'o.res'
        {
            buffer = (void*)*(int*)((byte*)o + 4);
        }
        else
        {
            buffer = (byte*)o + 4;
        }
        return (ushort*)buffer;
    }

    /// <summary>
    /// Returns the address of the pointer field at byte 4 of a tree node.
    /// </summary>
    public static unsafe std.og._Node** ejp(std.og._Node* _Pnode)
    {
        return (std.og._Node**)((byte*)_Pnode + 4);
    }

    /// <summary>
    /// Returns the address of the node's right-child pointer at byte 8, the link ekx recurses into.
    /// </summary>
    public static unsafe std.og._Node** ejq(std.og._Node* _Pnode)
    {
        return (std.og._Node**)((byte*)_Pnode + 8)/*_Right*/;
    }

    /// <summary>
    /// Runs gjg over the WizPage range [_First, _Last).
    /// </summary>
    public static unsafe void eju(std.kh* o, DGenRptConfig.WizPage* _First, DGenRptConfig.WizPage* _Last)
    {
        gjg(_First, _Last, (std.pe*)o);
        return;
    }

    /// <summary>
    /// Reports the fixed maximum count of 36-byte Columns, the same bound ejc checks; o is not
    /// read.
    /// </summary>
    public static unsafe uint ejy(std.fr* o)
    {
        return 119304647;
    }

    /// <summary>
    /// Frees Column storage; the count argument is ignored because delete needs none.
    /// </summary>
    public static unsafe void ekb(std.kl* o, DGenRptConfig.Column* _Ptr, uint __unnamed001)
    {
        delete((void*)_Ptr);
        return;
    }

    /// <summary>
    /// Column storage comes from gfg, as in ejc.
    /// </summary>
    public static unsafe DGenRptConfig.Column* ekc(std.kl* o, uint _Count)
    {
        return gfg(_Count, 0);
    }

    /// <summary>
    /// Runs gjz over the Component range [_First, _Last).
    /// </summary>
    public static unsafe void ekd(std.km* o, DGenRptConfig.Component* _First, DGenRptConfig.Component* _Last)
    {
        gjz(_First, _Last, (std.pi*)o);
        return;
    }

    /// <summary>
    /// Moves the iterator by _Off elements of 36 bytes; a negative _Off moves backwards, so −2
    /// subtracts 72.
    /// </summary>
    public static unsafe std.fr.iterator* ekg(std.fr.iterator* o, int _Off)
    {
        *(int*)o = *(int*)o + _Off * 36;
        return o;
    }

    /// <summary>
    /// True when _Ptr lies within the current characters [start, start + size); the terminator
    /// position itself is outside.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ekl(std.h* o, sbyte* _Ptr)
    {
        if (_Ptr >= hmz(o) && _Ptr < hmz(o) + *(int*)((byte*)o + 20))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wide version of ejk: the limit is 2147483646 characters, the inline threshold is 8, growth
    /// goes through ekw and trimming through ehy. A zero request that neither grows nor trims
    /// empties the string via ejm.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ekm(std.u* o, uint _Newsize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Trim)
    {
        if (2147483646 < _Newsize)
        {
            ghy((std._String_base*)o);
        }
        if ((uint)*(int*)((byte*)o + 24) < _Newsize) // offset 24 is o.res
        {
            ekw(o, _Newsize, (uint)*(int*)((byte*)o + 20));
        }
        else if (_Trim && _Newsize < 8)
        {
            // keep is the smaller of the request and the current size; size 6 with request 3 keeps
            // 3.
            uint keep;
            uint size = (uint)*(int*)((byte*)o + 20);
            if (_Newsize < size)
            {
                keep = _Newsize;
            }
            else
            {
                keep = size;
            }
            ehy(o, true, keep);
        }
        else if (_Newsize == 0)
        {
            ejm(o, 0);
        }
        return 0 < _Newsize;
    }

    /// <summary>
    /// Same containment test as ekl on 2-byte characters. Pointer arithmetic on ushort scales the
    /// size by 2.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ekn(std.u* o, ushort* _Ptr)
    {
        if (_Ptr >= hna(o) && _Ptr < hna(o) + *(int*)((byte*)o + 20))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the address of the node's byte at offset 33, the flag ekx tests to stop the walk.
    /// </summary>
    public static unsafe sbyte* eko(std.og._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 33)/*isnil*/;
    }

    /// <summary>
    /// Frees a subtree. Each pass recurses into the right child, steps to the left child, then runs
    /// fnf on the current node and deletes it. Only right branches recurse; the left spine is
    /// walked in a loop. A node whose byte 33 is nonzero ends the walk and is not freed.
    /// </summary>
    public static unsafe void ekx(std.jx* o, std.og._Node* _Rootnode)
    {
        std.og._Node* left = _Rootnode;
        if (*((sbyte*)_Rootnode + 33) == 0) // _Rootnode.isnil
        {
            do
            {
                // On the first pass left equals _Rootnode, so this reads the root's right child;
                // afterwards left is the next node down the left spine.
                ekx(o, *(std.og._Node**)((byte*)left + 8) /*_Right*/);
                // The left link is read before the node is deleted, since it cannot be read
                // afterwards.
                left = *(std.og._Node**)left /*_Left*/;
                fnf(_Rootnode);
                delete((void*)_Rootnode);
                _Rootnode = left;
            }
            while (*((sbyte*)left + 33) == 0); // left.isnil
        }
    }

    /// <summary>
    /// Same subtree teardown as ekx for nodes whose flag is at byte 17, calling gfp on each node
    /// before deleting it.
    /// </summary>
    public static unsafe void elc(std.du* o, std.ml._Node* _Rootnode)
    {
        std.ml._Node* left = _Rootnode;
        if (*((sbyte*)_Rootnode + 17) == 0) // _Rootnode.isnil
        {
            do
            {
                elc(o, *(std.ml._Node**)((byte*)left + 8) /*_Right*/);
                left = *(std.ml._Node**)left /*_Left*/;
                gfp(_Rootnode);
                delete((void*)_Rootnode);
                _Rootnode = left;
            }
            while (*((sbyte*)left + 17) == 0); // left.isnil
        }
    }

    /// <summary>
    /// Writes the 4 bytes at t into buff as lowercase hexadecimal without leading zeros, followed
    /// by a 0 terminator, and returns 0. buff needs room for 9 characters.
    /// </summary>
    public static unsafe int eli(int* t, ushort* buff)
    {
        int length;
        int lowDigit;
        int highDigit;
        int index;
        bool skipping = true;
        length = 0;
        // Bytes are read from the highest address down, which on a little-endian machine gives the
        // most significant byte first.
        index = 3;
        do
        {
            byte low;
            byte high;
            byte value = *((byte*)t + index);
            high = (byte)(value >> 4);
            low = (byte)(value & 15);
            // skipping stays true until the first nonzero nibble; after that, every nibble is
            // written, so inner zeros survive. 0x00001A2F yields "1a2f".
            if (0 < high || !skipping)
            {
                highDigit = high + 48;
                // Values 0–9 map to '0'–'9' (48–57). Values 10–15 land on 58–63, and adding 39
                // shifts them to 'a'–'f'; 11 → 59 → 98, 'b'.
                if (57 < highDigit)
                {
                    highDigit = highDigit + 39;
                }
                buff[length] = (ushort)(sbyte)highDigit;
                length = length + 1;
                skipping = false;
            }
            if (0 < low || !skipping)
            {
                lowDigit = low + 48;
                if (57 < lowDigit)
                {
                    lowDigit = lowDigit + 39;
                }
                buff[length] = (ushort)(sbyte)lowDigit;
                length = length + 1;
                skipping = false;
            }
            index = index + -1;
        } while (-1 < index);
        // An all-zero value writes nothing in the loop, so a single '0' is stored.
        if (length == 0)
        {
            *buff = 48;
            length = 1;
        }
        buff[length] = 0;
        return 0;
    }

    /// <summary>
    /// 8-byte variant of eli for long, walking bytes 7 down to 0, so buff needs 17 characters
    /// including the terminator. −1 gives sixteen 'f'.
    /// </summary>
    public static unsafe int ell(long* t, ushort* buff)
    {
        int length;
        int lowDigit;
        int highDigit;
        int index;
        bool skipping = true;
        length = 0;
        index = 7;
        do
        {
            byte low;
            byte high;
            byte value = *((byte*)t + index);
            high = (byte)(value >> 4);
            low = (byte)(value & 15);
            if (0 < high || !skipping)
            {
                highDigit = high + 48;
                if (57 < highDigit)
                {
                    highDigit = highDigit + 39;
                }
                buff[length] = (ushort)(sbyte)highDigit;
                length = length + 1;
                skipping = false;
            }
            if (0 < low || !skipping)
            {
                lowDigit = low + 48;
                if (57 < lowDigit)
                {
                    lowDigit = lowDigit + 39;
                }
                buff[length] = (ushort)(sbyte)lowDigit;
                length = length + 1;
                skipping = false;
            }
            index = index + -1;
        } while (-1 < index);
        if (length == 0)
        {
            *buff = 48;
            length = 1;
        }
        buff[length] = 0;
        return 0;
    }

    /// <summary>
    /// Same 8-byte hex dump as ell; only the bytes drive the output, so it matches ell for the same
    /// bit pattern.
    /// </summary>
    public static unsafe int eln(ulong* t, ushort* buff)
    {
        int length;
        int lowDigit;
        int highDigit;
        int index;
        bool skipping = true;
        length = 0;
        index = 7;
        do
        {
            byte low;
            byte high;
            byte value = *((byte*)t + index);
            high = (byte)(value >> 4);
            low = (byte)(value & 15);
            if (0 < high || !skipping)
            {
                highDigit = high + 48;
                if (57 < highDigit)
                {
                    highDigit = highDigit + 39;
                }
                buff[length] = (ushort)(sbyte)highDigit;
                length = length + 1;
                skipping = false;
            }
            if (0 < low || !skipping)
            {
                lowDigit = low + 48;
                if (57 < lowDigit)
                {
                    lowDigit = lowDigit + 39;
                }
                buff[length] = (ushort)(sbyte)lowDigit;
                length = length + 1;
                skipping = false;
            }
            index = index + -1;
        } while (-1 < index);
        if (length == 0)
        {
            *buff = 48;
            length = 1;
        }
        buff[length] = 0;
        return 0;
    }

    /// <summary>
    /// Dumps the raw bit pattern of a float, not its decimal value: 1.0f, stored as 0x3F800000,
    /// gives "3f800000".
    /// </summary>
    public static unsafe int elp(float* t, ushort* buff)
    {
        int length;
        int lowDigit;
        int highDigit;
        int index;
        bool skipping = true;
        length = 0;
        index = 3;
        do
        {
            byte low;
            byte high;
            byte value = *((byte*)t + index);
            high = (byte)(value >> 4);
            low = (byte)(value & 15);
            if (0 < high || !skipping)
            {
                highDigit = high + 48;
                if (57 < highDigit)
                {
                    highDigit = highDigit + 39;
                }
                buff[length] = (ushort)(sbyte)highDigit;
                length = length + 1;
                skipping = false;
            }
            if (0 < low || !skipping)
            {
                lowDigit = low + 48;
                if (57 < lowDigit)
                {
                    lowDigit = lowDigit + 39;
                }
                buff[length] = (ushort)(sbyte)lowDigit;
                length = length + 1;
                skipping = false;
            }
            index = index + -1;
        } while (-1 < index);
        if (length == 0)
        {
            *buff = 48;
            length = 1;
        }
        buff[length] = 0;
        return 0;
    }

    /// <summary>
    /// Raw bit pattern of a double in hex; 2.0, stored as 0x4000000000000000, gives
    /// "4000000000000000".
    /// </summary>
    public static unsafe int elr(double* t, ushort* buff)
    {
        int length;
        int lowDigit;
        int highDigit;
        int index;
        bool skipping = true;
        length = 0;
        index = 7;
        do
        {
            byte low;
            byte high;
            byte value = *((byte*)t + index);
            high = (byte)(value >> 4);
            low = (byte)(value & 15);
            if (0 < high || !skipping)
            {
                highDigit = high + 48;
                if (57 < highDigit)
                {
                    highDigit = highDigit + 39;
                }
                buff[length] = (ushort)(sbyte)highDigit;
                length = length + 1;
                skipping = false;
            }
            if (0 < low || !skipping)
            {
                lowDigit = low + 48;
                if (57 < lowDigit)
                {
                    lowDigit = lowDigit + 39;
                }
                buff[length] = (ushort)(sbyte)lowDigit;
                length = length + 1;
                skipping = false;
            }
            index = index + -1;
        } while (-1 < index);
        if (length == 0)
        {
            *buff = 48;
            length = 1;
        }
        buff[length] = 0;
        return 0;
    }

// member functions:

     //Column

     [System.Runtime.CompilerServices.SpecialName]
     public static unsafe DGenRptConfig.Column* elt(DGenRptConfig.Column* o, DGenRptConfig.Column* r)
     {
         // Copies field by field. The NCString members at bytes 0, 4, 8 and 32 go through gei, and
         // the bytes and ints between them are copied directly, spanning the 36-byte element.
         gei((NCString*)o, (NCString*)r);
         gei((NCString*)((byte*)o + 4), (NCString*)((byte*)r + 4));
         gei((NCString*)((byte*)o + 8), (NCString*)((byte*)r + 8));
         *((byte*)o + 12) = *((byte*)r + 12);
         *((byte*)o + 13) = *((byte*)r + 13);
         *(int*)((byte*)o + 16) = *(int*)((byte*)r + 16);
         *((byte*)o + 20) = *((byte*)r + 20);
         *((byte*)o + 21) = *((byte*)r + 21);
         *((byte*)o + 22) = *((byte*)r + 22);
         *(int*)((byte*)o + 24) = *(int*)((byte*)r + 24);
         *((byte*)o + 28) = *((byte*)r + 28);
         *((byte*)o + 29) = *((byte*)r + 29);
         gei((NCString*)((byte*)o + 32), (NCString*)((byte*)r + 32));
         return o;
     }

       //DRptCollectionLog

        public static unsafe void elu(dfsReporting.DRptCollectionLog* o)
        {
            // Applies gen to the NCString at byte 8 of the log object.
            gen((NCString*)((byte*)o + 8));
        }

        /// <summary>
        /// Per-element hook for WizPage that forwards to ghu; the allocator argument is unused.
        /// </summary>
        public static unsafe void elv(std.pe* o, DGenRptConfig.WizPage* _Ptr)
        {
            ghu(_Ptr);
        }

     //FileFilterTime
     public static unsafe void elw(std.pf* o, DGenRptConfig.FileFilterTime* _Ptr, DGenRptConfig.FileFilterTime* _Val)
     {
         // Per-element hook that forwards the slot and source value to gfs.
         gfs(_Ptr, _Val);
     }

     /// <summary>
     /// Per-element hook that forwards the slot to gft.
     /// </summary>
     public static unsafe void elx(std.pf* o, DGenRptConfig.FileFilterTime* _Ptr)
     {
         gft(_Ptr);
     }

     //FileFilterAttr
     public static unsafe void ely(std.pg* o, DGenRptConfig.FileFilterAttr* _Ptr, DGenRptConfig.FileFilterAttr* _Val)
     {
         // Per-element hook that forwards the slot and source value to gfu.
         gfu(_Ptr, _Val);
     }

     /// <summary>
     /// Per-element hook that forwards the slot to gfv.
     /// </summary>
     public static unsafe void elz(std.pg* o, DGenRptConfig.FileFilterAttr* _Ptr)
     {
         gfv(_Ptr);
     }

     //FileFilterSize
     public static unsafe void ema(std.ph* o, DGenRptConfig.FileFilterSize* _Ptr, DGenRptConfig.FileFilterSize* _Val)
     {
         // Per-element hook that forwards the slot and source value to gfw.
         gfw(_Ptr, _Val);
     }

     /// <summary>
     /// Per-element hook that forwards the slot to gfx.
     /// </summary>
     public static unsafe void emb(std.ph* o, DGenRptConfig.FileFilterSize* _Ptr)
     {
         gfx(_Ptr);
     }

     //Column

     public static unsafe void emc(std.kl* o, DGenRptConfig.Column* _Ptr, DGenRptConfig.Column* _Val)
     {
         // Per-element hook that forwards the slot and source value to gfy.
         gfy(_Ptr, _Val);
     }

     public static unsafe void emd(std.kl* o, DGenRptConfig.Column* _Ptr)
     {
         // Per-element hook that forwards the slot to ghb.
         ghb(_Ptr);
     }

     //Component

     public static unsafe void eme(std.pi* o, DGenRptConfig.Component* _Ptr)
     {
         // Per-element hook that forwards the slot to gjl.
         gjl(_Ptr);
     }

     //WizPage

     public static unsafe void* emf(DGenRptConfig.WizPage* o, uint r)
     {
         // Runs emi on the object first. Memory is freed only when bit 0 of r is set, so the same
         // routine serves in-place teardown and teardown plus deallocation. In the second case the
         // returned pointer no longer refers to live memory.
         emi(o);
         if ((r & 1) != 0)
         {
             delete((void*)o);
         }
         return (void*)o;
     }

     //Column

     public static unsafe void* emg(DGenRptConfig.Column* o, uint r)
     {
         // Same pattern with ekj for a Column.
         ekj(o);
         if ((r & 1) != 0)
         {
             delete((void*)o);
         }
         return (void*)o;
     }

     //Component

     public static unsafe void* emh(DGenRptConfig.Component* o, uint r)
     {
         // Same pattern with emj for a Component.
         emj(o);
         if ((r & 1) != 0)
         {
             delete((void*)o);
         }
         return (void*)o;
     }

    /// <summary>
    /// Compares the first _N 2-byte units as unsigned values, without stopping at a 0 character.
    /// Returns −1 or 1 at the first difference, and 0 when all match or _N is 0; "ab" against "ac"
    /// with _N 2 gives −1.
    /// </summary>
    public static unsafe int wmemcmp(ushort* _S1, ushort* _S2, uint _N)
    {
        if (0 < _N)
        {
            do
            {
                if (*_S1 != *_S2)
                {
                    return *_S1 < *_S2 ? -1 : 1;
                }
                _S1 = _S1 + 1;
                _S2 = _S2 + 1;
                _N = _N - 1;
            } while (0 < _N);
        }
        return 0;
    }

    /// <summary>
    /// Closes the handle at offset 28 unless it already holds −1 (4294967295 unsigned), then stores
    /// −1 so that a repeated call does not close it again.
    /// </summary>
    public static unsafe void emm(nvFileUtils.TempFile* o)
    {
        uint handle = (uint)*(int*)((byte*)o + 28);
        if (handle != 4294967295)
        {
            CloseHandle(handle);
            *(int*)((byte*)o + 28) = -1;
        }
    }

    /// <summary>
    /// Runs emo's close-and-delete on the current file before assigning FileName. A null FileName
    /// stops after that step.
    /// </summary>
    public static unsafe void emn(nvFileUtils.TempFile* o, ushort* FileName)
    {
        emo(o);
        if (FileName != null)
        {
            ehx((std.u*)o, FileName);
        }
    }

    /// <summary>
    /// Closes the handle as emm does. Then, if the path string at the start of the object has a
    /// nonzero size at offset 20, deletes that file with DeleteFileW and passes the path to few.
    /// The handle is closed before deletion.
    /// </summary>
    public static unsafe void emo(nvFileUtils.TempFile* o)
    {
        uint handle = (uint)*(int*)((byte*)o + 28);
        if (handle != 4294967295)
        {
            CloseHandle(handle);
            *(int*)((byte*)o + 28) = -1;
        }
        if (*(int*)((byte*)o + 20) != 0)
        {
            DeleteFileW(ehz((std.u*)o));
            few((std.u*)o);
        }
        return;
    }

    /// <summary>
    /// Equality of two NCStrings, using wcscmp on the wide-character pointers stored in their first
    /// field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool emp(NCString* s1, NCString* s2)
    {
        int right;
        right = *(int*)s2;
        return wcscmp(*(int*)s1, right) == 0;
    }

    /// <summary>
    /// Less-than ordering via wcscmp &lt; 0, so "abc" sorts before "abd".
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool emq(NCString* s1, NCString* s2)
    {
        int right;
        right = *(int*)s2;
        return wcscmp(*(int*)s1, right) < 0;
    }

    // CComBSTR
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ATL.CComBSTR* emr(ATL.CComBSTR* o, ushort* pSrc)
    {
        // A null source stores a zero BSTR without allocating.
        if (pSrc == null)
        {
            *(int*)o = 0;
        }
        else
        {
            int copy;
            // SysAllocString copies pSrc into a new BSTR. A zero result means allocation failed:
            // dwx is called with an error code, and o already holds 0.
            copy = SysAllocString(pSrc);
            *(int*)o = copy;
            if (copy == 0)
            {
                dwx(-2147024882);
            }
        }
        return o;
    }

    /// <summary>
    /// Assigns from a wide string. Passing the pointer already held is a no-op. Otherwise the old
    /// BSTR is freed before the copy is made, and on allocation failure dwx is called and o is
    /// reset to 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ATL.CComBSTR* ems(ATL.CComBSTR* o, ushort* pSrc)
    {
        int copy;
        uint old;
        old = (uint)*(int*)o;
        if ((uint)pSrc != old)
        {
            SysFreeString(old);
            if (pSrc != null)
            {
                copy = SysAllocString(pSrc);
                *(int*)o = copy;
                if (copy == 0)
                {
                    dwx(-2147024882);
                    *(int*)o = 0;
                }
            }
            else
            {
                *(int*)o = 0;
            }
        }
        return o;
    }

    /// <summary>
    /// Frees the held BSTR; the field itself is left unchanged.
    /// </summary>
    public static unsafe void emt(ATL.CComBSTR* o)
    {
        SysFreeString(*(int*)o);
    }

    /// <summary>
    /// True only when the int at offset 20 is nonzero and the first character gki returns is not 0;
    /// gki is consulted only after the first check passes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool emw(NPath* o)
    {
        if (*(int*)((byte*)o + 20) != 0)
        {
            if (*gki(o) != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the int at offset 0 equals 1, emw holds, the int at offset 24 is nonzero and gkj's
    /// first character is nonzero. The checks short-circuit in that order.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool emx(NPath* o)
    {
        if (1 == *(int*)o)
        {
            if (emw(o))
            {
                if (*(int*)((byte*)o + 24) != 0)
                {
                    if (*gkj(o) != 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Like emx, but requires 4 at offset 0 and skips the emw check.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool emy(NPath* o)
    {
        if (4 == *(int*)o)
        {
            if (*(int*)((byte*)o + 24) != 0)
            {
                if (*gkj(o) != 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

}
