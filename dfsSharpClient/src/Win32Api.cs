/*
 * Holds P/Invoke declarations for a few user32 window and rectangle functions and for shell32's
 * SHGetFileInfo, along with the structs and flag constants they take. The private constructor
 * prevents instances, so every member is used statically.
 */
using System;
using System.Runtime.InteropServices;

namespace dfsSharpClient
{
	/// <summary>
	/// Declarations of the user32 and shell32 functions the client's dialogs call, as on Windows.
	/// </summary>
	public class Win32Api
	{
		private Win32Api()
		{
		}

		#region user32

		public const uint GW_OWNER = 4;

		/// <summary>
		/// Sequential layout keeps the four fields in the order of the native RECT, which
		/// GetWindowRect, CopyRect and OffsetRect read and write through ref.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

		[DllImport("user32.dll")]
		public static extern bool CopyRect(ref RECT lprcDst, ref RECT lprcSrc);

		[DllImport("user32.dll")]
		public static extern bool OffsetRect(ref RECT lprc, int dx, int dy);

		#endregion

		#region shell32

		/// <summary>
		/// These are flag bits for SHGetFileInfo's uFlags, combined with OR to request a small icon
		/// handle in hIcon.
		/// </summary>
		public const uint SHGFI_ICON = 0x000000100;
		public const uint SHGFI_SMALLICON = 0x000000001;

		/// <summary>
		/// CharSet.Auto here and on SHGetFileInfo must agree, so the inline strings are marshalled
		/// in the character width the called function uses. cbFileInfo takes this struct's
		/// marshalled size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			/// <summary>
			/// Fixed-length inline buffers of 260 and 80 characters match the native struct's
			/// layout.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

		#endregion
	}
}
