/*
 * Declares the Windows functions, structures and constants that the product calls through
 * P/Invoke. They cover console control events from kernel32, and servers, shares and domain
 * controllers from netapi32. The enumerate and get-info functions hand back a native buffer
 * through an out IntPtr, which the caller reads with the matching structure and then releases with
 * NetApiBufferFree. CreateShare is the one managed helper: it fills a SHARE_INFO_2 and passes it
 * to NetShareAdd. If the share name is already taken and replacing is allowed, it deletes that
 * share and adds it again.
 */
using System;
using System.Runtime.InteropServices;

namespace talsaTro.NetUtils
{
	/// <summary>
	/// Declarations of the Windows API functions the product calls, as on Windows.
	/// </summary>
	public class Win32API
	{
		/// <summary>
		/// Only static members and nested types are used, so the class is never instantiated.
		/// </summary>
		private Win32API()
		{
		}

		#region kernel32

		public enum CtrlTypes
		{
			CTRL_C_EVENT = 0,
			CTRL_BREAK_EVENT = 1,
			CTRL_CLOSE_EVENT = 2,
			CTRL_LOGOFF_EVENT = 5,
			CTRL_SHUTDOWN_EVENT = 6
		}

		public enum ServiceControl
		{
			SERVICE_CONTROL_STOP = 0x1,
			SERVICE_CONTROL_SHUTDOWN = 0x5,
			/// <summary>Not a Windows code: the product's own, for a service that ends on a fatal error.</summary>
			NV_SERVICE_ABNORMAL_TERMINATION = 0x80
		}

		/// <summary>
		/// A handler returns true to mark the event as handled, or false to let Windows pass it to
		/// the next handler in the chain.
		/// </summary>
		public delegate bool SetConsoleCtrlHandlerCallback( CtrlTypes CtrlType );

		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error read the failure code after a false return.
		/// </summary>
		[DllImport( "kernel32.dll", SetLastError = true )]
		public static extern bool SetConsoleCtrlHandler( SetConsoleCtrlHandlerCallback HandlerRoutine, bool Add );

		#endregion

		#region netapi32

		/// <summary>Server types for NetServerEnum (the sv101_type bits).</summary>
		public enum SV_TYPES : uint
		{
			/// <summary>
			/// Asks NetServerEnum for servers of every type.
			/// </summary>
			SV_TYPE_ALL = 0xFFFFFFFF
		}

		/// <summary>
		/// Fields are laid out in sequence, so their order and types must match the native
		/// structure that NetServerEnum or NetServerGetInfo fills at level 101.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
		public struct SERVER_INFO_101
		{
			public int sv101_platform_id;
			[MarshalAs( UnmanagedType.LPWStr )] public string sv101_name;
			public int sv101_version_major;
			public int sv101_version_minor;
			public uint sv101_type;
			[MarshalAs( UnmanagedType.LPWStr )] public string sv101_comment;
		}

		/// <summary>
		/// Starts with the same fields as SERVER_INFO_101 and adds the level 102 fields after them.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
		public struct SERVER_INFO_102
		{
			public int sv102_platform_id;
			[MarshalAs( UnmanagedType.LPWStr )] public string sv102_name;
			public int sv102_version_major;
			public int sv102_version_minor;
			public uint sv102_type;
			[MarshalAs( UnmanagedType.LPWStr )] public string sv102_comment;
			public int sv102_users;
			public int sv102_disc;
			public bool sv102_hidden;
			public int sv102_announce;
			public int sv102_anndelta;
			public int sv102_licenses;
			[MarshalAs( UnmanagedType.LPWStr )] public string sv102_userpath;
		}

		/// <summary>Share type of a disk share (shi1_type without the special bit).</summary>
		public const uint STYPE_DISKTREE = 0;
		/// <summary>Share type bit of an administrative share (C$, ADMIN$, IPC$).</summary>
		public const uint STYPE_SPECIAL = 0x80000000;

		/// <summary>
		/// One entry of the buffer that NetShareEnum returns at level 1.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
		public struct SHARE_INFO_1
		{
			[MarshalAs( UnmanagedType.LPWStr )] public string shi1_netname;
			public uint shi1_type;
			[MarshalAs( UnmanagedType.LPWStr )] public string shi1_remark;
		}

		/// <summary>DsGetDcName flags.</summary>
		public const uint DS_RETURN_DNS_NAME = 0x40000000;
		public const uint DS_RETURN_FLAT_NAME = 0x80000000;
		/// <summary>DOMAIN_CONTROLLER_INFO.Flags: the controller runs the directory service.</summary>
		public const uint DS_DS_FLAG = 0x00000010;

		/// <summary>
		/// Filled by DsGetDcName; each string field is marshaled from a native pointer, while
		/// DomainGuid sits inline in the structure.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
		public struct DOMAIN_CONTROLLER_INFO
		{
			[MarshalAs( UnmanagedType.LPWStr )] public string DomainControllerName;
			[MarshalAs( UnmanagedType.LPWStr )] public string DomainControllerAddress;
			public uint DomainControllerAddressType;
			public Guid DomainGuid;
			[MarshalAs( UnmanagedType.LPWStr )] public string DomainName;
			[MarshalAs( UnmanagedType.LPWStr )] public string DnsForestName;
			public uint Flags;
			[MarshalAs( UnmanagedType.LPWStr )] public string DcSiteName;
			[MarshalAs( UnmanagedType.LPWStr )] public string ClientSiteName;
		}

		/// <summary>
		/// Returns 0 on success; bufptr then holds entriesread structures of the requested level.
		/// </summary>
		[DllImport( "netapi32.dll", CharSet = CharSet.Unicode )]
		public static extern int NetServerEnum( string servername, int level, out IntPtr bufptr, int prefmaxlen,
			ref int entriesread, ref int totalentries, SV_TYPES servertype, string domain, IntPtr resume_handle );

		[DllImport( "netapi32.dll", CharSet = CharSet.Unicode )]
		public static extern int NetServerGetInfo( string servername, int level, out IntPtr bufptr );

		/// <summary>
		/// resume_handle starts at 0 and is updated between calls while more entries remain.
		/// </summary>
		[DllImport( "netapi32.dll", CharSet = CharSet.Unicode )]
		public static extern int NetShareEnum( string servername, int level, out IntPtr bufptr, int prefmaxlen,
			out int entriesread, out int totalentries, ref int resume_handle );

		/// <summary>
		/// The explicit wide entry point matches CharSet.Unicode.
		/// </summary>
		[DllImport( "netapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "DsGetDcNameW" )]
		public static extern int DsGetDcName( string ComputerName, string DomainName, IntPtr DomainGuid, string SiteName,
			uint Flags, out IntPtr pDOMAIN_CONTROLLER_INFO );

		/// <summary>
		/// Releases any buffer that the functions above return through bufptr or
		/// pDOMAIN_CONTROLLER_INFO.
		/// </summary>
		[DllImport( "netapi32.dll" )]
		public static extern int NetApiBufferFree( IntPtr Buffer );

		/// <summary>
		/// The structure CreateShare passes to NetShareAdd at level 2.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
		public struct SHARE_INFO_2
		{
			[MarshalAs( UnmanagedType.LPWStr )] public string shi2_netname;
			public uint shi2_type;
			[MarshalAs( UnmanagedType.LPWStr )] public string shi2_remark;
			public uint shi2_permissions;
			public int shi2_max_uses;
			public uint shi2_current_uses;
			[MarshalAs( UnmanagedType.LPWStr )] public string shi2_path;
			[MarshalAs( UnmanagedType.LPWStr )] public string shi2_passwd;
		}

		/// <summary>
		/// Extends the level 2 fields with a reserved field and a pointer to the share's security
		/// descriptor.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
		public struct SHARE_INFO_502
		{
			[MarshalAs( UnmanagedType.LPWStr )] public string shi502_netname;
			public uint shi502_type;
			[MarshalAs( UnmanagedType.LPWStr )] public string shi502_remark;
			public uint shi502_permissions;
			public int shi502_max_uses;
			public uint shi502_current_uses;
			[MarshalAs( UnmanagedType.LPWStr )] public string shi502_path;
			[MarshalAs( UnmanagedType.LPWStr )] public string shi502_passwd;
			public uint shi502_reserved;
			public IntPtr shi502_security_descriptor;
		}

		/// <summary>Share permission: every access (shi2_permissions).</summary>
		public const uint ACCESS_ALL = 0x1FF;
		/// <summary>
		/// The result NetShareAdd gives when the share name already exists; CreateShare checks for
		/// it.
		/// </summary>
		public const int NERR_DuplicateShare = 2118;

		[DllImport( "netapi32.dll", CharSet = CharSet.Unicode )]
		public static extern int NetShareGetInfo( string servername, string netname, int level, out IntPtr bufptr );

		[DllImport( "netapi32.dll", CharSet = CharSet.Unicode )]
		public static extern int NetShareAdd( string servername, int level, ref SHARE_INFO_2 buf, out int parm_err );

		[DllImport( "netapi32.dll", CharSet = CharSet.Unicode )]
		public static extern int NetShareDel( string servername, string netname, int reserved );

		/// <summary>
		/// Shares strPath of the server as strShareName. A share of that name that is already there
		/// is an error unless bReplaceExisting, which shares the path again under that name.
		/// </summary>
		public static void CreateShare( string strServerName, string strPath, string strShareName, string strRemark, bool bReplaceExisting )
		{
			// shi2_passwd and shi2_current_uses keep their default values.
			SHARE_INFO_2 info = new SHARE_INFO_2();
			info.shi2_netname = strShareName;
			info.shi2_type = STYPE_DISKTREE;
			info.shi2_remark = strRemark;
			info.shi2_permissions = ACCESS_ALL;
			// -1 sets no limit on concurrent users.
			info.shi2_max_uses = -1;
			info.shi2_path = strPath;
			int iParmErr;
			// The level argument 2 must match the SHARE_INFO_2 that is passed by reference;
			// iParmErr is never read.
			int iResult = NetShareAdd( strServerName, 2, ref info, out iParmErr );
			// Only a duplicate name is retried, and only when bReplaceExisting is set; every other
			// result goes straight to the check below.
			if ( iResult == NERR_DuplicateShare && bReplaceExisting )
			{
				// The delete's result is not checked, so a failed delete shows up as the error
				// code of the second add.
				NetShareDel( strServerName, strShareName, 0 );
				iResult = NetShareAdd( strServerName, 2, ref info, out iParmErr );
			}
			// Any non-zero code throws and is carried as a uint. For example, a duplicate name
			// without bReplaceExisting throws with 2118.
			if ( iResult != 0 )
			{
				throw new talsaTro.ErrorHandling.OperationFailedException( string.Format( "Error {0} sharing {1} as {2} on {3}", 
					iResult, strPath, strShareName, strServerName ), (uint)iResult );
			}
		}

		#endregion
	}
}
