using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace dfsInterop.Server
{
	/// <summary>
	/// The private constructor prevents instances.
	/// </summary>
	public class DfsWrapper
	{
		private DfsWrapper()
		{
		}

		#region netapi32

		internal const int NERR_Success = 0;
		internal const int ERROR_NOT_FOUND = 1168;
		internal const int NERR_DfsNoSuchVolume = 2662;
		internal const int MAX_PREFERRED_LENGTH = -1;
		internal const uint DFS_STORAGE_STATE_ONLINE = 0x2;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct DFS_INFO_1
		{
			[MarshalAs(UnmanagedType.LPWStr)] public string EntryPath;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct DFS_INFO_3
		{
			[MarshalAs(UnmanagedType.LPWStr)] public string EntryPath;
			[MarshalAs(UnmanagedType.LPWStr)] public string Comment;
			public uint State;
			public uint NumberOfStorages;
			public IntPtr Storage;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct DFS_INFO_4
		{
			[MarshalAs(UnmanagedType.LPWStr)] public string EntryPath;
			[MarshalAs(UnmanagedType.LPWStr)] public string Comment;
			public uint State;
			public uint Timeout;
			public Guid Guid;
			public uint NumberOfStorages;
			public IntPtr Storage;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct DFS_STORAGE_INFO
		{
			public uint State;
			[MarshalAs(UnmanagedType.LPWStr)] public string ServerName;
			[MarshalAs(UnmanagedType.LPWStr)] public string ShareName;
		}

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int NetDfsEnum(string DfsName, int Level, int PrefMaxLen, out IntPtr Buffer, out int EntriesRead, ref int ResumeHandle);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int NetDfsGetInfo(string DfsEntryPath, string ServerName, string ShareName, int Level, out IntPtr Buffer);

		[DllImport("netapi32.dll")]
		internal static extern int NetApiBufferFree(IntPtr Buffer);

		#endregion

		/// <summary>
		/// The links under a DFS root, as paths relative to the root; null when the root can't be
		/// enumerated.
		/// </summary>
		public static void GetDfsRootLinks(string strDfsRoot, out StringCollection children)
		{
			children = null;
			IntPtr pBuffer;
			int iEntriesRead;
			int iResume = 0;
			int iResult = NetDfsEnum(strDfsRoot, 1, MAX_PREFERRED_LENGTH, out pBuffer, out iEntriesRead, ref iResume);
			if (iResult != NERR_Success)
			{
				talsaTro.Logging.LogPrintf((uint)iResult, talsaTro.Logging.LogSeverity.Error, "DfsWrapper.GetDfsRootLinks: NetDfsEnum failed for " + strDfsRoot);
				return;
			}
			try
			{
				children = new StringCollection();
				int iSize = Marshal.SizeOf(typeof(DFS_INFO_1));
				for (int i = 0; i < iEntriesRead; i++)
				{
					DFS_INFO_1 info = (DFS_INFO_1)Marshal.PtrToStructure(new IntPtr(pBuffer.ToInt64() + i * iSize), typeof(DFS_INFO_1));
					string strEntry = info.EntryPath.TrimEnd('\\');
					// the entries name the root's server as DFS knows it, which may differ from the name
					// asked for: a link is whatever follows \\server\root (the root itself is one of the entries)
					int iLink = strEntry.IndexOf('\\', strEntry.IndexOf('\\', 2) + 1);
					if (iLink != -1)
					{
						children.Add(strEntry.Substring(iLink + 1));
					}
				}
			}
			finally
			{
				NetApiBufferFree(pBuffer);
			}
		}

		/// <summary>
		/// A link's properties and its targets as \\server\share paths. A link that does not exist
		/// is collected too, with bExists false; false is returned when DFS can't be asked.
		/// </summary>
		public static bool GetDfsLinkProps(string strLinkName, out bool bExists, out string strComment, out uint uiState,
			out bool bTimeoutAndGuidValid, out uint uiTimeout, out Guid guid, out StringCollection storagePaths)
		{
			bExists = false;
			strComment = null;
			uiState = 0;
			bTimeoutAndGuidValid = false;
			uiTimeout = 0;
			guid = Guid.Empty;
			storagePaths = new StringCollection();

			IntPtr pBuffer;
			int iResult = NetDfsGetInfo(strLinkName, null, null, 4, out pBuffer);
			if (iResult == NERR_DfsNoSuchVolume || iResult == ERROR_NOT_FOUND)
			{
				return true;
			}
			if (iResult != NERR_Success)
			{
				talsaTro.Logging.LogPrintf((uint)iResult, talsaTro.Logging.LogSeverity.Error, "DfsWrapper.GetDfsLinkProps: NetDfsGetInfo failed for " + strLinkName);
				return false;
			}
			try
			{
				DFS_INFO_4 info = (DFS_INFO_4)Marshal.PtrToStructure(pBuffer, typeof(DFS_INFO_4));
				bExists = true;
				strComment = info.Comment;
				uiState = info.State;
				bTimeoutAndGuidValid = true;
				uiTimeout = info.Timeout;
				guid = info.Guid;
				foreach (DFS_STORAGE_INFO storage in ReadStorages(info.Storage, info.NumberOfStorages))
				{
					storagePaths.Add("\\\\" + storage.ServerName + "\\" + storage.ShareName);
				}
			}
			finally
			{
				NetApiBufferFree(pBuffer);
			}
			return true;
		}

		internal static DFS_STORAGE_INFO[] ReadStorages(IntPtr pStorage, uint uiCount)
		{
			DFS_STORAGE_INFO[] storages = new DFS_STORAGE_INFO[uiCount];
			int iSize = Marshal.SizeOf(typeof(DFS_STORAGE_INFO));
			for (int i = 0; i < uiCount; i++)
			{
				storages[i] = (DFS_STORAGE_INFO)Marshal.PtrToStructure(new IntPtr(pStorage.ToInt64() + i * iSize), typeof(DFS_STORAGE_INFO));
			}
			return storages;
		}
	}

	/// <summary>
	/// Resolves paths through DFS.
	/// </summary>
	public class DFSUtils
	{
		private DFSUtils()
		{
		}

		/// <summary>
		/// The path through the first online target of the DFS link it lies in
		/// (\\domain\root\link\dir becomes \\server\share\dir); a path in no link comes back as it is.
		/// </summary>
		public static string OnlineTargetForLink(string strPath)
		{
			string strEntry = strPath.TrimEnd('\\');
			// try the whole path, then each shorter one, down to \\server\share
			while (strEntry.LastIndexOf('\\') > 2)
			{
				IntPtr pBuffer;
				if (DfsWrapper.NetDfsGetInfo(strEntry, null, null, 3, out pBuffer) == DfsWrapper.NERR_Success)
				{
					try
					{
						DfsWrapper.DFS_INFO_3 info = (DfsWrapper.DFS_INFO_3)Marshal.PtrToStructure(pBuffer, typeof(DfsWrapper.DFS_INFO_3));
						foreach (DfsWrapper.DFS_STORAGE_INFO storage in DfsWrapper.ReadStorages(info.Storage, info.NumberOfStorages))
						{
							if ((storage.State & DfsWrapper.DFS_STORAGE_STATE_ONLINE) != 0)
							{
								return "\\\\" + storage.ServerName + "\\" + storage.ShareName + strPath.Substring(strEntry.Length);
							}
						}
					}
					finally
					{
						DfsWrapper.NetApiBufferFree(pBuffer);
					}
				}
				strEntry = strEntry.Substring(0, strEntry.LastIndexOf('\\'));
			}
			return strPath;
		}
	}
}
