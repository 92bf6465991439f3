// Stand-in for WMI's client (System.Management): a WQL query, answered for the class Win32_Volume
// from this machine's mount table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Stubs.Management
{
	/// <summary>
	/// A query of the form "SELECT ... FROM Win32_Volume". This machine's volumes are its mounted
	/// file systems (/proc/self/mountinfo), one a mount point; where a mount point is mounted over,
	/// the last mount, the one that is seen, counts.
	/// </summary>
	public sealed class ManagementObjectSearcher : IDisposable
	{
		private static readonly Regex ms_oQuery = new Regex(@"^\s*SELECT\s+.+?\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		private readonly string m_strQuery;

		public ManagementObjectSearcher(string strQuery)
		{
			m_strQuery = strQuery;
		}

		/// <summary>
		/// The volumes: Caption is the mount point ending in "/", DeviceID "\\?\Volume{n}\" with the
		/// mount's id n, DriveLetter null (a volume mounted in a folder). Throws ManagementException
		/// for a query that is not of this form or for another class.
		/// </summary>
		public ManagementObjectCollection Get()
		{
			Match oMatch = ms_oQuery.Match(m_strQuery ?? "");
			if (!oMatch.Success)
				throw new ManagementException("Invalid query");
			if (!string.Equals(oMatch.Groups[1].Value, "Win32_Volume", StringComparison.OrdinalIgnoreCase))
				throw new ManagementException("Invalid class");

			List<ManagementBaseObject> arrVolumes = new List<ManagementBaseObject>();
			foreach (string strLine in File.ReadAllLines("/proc/self/mountinfo"))
			{
				// mount id, parent id, major:minor, root, mount point, ...
				string[] astrFields = strLine.Split(' ');
				if (astrFields.Length < 5)
					continue;
				string strCaption = Unescape(astrFields[4]);
				if (!strCaption.EndsWith("/"))
					strCaption += "/";
				arrVolumes.RemoveAll(oVolume => (string)oVolume["Caption"] == strCaption);
				arrVolumes.Add(new ManagementBaseObject(strCaption, @"\\?\Volume{" + astrFields[0] + @"}\", null));
			}
			return new ManagementObjectCollection(arrVolumes);
		}

		/// <summary>The mount table writes a blank, tab, newline and backslash as \ooo (octal).</summary>
		private static string Unescape(string strField)
		{
			return Regex.Replace(strField, @"\\([0-7]{3})", oMatch => ((char)Convert.ToInt32(oMatch.Groups[1].Value, 8)).ToString());
		}

		public void Dispose()
		{
		}
	}

	/// <summary>WMI's error, here for a query that the stand-in can't answer.</summary>
	public sealed class ManagementException : Exception
	{
		public ManagementException(string strMessage)
			: base(strMessage)
		{
		}
	}
}
