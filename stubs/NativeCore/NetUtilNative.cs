// Stand-in for the native half of dfsInterop.Server's NetUtilWrapper: the remote-shell calls (rsh /
// ssh to a machine) that wrote a file there and asked a filer for its root volume. There are no
// remote shells here; the machines are those of the network table (stubs/network.tbl), whose NFS
// exports lie in local folders, so the shell's work is done on those folders.
// Compiled into dfsInterop.Server with stubs/Network/NativeNetwork.cs.
using System;
using System.Collections.Specialized;
using System.IO;
using static RemotingTypes.Enums;

internal static class NativeNetUtil
{
	/// <summary>
	/// Writes the lines as the file at the path (\\server\dir\file or server:/dir/file) of the
	/// machine's exported file system.
	/// </summary>
	internal static void WriteRemoteFile(string strServer, string strPath, string strUsername, string strPassword,
		string strPPKFile, ShellType eShellType, PlatformType ePlatform, StringCollection lines)
	{
		string strLocalFile = NativeNetwork.LocalPathOf(strServer, UnixPathOf(strServer, strPath));
		using (StreamWriter writer = new StreamWriter(strLocalFile, false))
		{
			foreach (string strLine in lines)
			{
				writer.Write(strLine);
				writer.Write('\n');
			}
		}
	}

	/// <summary>
	/// The filer's root volume (/vol/name): the first volume it exports; null when it exports none.
	/// </summary>
	internal static string GetRootVolumeOfFiler(string strFiler, string strUsername, string strPassword,
		string strPPKFile, ShellType eShellType)
	{
		foreach (string strExport in NativeNetwork.ListExports(strFiler))
		{
			if (strExport.StartsWith("/vol/"))
			{
				return strExport;
			}
		}
		return null;
	}

	/// <summary>The path on the machine itself, in its own (Unix) form.</summary>
	private static string UnixPathOf(string strServer, string strPath)
	{
		string strUnc = "\\\\" + strServer;
		if (strPath.StartsWith(strUnc, StringComparison.OrdinalIgnoreCase))
		{
			strPath = strPath.Substring(strUnc.Length);
		}
		else if (strPath.StartsWith(strServer + ":", StringComparison.OrdinalIgnoreCase))
		{
			strPath = strPath.Substring(strServer.Length + 1);
		}
		return "/" + strPath.Replace('\\', '/').TrimStart('/');
	}
}
