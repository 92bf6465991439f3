/*
 * Declares the native entry points this program calls, including COM variant and error helpers,
 * interlocked counters, C runtime string and memory routines, ATL/MFC string support and tree-node
 * routines, along with small managed helpers that copy, reset or inspect native structures by
 * reading and writing raw byte offsets. The reference-copy helpers copy a stored pointer and bump
 * the count it points to through InterlockedIncrement, so the source and target then share one
 * block. PrepareWrite makes an ATL string buffer writable by forking shared data or growing owned
 * data. The methods at the end query a remote machine-configuration object and return fixed
 * defaults when the lookup fails. All offsets treat pointers as 4-byte ints.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module
{
    /// <summary>
    /// Each extern here is marked Unmanaged and PreserveSig, so the runtime binds it to native code
    /// and returns values such as HRESULTs unchanged rather than turning them into exceptions;
    /// SuppressUnmanagedCodeSecurity skips the per-call stack walk for the unmanaged-code
    /// permission.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowOleException(int hr);

    /// <summary>
    /// ThrowComError calls this only when the HRESULT equals the code that ThrowOutOfMemory passes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowMemoryException();

    /// <summary>
    /// Atomic increment used by CopyBstr and the Copy*Reference helpers to bump a shared reference
    /// count, so copies made on different threads at once do not lose an increment.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int InterlockedIncrement(int* lpAddend);

    /// <summary>
    /// Atomic decrement, the counterpart for the counts that the copy helpers increment.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int InterlockedDecrement(int* lpAddend);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ConstructListCtrl(CListCtrl* _this, uint lpszWindowName, int dwStyle, ushort* items, uint nCols, uint nRows, int nX, int nY);

    /// <summary>
    /// VariantCopy clears the destination before it copies, which is why CopyVariant runs
    /// VariantInit on the destination first; a negative result is a failure HRESULT.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc);

    /// <summary>
    /// CopyVariant calls this with any negative HRESULT that VariantCopy returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _com_issue_error(int hr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void VariantInit(tagVARIANT* pVar);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint strlen(sbyte* a1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* memmove(void* start1, void* start2, uint cnt);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* arg1, int arg2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxRegisterExceptionObject(void* a1, void* a2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxDetectRethrow(void* exc);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxExceptionFilter(void* a1, void* a2, int a3, void* ptd);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ConstructStringArray(NCStringArray* _this, int nSize, int nGrowBy);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ConstructStringArrayFromString(NCStringArray* _this, int nSize, ushort* pszStr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void CopyStringArray(NCStringArray* _this, NCStringArray* __that);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe NCString* AppendString(NCString* str1, NCString* str2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe NBuffer* DeleteBuffer(NBuffer* _this, uint _dummy);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* a1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ReleaseMemory(void* a1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyBuffer(NBuffer* _this);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe NCString* AppendString(NCString* str1, ushort* str2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void free(void* a1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint wcslen(ushort* a1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe ATL.IAtlStringMgr* AfxGetStringManager();

    /// <summary>
    /// The return is marshaled as a single byte (U1) to match a one-byte native bool, not the
    /// four-byte default.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern unsafe bool IteratorsNotEqual(std.hl.const_iterator* x, std.hl.const_iterator* y);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern unsafe bool IteratorsEqual(std.hl.const_iterator* x, std.hl.const_iterator* y);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.mp._Node* DereferenceIterator(std.hl.const_iterator* it);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void IncrementIterator(std.hl.const_iterator* it);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DecrementNodeReference(std.mp._Node** _Plist);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void CopyCharString(sbyte* _Dest, sbyte* _Source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.ms* ConstructId(std.ms* __this, std.hj* __f);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* FormatUnsigned(uint _W, sbyte* _Ps);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.mr* ConstructAtExit(std.mr* __this, std.hj* __f);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.mp._Node* BuyNode(uint _Next, std.mp._Node* _Prev);

    /// <summary>
    /// EraseSubtree calls this on each node just before delete releases that node's memory.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void FreeNode(std.mp._Node* _Pnode);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SwapNodes(std.mp._Node** _Left, std.mp._Node** _Right);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe NCString* CopyString(NCString* __returnbuffer, NCString* val);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* LocalFree(void* a1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe NLogStream.iterator_base* CopyIteratorBase(NLogStream.iterator_base* _0, NLogStream.iterator_base* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe NCStringArray* DestroyStringArray(NCStringArray* val);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.hl.iterator* ConstructIterator(std.hl.iterator* _0, std.mp._Node* _Pnode);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ReleaseStringBase(std._String_base* _Ptr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void _CxxThrowException(void* arg1, _s__ThrowInfo* arg2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.hl.iterator* InitializeIterator(std.hl.iterator* _this);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void TidyStringBase(std._String_base* _Ptr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.hl.iterator* InitializeIterator(std.hl.iterator* _this, std.hl.iterator* other, int flag);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void AssignChangeJournalCallback(ATL.h* _this, ATL.h* a1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyException(exception* _this);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe DDfsDoc* DfsGetActiveDocument();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe ATL.h* CopyElements(std.jw.const_iterator first, std.jw.const_iterator last, ATL.h* dest, std.jv* allocator, std._Nonscalar_ptr_iterator_tag tag);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe exception* ConstructException(exception* _0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe exception* ConstructException(exception* _0, exception* _1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe ATL.h* InsertRange(std.jw* _this, std.jw.const_iterator first, std.jw.const_iterator last, ATL.h* dest);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe ATL.h* dfsFormatMessage(ATL.h* __returnbuffer, int dwMsgId, ushort* argList);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyFrnCache(NChangeJournal.FrnCache* _this);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe NEvent* ConstructEvent(NEvent* _0, bool manualReset, bool initialState, bool name);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyChangeJournal(NChangeJournal* _this);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void FileApiPrivateInit();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void FileApiInit();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void FileApiCopy();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroyCollection();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ComposeOutput();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void FutureNotEqual();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void NativeHelper1();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void NativeHelper2();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyString(NCString* arg1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint _wWinMainCRTStartup();

    /// <summary>
    /// Maps an HRESULT to a native exception. The out-of-memory code, the same value
    /// ThrowOutOfMemory passes, is checked first and sent to AfxThrowMemoryException; otherwise hr
    /// goes to AfxThrowOleException.
    /// </summary>
    public static void ThrowComError(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Copy-constructs a _bstr_t by sharing its data block rather than duplicating the string, then
    /// returns target.
    /// </summary>
    [SpecialName]
    public static unsafe _bstr_t* CopyBstr(_bstr_t* target, _bstr_t* s)
    {
        // The first 4 bytes of a _bstr_t hold the pointer to its shared block; target gets the
        // same pointer.
        int num = *(int*)s;
        *(int*)target = num;
        if (num != 0)
        {
            // The reference count sits 8 bytes into the shared block. A zero pointer (an empty
            // value) is copied without touching any count.
            InterlockedIncrement((int*)(num + 8));
        }
        return target;
    }

    /// <summary>
    /// Copy-constructs a _variant_t into s from varSrc and returns s.
    /// </summary>
    [SpecialName]
    public static unsafe _variant_t* CopyVariant(
      _variant_t* s,
      _variant_t* varSrc)
    {
        // VariantInit leaves s as an empty variant, so the clearing step inside VariantCopy does
        // not act on whatever bytes s held before.
        VariantInit((tagVARIANT*)s);
        int num = VariantCopy((tagVARIANT*)s, (tagVARIANT*)varSrc);
        // A negative HRESULT, for example from a failed allocation of a copied string, is passed
        // to _com_issue_error; on success s is returned.
        if (num < 0)
        {
            _com_issue_error(num);
        }
        return s;
    }

    /// <summary>
    /// Zeroes the three 4-byte fields of an iterator base (12 bytes in all), leaving it with null
    /// contents.
    /// </summary>
    public static unsafe void ResetIteratorBase(NLogStream.iterator_base* s)
    {
        *(int*)s = 0;
        *(int*)((IntPtr)s + 4) = 0;
        *(int*)((IntPtr)s + 8) = 0;
    }

    /// <summary>
    /// A reverse iterator is treated as having the iterator-base layout at its start, so copying it
    /// is delegated to CopyIteratorBase.
    /// </summary>
    [SpecialName]
    public static unsafe NLogStream.reverse_iterator* CopyReverseIterator(
      NLogStream.reverse_iterator* s,
      NLogStream.reverse_iterator* it)
    {
        CopyIteratorBase((NLogStream.iterator_base*)s, (NLogStream.iterator_base*)it);
        return s;
    }

    /// <summary>
    /// Copies only the first 4-byte field of the structured exception and returns the destination.
    /// </summary>
    [SpecialName]
    public static unsafe NStructuredException* CopyStructuredException(
      NStructuredException* s,
      NStructuredException* X)
    {
        *(int*)s = *(int*)X;
        return s;
    }

    /// <summary>
    /// Copy-constructs a SID store pointer and returns the destination.
    /// </summary>
    [SpecialName]
    public static unsafe NSidStorePtr* CopySidStorePtr(NSidStorePtr* s, NSidStorePtr* Ptr)
    {
        *(int*)s = 0;
        // s was zeroed just above, so AssignSidStorePtr starts from a null pointer rather than
        // whatever bytes s held before.
        AssignSidStorePtr(s, Ptr);
        return s;
    }

    /// <summary>
    /// Zeroes a change journal marker as two 8-byte writes covering 16 bytes, and returns it.
    /// </summary>
    [SpecialName]
    public static unsafe _ChangeJournalMarker* InitializeChangeJournalMarker(
      _ChangeJournalMarker* s)
    {
        *(long*)s = 0L;
        *(long*)((IntPtr)s + 8) = 0L;
        return s;
    }

    /// <summary>
    /// Reinterprets the std.de collection as a std.hl list and clears it through ClearList.
    /// </summary>
    public static unsafe void ClearCollection(std.de* _this)
    {
        ClearList((std.hl*)_this);
    }

    /// <summary>
    /// Copies a replication result field by field: nine 8-byte words at offsets 0 through 64 (56
    /// before 48) and one 4-byte value at offset 120. Bytes outside those ranges keep their old
    /// values in s.
    /// </summary>
    [SpecialName]
    public static unsafe dfsReplication.Result* CopyResult(
      dfsReplication.Result* s,
      dfsReplication.Result* _that)
    {
        *(long*)s = *(long*)_that;
        *(long*)((IntPtr)s + 8) = *(long*)((IntPtr)_that + 8);
        *(long*)((IntPtr)s + 16) = *(long*)((IntPtr)_that + 16);
        *(long*)((IntPtr)s + 24) = *(long*)((IntPtr)_that + 24);
        *(long*)((IntPtr)s + 32) = *(long*)((IntPtr)_that + 32);
        *(long*)((IntPtr)s + 40) = *(long*)((IntPtr)_that + 40);
        *(long*)((IntPtr)s + 56) = *(long*)((IntPtr)_that + 56);
        *(long*)((IntPtr)s + 48) = *(long*)((IntPtr)_that + 48);
        *(long*)((IntPtr)s + 64) = *(long*)((IntPtr)_that + 64);
        *(int*)((IntPtr)s + 120) = *(int*)((IntPtr)_that + 120);
        return s;
    }

    /// <summary>
    /// Forwards to the logging component's TermCRT.
    /// </summary>
    public static void TermimatedManagedCRTs()
    {
        raltaVio.Logging.TermCRT();
    }

    /// <summary>
    /// Returns the character pointer stored in the first 4 bytes of the ATL string object, with no
    /// copy and no check.
    /// </summary>
    public static unsafe ushort* GetStringPointer(ATL.dw* s)
    {
        return (ushort*)*(int*)s;
    }

    /// <summary>
    /// Shares the referenced object instead of copying it: the 4-byte pointer is copied and, if
    /// non-zero, the count 4 bytes into the pointed-to block is raised atomically. A zero pointer
    /// is copied as is.
    /// </summary>
    [SpecialName]
    public static unsafe cp* CopyCpReference(cp* s, cp* _ref)
    {
        int num = *(int*)_ref;
        *(int*)s = num;
        if (num != 0)
        {
            InterlockedIncrement((int*)(num + 4));
        }
        return s;
    }

    /// <summary>
    /// Same sharing copy as CopyCpReference, applied to cu; the count sits at offset 4 of the
    /// pointed-to block.
    /// </summary>
    [SpecialName]
    public static unsafe cu* CopyCuReference(cu* s, cu* _ref)
    {
        int num = *(int*)_ref;
        *(int*)s = num;
        if (num != 0)
        {
            InterlockedIncrement((int*)(num + 4));
        }
        return s;
    }

    /// <summary>
    /// Same sharing copy as CopyCpReference, applied to dg; the count sits at offset 4 of the
    /// pointed-to block.
    /// </summary>
    [SpecialName]
    public static unsafe dg* CopyDgReference(dg* s, dg* _ref)
    {
        int num = *(int*)_ref;
        *(int*)s = num;
        if (num != 0)
        {
            InterlockedIncrement((int*)(num + 4));
        }
        return s;
    }

    /// <summary>
    /// Makes the ATL string buffer at s safe to write at least nLength characters. Shared data is
    /// forked; unshared data whose capacity is too small is reallocated with growth headroom.
    /// </summary>
    public static unsafe void PrepareWrite(ATL.dw* s, int nLength)
    {
        // ATL keeps a 16-byte CStringData header right before the characters: string manager, data
        // length (+4), allocated length (+8) and reference count (+12).
        ATL.CStringData* cstringDataPtr = (ATL.CStringData*)(*(int*)s - 16);
        // Current data length; the requested size is raised to it so that preparing to write never
        // shrinks the buffer below the text it already holds.
        int num1 = *(int*)((IntPtr)cstringDataPtr + 4);
        if (num1 > nLength)
        {
            nLength = num1;
        }
        // A count above 1 means other strings share this buffer, so writing in place would change
        // them too. Fork gives s its own copy sized for nLength.
        if (*(int*)((IntPtr)cstringDataPtr + 12) > 1)
        {
            Fork(s, nLength);
        }
        else
        {
            // Allocated capacity of the unshared buffer; nothing happens when it already covers
            // nLength.
            int num2 = *(int*)((IntPtr)cstringDataPtr + 8);
            if (num2 < nLength)
            {
                // Growth doubles capacity up to 1024 and adds 1024 above that. For example,
                // capacity 100 with a need of 150 gives 200, and capacity 2000 with a need of 2100
                // gives 3024.
                int num3 = num2 <= 1024 ? num2 << 1 : num2 + 1024;
                // When the growth step is still short, the exact need is used: capacity 100 with a
                // need of 500 gives 200, which is raised to 500.
                if (num3 < nLength)
                {
                    num3 = nLength;
                }
                Reallocate(s, num3);
            }
        }
    }

    /// <summary>
    /// Tree nodes store left at offset 0, parent at 4 and right at 8; this returns the address of
    /// the parent slot.
    /// </summary>
    public static unsafe std.mp._Node** GetParentNodeRef(std.mp._Node* _Pnode)
    {
        return (std.mp._Node**)((IntPtr)_Pnode + 4);
    }

    /// <summary>
    /// Returns the address of the right-child slot at offset 8.
    /// </summary>
    public static unsafe std.mp._Node** GetRightNodeRef(std.mp._Node* _Pnode)
    {
        return (std.mp._Node**)((IntPtr)_Pnode + 8);
    }

    /// <summary>
    /// Raises the out-of-memory HRESULT through ThrowComError, which sends that code to
    /// AfxThrowMemoryException.
    /// </summary>
    public static void ThrowOutOfMemory()
    {
        ThrowComError(-2147024882);
    }

    /// <summary>
    /// The byte at offset 33 of a node is its nil flag; a non-zero value marks the sentinel node
    /// that ends every branch.
    /// </summary>
    public static unsafe sbyte* GetNodeIsNil(std.mp._Node* _Pnode)
    {
        return (sbyte*)((IntPtr)_Pnode + 33);
    }

    /// <summary>
    /// Frees every node in the subtree under _Rootnode. It recurses down right children and loops
    /// down left children, so recursion depth follows right branches only.
    /// </summary>
    public static unsafe void EraseSubtree(std.hl* _0, std.mp._Node* _Rootnode)
    {
        std.mp._Node* _Pnode = _Rootnode;
        // A sentinel root means an empty subtree, so nothing is freed.
        if (*(sbyte*)((IntPtr)_Rootnode + 33) != (sbyte)0)
        {
            return;
        }
        do
        {
            // The right subtree is freed first, while this node's right link can still be read.
            EraseSubtree(_0, *(std.mp._Node**)((IntPtr)_Pnode + 8));
            // The left link is read before this node is released, because its memory cannot be
            // read afterwards.
            _Pnode = *(std.mp._Node**)_Pnode;
            // Each node goes through FreeNode and then delete, in that order; the loop then
            // continues with the left child as the new root.
            FreeNode(_Rootnode);
            Module.delete((void*)_Rootnode);
            _Rootnode = _Pnode;
        }
        while (*(sbyte*)((IntPtr)_Pnode + 33) == (sbyte)0);
    }

    /// <summary>
    /// Asks the remote machine-configuration object for the named machine's shell type; returns 0
    /// when no object comes back or any step throws.
    /// </summary>
    public static unsafe int GetShellType(ushort* szMachineName)
    {
        RemotingTypes.IMachineConfigObject machineConfigObject;
        // Default result, kept when the lookup gives no object or fails.
        int num = 0;
        try
        {
            // The object address combines a fixed type name with the machine name, read from the
            // native UTF-16 string up to its terminator.
            renvaTix.Server.DataCollector.Uri uri = new renvaTix.Server.DataCollector.Uri("dfsSharp.Server.DataCollector.MachineConfigObject", new string((char*)szMachineName));
            renvaTix.Server.RemotingServices.ObjectFactoryClient objectFactoryClient = new renvaTix.Server.RemotingServices.ObjectFactoryClient();
            // The factory client resolves the address to a remote object; it may return null,
            // which leaves the default in place.
            renvaTix.Server.DataCollector.IBaseObject baseObject = objectFactoryClient.GetObject(uri);
            if (baseObject != null)
            {
                // A returned object that does not implement the interface makes this cast throw,
                // and the catch below turns that into the default result.
                machineConfigObject = (RemotingTypes.IMachineConfigObject)(object)baseObject;
                if (machineConfigObject != null)
                {
                    num = (int)machineConfigObject.ShellType;
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so the caller sees only the default value, not
            // the failure.
            talsaTro.Logging.LogExceptionEx(ex);
        }
        return num;
    }

    /// <summary>
    /// Same remote lookup as GetShellType, reading the platform ID instead; returns -1 when no
    /// object comes back or any step throws.
    /// </summary>
    public static unsafe int GetOsPlatformType(ushort* szMachineName)
    {
        RemotingTypes.IMachineConfigObject machineConfigObject;
        // The default here is -1, not 0, so a failed lookup returns -1.
        int num = -1;
        try
        {
            renvaTix.Server.DataCollector.Uri uri = new renvaTix.Server.DataCollector.Uri("dfsSharp.Server.DataCollector.MachineConfigObject", new string((char*)szMachineName));
            renvaTix.Server.RemotingServices.ObjectFactoryClient objectFactoryClient = new renvaTix.Server.RemotingServices.ObjectFactoryClient();
            renvaTix.Server.DataCollector.IBaseObject baseObject = objectFactoryClient.GetObject(uri);
            if (baseObject != null)
            {
                machineConfigObject = (RemotingTypes.IMachineConfigObject)(object)baseObject;
                if (machineConfigObject != null)
                {
                    num = (int)machineConfigObject.PlatformId;
                }
            }
        }
        catch (Exception ex)
        {
            talsaTro.Logging.LogExceptionEx(ex);
        }
        return num;
    }

    /// <summary>
    /// Same remote lookup as GetShellType, returning the configured NFS user ID, or 0 when no
    /// object comes back or any step throws.
    /// </summary>
    public static unsafe uint GetNfsUserId(ushort* szMachineName)
    {
        RemotingTypes.IMachineConfigObject machineConfigObject;
        uint num = 0;
        try
        {
            renvaTix.Server.DataCollector.Uri uri = new renvaTix.Server.DataCollector.Uri("dfsSharp.Server.DataCollector.MachineConfigObject", new string((char*)szMachineName));
            renvaTix.Server.RemotingServices.ObjectFactoryClient objectFactoryClient = new renvaTix.Server.RemotingServices.ObjectFactoryClient();
            renvaTix.Server.DataCollector.IBaseObject baseObject = objectFactoryClient.GetObject(uri);
            if (baseObject != null)
            {
                machineConfigObject = (RemotingTypes.IMachineConfigObject)(object)baseObject;
                if (machineConfigObject != null)
                {
                    // The property is converted to uint, so the caller cannot tell a stored 0 from
                    // a failed lookup.
                    num = (uint)machineConfigObject.NfsUserId;
                }
            }
        }
        catch (Exception ex)
        {
            talsaTro.Logging.LogExceptionEx(ex);
        }
        return num;
    }

    /// <summary>
    /// Same remote lookup as GetNfsUserId, returning the NFS group ID, or 0 when no object comes
    /// back or any step throws.
    /// </summary>
    public static unsafe uint GetNfsGroupId(ushort* szMachineName)
    {
        RemotingTypes.IMachineConfigObject machineConfigObject;
        uint num = 0;
        try
        {
            renvaTix.Server.DataCollector.Uri uri = new renvaTix.Server.DataCollector.Uri("dfsSharp.Server.DataCollector.MachineConfigObject", new string((char*)szMachineName));
            renvaTix.Server.RemotingServices.ObjectFactoryClient objectFactoryClient = new renvaTix.Server.RemotingServices.ObjectFactoryClient();
            renvaTix.Server.DataCollector.IBaseObject baseObject = objectFactoryClient.GetObject(uri);
            if (baseObject != null)
            {
                machineConfigObject = (RemotingTypes.IMachineConfigObject)(object)baseObject;
                if (machineConfigObject != null)
                {
                    num = (uint)machineConfigObject.NfsGroupId;
                }
            }
        }
        catch (Exception ex)
        {
            talsaTro.Logging.LogExceptionEx(ex);
        }
        return num;
    }
}
