/*
 * Thin unsafe helpers that do for raw native memory what constructors, assignments, destructors
 * and accessors would do for native types, each taking a pointer `o` and reading or writing fields
 * at fixed byte offsets. One group handles holder objects (XML document and element holders, SID
 * store holders and several two-letter holder types): copying a holder stores the target pointer
 * and calls InterlockedIncrement on the int at offset 4 of the target, and releasing it passes the
 * target to dxy or ebz. A second group fills the result objects of report RPC calls: the int at
 * offset 8 of the result and the record address from dys are handed to ggb for text fields, while
 * numbers, flags and FILETIME values are written directly. Elements of a result list are created
 * with geu and must pass the dyt check before any field is written. The remaining helpers wrap COM
 * VARIANT and BSTR handling, critical sections, string and vector bookkeeping, and the two
 * file-resolution calls.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ClientManager;
using dfsReporting2_Server;
using dfsSharp.Server.RemotingServices;

internal partial class Module {
    // Non members
    public static unsafe void delete(void* memory, void* place) { }

    // NLogStream
    [SpecialName]
    public static unsafe NLogStream.iterator* ConstructLogStreamIterator(NLogStream.iterator* o, NLogStream.iterator* it) {
        // Both iterator kinds are cast to iterator_base, so gfz does the copy for forward and
        // reverse iterators alike; o is returned so the caller can use the result at once.
        gfz((NLogStream.iterator_base*)o, (NLogStream.iterator_base*)it);
        return o;
    }
    [SpecialName]
    public static unsafe NLogStream.reverse_iterator* ConstructLogStreamReverseIterator(NLogStream.reverse_iterator* o, NLogStream.reverse_iterator* it) {
        gfz((NLogStream.iterator_base*)o, (NLogStream.iterator_base*)it);
        return o;
    }

    // NCString
    public static unsafe ushort* NCStringToPointer(NCString* o) {
        // The first field of an NCString is its character pointer, so this read gives the same
        // result as NCStringGetString.
        return *(ushort**)o;
    }
    [SpecialName]
    public static unsafe NCString* ConstructEmptyNCString(NCString* o) {
        *(ushort**)o = _afxPchNil;
        // The pointer field now holds _afxPchNil rather than null, so a freshly constructed empty
        // NCString still gives wcscmp and the pointer getters a string to read.
        return o;
    }
    public static unsafe ushort* NCStringGetString(NCString* o) {
        return *(ushort**)o;
    }
    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool NCStringNotEqual(NCString* s1, NCString* s2) {
        int result;
        // wcscmp returns 0 only when the two strings match character for character, so "abc"
        // against "abd" gives a nonzero value and the method returns true. Neither field may hold
        // a null pointer.
        if (wcscmp(*(ushort**)s1, *(ushort**)s2) == 0) {
            result = 0;
        } else {
            result = 1;
        }
        return result != 0;
    }

    // CComCriticalSection
    public static unsafe int InitializeCriticalSectionSafe(ATL.CComCriticalSection* o) {
        // r keeps 0 (S_OK) unless InitializeCriticalSection raises a structured exception.
        var r = 0;
        try {
            InitializeCriticalSection((_RTL_CRITICAL_SECTION*)o);
        } catch {
            // The exception code is turned into an HRESULT so that callers get a return value
            // instead of the exception.
            var exceptionCode = Marshal.GetExceptionCode();
            int errorCode;
            // STATUS_NO_MEMORY becomes E_OUTOFMEMORY. Any other exception code becomes E_FAIL.
            if (-1073741801 != exceptionCode) {
                errorCode = -2147467259;
            } else {
                errorCode = -2147024882;
            }
            r = errorCode;
        }

        return r;
    }

    // NBuffer
    public static unsafe void* GetBufferData(NBuffer* o) {
        // The data pointer is the first field of the NBuffer; nothing is copied.
        return *(void**)o;
    }

    // NCriticalSection
    public static unsafe void DestroyCriticalSection(NCriticalSection* o) {
        // The int at offset 24 acts as a marker for a live section. It is cleared before
        // DeleteCriticalSection is called, so a second call for the same object finds no marker
        // and does nothing.
        if (1399997262 == *(int*)((byte*)o + 24)) {
            *(int*)((byte*)o + 24) = 0;
            DeleteCriticalSection((_RTL_CRITICAL_SECTION*)o);
        }
    }

    // NStructuredException
    [SpecialName]
    public static unsafe NStructuredException* ConstructStructuredException(NStructuredException* o, NStructuredException* X) {
        *(void**)o = *(void**)X;
        // Only the first pointer-sized field of X is copied into o.
        return o;
    }

    // NCStringArray
    public static unsafe int GetStringArraySize(NCStringArray* o) {
        // The element count is kept in the int at offset 4, and the pointer to the elements is at
        // offset 0.
        return *(int*)((byte*)o + 4);
    }
    public static unsafe void RemoveAllStrings(NCStringArray* o) {
        // gee is called with a start of 0 and a count of -1.
        gee(o, 0, -1);
    }
    public static unsafe NCString* GetStringAt(NCStringArray* o, int nIndex) {
        // There is no bounds check. Elements are 4 bytes apart from the base pointer at offset 0,
        // so index 3 gives base + 12, and nIndex must lie between 0 and GetStringArraySize - 1.
        return (NCString*)(*(byte**)o + nIndex * 4);
    }

    // _bstr_t
    [SpecialName]
    public static unsafe _bstr_t* ConstructBstrCopy(_bstr_t* o, _bstr_t* s) {
        *(void**)o = *(void**)s;
        // Both holders now point at the same string data, so its counter is raised to account for
        // the new holder.
        AddRefBstr(o);
        return o;
    }
    public static unsafe void AddRefBstr(_bstr_t* o) {
        var data = *(byte**)o;
        // A null data pointer means there is no string and so nothing to count. Otherwise the int
        // at data + 8 is raised with InterlockedIncrement.
        if (null != data) {
            InterlockedIncrement((int*)(data + 8));
        }
    }

    // _variant_t
    [SpecialName]
    public static unsafe _variant_t* ConstructVariant(_variant_t* o, _variant_t* varSrc) {
        // VariantInit marks the destination as VT_EMPTY first, because VariantCopy clears the
        // destination before copying into it and would otherwise clear whatever bytes happened to
        // be there.
        VariantInit((tagVARIANT*)o);
        var hr = VariantCopy((tagVARIANT*)o, (tagVARIANT*)varSrc);
        // A negative HRESULT from VariantCopy is passed to _com_issue_error instead of being
        // returned.
        if (hr < 0) {
            _com_issue_error(hr);
        }
        return o;
    }
    [SpecialName]
    public static unsafe _variant_t* ConstructVariant(_variant_t* o, ushort* pSrc) {
        *(ushort*)o = 8;
        // The vt field has just been set to 8 (VT_BSTR). The BSTR pointer goes at offset 8, which
        // is where the VARIANT payload starts.
        var bstrString = SysAllocString(pSrc);
        *(ushort**)((byte*)o + 8) = bstrString;
        // SysAllocString returns null for a null input, so a null result counts as E_OUTOFMEMORY
        // only when pSrc was not null. A null pSrc leaves a VT_BSTR holding a null pointer.
        if (null == bstrString && null != pSrc) {
            _com_issue_error(-2147024882);
        }
        return o;
    }

    public static unsafe void ChangeVariantType(_variant_t* o, ushort vartype, _variant_t* pSrc) {
        // A null source means the variant is converted in place.
        if (null == pSrc) {
            pSrc = o;
        }
        // The call is skipped only for an in-place request whose type already matches. For
        // example, o holding type 3 with vartype 3 and a null pSrc does nothing, but vartype 8
        // calls VariantChangeType.
        if ((void*)o != (void*)pSrc || vartype != *(ushort*)o) {
            var hr = VariantChangeType((tagVARIANT*)o, (tagVARIANT*)pSrc, 0, vartype);
            if (hr < 0) {
                _com_issue_error(hr);
            }
        }
    }

    public static unsafe void ClearVariant(_variant_t* o) {
        // VariantClear releases what the variant holds and sets it to VT_EMPTY. A failing HRESULT
        // goes to _com_issue_error.
        var hr = VariantClear((tagVARIANT*)o);
        if (hr < 0) {
            _com_issue_error(hr);
        }
    }

    // NDbRecordset
    public static unsafe int RecordsetGetState(nvDb.NDbRecordset* o) {
        // The int at offset 12 must be nonzero before use. A zero value is reported as E_POINTER
        // through _com_issue_error.
        if (0 == *(int*)((byte*)o + 12)) {
            _com_issue_error(-2147467261);
        }
        var i = *(int*)((byte*)o + 12);
        // The state itself comes from dxw, which is given the value at offset 12.
        return dxw(i);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool RecordsetTestFlag(nvDb.NDbRecordset* o) {
        if (0 == *(int*)((byte*)o + 12)) {
            _com_issue_error(-2147467261);
        }
        var i = *(int*)((byte*)o + 12);
        // dxu's result is compared with -1, which is the value of VARIANT_TRUE.
        return dxu(i) == -1;
    }

    // NXmlPtr
    public static unsafe void ReleaseXmlDocumentPtr(NXmlDocumentPtr* o) {
        // A null holder is skipped. Otherwise the document is passed to dxy, and the holder field
        // itself is left unchanged.
        var document = *(NXmlDocument**)o;
        if (null != document) {
            dxy(document);
        }
    }
    [SpecialName]
    public static unsafe NXmlDocumentPtr* ConstructXmlDocumentPtr(NXmlDocumentPtr* o, NXmlDocument* p_) {
        *(NXmlDocument**)o = p_;
        if (null != p_) {
            // The int at offset 4 of the document is raised atomically for the new holder.
            InterlockedIncrement((int*)((byte*)p_ + 4));
        }
        return o;
    }
    [SpecialName]
    public static unsafe NXmlDocumentPtr* ConstructXmlDocumentPtr(NXmlDocumentPtr* o, NXmlDocumentPtr* @ref) {
        // The target is read from the other holder and shared, so both holders point at one
        // document and its counter goes up by one.
        var p_ = *(NXmlDocument**)@ref;
        *(NXmlDocument**)o = p_;
        if (null != p_) {
            InterlockedIncrement((int*)((byte*)p_ + 4));
        }
        return o;
    }
    public static unsafe NXmlDocument* GetXmlDocument(NXmlDocumentPtr* o) {
        // The raw pointer is returned without changing any counter.
        return *(NXmlDocument**)o;
    }

    // NNetAppSnmpMgr.PropVfiler
    [SpecialName]
    public static unsafe NNetAppSnmpMgr.PropVfiler* AssignPropVfiler(NNetAppSnmpMgr.PropVfiler* o, NNetAppSnmpMgr.PropVfiler* @ref) {
        // The copy is done field by field: NCStrings at offsets 0, 4 and 40 go through gei, and
        // NCStringArrays at offsets 8, 24, 44 and 60 go through geh. The arrays are 16 bytes
        // apart, which matches the gaps 8 to 24 and 44 to 60.
        gei((NCString*)o, (NCString*)@ref);
        gei((NCString*)((byte*)o + 4), (NCString*)((byte*)@ref + 4));
        geh((NCStringArray*)((byte*)o + 8), (NCStringArray*)((byte*)@ref + 8));
        geh((NCStringArray*)((byte*)o + 24), (NCStringArray*)((byte*)@ref + 24));
        gei((NCString*)((byte*)o + 40), (NCString*)((byte*)@ref + 40));
        geh((NCStringArray*)((byte*)o + 44), (NCStringArray*)((byte*)@ref + 44));
        geh((NCStringArray*)((byte*)o + 60), (NCStringArray*)((byte*)@ref + 60));
        return o;
    }

    // NRpcVoidPtr
    [SpecialName]
    public static unsafe NRpcVoidPtr* ConstructRpcVoidPtr(NRpcVoidPtr* o) {
        *(int*)o = -1;
        *(void**)((byte*)o + 4) = null;
        // A default value is an int of -1 at offset 0 and a null pointer at offset 4.
        return o;
    }
    [SpecialName]
    public static unsafe NRpcVoidPtr* ConstructRpcVoidPtr(NRpcVoidPtr* o, NRpcVoidPtr* @ref) {
        *(int*)o = *(int*)@ref;
        *(void**)((byte*)o + 4) = *(void**)((byte*)@ref + 4);
        // The copy is shallow: the int and the pointer are copied as they are, and nothing is
        // counted.
        return o;
    }
    [SpecialName]
    public static unsafe NRpcVoidPtr* AssignRpcVoidPtr(NRpcVoidPtr* o, NRpcVoidPtr* @ref) {
        // Assigning a value to itself is skipped, and o is returned either way.
        if ((void*)@ref != (void*)o) {
            *(int*)o = *(int*)@ref;
            *(void**)((byte*)o + 4) = *(void**)((byte*)@ref + 4);
        }
        return o;
    }

    // NSchedule
    [SpecialName]
    public static unsafe nvScheduler2.NSchedule* ConstructSchedule(nvScheduler2.NSchedule* o) {
        // All construction work is done by gej.
        gej(o);
        return o;
    }

    // NSidStorePtr
    [SpecialName]
    public static unsafe NSidStorePtr* AssignSidStorePtr(NSidStorePtr* o, NSidStorePtr* Ptr) {
        // The old target is released first. The source pointer is then read, and its counter is
        // raised before it is stored.
        ReleaseSidStorePtr(o);
        NSidStore* result;
        var source = *(NSidStore**)Ptr;
        // A null source leaves o holding null.
        if (null != source) {
            InterlockedIncrement((int*)((byte*)source + 4));
            result = source;
        } else {
            result = null;
        }
        *(NSidStore**)o = result;
        return o;
    }
    [SpecialName]
    public static unsafe NSidStorePtr* ConstructSidStorePtr(NSidStorePtr* o, NSidStorePtr* Ptr) {
        *(NSidStore**)o = null;
        // The field is set to null first, so the ReleaseSidStorePtr call inside the assignment
        // finds null and never passes uninitialized memory to ebz.
        AssignSidStorePtr(o, Ptr);
        return o;
    }
    public static unsafe void ReleaseSidStorePtr(NSidStorePtr* o) {
        // Only a non-null store is passed to ebz. The field is then set to null in every case, so
        // a second release does nothing.
        var store = *(NSidStore**)o;
        if (null != store) {
            ebz(store);
        }
        *(NSidStore**)o = null;
    }

    // _ChangeJournalMarker
    [SpecialName]
    public static unsafe _ChangeJournalMarker* ConstructChangeJournalMarker(_ChangeJournalMarker* o) {
        *(long*)o = 0L;
        *(long*)((byte*)o + 8) = 0L;
        // Both 8-byte halves are set to zero, giving a 16-byte marker of all zeros.
        return o;
    }

    // NWinIoctl
    public static unsafe void Destroy(std.de* o) {
        // The object is passed to eii as std.jx.
        eii((std.jx*)o);
    }

    // Result
    [SpecialName]
    public static unsafe dfsReplication.Result* AssignReplicationResult(dfsReplication.Result* o, dfsReplication.Result* that) {
        *(long*)o = *(long*)that;
        *(long*)((byte*)o + 8) = *(long*)((byte*)that + 8);
        *(long*)((byte*)o + 16) = *(long*)((byte*)that + 16);
        *(long*)((byte*)o + 24) = *(long*)((byte*)that + 24);
        *(long*)((byte*)o + 32) = *(long*)((byte*)that + 32);
        *(long*)((byte*)o + 40) = *(long*)((byte*)that + 40);
        *(long*)((byte*)o + 56) = *(long*)((byte*)that + 56);
        *(long*)((byte*)o + 48) = *(long*)((byte*)that + 48);
        *(long*)((byte*)o + 64) = *(long*)((byte*)that + 64);
        *(int*)((byte*)o + 120) = *(int*)((byte*)that + 120);
        // Nine 8-byte words covering offsets 0 through 71 are copied, plus the int at offset 120.
        // Bytes 72 through 119 of o keep their previous contents.
        return o;
    }

    // FileFilterTime
    [SpecialName]
    public static unsafe DGenRptConfig.FileFilterTime* ConstructFileFilterTime(DGenRptConfig.FileFilterTime* o) {
        *(int*)o = 0;
        *(sbyte*)((byte*)o + 4) = (sbyte)0;
        *(int*)((byte*)o + 8) = 0;
        *(int*)((byte*)o + 12) = 0;
        // Four fields are reset: the int at 0, the single byte at 4, and the ints at 8 and 12.
        return o;
    }

    // CreateReportScheduleGroupResult
    public static unsafe int SetCreateScheduleGroupText(CreateReportScheduleGroupResult* o, ushort* value) {
        int hr;
        // ggb gets the int at offset 8 of the result, the address of the text slot at offset 8 of
        // the record returned by dys, and the string. A false return becomes E_FAIL, and success
        // becomes 0.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }

    // GetReportScheduleGroupConfigurationResult
    public static unsafe int SetScheduleGroupConfigText1(GetReportScheduleGroupConfigurationResult* o, ushort* value) {
        int hr;
        // This uses the same ggb pattern as the other text setters, writing into the record slot
        // at offset 8.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetScheduleGroupConfigText2(GetReportScheduleGroupConfigurationResult* o, ushort* value) {
        int hr;
        // This is the second text slot, at offset 12; text slots are 4 bytes apart.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetScheduleGroupConfigText3(GetReportScheduleGroupConfigurationResult* o, ushort* value) {
        int hr;
        // This is the third text slot, at offset 16.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 16), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetScheduleGroupConfigTime1(GetReportScheduleGroupConfigurationResult* o, t_FILETIME_UInt64* value) {
        *(long*)((byte*)dys((NRpcVoidPtr*)o) + 28) = *(long*)value;
        // FILETIME values are written directly as 8-byte copies, with no ggb call. The three times
        // sit at offsets 28, 36 and 44, 8 bytes apart, and the setter always returns 0.
        return 0;
    }
    public static unsafe int SetScheduleGroupConfigTime2(GetReportScheduleGroupConfigurationResult* o, t_FILETIME_UInt64* value) {
        *(long*)((byte*)dys((NRpcVoidPtr*)o) + 36) = *(long*)value;
        return 0;
    }
    public static unsafe int SetScheduleGroupConfigTime3(GetReportScheduleGroupConfigurationResult* o, t_FILETIME_UInt64* value) {
        *(long*)((byte*)dys((NRpcVoidPtr*)o) + 44) = *(long*)value;
        return 0;
    }
    public static unsafe NRpcVoidPtr* AddScheduleGroupConfigElement(GetReportScheduleGroupConfigurationResult* o, NRpcVoidPtr* r) {
        // geu adds a 4-byte element to the list whose count comes from the int at offset 12, using
        // the handle at offset 8, and fills r. The caller then passes r to the matching element
        // setter.
        geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 12)));
        return r;
    }
    public static unsafe int SetScheduleGroupConfigElementText(GetReportScheduleGroupConfigurationResult* o, NRpcVoidPtr* element, ushort* value) {
        int hr;
        // When dyt rejects the element, -520158973 is returned and nothing is written. Otherwise
        // the text goes into the 4-byte element itself.
        if (dyt(element)) {
            hr = -520158973;
        } else {
            int copyResult;
            if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value)) {
                copyResult = -2147467259;
            } else {
                copyResult = 0;
            }
            hr = copyResult;
        }
        return hr;
    }

    // CreateReportScopeGroupResult
    public static unsafe int SetCreateScopeGroupText(CreateReportScopeGroupResult* o, ushort* value) {
        int hr;
        // This follows the same pattern as the other single-text results, writing into the record
        // slot at offset 8.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }

    // GetReportScopeGroupConfigurationResult
    public static unsafe int SetScopeGroupConfigText1(GetReportScopeGroupConfigurationResult* o, ushort* value) {
        int hr;
        // The scope-group record has four text slots, at offsets 8, 12, 16 and 20.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetScopeGroupConfigText2(GetReportScopeGroupConfigurationResult* o, ushort* value) {
        int hr;
        // This is the text slot at offset 12.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetScopeGroupConfigText3(GetReportScopeGroupConfigurationResult* o, ushort* value) {
        int hr;
        // This is the text slot at offset 16.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 16), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetScopeGroupConfigText4(GetReportScopeGroupConfigurationResult* o, ushort* value) {
        int hr;
        // This is the text slot at offset 20, the last one before the time fields.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 20), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetScopeGroupConfigTime1(GetReportScopeGroupConfigurationResult* o, t_FILETIME_UInt64* value) {
        *(long*)((byte*)dys((NRpcVoidPtr*)o) + 32) = *(long*)value;
        // The two FILETIME fields of this record are at offsets 32 and 40.
        return 0;
    }
    public static unsafe int SetScopeGroupConfigTime2(GetReportScopeGroupConfigurationResult* o, t_FILETIME_UInt64* value) {
        *(long*)((byte*)dys((NRpcVoidPtr*)o) + 40) = *(long*)value;
        return 0;
    }
    public static unsafe NRpcVoidPtr* AddScopeGroupConfigElement1(GetReportScopeGroupConfigurationResult* o, NRpcVoidPtr* r) {
        // The first element list takes its count from offset 12 of the result, and the second list
        // takes it from offset 16.
        geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 12)));
        return r;
    }
    public static unsafe int SetScopeGroupConfigElement1Text(GetReportScopeGroupConfigurationResult* o, NRpcVoidPtr* element, ushort* value) {
        int hr;
        // This is the same dyt guard as the other element setters; the text is written at offset 0
        // of the element.
        if (dyt(element)) {
            hr = -520158973;
        } else {
            int copyResult;
            if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value)) {
                copyResult = -2147467259;
            } else {
                copyResult = 0;
            }
            hr = copyResult;
        }
        return hr;
    }
    public static unsafe NRpcVoidPtr* AddScopeGroupConfigElement2(GetReportScopeGroupConfigurationResult* o, NRpcVoidPtr* r) {
        // This list is the one counted by the int at offset 16 of the result.
        geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 16)));
        return r;
    }
    public static unsafe int SetScopeGroupConfigElement2Text(GetReportScopeGroupConfigurationResult* o, NRpcVoidPtr* element, ushort* value) {
        int hr;
        if (dyt(element)) {
            hr = -520158973;
        } else {
            int copyResult;
            // The text for the second list is written at offset 0 of the element, after the dyt
            // check above.
            if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value)) {
                copyResult = -2147467259;
            } else {
                copyResult = 0;
            }
            hr = copyResult;
        }
        return hr;
    }

    // SetReportDefinitionConfigurationResult
    public static unsafe int SetDefinitionConfigText(SetReportDefinitionConfigurationResult* o, ushort* value) {
        int hr;
        // This is the only text slot, at offset 8.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }

    // GetReportDefinitionInfoResult
    public static unsafe int SetDefinitionInfoText1(GetReportDefinitionInfoResult* o, ushort* value) {
        int hr;
        // The definition-info texts sit at offsets 8, 12, 16 and 24, with the flag at offset 20
        // between the third and fourth texts.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetDefinitionInfoText2(GetReportDefinitionInfoResult* o, ushort* value) {
        int hr;
        // This is the text slot at offset 12.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetDefinitionInfoText3(GetReportDefinitionInfoResult* o, ushort* value) {
        int hr;
        // This is the text slot at offset 16.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 16), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetDefinitionInfoFlag(GetReportDefinitionInfoResult* o, [MarshalAs(UnmanagedType.U1)] bool value) {
        *(bool*)((byte*)dys((NRpcVoidPtr*)o) + 20) = value;
        // The bool is stored directly at offset 20, and the setter always returns 0.
        return 0;
    }
    public static unsafe int SetDefinitionInfoText4(GetReportDefinitionInfoResult* o, ushort* value) {
        int hr;
        // This text slot is at offset 24, after the flag.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 24), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }

    // GetRptCollectionLogResult
    public static unsafe NRpcVoidPtr* AddCollectionLogElement(GetRptCollectionLogResult* o, NRpcVoidPtr* r) {
        // Log elements are 24 bytes long: an 8-byte time at 0, text at 8, a value at 12, a flag at
        // 16 and a second value at 20. The count comes from offset 12 of the result.
        geu(*(int*)((byte*)o + 8), r, 24u, (uint)(*(int*)((byte*)o + 12)));
        return r;
    }
    public static unsafe int SetCollectionLogElementTime(GetRptCollectionLogResult* o, NRpcVoidPtr* element, ulong value) {
        int hr;
        // When dyt rejects the element, the time is not written and -520158973 is returned.
        if (dyt(element)) {
            hr = -520158973;
        } else {
            *(long*)dys(element) = (long)value;
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetCollectionLogElementText(GetRptCollectionLogResult* o, NRpcVoidPtr* element, ushort* value) {
        int hr;
        if (dyt(element)) {
            hr = -520158973;
        } else {
            int copyResult;
            // The text goes into the slot at offset 8 of the element.
            if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys(element) + 8), value)) {
                copyResult = -2147467259;
            } else {
                copyResult = 0;
            }
            hr = copyResult;
        }
        return hr;
    }
    public static unsafe int SetCollectionLogElementValue1(GetRptCollectionLogResult* o, NRpcVoidPtr* element, uint value) {
        int hr;
        // The first number is stored at offset 12 of the element.
        if (dyt(element)) {
            hr = -520158973;
        } else {
            *(int*)((byte*)dys(element) + 12) = (int)value;
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetCollectionLogElementFlag(GetRptCollectionLogResult* o, NRpcVoidPtr* element, [MarshalAs(UnmanagedType.U1)] bool value) {
        int hr;
        // The flag is stored at offset 16 of the element.
        if (dyt(element)) {
            hr = -520158973;
        } else {
            *(bool*)((byte*)dys(element) + 16) = value;
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetCollectionLogElementValue2(GetRptCollectionLogResult* o, NRpcVoidPtr* element, uint value) {
        int hr;
        // The second number is stored at offset 20 of the element.
        if (dyt(element)) {
            hr = -520158973;
        } else {
            *(int*)((byte*)dys(element) + 20) = (int)value;
            hr = 0;
        }
        return hr;
    }

    // CreateReportFolderResult
    public static unsafe int SetCreateFolderText(CreateReportFolderResult* o, ushort* value) {
        int hr;
        // This is the single text slot at offset 8.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }

    // SetReportPageResult
    public static unsafe int SetReportPageText(SetReportPageResult* o, ushort* value) {
        int hr;
        // This is the single text slot at offset 8.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }

    // GetReportFolderInfoResult
    public static unsafe int SetFolderInfoText1(GetReportFolderInfoResult* o, ushort* value) {
        int hr;
        // The folder-info text slots are at offsets 8 and 12.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetFolderInfoText2(GetReportFolderInfoResult* o, ushort* value) {
        int hr;
        // This is the text slot at offset 12.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe NRpcVoidPtr* AddFolderInfoElement1(GetReportFolderInfoResult* o, NRpcVoidPtr* r) {
        // This list's count is read from offset 12, and the list in AddFolderInfoElement2 reads
        // its count from offset 16.
        geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 12)));
        return r;
    }
    public static unsafe int SetFolderInfoElement1Text(GetReportFolderInfoResult* o, NRpcVoidPtr* element, ushort* value) {
        int hr;
        if (dyt(element)) {
            hr = -520158973;
        } else {
            int copyResult;
            // The text is written at offset 0 of the element.
            if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value)) {
                copyResult = -2147467259;
            } else {
                copyResult = 0;
            }
            hr = copyResult;
        }
        return hr;
    }
    public static unsafe NRpcVoidPtr* AddFolderInfoElement2(GetReportFolderInfoResult* o, NRpcVoidPtr* r) {
        // The second list is counted by offset 16 of the result.
        geu(*(int*)((byte*)o + 8), r, 4u, (uint)(*(int*)((byte*)o + 16)));
        return r;
    }
    public static unsafe int SetFolderInfoElement2Text(GetReportFolderInfoResult* o, NRpcVoidPtr* element, ushort* value) {
        int hr;
        if (dyt(element)) {
            hr = -520158973;
        } else {
            int copyResult;
            // The text is written at offset 0 of the element.
            if (!ggb(*(int*)((byte*)o + 8), (uint*)dys(element), value)) {
                copyResult = -2147467259;
            } else {
                copyResult = 0;
            }
            hr = copyResult;
        }
        return hr;
    }

    // GetReportArchiveInfoResult
    public static unsafe int SetArchiveInfoText1(GetReportArchiveInfoResult* o, ushort* value) {
        int hr;
        // The archive-info text slots are at offsets 8 and 12.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 8), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }
    public static unsafe int SetArchiveInfoText2(GetReportArchiveInfoResult* o, ushort* value) {
        int hr;
        // This is the text slot at offset 12.
        if (!ggb(*(int*)((byte*)o + 8), (uint*)((byte*)dys((NRpcVoidPtr*)o) + 12), value)) {
            hr = -2147467259;
        } else {
            hr = 0;
        }
        return hr;
    }

    // RemotingServerHost
    public static unsafe renvaTix.Server.DataCollector.ObjectFactory GetObjectFactory(RemotingServerHost* o) {
        // The holder argument is not read; every call returns the same FactorySingleton.
        return SxObjectFactoryServer.FactorySingleton;
    }

    // File Operation
    public static unsafe int ResolveDetailFile(NThread* thread, t_ClientContextObject* clientContext, ushort* ReportGroupURI, ulong PathId, uint DataAttribute, t_MsgdfsReporting2FileInfo* _fileInfo_DetailFile) {
        *(sbyte*)((byte*)_fileInfo_DetailFile + 68) = (sbyte)1;
        // The byte at offset 68 is set to 1 before gfa runs. gfa writes into the member at offset
        // 28, and its int result is returned as it stands.
        return gfa(ReportGroupURI, PathId, DataAttribute, (std.u*)((byte*)_fileInfo_DetailFile + 28));
    }
    public static unsafe int ResolveReportFile(NThread* thread, t_ClientContextObject* clientContext, ushort* szReportDefinitionUri, uint dwFormatRequested, uint dwPageRequested, t_MsgdfsReporting2FileInfo* _fileInfo_ReportFile) {
        // Unlike the detail-file path, this path does not set the byte at offset 68. gfb fills the
        // member at offset 28.
        return gfb(szReportDefinitionUri, dwFormatRequested, dwPageRequested, (std.u*)((byte*)_fileInfo_ReportFile + 28));
    }

    // Helper
    public static unsafe NCString* ObjectToNCString(NCString* r, object o) {
        // A null o throws NullReferenceException at ToString, before eez is reached.
        eez(r, o.ToString());
        return r;
    }

    // Member_TBS
    public static unsafe void Destroy(std.fs* o) {
        eij((std.du*)o);
    }

    // Member_string
    [SpecialName]
    public static unsafe std.h* ConstructString(std.h* o, std.h* _Right) {
        // ehv prepares o, and ehu then copies the whole of _Right, from position 0 with a count of
        // uint.MaxValue.
        ehv(o, false, 0u);
        ehu(o, _Right, 0u, uint.MaxValue);
        return o;
    }
    [SpecialName]
    public static unsafe std.h* ConstructString(std.h* o, sbyte* _Ptr) {
        // The object is prepared the same way, then filled from the character pointer _Ptr.
        ehv(o, false, 0u);
        ehu(o, _Ptr);
        return o;
    }

    // Member_wstring
    [SpecialName]
    public static unsafe std.u* ConstructWString(std.u* o) {
        *(int*)((byte*)o + 24) = 7;
        // The int at offset 24 is set to 7 before ejm(o, 0) runs.
        ejm(o, 0u);
        return o;
    }
    [SpecialName]
    public static unsafe std.u* ConstructWString(std.u* o, ushort* _Ptr) {
        *(int*)((byte*)o + 24) = 7;
        ejm(o, 0u);
        // After the empty setup, ehx copies _Ptr in.
        ehx(o, _Ptr);
        return o;
    }
    public static unsafe void DestroyWString(std.u* o) {
        // ehy is given true and 0.
        ehy(o, true, 0u);
    }
    [SpecialName]
    public static unsafe std.u* AssignWString(std.u* o, ushort* _Ptr) {
        // The result of ehx, which is returned as it stands, is the assigned object.
        return ehx(o, _Ptr);
    }
    public static unsafe ushort* WStringCStr(std.u* o) {
        return ehz(o);
    }
    public static unsafe uint WStringLength(std.u* o) {
        // The length is read from the int at offset 20, without going through ehz.
        return (uint)(*(int*)((byte*)o + 20));
    }
    public static unsafe uint VectorSize(std.hx* o) {
        // The first pointer is at offset 4 and the end pointer is at offset 8. A null first
        // pointer means size 0.
        var first = *(byte**)((byte*)o + 4);
        int count;
        if (null == first) {
            count = 0;
        } else {
            // Elements are 48 bytes, so a gap of 144 bytes gives 3.
            count = (int)((*(byte**)((byte*)o + 8) - first) / 48);
        }
        return (uint)count;
    }

    // Shared pointers
    [SpecialName]
    public static unsafe cq* ConstructSharedPtr(cq* o, cq* @ref) {
        // The target pointer is copied, and when it is not null the int at offset 4 of the target
        // is raised atomically.
        var target = *(byte**)@ref;
        *(byte**)o = target;
        if (null != target) {
            InterlockedIncrement((int*)(target + 4));
        }
        return o;
    }
    [SpecialName]
    public static unsafe cr* ConstructSharedPtr(cr* o, cr* @ref) {
        // This follows the same pattern as the other shared-pointer constructors.
        var target = *(byte**)@ref;
        *(byte**)o = target;
        if (null != target) {
            InterlockedIncrement((int*)(target + 4));
        }
        return o;
    }

    // NXmlElementPtr
    public static unsafe void ReleaseXmlElementPtr(el* o) {
        // A null element is skipped. Otherwise the element goes to dxy, and the field is not
        // changed.
        var element = *(NXmlElement**)o;
        if (null != element) {
            dxy(element);
        }
    }
    [SpecialName]
    public static unsafe el* ConstructXmlElementPtr(el* o, NXmlElement* pTarget) {
        *(NXmlElement**)o = pTarget;
        if (null != pTarget) {
            // Storing a target raises its counter at offset 4.
            InterlockedIncrement((int*)((byte*)pTarget + 4));
        }
        return o;
    }
    [SpecialName]
    public static unsafe el* AssignXmlElementPtr(el* o, NXmlElement* pTarget) {
        var current = *(NXmlElement**)o;
        // Nothing happens when the target is unchanged, so dxy is never called on the object that
        // is about to be kept.
        if ((void*)pTarget != (void*)current) {
            if (null != current) {
                dxy(current);
            }
            *(NXmlElement**)o = pTarget;
            if (null != pTarget) {
                InterlockedIncrement((int*)((byte*)pTarget + 4));
            }
        }
        return o;
    }
    [SpecialName]
    public static unsafe el* AssignXmlElementPtr(el* o, el* @ref) {
        if ((void*)@ref != (void*)o) {
            // Assigning a holder to itself is skipped. Otherwise the work goes through the pointer
            // overload above.
            AssignXmlElementPtr(o, *(NXmlElement**)@ref);
        }
        return o;
    }
    public static unsafe NXmlElement* GetXmlElement(el* o) {
        return *(NXmlElement**)o;
    }
    public static unsafe NXmlElement* XmlElementPointer(el* o) {
        return *(NXmlElement**)o;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool IsXmlElementNull(el* o) {
        // A holder holding a null pointer reports true.
        return null == *(NXmlElement**)o;
    }

    [SpecialName]
    public static unsafe cx* ConstructSharedPtr(cx* o, cx* @ref) {
        // This is the same copy-and-count pattern as for cq and cr.
        var target = *(byte**)@ref;
        *(byte**)o = target;
        if (null != target) {
            InterlockedIncrement((int*)(target + 4));
        }
        return o;
    }

    // SharedDbMgrPtr
    public static unsafe void ReleaseDbMgrPtr(cy* o) {
        // A non-null manager is passed to dxy, and the holder is left unchanged.
        var manager = *(dfsDb.DDbMgr**)o;
        if (null != manager) {
            dxy(manager);
        }
    }
    [SpecialName]
    public static unsafe cy* ConstructSharedPtr(cy* o, cy* @ref) {
        // The manager pointer is shared and the count at offset 4 is raised.
        var target = *(byte**)@ref;
        *(byte**)o = target;
        if (null != target) {
            InterlockedIncrement((int*)(target + 4));
        }
        return o;
    }
    public static unsafe dfsDb.DDbMgr* GetDbMgr(cy* o) {
        // The raw manager pointer is returned without changing any counter.
        return *(dfsDb.DDbMgr**)o;
    }

    // Member_Gmtime
    [SpecialName]
    public static unsafe dh* ConstructSharedPtr(dh* o, dh* @ref) {
        // This is the same copy-and-count pattern.
        var target = *(byte**)@ref;
        *(byte**)o = target;
        if (null != target) {
            InterlockedIncrement((int*)(target + 4));
        }
        return o;
    }
    public static unsafe void Destroy(std.du* o) {
        // Each of these Destroy overloads passes its object on to one routine: eij, eik, eio, eit
        // and eiy in turn.
        eij(o);
    }
    public static unsafe void Destroy(std.kh* o) {
        eik(o);
    }
    public static unsafe void Destroy(std.ki* o) {
        eio(o);
    }
    public static unsafe void Destroy(std.kj* o) {
        eit(o);
    }
    public static unsafe void Destroy(std.kk* o) {
        eiy(o);
    }

    // Implementation
    public static unsafe void Destroy(std.fr* o) {
        // The teardown is done by eje.
        eje(o);
    }
    public static unsafe std.fr.iterator* VectorBegin(std.fr* o, std.fr.iterator* r) {
        *(void**)r = *(void**)((byte*)o + 4);
        // The begin iterator is the pointer at offset 4.
        return r;
    }
    public static unsafe std.fr.iterator* VectorEnd(std.fr* o, std.fr.iterator* r) {
        *(void**)r = *(void**)((byte*)o + 8);
        // The end iterator is the pointer at offset 8.
        return r;
    }
    public static unsafe uint VectorSize(std.fr* o) {
        var first = *(byte**)((byte*)o + 4);
        int count;
        if (null == first) {
            count = 0;
        } else {
            // Elements are 36 bytes, so a gap of 108 bytes gives 3. A null first pointer gives 0.
            count = (int)((*(byte**)((byte*)o + 8) - first) / 36);
        }
        return (uint)count;
    }

    public static unsafe void Destroy(std.km* o) {
        // The teardown is done by ejg.
        ejg(o);
    }
}
