/*
 * Copies unmanaged memory into Buffer objects and exposes offset/length views of them through
 * BufferReference. It also provides a static shutdown flag with wrappers for CRT initialisation
 * and termination, and two InteropException subclasses that carry a Win32 error code or an ACE
 * type byte. A BufferReference shares its Buffer instead of copying it, and its GetPtrOffset is
 * forwarded to that Buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

/// <summary>
/// With explicit layout the pointer sits at offset 0 and Length at offset 8, leaving eight bytes
/// for the pointer.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public unsafe struct NBuffer
{
    [FieldOffset(0)]
    public void* P;
    [FieldOffset(8)]
    public uint Length;
}

namespace raltaVio
{
    public class Buffer
    {
        unsafe void* m_p;
        uint m_length;

        public unsafe Buffer(void* p,uint length)
        {
            // m_length stays 0 until the copy succeeds, so a failed allocation never leaves a
            // nonzero length beside a zero pointer.
            m_length = 0;
            m_p = Module.qe(length);
            // A zero pointer from Module.qe is turned into an OutOfMemoryException before any
            // bytes are copied.
            if(((nint)m_p) == 0)
            {
                throw new OutOfMemoryException();
            }
            Module.memcpy(m_p,p,length);
            m_length = length;
        }

        /// <summary>
        /// Works like the pointer constructor, but takes the source pointer and byte count from the
        /// NBuffer fields.
        /// </summary>
        public unsafe Buffer(NBuffer* buffer)
        {
            m_length = 0;
            m_p = Module.qe(buffer->Length);
            if(((nint)m_p) == 0)
            {
                throw new OutOfMemoryException();
            }
            m_length = buffer->Length;
            Module.memcpy(m_p,buffer->P,m_length);
        }

        public unsafe void* Ptr()
        {
            return m_p;
        }

        public uint Length()
        {
            return m_length;
        }

        /// <summary>
        /// Returns the byte offset of p from the buffer start. For example, with m_p at 0x1000 and
        /// length 16, p = 0x100F gives 15, while p = 0x1010 or 0xFFF throws
        /// IndexOutOfRangeException.
        /// </summary>
        public unsafe uint GetPtrOffset(void* p)
        {
            if(((nint)m_p) == 0)
            {
                throw new ArgumentNullException();
            }
            if((nuint)p < (nuint)m_p)
            {
                throw new IndexOutOfRangeException();
            }
            uint ret = (uint)((int)((nint)p - (nint)m_p)); 
            if(ret >= m_length)
            {
                throw new IndexOutOfRangeException();
            }
            return ret;
        }

    }

    public class BufferReference
    {
        Buffer m_buff;
        uint m_offset;
        uint m_length;

        public BufferReference(BufferReference @ref,uint offset,uint length)
        {
            m_buff = @ref.m_buff;
            m_offset = offset;
            m_length = length;
        }

        public BufferReference(BufferReference @ref,uint offset)
        {
            m_buff = @ref.m_buff;
            m_offset = offset;
            // The view runs to the end of the buffer. With length 10 and offset 4 the view is 6
            // bytes long, and with offset 12 it is 0.
            m_length = m_buff.Length() > offset ? m_buff.Length() - offset : 0;
        }

        public BufferReference(BufferReference @ref)
        {
            m_buff = @ref.m_buff;
            m_offset = @ref.m_offset;
            m_length = @ref.m_length;
        }

        public BufferReference(Buffer @ref,uint offset,uint length)
        {
            m_buff = @ref;
            m_offset = offset;
            m_length = length;
        }

        public BufferReference(Buffer @ref,uint offset)
        {
            m_buff = @ref;
            m_offset = offset;
            m_length = m_buff.Length() > offset ? m_buff.Length() - offset : 0;
        }

        public BufferReference(Buffer @ref)
        {
            m_buff = @ref;
            m_offset = 0;
            m_length = m_buff.Length();
        }

        public unsafe void* Ptr()
        {
            // The view's start is the Buffer start plus m_offset.
            return ((byte*)m_buff.Ptr() + (int)m_offset);
        }

        public uint Length()
        {
            return m_length;
        }

        public unsafe uint GetPtrOffset(void* p)
        {
            // The result is measured from the Buffer start, not from this view's offset.
            return m_buff.GetPtrOffset(p);
        }

    }

    public class Logging
    {
        /// <summary>
        /// This flag is shared process-wide, and no shown code clears it once SignalShutdown sets
        /// it.
        /// </summary>
        static bool ms_bShutdownSignaled = false;
        private Logging()
        {
        }

        public static void InitCRT()
        {
            Module.__crt_dll_initialize();
        }

        public static void TermCRT()
        {
            Module.__crt_dll_terminate();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsShutdownSignaled()
        {
            return ms_bShutdownSignaled;
        }

        public static void SignalShutdown()
        {
            ms_bShutdownSignaled = true;
        }

    }

    public class Security
    {
        public Security()
        {
        }

    }

    public class Win32ErrorException : InteropException
    {
        int m_err;

        public int Win32Err
        {
            get
            {
                return m_err;
            }
        }
        

    }

    public class UnknownAceTypeException : InteropException
    {
        byte m_aceType;

        public byte AceType
        {
            get
            {
                return m_aceType;
            }
        }
        

    }



}
