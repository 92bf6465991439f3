/*
 * Bridges managed code to a native program by declaring native entry points and supplying static
 * helpers that build, copy, move and release native objects held in raw memory. Every helper
 * reaches fields by byte offset, and pointer fields are read and written as 4-byte ints. Narrow
 * and wide strings keep an inline buffer or a heap pointer at offset 4, the length at 20 and the
 * capacity at 24. Vectors keep their first, last and end pointers at offsets 4, 8 and 12.
 * Construct and Buy helpers set objects to an empty or reserved state; Destroy and Tidy helpers
 * release elements, then storage, then reset the fields, so a second Tidy frees nothing. Move
 * helpers clear their source, COM string and variant copies allocate new storage, and _bstr_t
 * copies share one data block by bumping its counter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module
{
    /// <summary>
    /// These externs have no body. MethodImplOptions.Unmanaged with PreserveSig binds each one to a
    /// native function and hands its return value back unchanged, with no HRESULT-to-exception
    /// translation. SuppressUnmanagedCodeSecurity skips the runtime security stack walk on every
    /// call. The helpers below call these directly, so each parameter type and width here must
    /// match the native function exactly.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int _DllMainCRTStartup(void* p0, uint p1, void* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    /// <summary>
    /// InterlockedExchangePointer below routes a pointer slot through this int exchange, so this
    /// declaration is its only atomic primitive.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int InterlockedExchange(int* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetCurrentThreadId();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void* memmove(void* p0, void* p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DestroyLockit(std._Lockit* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std._Lockit* ConstructLockit(std._Lockit* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetACP();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int GetLocaleInfoA(uint p0, uint p1, sbyte* p2, int p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetThreadLocale();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int GetVersionExW(_OSVERSIONINFOW* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void RaiseException(uint p0, uint p1, uint p2, uint* p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// InitCriticalSection calls this inside a try block, so a native failure during setup becomes
    /// a negative return code instead of escaping to the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    /// <summary>
    /// CopyComBstr and DuplicateComBstr use this with SysAllocStringByteLen to copy a BSTR by its
    /// stored byte length rather than up to a terminator, so embedded zero characters survive the
    /// copy.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint SysStringByteLen(ushort* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort* SysAllocStringByteLen(sbyte* p0, uint p1);

    /// <summary>
    /// VariantCopy reports failure with a negative result. CopyComVariant and
    /// CopyVariantIntoOrError record that failure inside the destination variant, CopyVariant
    /// raises it through _com_issue_error, and CopyVariantInto returns it as is.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

    /// <summary>
    /// CheckHResult and CopyVariant pass only negative values here, so success codes never reach
    /// this call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _com_issue_error(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int InterlockedIncrement(int* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void VariantInit(tagVARIANT* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void free(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void delete(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void* @new(uint p0);

    /// <summary>
    /// CopyLogIterator and CopyLogReverseIterator both delegate to this entry and treat their
    /// iterators as the shared base layout.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern NLogStream.iterator_base* AssignLogIteratorBase(NLogStream.iterator_base* p0, NLogStream.iterator_base* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int UnregisterClassW(ushort* p0, HINSTANCE__* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void FreeNativeMemory(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void* LocalFree(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void StringLengthError(std._String_base* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxDetectRethrow(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void StringRangeError(std._String_base* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DestroyException(exception* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern exception* ConstructException(exception* p0, exception* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RaiseNativeError();

    /// <summary>
    /// wcslen and strlen give the character count up to the terminator that the string constructors
    /// and AssignString overloads pass on. The wide count is in 2-byte units, which MoveWchars and
    /// AllocateWchars turn into bytes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint wcslen(ushort* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint strlen(sbyte* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern exception* ConstructException(exception* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DestroyPath(NPath* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort* PathGetBuffer(NPath* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort* PathToString(NPath* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int CombinePath(NPath* p0, ushort* p1, ushort* p2);

    /// <summary>
    /// ListDirectory and ListExports take a wide string, an output vector and auth info. Their
    /// vector types are the DirEntry and ExportInfo vectors that the helpers below construct,
    /// iterate and tear down.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int ListDirectory(NThread* p0, std.g* p1, std.ec* p2, nvNFSUtils.AuthInfo* p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern NPath* AppendPath(NPath* p0, ushort* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern NPath* ConstructPath(NPath* p0, ushort* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint NetApiBufferFree(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DsRoleFreeMemory(void* p0);

    /// <summary>
    /// The result arrives through the byte** out-parameter, and DsRoleFreeMemory is the matching
    /// release call for that buffer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint DsRoleGetPrimaryDomainInformation(ushort* p0, int p1, byte** p2);

    /// <summary>
    /// The controller information arrives through p5 as a separate native buffer, and
    /// NetApiBufferFree is the matching release call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint DsGetDcNameW(ushort* p0, ushort* p1, _GUID* p2, ushort* p3, uint p4, _DOMAIN_CONTROLLER_INFOW** p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int ResolveName(ushort* p0, std.g* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int ListExports(NThread* p0, std.g* p1, std.ei* p2, nvNFSUtils.AuthInfo* p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern NCString* CopyConstructCString(NCString* p0, NCString* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void CStringArraySetAtGrow(NCStringArray* p0, int p1, ushort* p2);

    /// <summary>
    /// The bool comes back as a single byte (U1), matching a one-byte native bool. ShareInfoCount
    /// reads the collection's count from offset 8.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool LoadShares(nvNetUtils.ShareInfoCollection* p0, void* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int EnumerateShareNames(ushort* p0, NCStringArray* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DestroyCStringArray(NCStringArray* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DestroyCString(NCString* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern NCStringArray* ConstructCStringArray(NCStringArray* p0);

    /// <summary>
    /// Copies exactly one byte from _Right to _Left, with no terminator handling.
    /// </summary>
    public static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
        return;
    }

    /// <summary>
    /// For single-byte characters the count is also the byte count, so it passes straight to
    /// memmove. Overlapping ranges are allowed, and the destination pointer comes back.
    /// </summary>
    public static unsafe sbyte* MoveChars(sbyte* _First1, sbyte* _First2, uint _Count)
        => (sbyte*)Module.memmove((void*)_First1, (void*)_First2, _Count);

    /// <summary>
    /// The traits object holds no state, so copying does nothing and returns h for chaining.
    /// </summary>
    [SpecialName]
    public static unsafe std.k* CopyTraits(std.k* h, std.k* __unnamed000) => h;

    /// <summary>
    /// The message string sits 12 bytes into the logic_error object. StringCStr then chooses
    /// between the inline buffer and the heap pointer, depending on the capacity.
    /// </summary>
    public static unsafe sbyte* LogicErrorWhat(std.logic_error* h) => Module.StringCStr((std.l*)((nint)h + (int)12));

    /// <summary>
    /// Zeroes the three 4-byte fields at offsets 0, 4 and 8, leaving the iterator unattached.
    /// InitLogIteratorBase below performs the identical writes.
    /// </summary>
    public static unsafe void ResetLogIteratorBase(NLogStream.iterator_base* h)
    {
        *(int*)h = (int)0;
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        return;
    }

    /// <summary>
    /// Identical to ResetLogIteratorBase: all three 4-byte fields become zero.
    /// </summary>
    public static unsafe void InitLogIteratorBase(NLogStream.iterator_base* h)
    {
        *(int*)h = (int)0;
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        return;
    }

    /// <summary>
    /// Returns h so copies can be chained. The cast is valid because both iterator kinds begin with
    /// the base layout.
    /// </summary>
    [SpecialName]
    public static unsafe NLogStream.iterator* CopyLogIterator(NLogStream.iterator* h, NLogStream.iterator* it)
    {
        Module.AssignLogIteratorBase((NLogStream.iterator_base*)h, (NLogStream.iterator_base*)it);
        return h;
    }

    /// <summary>
    /// Same as CopyLogIterator, but for the reverse iterator, which shares the base layout.
    /// </summary>
    [SpecialName]
    public static unsafe NLogStream.reverse_iterator* CopyLogReverseIterator(
        NLogStream.reverse_iterator* h,
        NLogStream.reverse_iterator* it)
    {
        Module.AssignLogIteratorBase((NLogStream.iterator_base*)h, (NLogStream.iterator_base*)it);
        return h;
    }

    /// <summary>
    /// Takes the single 4-byte field and zeroes the source, so only h holds the value afterwards.
    /// </summary>
    [SpecialName]
    public static unsafe std._Timevec* MoveTimevec(std._Timevec* h, std._Timevec* _Right)
    {
        *(int*)h = *(int*)_Right;
        *(int*)_Right = (int)0;
        return h;
    }

    /// <summary>
    /// Like MoveTimevec, this also clears _Right, so after the call the source no longer holds the
    /// value it gave to h.
    /// </summary>
    [SpecialName]
    public static unsafe std._Timevec* CopyTimevec(std._Timevec* h, std._Timevec* _Right)
    {
        *(int*)h = *(int*)_Right;
        *(int*)_Right = (int)0;
        return h;
    }

    /// <summary>
    /// Reads the impl value once, then stores that same value in h and passes it to LocaleIncref,
    /// so h and the source both refer to one shared impl.
    /// </summary>
    [SpecialName]
    public static unsafe std.locale* CopyLocale(std.locale* h, std.locale* _Right)
    {
        int impl = *(int*)_Right;
        *(int*)h = impl;
        Module.LocaleIncref(impl);
        return h;
    }

    /// <summary>
    /// Swaps the slot atomically through the 4-byte int exchange and returns the slot's previous
    /// contents as a pointer. This relies on the same 4-byte pointer layout that every offset in
    /// this file uses.
    /// </summary>
    public static unsafe void* InterlockedExchangePointer(void** pp, void* pNew)
        => (void*)Module.InterlockedExchange((int*)pp, (int)pNew);

    /// <summary>
    /// Returns the constant 3 and reads no state.
    /// </summary>
    public static uint DefaultFlags() => (uint)3;

    /// <summary>
    /// Raises the code with zero arguments and a null argument array, so a handler sees only the
    /// code and the flags.
    /// </summary>
    public static unsafe void RaiseExceptionCode(uint dwExceptionCode, uint dwExceptionFlags)
        => Module.RaiseException(dwExceptionCode, dwExceptionFlags, (uint)0, null);

    /// <summary>
    /// Writes hr into the first 4 bytes of the object and returns h; no other field is touched.
    /// </summary>
    [SpecialName]
    public static unsafe ATL.CAtlException* ConstructAtlException(ATL.CAtlException* h, int hr)
    {
        *(int*)h = hr;
        return h;
    }

    /// <summary>
    /// Returns 0 on success. If InitializeCriticalSection raises, the catch block reads the
    /// structured exception code and maps it to a negative value, so callers only need to test the
    /// sign.
    /// </summary>
    public static unsafe int InitCriticalSection(ATL.CComCriticalSection* h)
    {
        int returnValue = 0;
        try
        {
            Module.InitializeCriticalSection((_RTL_CRITICAL_SECTION*)h);
        }
        catch
        {
            int exceptionCode = Marshal.GetExceptionCode();
            // Example: exception code -1073741801 yields -2147024882, while any other code, such
            // as 5, yields -2147467259.
            returnValue = (exceptionCode != -1073741801 ? -2147467259 : -2147024882);
        }
        return returnValue;
    }

    /// <summary>
    /// Deletes the section unconditionally and returns 0. It must therefore only be called on a
    /// section that InitCriticalSection set up, and only once.
    /// </summary>
    public static unsafe int TermCriticalSection(ATL.CComCriticalSection* h)
    {
        Module.DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
        return 0;
    }

    /// <summary>
    /// The instance handle is the pointer stored 4 bytes into the base module object.
    /// </summary>
    public static unsafe HINSTANCE__* GetModuleInstance(ATL.CAtlBaseModule* h)
        => *(HINSTANCE__**)((nint)h + (int)4);

    /// <summary>
    /// A null source yields a null copy with no allocation; otherwise the copy is made with the
    /// source's byte length. h is written before the failure check, so when allocation returns null
    /// for a non-null source, h is left empty and AtlThrow then receives -2147024882.
    /// </summary>
    [SpecialName]
    public static unsafe ATL.CComBSTR* CopyComBstr(ATL.CComBSTR* h, ATL.CComBSTR* src)
    {
        ushort* copy;
        ushort* source = *(ushort**)src;
        if (source == null)
        {
            copy = null;
        }
        else
        {
            copy = Module.SysAllocStringByteLen((sbyte*)*(ushort**)src, Module.SysStringByteLen(source));
        }
        *(ushort**)h = copy;
        if (*(ushort**)src != null && copy == null)
        {
            Module.AtlThrow(-2147024882);
        }
        return h;
    }

    /// <summary>
    /// The caller owns the returned BSTR. A null result means either that the source was null or
    /// that the allocation failed.
    /// </summary>
    public static unsafe ushort* DuplicateComBstr(ATL.CComBSTR* h)
    {
        ushort* source = *(ushort**)h;
        if (source == null)
        {
            return null;
        }
        return Module.SysAllocStringByteLen((sbyte*)*(ushort**)h, Module.SysStringByteLen(source));
    }

    /// <summary>
    /// Empty means a null pointer only; a non-null BSTR of length zero counts as not empty.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool IsComBstrEmpty(ATL.CComBSTR* h) => *(ushort**)h == null;

    /// <summary>
    /// The type tag at offset 0 is set to 0 first, so VariantCopy sees an empty destination rather
    /// than leftover bytes. On a negative result, tag 10 and the failing code at offset 8 are
    /// written, so h records the failure instead of throwing.
    /// </summary>
    [SpecialName]
    public static unsafe ATL.CComVariant* CopyComVariant(ATL.CComVariant* h, ATL.CComVariant* varSrc)
    {
        *(short*)h = (short)0;
        int hr = Module.VariantCopy((tagVARIANT*)h, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            *(short*)h = (short)10;
            *(int*)((nint)h + (int)8) = hr;
        }
        return h;
    }

    /// <summary>
    /// Returns VariantCopy's result unchanged. The destination is not reset first, so h must
    /// already hold a valid variant.
    /// </summary>
    public static unsafe int CopyVariantInto(ATL.CComVariant* h, tagVARIANT* pSrc)
        => Module.VariantCopy((tagVARIANT*)h, pSrc);

    /// <summary>
    /// Behaves like CopyVariantInto, but on failure it writes tag 10 and the code into h, as
    /// CopyComVariant does. There is no return value, so that tag is the only sign of failure.
    /// </summary>
    public static unsafe void CopyVariantIntoOrError(ATL.CComVariant* h, tagVARIANT* pSrc)
    {
        int hr = Module.VariantCopy((tagVARIANT*)h, pSrc);
        if (hr < 0)
        {
            *(short*)h = (short)10;
            *(int*)((nint)h + (int)8) = hr;
        }
    }

    /// <summary>
    /// Clears s first, then takes h's handle and nulls h. Afterwards s owns the handle and h owns
    /// nothing.
    /// </summary>
    [SpecialName]
    public static unsafe ATL.CHandle* MoveHandle(ATL.CHandle* s, ATL.CHandle* h)
    {
        *(void**)s = null;
        void* handle = *(void**)h;
        *(void**)h = null;
        *(void**)s = handle;
        return s;
    }

    /// <summary>
    /// Overwrites s without releasing any handle it already held, so the caller must deal with the
    /// old handle first.
    /// </summary>
    public static unsafe void AttachHandle(ATL.CHandle* s, void* h)
    {
        *(void**)s = h;
    }

    /// <summary>
    /// Hands ownership to the caller and leaves the wrapper empty, so the wrapper will no longer
    /// act on the handle.
    /// </summary>
    public static unsafe void* DetachHandle(ATL.CHandle* h)
    {
        void* handle = *(void**)h;
        *(void**)h = null;
        return handle;
    }

    /// <summary>
    /// The atom array sits 32 bytes into the module, with its data pointer at 0 and two counts at 4
    /// and 8. The data is released with free and nulled, and both counts are zeroed even when the
    /// data was already null, so the call can be repeated.
    /// </summary>
    public static unsafe void ClearWindowClassAtoms(ATL._ATL_WIN_MODULE70* h)
    {
        byte* atoms = (byte*)((nint)h + (int)32);
        void* data = *(void**)atoms;
        if (data != null)
        {
            Module.free(data);
            *(void**)atoms = null;
        }
        *(int*)((nint)atoms + (int)4) = (int)0;
        *(int*)((nint)atoms + (int)8) = (int)0;
        return;
    }

    /// <summary>
    /// Same pattern as MoveHandle: clear h, take key's handle, null key, then store the handle in
    /// h.
    /// </summary>
    [SpecialName]
    public static unsafe ATL.CRegKey* MoveRegKey(ATL.CRegKey* h, ATL.CRegKey* key)
    {
        *(HKEY__**)h = null;
        HKEY__* hKey = *(HKEY__**)key;
        *(HKEY__**)key = null;
        *(HKEY__**)h = hKey;
        return h;
    }

    /// <summary>
    /// Returns the key handle and nulls the wrapper, so the caller becomes responsible for closing
    /// it.
    /// </summary>
    public static unsafe HKEY__* DetachRegKey(ATL.CRegKey* h)
    {
        HKEY__* hKey = *(HKEY__**)h;
        *(HKEY__**)h = null;
        return hKey;
    }

    /// <summary>
    /// Overwrites the stored key without closing any key already held.
    /// </summary>
    public static unsafe void AttachRegKey(ATL.CRegKey* h, HKEY__* hKey)
    {
        *(HKEY__**)h = hKey;
    }

    /// <summary>
    /// A null module, or one whose first 4 bytes do not equal 44, returns -2147024809 with no other
    /// effect. Otherwise the int at offset 28 is zeroed and the critical section 4 bytes in is
    /// initialised, and InitCriticalSection's result becomes the return value.
    /// </summary>
    public static unsafe int InitWinModule(ATL._ATL_WIN_MODULE70* pWinModule)
    {
        int result;
        if (pWinModule == null)
        {
            result = -2147024809;
        }
        else if ((*(int*)pWinModule) != 44)
        {
            result = -2147024809;
        }
        else
        {
            *(int*)((nint)pWinModule + (int)28) = (int)0;
            result = Module.InitCriticalSection((ATL.CComCriticalSection*)((void*)((nint)pWinModule + (int)4)));
        }
        return result;
    }

    /// <summary>
    /// Moves the memory pointer into h and nulls the source. h is not cleared or released first, so
    /// whatever h held before is overwritten.
    /// </summary>
    [SpecialName]
    public static unsafe NComMem* MoveComMem(NComMem* h, NComMem* NComMemObj)
    {
        void* memory = *(void**)NComMemObj;
        *(void**)NComMemObj = null;
        *(void**)h = memory;
        return h;
    }

    /// <summary>
    /// Returns the pointer and nulls the holder, so the caller now owns the memory.
    /// </summary>
    public static unsafe void* DetachComMem(NComMem* h)
    {
        void* memory = *(void**)h;
        *(void**)h = null;
        return memory;
    }

    /// <summary>
    /// Copies only the exception-pointers pointer, so both objects refer to the same exception
    /// record.
    /// </summary>
    [SpecialName]
    public static unsafe NStructuredException* CopyStructuredException(
        NStructuredException* h,
        NStructuredException* X)
    {
        *(_EXCEPTION_POINTERS**)h = *(_EXCEPTION_POINTERS**)X;
        return h;
    }

    /// <summary>
    /// Only negative values reach _com_issue_error; zero and positive codes return silently.
    /// </summary>
    public static void CheckHResult(int hr)
    {
        if (hr < 0)
        {
            Module._com_issue_error(hr);
        }
    }

    /// <summary>
    /// Copies share one data block: the pointer is copied, and the counter 8 bytes into that block
    /// is incremented atomically. A zero pointer means an empty string, so no counter exists and
    /// none is touched.
    /// </summary>
    [SpecialName]
    public static unsafe _bstr_t* CopyBstr(_bstr_t* h, _bstr_t* s)
    {
        int data = *(int*)s;
        *(int*)h = data;
        if (data != (int)0)
        {
            Module.InterlockedIncrement((int*)(data + (int)8));
        }
        return h;
    }

    /// <summary>
    /// Adds one reference to the shared data block when one is present and does nothing for an
    /// empty string.
    /// </summary>
    public static unsafe void AddRefBstr(_bstr_t* h)
    {
        uint data = (uint)(*(int*)h);
        if (data != (uint)0)
        {
            Module.InterlockedIncrement((int*)(data + (uint)8));
        }
    }

    /// <summary>
    /// Increments the counter 8 bytes into the data block, then reads it again for the return
    /// value. Example: a counter at 1 becomes 2, and 2 is returned unless another thread changed it
    /// between the increment and the read.
    /// </summary>
    public static unsafe uint AddRefBstrData(_bstr_t.Data_t* h)
    {
        _bstr_t.Data_t* refCount = (_bstr_t.Data_t*)((void*)((nint)h + (int)8));
        Module.InterlockedIncrement((int*)refCount);
        return (uint)(*(int*)refCount);
    }

    /// <summary>
    /// VariantInit gives the destination a valid empty state before VariantCopy. A negative result
    /// goes to _com_issue_error, so this copy raises on failure instead of recording it.
    /// </summary>
    [SpecialName]
    public static unsafe _variant_t* CopyVariant(_variant_t* h, _variant_t* varSrc)
    {
        Module.VariantInit((tagVARIANT*)h);
        int hr = Module.VariantCopy((tagVARIANT*)h, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            Module._com_issue_error(hr);
        }
        return h;
    }

    /// <summary>
    /// Copies the 8-byte double, then the 4-byte int at offset 8; no other bytes of the object are
    /// touched.
    /// </summary>
    [SpecialName]
    public static unsafe NCOleDateTime* CopyOleDateTime(NCOleDateTime* h, NCOleDateTime* dateSrc)
    {
        *(double*)h = *(double*)dateSrc;
        *(int*)((nint)h + (int)8) = *(int*)((nint)dateSrc + (int)8);
        return h;
    }

    /// <summary>
    /// Same two-field copy as CopyOleDateTime, applied to the span type.
    /// </summary>
    [SpecialName]
    public static unsafe NCOleDateTimeSpan* CopyOleDateTimeSpan(NCOleDateTimeSpan* h, NCOleDateTimeSpan* dateSpanSrc)
    {
        *(double*)h = *(double*)dateSpanSrc;
        *(int*)((nint)h + (int)8) = *(int*)((nint)dateSpanSrc + (int)8);
        return h;
    }

    /// <summary>
    /// Copies nothing and returns h unchanged.
    /// </summary>
    [SpecialName]
    public static unsafe NEventLog* CopyEventLog(NEventLog* h, NEventLog* __unnamed000) => h;

    /// <summary>
    /// Puts h into the empty inline state first (capacity 15, length 0, terminator at offset 4) so
    /// AssignString sees a valid object. Position 0 with count uint.MaxValue then copies the whole
    /// of _Right.
    /// </summary>
    [SpecialName]
    public static unsafe std.l* ConstructString(std.l* h, std.l* _Right)
    {
        *(uint*)((nint)h + (int)24) = (uint)15;
        *(int*)((nint)h + (int)20) = (int)0;
        *(sbyte*)((nint)h + (int)4) = (sbyte)0;
        Module.AssignString(h, _Right, (uint)0, uint.MaxValue);
        return h;
    }

    /// <summary>
    /// A capacity of 16 or more means the text lives on the heap, so that buffer is deleted before
    /// h returns to the empty inline state. Example: capacity 31 deletes the buffer; capacity 15
    /// deletes nothing.
    /// </summary>
    public static unsafe void TidyString(std.l* h)
    {
        if ((uint)16 <= (uint)(*(int*)((nint)h + (int)24)))
        {
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)24) = (int)15;
        *(int*)((nint)h + (int)20) = (int)0;
        *(sbyte*)((nint)h + (int)4) = (sbyte)0;
        return;
    }

    /// <summary>
    /// The length is the int at offset 20; it counts characters and excludes the terminator.
    /// </summary>
    public static unsafe uint StringLength(std.l* h) => (uint)(*(int*)((nint)h + (int)20));

    /// <summary>
    /// Starts empty: null data pointer and both counts at offsets 4 and 8 set to zero.
    /// </summary>
    [SpecialName]
    public static unsafe ATL.cn* ConstructCharArray(ATL.cn* h)
    {
        *(ushort**)h = null;
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        return h;
    }

    /// <summary>
    /// Frees the data with free and nulls it, then zeroes both counts, so a later call finds
    /// nothing to free.
    /// </summary>
    public static unsafe void DestroyCharArray(ATL.cn* h)
    {
        uint data = (uint)(*(ushort**)h);
        if (data != (uint)0)
        {
            Module.free((void*)data);
            *(ushort**)h = null;
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        return;
    }

    /// <summary>
    /// The element count is the int 4 bytes into the array.
    /// </summary>
    public static unsafe int CharArraySize(ATL.cn* h) => (*(int*)((nint)h + (int)4));

    /// <summary>
    /// Performs the same release and reset as DestroyCharArray, leaving the array reusable.
    /// </summary>
    public static unsafe void ClearCharArray(ATL.cn* h)
    {
        uint data = (uint)(*(ushort**)h);
        if (data != (uint)0)
        {
            Module.free((void*)data);
            *(ushort**)h = null;
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        return;
    }

    /// <summary>
    /// Valid indexes run from 0 to count minus 1. Example: with count 3, indexes 0 to 2 return data
    /// plus index, while 3 or -1 raise exception 3221225612 with flags 1, and null is returned if
    /// control comes back.
    /// </summary>
    public static unsafe ushort* CharArrayAt(ATL.cn* h, int nIndex)
    {
        ushort* result;
        if (nIndex >= 0 && nIndex < (*(int*)((nint)h + (int)4)))
        {
            result = (*(ushort**)h) + nIndex;
        }
        else
        {
            Module.RaiseException(3221225612, (uint)1, (uint)0, null);
            result = null;
        }
        return result;
    }

    /// <summary>
    /// A capacity below 16 means the text is inline at offset 4; otherwise offset 4 holds the heap
    /// pointer. Example: capacity 15 returns h+4, and capacity 31 returns the pointer stored at
    /// h+4.
    /// </summary>
    public static unsafe sbyte* StringCStr(std.l* h)
        => ((uint)16 > (uint)(*(int*)((nint)h + (int)24))
            ? (sbyte*)((nint)h + (int)4)
            : *(sbyte**)((nint)h + (int)4));

    /// <summary>
    /// These allocator and value-base helpers hold no state, so constructing or copying them only
    /// returns h.
    /// </summary>
    [SpecialName]
    public static unsafe std.db* ConstructStringVal(std.db* h, std.cd* _Al) => h;

    [SpecialName]
    public static unsafe std.cd* ConstructCharAllocator(std.cd* h, std.cd* __unnamed000) => h;

    /// <summary>
    /// Uses the same inline-or-heap choice as StringCStr and returns a writable pointer to the same
    /// storage.
    /// </summary>
    public static unsafe sbyte* StringBuffer(std.l* h)
        => ((uint)16 > (uint)(*(int*)((nint)h + (int)24))
            ? (sbyte*)((nint)h + (int)4)
            : *(sbyte**)((nint)h + (int)4));

    public static unsafe void DeallocateChars(std.cd* h, sbyte* _Ptr, uint __unnamed001)
    {
        Module.delete((void*)_Ptr);
        return;
    }

    [SpecialName]
    public static unsafe std.e* ConstructIntAllocator(std.e* h, std.e* __unnamed000) => h;

    [SpecialName]
    public static unsafe std.j* ConstructWcharAllocator(std.j* h, std.j* __unnamed000) => h;

    [SpecialName]
    public static unsafe std.f* CopyAllocator(std.f* h, std.f* __unnamed000) => h;

    [SpecialName]
    public static unsafe std.i* CopyAllocator(std.i* h, std.i* __unnamed000) => h;

    /// <summary>
    /// The fixed limit is uint.MaxValue minus 1.
    /// </summary>
    public static unsafe uint StringMaxSize(std.l* h) => 4294967294u;

    public static unsafe sbyte* AllocateChars(std.cd* h, uint _Count)
        => (sbyte*)Module.@new((uint)_Count);

    public static unsafe uint CharAllocatorMaxSize(std.cd* h) => uint.MaxValue;

    /// <summary>
    /// Same allocation as AllocateChars; the second argument is unused and serves only to select
    /// this overload.
    /// </summary>
    public static unsafe sbyte* AllocateCharBuffer(uint _Count, sbyte* __unnamed001)
        => (sbyte*)Module.@new((uint)_Count);

    /// <summary>
    /// Zeroes the first, last and end pointers, giving an empty vector with no storage. The first 4
    /// bytes are left as they are.
    /// </summary>
    [SpecialName]
    public static unsafe std.ec* ConstructDirEntryVector(std.ec* h)
    {
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return h;
    }

    /// <summary>
    /// When storage exists, releases each entry in [first, last) and then deletes the block. Slots
    /// between last and end were never constructed, so they are not released. The pointers are
    /// zeroed in every case.
    /// </summary>
    public static unsafe void DestroyDirEntryVector(std.ec* h)
    {
        nvNFSUtils.DirEntry* first = *(nvNFSUtils.DirEntry**)((nint)h + (int)4);
        if (first != null)
        {
            std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
            Module.DestroyDirEntryRange(first, *(nvNFSUtils.DirEntry**)((nint)h + (int)8), (std.ed*)h, iteratorTag);
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    /// <summary>
    /// Writes the first-element pointer from offset 4 into s and returns s.
    /// </summary>
    public static unsafe std.ec.iterator* DirEntryVectorBegin(std.ec* h, std.ec.iterator* s)
    {
        *(int*)s = *(int*)((nint)h + (int)4);
        return s;
    }

    /// <summary>
    /// Writes the last pointer from offset 8, one past the final entry, into s.
    /// </summary>
    public static unsafe std.ec.iterator* DirEntryVectorEnd(std.ec* h, std.ec.iterator* s)
    {
        *(int*)s = *(int*)((nint)h + (int)8);
        return s;
    }

    /// <summary>
    /// A new iterator holds a null pointer until it is assigned.
    /// </summary>
    [SpecialName]
    public static unsafe std.ec.iterator* ConstructDirEntryIterator(std.ec.iterator* h)
    {
        *(int*)h = (int)0;
        return h;
    }

    public static unsafe nvNFSUtils.DirEntry* DirEntryIteratorDeref(std.ec.iterator* h) => *(nvNFSUtils.DirEntry**)h;

    /// <summary>
    /// Each DirEntry is 280 bytes, so one step adds 280 to the address. Example: 0x1000 becomes
    /// 0x1118.
    /// </summary>
    public static unsafe std.ec.iterator* DirEntryIteratorIncrement(std.ec.iterator* h)
    {
        *(int*)h = *(int*)h + (int)280;
        return h;
    }

    /// <summary>
    /// Two iterators differ exactly when they hold different element addresses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [SpecialName]
    public static unsafe bool DirEntryIteratorNotEquals(
        std.ec.const_iterator* h,
        std.ec.const_iterator* _Right)
    {
        int notEqual;
        if ((*(nvNFSUtils.DirEntry**)h) == (*(nvNFSUtils.DirEntry**)_Right))
        {
            notEqual = 0;
        }
        else
        {
            notEqual = 1;
        }
        return notEqual != 0;
    }

    /// <summary>
    /// The vector is reset to empty before anything else, so a capacity of 0 returns false with no
    /// storage. 15339168 is the largest count whose 280-byte total fits in 32 bits: 15339168 times
    /// 280 is 4294967040. Example: capacity 4 allocates 1120 bytes, sets first and last to the
    /// buffer, and sets end to the buffer plus 1120.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool DirEntryVectorBuy(std.ec* h, uint _Capacity)
    {
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        if (_Capacity == (uint)0)
        {
            return false;
        }
        if ((uint)15339168 < _Capacity)
        {
            Module.DirEntryVectorXlen(h);
        }
        uint size = (uint)280 * _Capacity;
        nvNFSUtils.DirEntry* buffer = (nvNFSUtils.DirEntry*)Module.@new(size);
        *(nvNFSUtils.DirEntry**)((nint)h + (int)4) = buffer;
        *(nvNFSUtils.DirEntry**)((nint)h + (int)8) = buffer;
        *(nvNFSUtils.DirEntry**)((nint)h + (int)12) = (nvNFSUtils.DirEntry*)((nint)buffer + (int)size);
        return true;
    }

    /// <summary>
    /// Performs the same release and reset as DestroyDirEntryVector, so the vector can be bought
    /// again afterwards.
    /// </summary>
    public static unsafe void DirEntryVectorTidy(std.ec* h)
    {
        nvNFSUtils.DirEntry* first = *(nvNFSUtils.DirEntry**)((nint)h + (int)4);
        if (first != null)
        {
            std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
            Module.DestroyDirEntryRange(first, *(nvNFSUtils.DirEntry**)((nint)h + (int)8), (std.ed*)h, iteratorTag);
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    [SpecialName]
    public static unsafe std.ee* ConstructDirEntryVectorVal(std.ee* h, std.ed* _Al) => h;

    [SpecialName]
    public static unsafe std.ed* ConstructDirEntryAllocator(std.ed* h) => h;

    /// <summary>
    /// Wraps a raw element pointer; a null pointer is allowed and compares equal to other null
    /// iterators.
    /// </summary>
    [SpecialName]
    public static unsafe std.ec.iterator* ConstructDirEntryIterator(std.ec.iterator* h, nvNFSUtils.DirEntry* _Ptr)
    {
        *(nvNFSUtils.DirEntry**)h = _Ptr;
        return h;
    }

    [SpecialName]
    public static unsafe std.ec.const_iterator* ConstructDirEntryConstIterator(std.ec.const_iterator* h)
    {
        *(int*)h = (int)0;
        return h;
    }

    public static unsafe nvNFSUtils.DirEntry* DirEntryConstIteratorDeref(std.ec.const_iterator* h) => *(nvNFSUtils.DirEntry**)h;

    [return: MarshalAs(UnmanagedType.U1)]
    [SpecialName]
    public static unsafe bool DirEntryConstIteratorEquals(std.ec.const_iterator* h, std.ec.const_iterator* _Right)
        => ((*(nvNFSUtils.DirEntry**)h) == (*(nvNFSUtils.DirEntry**)_Right));

    /// <summary>
    /// Matches the limit checked in DirEntryVectorBuy, which keeps 280 times the count within 32
    /// bits.
    /// </summary>
    public static unsafe uint DirEntryVectorMaxSize(std.ec* h) => (uint)15339168;

    /// <summary>
    /// Forwards to the tag-based overload, which releases each entry in turn.
    /// </summary>
    public static unsafe void DirEntryVectorDestroyRange(std.ec* h, nvNFSUtils.DirEntry* _First, nvNFSUtils.DirEntry* _Last)
    {
        std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
        Module.DestroyDirEntryRange(_First, _Last, (std.ed*)h, iteratorTag);
        return;
    }

    [SpecialName]
    public static unsafe std.ed* ConstructDirEntryAllocator(std.ed* h, std.ed* __unnamed000) => h;

    /// <summary>
    /// The count is ignored; the block goes back to delete as a whole.
    /// </summary>
    public static unsafe void DeallocateDirEntries(std.ed* h, nvNFSUtils.DirEntry* _Ptr, uint __unnamed001)
    {
        Module.delete((void*)_Ptr);
        return;
    }

    /// <summary>
    /// The byte count is computed as a uint, so it is exact only for counts up to
    /// DirEntryAllocatorMaxSize.
    /// </summary>
    public static unsafe nvNFSUtils.DirEntry* AllocateDirEntries(std.ed* h, uint _Count)
        => (nvNFSUtils.DirEntry*)Module.@new((uint)(_Count * 280u));

    [SpecialName]
    public static unsafe std.ec.const_iterator* ConstructDirEntryConstIterator(std.ec.const_iterator* h, nvNFSUtils.DirEntry* _Ptr)
    {
        *(nvNFSUtils.DirEntry**)h = _Ptr;
        return h;
    }

    public static unsafe uint DirEntryAllocatorMaxSize(std.ed* h) => (uint)15339168;

    /// <summary>
    /// Supplies the scalar tag so the byte-copy overload further down is chosen.
    /// </summary>
    public static unsafe int* UninitializedCopyInts(int* _First, int* _Last, int* _Dest, std.e* _Al)
    {
        std._Scalar_ptr_iterator_tag iteratorTag = default(std._Scalar_ptr_iterator_tag);
        return Module.UninitializedCopyInts(_First, _Last, _Dest, _Al, iteratorTag);
    }

    /// <summary>
    /// Ints need no destruction, so this overload does nothing.
    /// </summary>
    public static unsafe void DestroyIntRange(int* _First, int* _Last, std.e* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
        return;
    }

    /// <summary>
    /// A count of 0 writes nothing. Otherwise *_Val is re-read and stored into each of _Count
    /// consecutive ints starting at _First.
    /// </summary>
    public static unsafe void UninitializedFillInts(int* _First, uint _Count, int* _Val, std.e* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004)
    {
        if ((uint)0 < _Count)
        {
            uint remaining = _Count;
            int* current = _First;
            do
            {
                *current = *_Val;
                current = (int*)((nint)current + (int)4);
                remaining = remaining - (uint)1;
            } while (remaining > (uint)0);
        }
        return;
    }

    /// <summary>
    /// _Dest is one past the end of the target, so the block is placed to end there. Example:
    /// _First 0x100 and _Last 0x10C give 12 bytes, and with _Dest 0x200 they land at 0x1F4, which
    /// is returned. memmove keeps overlapping ranges correct.
    /// </summary>
    public static unsafe int* CopyIntsBackward(int* _First, int* _Last, int* _Dest, std._Scalar_ptr_iterator_tag __unnamed003)
    {
        uint byteCount = (uint)(int)((((nint)_Last - (nint)_First) >> 2) * 4);
        return ((int*)Module.memmove((void*)((nint)_Dest - (int)byteCount), (void*)_First, byteCount));
    }

    /// <summary>
    /// Forwards to the tag-based overload.
    /// </summary>
    public static unsafe void DestroyDirEntryRange(nvNFSUtils.DirEntry* _First, nvNFSUtils.DirEntry* _Last, std.ed* _Al)
    {
        std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
        Module.DestroyDirEntryRange(_First, _Last, _Al, iteratorTag);
        return;
    }

    /// <summary>
    /// Same 280-byte sizing as AllocateDirEntries; the second argument only selects the overload.
    /// </summary>
    public static unsafe nvNFSUtils.DirEntry* AllocateDirEntryBuffer(uint _Count, nvNFSUtils.DirEntry* __unnamed001)
        => (nvNFSUtils.DirEntry*)Module.@new((uint)(_Count * 280u));

    /// <summary>
    /// Copies the ints by bytes and returns one past the last int written. Example: 12 bytes copied
    /// to 0x200 returns 0x20C.
    /// </summary>
    public static unsafe int* UninitializedCopyInts(int* _First, int* _Last, int* _Dest, std.e* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004)
    {
        uint byteCount = (uint)(int)((((nint)_Last - (nint)_First) >> 2) * 4);
        return ((int*)((nint)Module.memmove((void*)_Dest, (void*)_First, byteCount) + ((int)byteCount)));
    }

    /// <summary>
    /// Same loop as UninitializedFillInts, but it moves _First directly and has no allocator or tag
    /// parameters.
    /// </summary>
    public static unsafe void FillInts(int* _First, uint _Count, int* _Val)
    {
        if ((uint)0 < _Count)
        {
            uint remaining = _Count;
            do
            {
                *_First = *_Val;
                _First = (int*)((nint)_First + (int)4);
                remaining = remaining - (uint)1;
            } while (remaining > (uint)0);
        }
        return;
    }

    /// <summary>
    /// Returns the tag that steers DirEntry ranges to the overloads that release each element.
    /// </summary>
    public static unsafe std._Nonscalar_ptr_iterator_tag
        DirEntryIteratorCategory(nvNFSUtils.DirEntry** __unnamed000, nvNFSUtils.DirEntry** __unnamed001)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Steps through the range 280 bytes at a time, calling ReleaseDirEntry on each entry; an empty
    /// range does nothing. _Last must be reachable from _First in whole 280-byte steps, or the loop
    /// will not reach its end.
    /// </summary>
    public static unsafe void
        DestroyDirEntryRange(nvNFSUtils.DirEntry* _First, nvNFSUtils.DirEntry* _Last, std.ed* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        if (_First != (void*)_Last)
        {
            do
            {
                Module.ReleaseDirEntry(_First);
                _First = (nvNFSUtils.DirEntry*)(((nint)_First) + (int)280);
            } while (_First != (void*)_Last);
        }
        return;
    }

    /// <summary>
    /// Releases one entry in place; the allocator argument is unused.
    /// </summary>
    public static unsafe void DestroyDirEntry(std.ed* h, nvNFSUtils.DirEntry* _Ptr)
    {
        Module.ReleaseDirEntry(_Ptr);
        return;
    }

    public static unsafe void DestroyDirEntry(nvNFSUtils.DirEntry* _Ptr)
    {
        Module.ReleaseDirEntry(_Ptr);
        return;
    }

    /// <summary>
    /// Releases the entry's contents, then frees its memory only when bit 0 of s is set. h is
    /// returned either way, but it is no longer usable after a free.
    /// </summary>
    public static unsafe void* DeleteDirEntry(nvNFSUtils.DirEntry* h, uint s)
    {
        Module.ReleaseDirEntry(h);
        if ((s & 1u) != (uint)0)
        {
            Module.delete((void*)h);
        }
        return (void*)h;
    }

    public static unsafe std._Scalar_ptr_iterator_tag IntIteratorCategory(int* __unnamed000, int* __unnamed001)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Starts from the empty inline state, measures _Ptr with strlen, and assigns that many
    /// characters, so _Ptr must be zero-terminated.
    /// </summary>
    [SpecialName]
    public static unsafe std.l* ConstructString(std.l* h, sbyte* _Ptr)
    {
        *(int*)((nint)h + (int)24) = (int)15;
        *(int*)((nint)h + (int)20) = (int)0;
        *(sbyte*)((nint)h + (int)4) = (sbyte)0;
        uint length = Module.strlen(_Ptr);
        Module.AssignString(h, _Ptr, length);
        return h;
    }

    [SpecialName]
    public static unsafe std.cd* ConstructCharAllocator(std.cd* h) => h;

    /// <summary>
    /// Measures _Ptr with strlen and assigns that many characters from it.
    /// </summary>
    public static unsafe std.l* AssignString(std.l* h, sbyte* _Ptr)
    {
        uint length = Module.strlen(_Ptr);
        return (std.l*)Module.AssignString(h, _Ptr, length);
    }

    /// <summary>
    /// Returns true when _Ptr lies inside the current text, meaning at or after its start and
    /// before start plus length. The start is the heap pointer when the capacity is 16 or more, and
    /// the inline buffer otherwise. Example: heap text at 0x5000 with length 10 accepts 0x5000 to
    /// 0x5009 and rejects 0x500A.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool StringInside(std.l* h, sbyte* _Ptr)
    {
        std.l* buffer;
        int current;
        uint capacity = (uint)(*(int*)((nint)h + (int)24));
        int start;
        if ((uint)16 <= capacity)
        {
            buffer = (std.l*)((nint)h + (int)4);
            start = (*(int*)buffer);
        }
        else
        {
            buffer = (std.l*)((nint)h + (int)4);
            start = (int)buffer;
        }
        if (!(((ulong)_Ptr) < ((ulong)(uint)start)))
        {
            if ((uint)16 <= capacity)
            {
                current = (*(int*)buffer);
            }
            else
            {
                current = (int)buffer;
            }
            if (!((ulong)(uint)((*(int*)((nint)h + (int)20)) + current) <= ((ulong)_Ptr)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the strlen count, which excludes the terminator.
    /// </summary>
    public static unsafe uint CharLength(sbyte* _First) => Module.strlen(_First);

    /// <summary>
    /// Wide strings switch to heap storage at a capacity of 8 rather than 16. Below 8 the
    /// characters are inline at offset 4; otherwise offset 4 holds the pointer.
    /// </summary>
    public static unsafe ushort* WStringCStr(std.g* h)
        => ((uint)8 > (uint)(*(int*)((nint)h + (int)24))
            ? (ushort*)((nint)h + (int)4)
            : *(ushort**)((nint)h + (int)4));

    public static unsafe ushort* WStringData(std.g* h)
        => ((uint)8 > (uint)(*(int*)((nint)h + (int)24))
            ? (ushort*)((nint)h + (int)4)
            : *(ushort**)((nint)h + (int)4));

    /// <summary>
    /// A capacity of 8 or more means a heap buffer, which is deleted. The string then returns to
    /// capacity 7, length 0, with a zero character inline.
    /// </summary>
    public static unsafe void TidyWString(std.g* h)
    {
        if ((uint)8 <= (uint)(*(int*)((nint)h + (int)24)))
        {
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)24) = (int)7;
        *(int*)((nint)h + (int)20) = (int)0;
        *(ushort*)((nint)h + (int)4) = (ushort)0;
        return;
    }

    /// <summary>
    /// The size argument is ignored; the buffer goes to delete by pointer alone.
    /// </summary>
    public static unsafe void DeallocateWchars(std.j* h, ushort* _Ptr, uint __unnamed001)
    {
        Module.delete((void*)_Ptr);
        return;
    }

    public static unsafe void AssignWchar(ushort* _Left, ushort* _Right)
    {
        *_Left = *_Right;
        return;
    }

    /// <summary>
    /// Uses the same inline-or-heap choice as WStringCStr and returns writable storage.
    /// </summary>
    public static unsafe ushort* WStringBuffer(std.g* h)
        => ((uint)8 > (uint)(*(int*)((nint)h + (int)24))
            ? (ushort*)((nint)h + (int)4)
            : *(ushort**)((nint)h + (int)4));

    /// <summary>
    /// Starts from the empty wide state, then assigns wcslen(_Ptr) characters, so _Ptr must be
    /// zero-terminated.
    /// </summary>
    [SpecialName]
    public static unsafe std.g* ConstructWString(std.g* h, ushort* _Ptr)
    {
        *(int*)((nint)h + (int)24) = (int)7;
        *(int*)((nint)h + (int)20) = (int)0;
        *(ushort*)((nint)h + (int)4) = (ushort)0;
        uint length = (uint)Module.wcslen(_Ptr);
        Module.AssignWString(h, _Ptr, length);
        return h;
    }

    [SpecialName]
    public static unsafe std.dd* ConstructWStringVal(std.dd* h, std.j* _Al) => h;

    [SpecialName]
    public static unsafe std.j* ConstructWcharAllocator(std.j* h) => h;

    /// <summary>
    /// Measures _Ptr with wcslen and assigns that many wide characters.
    /// </summary>
    public static unsafe std.g* AssignWString(std.g* h, ushort* _Ptr)
    {
        uint length = (uint)Module.wcslen(_Ptr);
        return Module.AssignWString(h, _Ptr, length);
    }

    /// <summary>
    /// Like StringInside, but the end is start plus length times 2 bytes. Example: inline text at
    /// h+4 with length 3 accepts h+4 to h+9 and rejects h+10.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool WStringInside(std.g* h, ushort* _Ptr)
    {
        std.g* buffer;
        int current;
        uint capacity = (uint)(*(int*)((nint)h + (int)24));
        int start;
        if ((uint)8 <= capacity)
        {
            buffer = (std.g*)((nint)h + (int)4);
            start = (*(int*)buffer);
        }
        else
        {
            buffer = (std.g*)((nint)h + (int)4);
            start = (int)buffer;
        }
        if (!(((ulong)_Ptr) < ((ulong)(uint)start)))
        {
            if ((uint)8 <= capacity)
            {
                current = (*(int*)buffer);
            }
            else
            {
                current = (int)buffer;
            }
            if (!((ulong)(uint)((*(int*)((nint)h + (int)20)) * 2 + current) <= ((ulong)_Ptr)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The length is counted in wide characters, not bytes.
    /// </summary>
    public static unsafe uint WStringLength(std.g* h) => (uint)(*(int*)((nint)h + (int)20));

    /// <summary>
    /// The count is shifted left by one to get bytes. Example: 5 characters move 10 bytes.
    /// </summary>
    public static unsafe ushort* MoveWchars(ushort* _First1, ushort* _First2, uint _Count)
        => (ushort*)Module.memmove((void*)_First1, (void*)_First2, _Count << 1);

    public static unsafe ushort* wmemmove(ushort* _S1, ushort* _S2, uint _N)
        => (ushort*)Module.memmove(_S1, _S2, _N << 1);

    /// <summary>
    /// The fixed limit is 2147483646 wide characters.
    /// </summary>
    public static unsafe uint WStringMaxSize(std.g* h)
    {
        return 2147483646u;
    }

    /// <summary>
    /// The product and quotient are computed in 64 bits, giving 2147483647, which fits the checked
    /// conversion to uint.
    /// </summary>
    public static unsafe uint WcharAllocatorMaxSize(std.j* h) => checked((uint)unchecked((ulong)2147483647 * (ulong)2 / (ulong)2));

    /// <summary>
    /// Allocates _Count times 2 bytes; the shift stays exact for counts up to
    /// WcharAllocatorMaxSize.
    /// </summary>
    public static unsafe ushort* AllocateWchars(std.j* h, uint _Count)
        => (ushort*)Module.@new((uint)(_Count << 1));

    public static unsafe ushort* AllocateWcharBuffer(uint _Count, ushort* __unnamed001)
        => (ushort*)Module.@new((uint)(_Count << 1));

    public static unsafe uint WcharLength(ushort* _First) => Module.wcslen(_First);

    /// <summary>
    /// True only when the first 4 bytes equal 64.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool HasPathSignature(NPath* h) => 64 == *(int*)h;

    /// <summary>
    /// The group vector sits 4 bytes into the auth info, with its own first pointer 4 bytes further
    /// in. Its storage is deleted without per-element release, as for int vectors, and its three
    /// pointers are zeroed.
    /// </summary>
    public static unsafe void DestroyAuthInfo(nvNFSUtils.AuthInfo* h)
    {
        nvNFSUtils.AuthInfo* groups = (nvNFSUtils.AuthInfo*)((nint)h + (int)4);
        void* first = *(void**)((nint)groups + (int)4);
        if (first != null)
        {
            Module.delete(first);
        }
        *(int*)((nint)groups + (int)4) = (int)0;
        *(int*)((nint)groups + (int)8) = (int)0;
        *(int*)((nint)groups + (int)12) = (int)0;
        return;
    }

    /// <summary>
    /// Ints need no per-element release, so the storage is simply deleted when present, and the
    /// three pointers are zeroed.
    /// </summary>
    public static unsafe void DestroyIntVector(std.m* h)
    {
        void* first = *(void**)((nint)h + (int)4);
        if (first != null)
        {
            Module.delete(first);
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    /// <summary>
    /// Performs the same release and reset as DestroyIntVector.
    /// </summary>
    public static unsafe void TidyIntVector(std.m* h)
    {
        void* first = *(void**)((nint)h + (int)4);
        if (first != null)
        {
            Module.delete(first);
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    /// <summary>
    /// Ints need no destruction, so the range is left untouched.
    /// </summary>
    public static unsafe void IntVectorDestroyRange(std.m* h, int* _First, int* _Last)
    {
        return;
    }

    public static unsafe void DestroyIntRange(int* _First, int* _Last, std.e* _Al)
    {
        return;
    }

    public static unsafe void DeallocateInts(std.e* h, int* _Ptr, uint __unnamed001)
    {
        Module.delete((void*)_Ptr);
        return;
    }

    /// <summary>
    /// Zeroes first, last and end, giving an empty vector with no storage.
    /// </summary>
    [SpecialName]
    public static unsafe std.m* ConstructIntVector(std.m* h)
    {
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return h;
    }

    [SpecialName]
    public static unsafe std.dc* ConstructIntVectorVal(std.dc* h, std.e* _Al) => h;

    [SpecialName]
    public static unsafe std.e* ConstructIntAllocator(std.e* h) => h;

    /// <summary>
    /// Resets to empty first, so a capacity of 0 returns false. The limit 1073741823 keeps 4 times
    /// the count under 2 to the 32nd, since 1073741823 times 4 is 4294967292. Example: capacity 3
    /// allocates 12 bytes, with first and last at the buffer and end 12 bytes past it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool IntVectorBuy(std.m* h, uint _Capacity)
    {
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        if (_Capacity == (uint)0)
        {
            return false;
        }
        if ((uint)1073741823 < _Capacity)
        {
            Module.IntVectorXlen(h);
        }
        uint size = _Capacity * 4u;
        int buffer = (int)Module.@new(size);
        *(int*)((nint)h + (int)4) = buffer;
        *(int*)((nint)h + (int)8) = buffer;
        *(int*)((nint)h + (int)12) = ((int)size) + buffer;
        return true;
    }

    public static unsafe uint IntVectorMaxSize(std.m* h)
    {
        return 1073741823u;
    }

    public static unsafe uint IntAllocatorMaxSize(std.e* h) => (uint)1073741823;

    /// <summary>
    /// Allocates _Count times 4 bytes, exact for counts up to 1073741823.
    /// </summary>
    public static unsafe int* AllocateInts(std.e* h, uint _Count) => (int*)Module.@new((uint)(_Count << 2));

    public static unsafe int* AllocateIntBuffer(uint _Count, int* __unnamed001) => (int*)Module.@new((uint)(_Count << 2));

    /// <summary>
    /// A null first pointer means no storage and a size of 0. Otherwise the size is the byte
    /// distance from first to last divided by 4. Example: first 0x1000 and last 0x100C give 3.
    /// </summary>
    public static unsafe uint IntVectorSize(std.m* h)
    {
        uint first = (uint)(*(int*)((nint)h + (int)4));
        int count;
        if (first == (uint)0)
        {
            count = 0;
        }
        else
        {
            count = ((*(int*)((nint)h + (int)8)) - (int)first) >> 2;
        }
        return (uint)count;
    }

    /// <summary>
    /// Same calculation as IntVectorSize, but using the end pointer at offset 12. Example: first
    /// 0x1000 and end 0x1020 give 8.
    /// </summary>
    public static unsafe uint IntVectorCapacity(std.m* h)
    {
        uint first = (uint)(*(int*)((nint)h + (int)4));
        int count;
        if (first == (uint)0)
        {
            count = 0;
        }
        else
        {
            count = ((*(int*)((nint)h + (int)12)) - (int)first) >> 2;
        }
        return (uint)count;
    }

    /// <summary>
    /// Fills _Count ints starting at _Ptr and returns the position just past them, _Ptr plus 4
    /// times _Count bytes.
    /// </summary>
    public static unsafe int* IntVectorFill(std.m* h, int* _Ptr, uint _Count, int* _Val)
    {
        std._Scalar_ptr_iterator_tag iteratorTag = default(std._Scalar_ptr_iterator_tag);
        Module.UninitializedFillInts(_Ptr, _Count, _Val, (std.e*)h, iteratorTag);
        return (int*)((nint)_Ptr + (int)(_Count * 4u));
    }

    public static unsafe void UninitializedFillInts(int* _First, uint _Count, int* _Val, std.e* _Al)
    {
        std._Scalar_ptr_iterator_tag iteratorTag = default(std._Scalar_ptr_iterator_tag);
        Module.UninitializedFillInts(_First, _Count, _Val, _Al, iteratorTag);
    }

    /// <summary>
    /// Divides the byte difference by 4 with an arithmetic shift, so the result keeps its sign.
    /// Example: 0x110 minus 0x100 gives 4; reversed, it gives -4.
    /// </summary>
    public static unsafe int IntIteratorDifference(
        std.m.const_iterator* h,
        std.m.const_iterator* _Right)
    {
        return (*(int*)h - *(int*)_Right) >> 2;
    }

    /// <summary>
    /// Copies [_First, _Last) to _Ptr and returns one past the last int written.
    /// </summary>
    public static unsafe int* IntVectorCopy(std.m* h, int* _First, int* _Last, int* _Ptr)
    {
        std._Scalar_ptr_iterator_tag iteratorTag = default(std._Scalar_ptr_iterator_tag);
        return Module.UninitializedCopyInts(_First, _Last, _Ptr, (std.e*)h, iteratorTag);
    }

    public static unsafe int* CopyIntsBackward(int* _First, int* _Last, int* _Dest)
    {
        std._Scalar_ptr_iterator_tag iteratorTag = default(std._Scalar_ptr_iterator_tag);
        return Module.CopyIntsBackward(_First, _Last, _Dest, iteratorTag);
    }

    /// <summary>
    /// Stores *_Val into every int from _First up to _Last. _Last must be reachable in 4-byte
    /// steps, or the loop will not stop there.
    /// </summary>
    public static unsafe void FillIntRange(int* _First, int* _Last, int* _Val)
    {
        if (_First != _Last)
        {
            do
            {
                *_First = *_Val;
                _First = (int*)((nint)_First + (int)4);
            } while (_First != _Last);
        }
        return;
    }

    /// <summary>
    /// _Off counts ints, so it is shifted into bytes; a negative value moves backwards. Example:
    /// _Off 3 adds 12 bytes.
    /// </summary>
    public static unsafe std.m.iterator* AdvanceIntIterator(std.m.iterator* h, int _Off)
    {
        *(int*)h = *(int*)h + (_Off << 2);
        return h;
    }

    public static unsafe std.m.iterator* IntVectorBegin(std.m* h, std.m.iterator* s)
    {
        *(int*)s = *(int*)((nint)h + (int)4);
        return s;
    }

    /// <summary>
    /// Stores the raw pointer unchanged; null is allowed.
    /// </summary>
    [SpecialName]
    public static unsafe std.m.iterator* ConstructIntIterator(std.m.iterator* h, int* _Ptr)
    {
        *(int**)h = _Ptr;
        return h;
    }

    [SpecialName]
    public static unsafe std.m.const_iterator* ConstructIntConstIterator(std.m.const_iterator* h, int* _Ptr)
    {
        *(int**)h = _Ptr;
        return h;
    }

    public static unsafe std.m.iterator* IntVectorEnd(std.m* h, std.m.iterator* s)
    {
        *(int*)s = *(int*)((nint)h + (int)8);
        return s;
    }

    /// <summary>
    /// Frees the buffer through NetApiBufferFree and nulls it, so a second call does nothing.
    /// </summary>
    public static unsafe void FreeNetApiBuffer(nvNetUtils.NetApiBufferFreeHelper* h)
    {
        byte* buffer = *(byte**)h;
        if (buffer != null)
        {
            Module.NetApiBufferFree((void*)buffer);
            *(byte**)h = null;
        }
        return;
    }

    /// <summary>
    /// Takes ownership of Buffer, which FreeNetApiBuffer later releases.
    /// </summary>
    [SpecialName]
    public static unsafe nvNetUtils.NetApiBufferFreeHelper* ConstructNetApiBufferFreeHelper(nvNetUtils.NetApiBufferFreeHelper* h, byte* Buffer)
    {
        *(byte**)h = Buffer;
        return h;
    }

    /// <summary>
    /// Empty wide state: capacity 7, length 0, and a zero character at offset 4.
    /// </summary>
    [SpecialName]
    public static unsafe std.g* ConstructWString(std.g* h)
    {
        *(int*)((nint)h + (int)24) = (int)7;
        *(int*)((nint)h + (int)20) = (int)0;
        *(ushort*)((nint)h + (int)4) = (ushort)0;
        return h;
    }

    /// <summary>
    /// Zeroes first, last and end, giving an empty ExportInfo vector with no storage.
    /// </summary>
    [SpecialName]
    public static unsafe std.ei* ConstructExportInfoVector(std.ei* h)
    {
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return h;
    }

    /// <summary>
    /// Same teardown as the DirEntry vector, with entries released through the ExportInfo range
    /// overload before the storage is deleted.
    /// </summary>
    public static unsafe void DestroyExportInfoVector(std.ei* h)
    {
        nvNFSUtils.ExportInfo* first = *(nvNFSUtils.ExportInfo**)((nint)h + (int)4);
        if (first != null)
        {
            std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
            Module.DestroyExportInfoRange(first, *(nvNFSUtils.ExportInfo**)((nint)h + (int)8), (std.ej*)h, iteratorTag);
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    public static unsafe std.ei.iterator* ExportInfoVectorBegin(std.ei* h, std.ei.iterator* s)
    {
        *(int*)s = *(int*)((nint)h + (int)4);
        return s;
    }

    public static unsafe std.ei.iterator* ExportInfoVectorEnd(std.ei* h, std.ei.iterator* s)
    {
        *(int*)s = *(int*)((nint)h + (int)8);
        return s;
    }

    [SpecialName]
    public static unsafe std.ei.iterator* ConstructExportInfoIterator(std.ei.iterator* h)
    {
        *(int*)h = (int)0;
        return h;
    }

    public static unsafe nvNFSUtils.ExportInfo* ExportInfoIteratorDeref(std.ei.iterator* h) => *(nvNFSUtils.ExportInfo**)h;

    /// <summary>
    /// Each ExportInfo is 352 bytes. Example: 0x2000 becomes 0x2160.
    /// </summary>
    public static unsafe std.ei.iterator* ExportInfoIteratorIncrement(std.ei.iterator* h)
    {
        *(int*)h = *(int*)h + (int)352;
        return h;
    }

    /// <summary>
    /// Two iterators differ exactly when they hold different element addresses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [SpecialName]
    public static unsafe bool ExportInfoIteratorNotEquals(std.ei.const_iterator* h, std.ei.const_iterator* _Right)
    {
        int notEqual;
        if ((*(nvNFSUtils.ExportInfo**)h) == (*(nvNFSUtils.ExportInfo**)_Right))
        {
            notEqual = 0;
        }
        else
        {
            notEqual = 1;
        }
        return notEqual != 0;
    }

    /// <summary>
    /// Resets to empty first, so a capacity of 0 returns false. 12201611 times 352 is 4294967072,
    /// the largest total that fits in 32 bits. Example: capacity 2 allocates 704 bytes, and end
    /// lands 704 bytes past the buffer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ExportInfoVectorBuy(std.ei* h, uint _Capacity)
    {
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        if (_Capacity == (uint)0)
        {
            return false;
        }
        if ((uint)12201611 < _Capacity)
        {
            Module.ExportInfoVectorXlen(h);
        }
        uint size = (uint)352 * _Capacity;
        nvNFSUtils.ExportInfo* buffer = (nvNFSUtils.ExportInfo*)Module.@new(size);
        *(nvNFSUtils.ExportInfo**)((nint)h + (int)4) = buffer;
        *(nvNFSUtils.ExportInfo**)((nint)h + (int)8) = buffer;
        *(nvNFSUtils.ExportInfo**)((nint)h + (int)12) = (nvNFSUtils.ExportInfo*)((nint)buffer + (int)size);
        return true;
    }

    /// <summary>
    /// Performs the same release and reset as DestroyExportInfoVector.
    /// </summary>
    public static unsafe void ExportInfoVectorTidy(std.ei* h)
    {
        nvNFSUtils.ExportInfo* first = *(nvNFSUtils.ExportInfo**)((nint)h + (int)4);
        if (first != null)
        {
            std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
            Module.DestroyExportInfoRange(first, *(nvNFSUtils.ExportInfo**)((nint)h + (int)8), (std.ej*)h, iteratorTag);
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    [SpecialName]
    public static unsafe std.ek* ConstructExportInfoVectorVal(std.ek* h, std.ej* _Al) => h;

    [SpecialName]
    public static unsafe std.ej* ConstructExportInfoAllocator(std.ej* h) => h;

    [SpecialName]
    public static unsafe std.ei.iterator* ConstructExportInfoIterator(std.ei.iterator* h, nvNFSUtils.ExportInfo* _Ptr)
    {
        *(nvNFSUtils.ExportInfo**)h = _Ptr;
        return h;
    }

    [SpecialName]
    public static unsafe std.ei.const_iterator* ConstructExportInfoConstIterator(std.ei.const_iterator* h)
    {
        *(int*)h = (int)0;
        return h;
    }

    public static unsafe nvNFSUtils.ExportInfo* ExportInfoConstIteratorDeref(std.ei.const_iterator* h) => *(nvNFSUtils.ExportInfo**)h;

    [return: MarshalAs(UnmanagedType.U1)]
    [SpecialName]
    public static unsafe bool ExportInfoConstIteratorEquals(std.ei.const_iterator* h, std.ei.const_iterator* _Right)
        => ((*(nvNFSUtils.ExportInfo**)h) == (*(nvNFSUtils.ExportInfo**)_Right));

    /// <summary>
    /// Matches the limit checked in ExportInfoVectorBuy.
    /// </summary>
    public static unsafe uint ExportInfoVectorMaxSize(std.ei* h) => (uint)12201611;

    public static unsafe void ExportInfoVectorDestroyRange(std.ei* h, nvNFSUtils.ExportInfo* _First, nvNFSUtils.ExportInfo* _Last)
    {
        std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
        Module.DestroyExportInfoRange(_First, _Last, (std.ej*)h, iteratorTag);
        return;
    }

    [SpecialName]
    public static unsafe std.ej* ConstructExportInfoAllocator(std.ej* h, std.ej* __unnamed000) => h;

    /// <summary>
    /// The count is ignored; the block goes back to delete whole.
    /// </summary>
    public static unsafe void DeallocateExportInfos(std.ej* h, nvNFSUtils.ExportInfo* _Ptr, uint __unnamed001)
    {
        Module.delete((void*)_Ptr);
        return;
    }

    /// <summary>
    /// Allocates _Count times 352 bytes; the product is exact up to ExportInfoAllocatorMaxSize.
    /// </summary>
    public static unsafe nvNFSUtils.ExportInfo* AllocateExportInfos(std.ej* h, uint _Count) => (nvNFSUtils.ExportInfo*)Module.@new((uint)(_Count * 352u));

    [SpecialName]
    public static unsafe std.ei.const_iterator* ConstructExportInfoConstIterator(std.ei.const_iterator* h, nvNFSUtils.ExportInfo* _Ptr)
    {
        *(nvNFSUtils.ExportInfo**)h = _Ptr;
        return h;
    }

    public static unsafe uint ExportInfoAllocatorMaxSize(std.ej* h) => (uint)12201611;

    public static unsafe void DestroyExportInfoRange(nvNFSUtils.ExportInfo* _First, nvNFSUtils.ExportInfo* _Last, std.ej* _Al)
    {
        std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
        Module.DestroyExportInfoRange(_First, _Last, _Al, iteratorTag);
        return;
    }

    public static unsafe nvNFSUtils.ExportInfo* AllocateExportInfoBuffer(uint _Count, nvNFSUtils.ExportInfo* __unnamed001)
        => (nvNFSUtils.ExportInfo*)Module.@new((uint)(_Count * 352u));

    public static unsafe std._Nonscalar_ptr_iterator_tag
        ExportInfoIteratorCategory(nvNFSUtils.ExportInfo** __unnamed000, nvNFSUtils.ExportInfo** __unnamed001)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Calls ReleaseExportInfo on each element in 352-byte steps; an empty range does nothing.
    /// _Last must be a whole number of steps from _First.
    /// </summary>
    public static unsafe void
        DestroyExportInfoRange(nvNFSUtils.ExportInfo* _First, nvNFSUtils.ExportInfo* _Last, std.ej* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        if (_First != (void*)_Last)
        {
            do
            {
                Module.ReleaseExportInfo(_First);
                _First = (nvNFSUtils.ExportInfo*)(((nint)_First) + (int)352);
            } while (_First != (void*)_Last);
        }
        return;
    }

    public static unsafe void DestroyExportInfo(std.ej* h, nvNFSUtils.ExportInfo* _Ptr)
    {
        Module.ReleaseExportInfo(_Ptr);
        return;
    }

    public static unsafe void DestroyExportInfo(nvNFSUtils.ExportInfo* _Ptr)
    {
        Module.ReleaseExportInfo(_Ptr);
        return;
    }

    /// <summary>
    /// Releases the contents, then frees the memory only when bit 0 of s is set; h is returned in
    /// either case.
    /// </summary>
    public static unsafe void* DeleteExportInfo(nvNFSUtils.ExportInfo* h, uint s)
    {
        Module.ReleaseExportInfo(h);
        if ((s & 1u) != (uint)0)
        {
            Module.delete((void*)h);
        }
        return (void*)h;
    }

    /// <summary>
    /// String elements are 28 bytes each. Each one is tidied before the element block is deleted
    /// and the three pointers are zeroed.
    /// </summary>
    public static unsafe void DestroyStringVector(std.el* h)
    {
        std.l* first = *(std.l**)((nint)h + (int)4);
        if (first != null)
        {
            std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
            Module.DestroyStringRange(first, *(std.l**)((nint)h + (int)8), (std.em*)h, iteratorTag);
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    /// <summary>
    /// Performs the same release and reset as DestroyStringVector.
    /// </summary>
    public static unsafe void TidyStringVector(std.el* h)
    {
        std.l* first = *(std.l**)((nint)h + (int)4);
        if (first != null)
        {
            std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
            Module.DestroyStringRange(first, *(std.l**)((nint)h + (int)8), (std.em*)h, iteratorTag);
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)4) = (int)0;
        *(int*)((nint)h + (int)8) = (int)0;
        *(int*)((nint)h + (int)12) = (int)0;
        return;
    }

    /// <summary>
    /// The count is ignored; delete takes only the block pointer.
    /// </summary>
    public static unsafe void DeallocateStrings(std.em* h, std.l* _Ptr, uint __unnamed001)
    {
        Module.delete((void*)_Ptr);
        return;
    }

    public static unsafe void StringVectorDestroyRange(std.el* h, std.l* _First, std.l* _Last)
    {
        std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
        Module.DestroyStringRange(_First, _Last, (std.em*)h, iteratorTag);
        return;
    }

    public static unsafe void DestroyStringRange(std.l* _First, std.l* _Last, std.em* _Al)
    {
        std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
        Module.DestroyStringRange(_First, _Last, _Al, iteratorTag);
        return;
    }

    public static unsafe std._Nonscalar_ptr_iterator_tag StringIteratorCategory(std.l** __unnamed000, std.l** __unnamed001)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Performs TidyString's steps on each 28-byte element in place: delete the heap buffer when
    /// the capacity is 16 or more, then reset to the empty inline state. Example: two strings with
    /// capacities 15 and 31 lead to one delete, for the second string's buffer.
    /// </summary>
    public static unsafe void DestroyStringRange(std.l* _First, std.l* _Last, std.em* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                if ((uint)16 <= (uint)(*(int*)((nint)_First + (int)24)))
                {
                    Module.delete(*(void**)((nint)_First + (int)4));
                }
                *(int*)((nint)_First + (int)24) = (int)15;
                *(int*)((nint)_First + (int)20) = (int)0;
                *(sbyte*)((nint)_First + (int)4) = (sbyte)0;
                _First = (std.l*)((nint)_First + (int)28);
            } while (_First != _Last);
        }
        return;
    }

    /// <summary>
    /// Tidies one string in place; the allocator argument is unused.
    /// </summary>
    public static unsafe void DestroyString(std.em* h, std.l* _Ptr)
    {
        if ((uint)16 <= (uint)(*(int*)((nint)_Ptr + (int)24)))
        {
            Module.delete(*(void**)((nint)_Ptr + (int)4));
        }
        *(int*)((nint)_Ptr + (int)24) = (int)15;
        *(int*)((nint)_Ptr + (int)20) = (int)0;
        *(sbyte*)((nint)_Ptr + (int)4) = (sbyte)0;
        return;
    }

    public static unsafe void DestroyString(std.l* _Ptr)
    {
        if ((uint)16 <= (uint)(*(int*)((nint)_Ptr + (int)24)))
        {
            Module.delete(*(void**)((nint)_Ptr + (int)4));
        }
        *(int*)((nint)_Ptr + (int)24) = (int)15;
        *(int*)((nint)_Ptr + (int)20) = (int)0;
        *(sbyte*)((nint)_Ptr + (int)4) = (sbyte)0;
        return;
    }

    /// <summary>
    /// Tidies the string, then frees the object itself only when bit 0 of s is set, returning h in
    /// either case.
    /// </summary>
    public static unsafe void* DeleteString(std.l* h, uint s)
    {
        if ((uint)16 <= (uint)(*(int*)((nint)h + (int)24)))
        {
            Module.delete(*(void**)((nint)h + (int)4));
        }
        *(int*)((nint)h + (int)24) = (int)15;
        *(int*)((nint)h + (int)20) = (int)0;
        *(sbyte*)((nint)h + (int)4) = (sbyte)0;
        if ((s & 1u) != (uint)0)
        {
            Module.delete((void*)h);
        }
        return (void*)h;
    }

    /// <summary>
    /// The array's data pointer is at offset 0, and each element occupies 4 bytes. No bounds check
    /// is made, so nIndex must be from 0 to count minus 1. s receives a copy-constructed string and
    /// is returned.
    /// </summary>
    public static unsafe NCString* CStringArrayGetAt(NCStringArray* h, NCString* s, int nIndex)
    {
        Module.CopyConstructCString(s, (NCString*)((nint)(*(int*)h) + nIndex * 4));
        return s;
    }

    /// <summary>
    /// The buffer is the wide-character pointer stored at offset 0.
    /// </summary>
    public static unsafe ushort* CStringBuffer(NCString* h) => (*(ushort**)h);

    /// <summary>
    /// The element count is the int 4 bytes into the array.
    /// </summary>
    public static unsafe int CStringArrayCount(NCStringArray* h) => (*(int*)((nint)h + (int)4));

    /// <summary>
    /// Appends by setting the element at index count, letting the array grow, and returns that
    /// index. Example: with 2 elements, the new one lands at index 2 and 2 is returned.
    /// </summary>
    public static unsafe int CStringArrayAdd(NCStringArray* h, ushort* newElement)
    {
        int index = *(int*)((nint)h + (int)4);
        Module.CStringArraySetAtGrow(h, index, newElement);
        return index;
    }

    /// <summary>
    /// Reads the int 8 bytes into the collection and returns it as unsigned.
    /// </summary>
    public static unsafe uint ShareInfoCount(nvNetUtils.ShareInfoCollection* h) => (uint)(*(int*)((nint)h + (int)8));
}
