// Stand-in for the NFS half of renvaTix's native code (its ListExports and ListDirectory, which spoke
// the mount protocol and read directories on NFS servers). It answers from the network table that
// the netapi32 stand-in reads (stubs/network.tbl, or $DFSSHARP_NETWORK_TABLE): a machine's exports
// are its "export" lines, and a directory in an export is read from the export's local folder. A
// machine that the table does not hold gives an error, as an NFS server that does not answer would.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;

internal static class NativeNetwork
{
	/// <summary>One export of the table: its machine, the path that it exports and its local folder.</summary>
	private class Export
	{
		public string m_strMachine;
		public string m_strPath;
		public string m_strFolder;
	}

	/// <summary>The paths that a machine exports.</summary>
	internal static StringCollection ListExports(string strServer)
	{
		StringCollection scExports = new StringCollection();
		foreach (Export export in GetExports(strServer))
		{
			scExports.Add(export.m_strPath);
		}
		return scExports;
	}

	/// <summary>The names of the directories and of the files in a directory that lies in an export.</summary>
	internal static void ListDirectory(string strServer, string strPath, out StringCollection scDirectories, out StringCollection scFiles)
	{
		string strLocal = LocalPathOf(strServer, strPath);
		scDirectories = new StringCollection();
		scFiles = new StringCollection();
		foreach (string strDirectory in Directory.GetDirectories(strLocal))
		{
			scDirectories.Add(Path.GetFileName(strDirectory));
		}
		foreach (string strFile in Directory.GetFiles(strLocal))
		{
			scFiles.Add(Path.GetFileName(strFile));
		}
	}

	/// <summary>The local place of a path that lies in one of the machine's exports.</summary>
	internal static string LocalPathOf(string strServer, string strPath)
	{
		// The export that holds the path most closely.
		Export exportFound = null;
		foreach (Export export in GetExports(strServer))
		{
			string strRoot = export.m_strPath.TrimEnd('/');
			if ((strPath == export.m_strPath || strPath.TrimEnd('/') == strRoot || strPath.StartsWith(strRoot + "/"))
				&& (exportFound == null || strRoot.Length > exportFound.m_strPath.TrimEnd('/').Length))
			{
				exportFound = export;
			}
		}
		if (exportFound == null)
		{
			throw new IOException(string.Format("{0}:{1} is not exported", strServer, strPath));
		}
		string strBelow = strPath.TrimEnd('/').Substring(exportFound.m_strPath.TrimEnd('/').Length).TrimStart('/');
		return strBelow.Length == 0 ? exportFound.m_strFolder : Path.Combine(exportFound.m_strFolder, strBelow);
	}

	/// <summary>The table's exports of a machine; an IOException when the table holds no such machine.</summary>
	private static List<Export> GetExports(string strServer)
	{
		string strTable = TablePath();
		string strFolder = Path.GetDirectoryName(Path.GetFullPath(strTable));
		string strMachine = null;
		List<Export> exports = new List<Export>();
		foreach (string strLine in File.ReadAllLines(strTable))
		{
			string[] astrFields = SplitFields(strLine);
			if (astrFields.Length >= 4 && astrFields[0] == "machine" && strMachine == null && IsMachine(strServer, astrFields))
			{
				strMachine = astrFields[1];
			}
			else if (astrFields.Length >= 4 && astrFields[0] == "export")
			{
				Export export = new Export();
				export.m_strMachine = astrFields[1];
				export.m_strPath = astrFields[2];
				export.m_strFolder = Path.Combine(strFolder, astrFields[3]);
				exports.Add(export);
			}
		}
		if (strMachine == null)
		{
			throw new IOException(string.Format("NFS server {0} is not reachable", strServer));
		}
		exports.RemoveAll(delegate(Export export) { return export.m_strMachine != strMachine; });
		return exports;
	}

	/// <summary>$DFSSHARP_NETWORK_TABLE, else network.tbl beside this assembly, else ../stubs/network.tbl from it.</summary>
	private static string TablePath()
	{
		string strTable = Environment.GetEnvironmentVariable("DFSSHARP_NETWORK_TABLE");
		if (!string.IsNullOrEmpty(strTable))
		{
			return strTable;
		}
		string strFolder = Path.GetDirectoryName(typeof(NativeNetwork).Assembly.Location);
		strTable = Path.Combine(strFolder, "network.tbl");
		return File.Exists(strTable) ? strTable : Path.Combine(Path.Combine(Path.Combine(strFolder, ".."), "stubs"), "network.tbl");
	}

	/// <summary>The blank-separated fields of a table line; a field in double quotes may hold blanks.</summary>
	private static string[] SplitFields(string strLine)
	{
		List<string> fields = new List<string>();
		int iPos = 0;
		while (true)
		{
			while (iPos < strLine.Length && char.IsWhiteSpace(strLine[iPos]))
			{
				iPos++;
			}
			if (iPos >= strLine.Length || (fields.Count == 0 && strLine[iPos] == '#'))
			{
				break;
			}
			char cEnd = strLine[iPos] == '"' ? '"' : ' ';
			int iStart = cEnd == '"' ? iPos + 1 : iPos;
			int iEnd = iStart;
			while (iEnd < strLine.Length && (cEnd == '"' ? strLine[iEnd] != '"' : !char.IsWhiteSpace(strLine[iEnd])))
			{
				iEnd++;
			}
			fields.Add(strLine.Substring(iStart, iEnd - iStart));
			iPos = iEnd + 1;
		}
		return fields.ToArray();
	}

	/// <summary>
	/// Whether a server name names the machine of a "machine" line: its name, an alias, its address
	/// or a DNS name whose first label is one of these; "." is this machine (also localhost).
	/// </summary>
	private static bool IsMachine(string strServer, string[] astrFields)
	{
		string strName = strServer.TrimStart('\\').TrimEnd('.');
		string strLabel = strName;
		IPAddress address;
		if (!IPAddress.TryParse(strName, out address) && strName.IndexOf('.') > 0)
		{
			strLabel = strName.Substring(0, strName.IndexOf('.'));
		}
		List<string> names = new List<string>();
		if (astrFields[1] == ".")
		{
			names.Add(Dns.GetHostName());
			names.Add("localhost");
			names.Add("127.0.0.1");
		}
		else
		{
			names.Add(astrFields[1]);
			names.Add(astrFields[2]);
		}
		if (astrFields[3] != "-")
		{
			names.AddRange(astrFields[3].Split(','));
		}
		foreach (string strCandidate in names)
		{
			if (string.Equals(strCandidate, strName, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(strCandidate, strLabel, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}
}
