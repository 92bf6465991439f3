// Stand-in for the NFS half of renvaTix's native code (its ListExports and ListDirectory, which spoke
// the mount protocol and read directories on NFS servers). It answers for what is reachable from
// here: this machine, whose exports are the ones in /etc/exports. Another machine gives an error,
// as an NFS server that does not answer would.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;

internal static class NativeNetwork
{
	/// <summary>The table of this machine's exports, one "path options" line each.</summary>
	internal static string ms_strExportsFile = "/etc/exports";

	/// <summary>The paths that a machine exports.</summary>
	internal static StringCollection ListExports(string strServer)
	{
		if (!IsThisMachine(strServer))
		{
			throw new IOException(string.Format("NFS server {0} is not reachable", strServer));
		}
		StringCollection scExports = new StringCollection();
		if (File.Exists(ms_strExportsFile))
		{
			foreach (string strLine in File.ReadAllLines(ms_strExportsFile))
			{
				string strEntry = strLine.Trim();
				if (strEntry.Length == 0 || strEntry.StartsWith("#"))
				{
					continue;
				}
				// A path with blanks is written in double quotes.
				string strPath = strEntry.StartsWith("\"")
					? strEntry.Substring(1, strEntry.IndexOf('"', 1) - 1)
					: strEntry.Split(new char[] { ' ', '\t' }, 2)[0];
				scExports.Add(strPath);
			}
		}
		return scExports;
	}

	/// <summary>The names of the directories and of the files in a directory that lies in an export.</summary>
	internal static void ListDirectory(string strServer, string strPath, out StringCollection scDirectories, out StringCollection scFiles)
	{
		bool bExported = false;
		foreach (string strExport in ListExports(strServer))
		{
			string strRoot = strExport.TrimEnd('/');
			bExported |= strPath == strExport || strPath.StartsWith(strRoot + "/");
		}
		if (!bExported)
		{
			throw new IOException(string.Format("{0}:{1} is not exported", strServer, strPath));
		}
		scDirectories = new StringCollection();
		scFiles = new StringCollection();
		foreach (string strDirectory in Directory.GetDirectories(strPath))
		{
			scDirectories.Add(Path.GetFileName(strDirectory));
		}
		foreach (string strFile in Directory.GetFiles(strPath))
		{
			scFiles.Add(Path.GetFileName(strFile));
		}
	}

	private static bool IsThisMachine(string strServer)
	{
		if (string.Equals(strServer, "localhost", StringComparison.OrdinalIgnoreCase)
			|| string.Equals(strServer, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
			|| string.Equals(strServer, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}
		try
		{
			foreach (IPAddress address in Dns.GetHostAddresses(strServer))
			{
				if (IPAddress.IsLoopback(address))
				{
					return true;
				}
			}
		}
		catch (System.Net.Sockets.SocketException)
		{
		}
		return false;
	}
}
