// Stand-in for the C runtime half of the mixed-mode assemblies (the decompiled native Module.cs files
// stay out of the build): just the Module members that the managed code calls, on the managed heap.
using System;
using System.Runtime.InteropServices;

internal static unsafe partial class Module
{
	internal static void __crt_dll_initialize()
	{
	}

	internal static void __crt_dll_terminate()
	{
	}

	/// <summary>The native allocator: a block of the given size, or null when none can be had.</summary>
	internal static void* qe(uint size)
	{
		if (size == 0)
		{
			return null;
		}
		try
		{
			return (void*)Marshal.AllocHGlobal((IntPtr)size);
		}
		catch (OutOfMemoryException)
		{
			return null;
		}
	}

	internal static void* memcpy(void* dest, void* src, uint count)
	{
		System.Buffer.MemoryCopy(src, dest, count, count);
		return dest;
	}
}
