// Stand-in for ADSI's WinNT: provider (System.DirectoryServices' DirectoryEntry on a WinNT path),
// which Mono lacks: the network's domains (netapi32's NetServerEnum), a domain's users and groups and
// a group's members (the domain's directory, over LDAP), a machine's local users and groups
// (netapi32's NetUserEnum and NetLocalGroupEnum).
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using renvaTix.Server.NetworkManagement;
using talsaTro.ErrorHandling;
using talsaTro.NetUtils;

namespace Stubs.DirectoryServices
{
	/// <summary>
	/// An object of the WinNT provider: "WinNT:" (the network), "WinNT://domain", "WinNT://domain/group"
	/// or "WinNT://machine". It is read when its children or a group's members are asked for. Where
	/// Windows fails, it throws a COMException whose ErrorCode is the Windows error as an HRESULT.
	/// </summary>
	public sealed class DirectoryEntry : IDisposable
	{
		private const int NERR_GroupNotFound = 2220;
		private const uint SV_TYPE_DOMAIN_ENUM = 0x80000000;
		private const int FILTER_NORMAL_ACCOUNT = 2;

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetUserEnum(string servername, int level, int filter, out IntPtr bufptr, int prefmaxlen,
			out int entriesread, out int totalentries, IntPtr resume_handle);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetLocalGroupEnum(string servername, int level, out IntPtr bufptr, int prefmaxlen,
			out int entriesread, out int totalentries, IntPtr resumehandle);

		/// <summary>The path's names after "WinNT://"; none for "WinNT:".</summary>
		private readonly string[] m_astrPath;
		private readonly string m_strName;
		private readonly string m_strSchemaClassName;
		/// <summary>A domain account's distinguished name, and a group's members' ones.</summary>
		private string m_strDistinguishedName;
		private readonly HashSet<string> m_setMembers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public DirectoryEntry(string strPath)
		{
			m_astrPath = strPath.Substring("WinNT:".Length).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>A member that Invoke("Members", null) gave.</summary>
		public DirectoryEntry(object oMember)
			: this(((DirectoryEntry)oMember).Name, ((DirectoryEntry)oMember).SchemaClassName)
		{
		}

		private DirectoryEntry(string strName, string strSchemaClassName)
		{
			m_astrPath = new string[0];
			m_strName = strName;
			m_strSchemaClassName = strSchemaClassName;
		}

		public string Name
		{
			get { return m_strName; }
		}

		/// <summary>Domain, User, Group or Computer.</summary>
		public string SchemaClassName
		{
			get { return m_strSchemaClassName; }
		}

		/// <summary>
		/// The network's domains; a domain's users and groups; a machine's local users and groups. A
		/// name that is no domain of the network is a machine's.
		/// </summary>
		public IEnumerable<DirectoryEntry> Children
		{
			get
			{
				if (m_astrPath.Length == 0)
				{
					return DomainNames().ConvertAll(strDomain => new DirectoryEntry(strDomain, "Domain"));
				}
				if (DomainNames().Exists(strDomain => string.Equals(strDomain, m_astrPath[0], StringComparison.OrdinalIgnoreCase)))
				{
					return DomainAccounts(m_astrPath[0]).FindAll(oAccount => oAccount.SchemaClassName != "Computer");
				}
				List<DirectoryEntry> arrAccounts = new List<DirectoryEntry>();
				IntPtr pBuffer;
				int iRead, iTotal;
				int iResult = NetUserEnum(m_astrPath[0], 0, FILTER_NORMAL_ACCOUNT, out pBuffer, -1, out iRead, out iTotal, IntPtr.Zero);
				AddLocalAccounts(arrAccounts, iResult, pBuffer, iRead, "User");
				iResult = NetLocalGroupEnum(m_astrPath[0], 0, out pBuffer, -1, out iRead, out iTotal, IntPtr.Zero);
				AddLocalAccounts(arrAccounts, iResult, pBuffer, iRead, "Group");
				return arrAccounts;
			}
		}

		/// <summary>"Members" of "WinNT://domain/group": its users, groups and computers (named without their $).</summary>
		public object Invoke(string strMethodName, params object[] aArgs)
		{
			if (strMethodName != "Members")
			{
				throw new NotSupportedException(strMethodName);
			}
			List<DirectoryEntry> arrAccounts = DomainAccounts(m_astrPath[0]);
			DirectoryEntry oGroup = arrAccounts.Find(oAccount => oAccount.SchemaClassName == "Group"
				&& string.Equals(oAccount.Name, m_astrPath[1], StringComparison.OrdinalIgnoreCase));
			if (oGroup == null)
			{
				throw Error(NERR_GroupNotFound, m_astrPath[1]);
			}
			return arrAccounts.FindAll(oAccount => oGroup.m_setMembers.Contains(oAccount.m_strDistinguishedName));
		}

		public void Dispose()
		{
		}

		private static COMException Error(int iCode, string strName)
		{
			return new COMException(string.Format("WinNT: {0}: Windows error {1}", strName, iCode), unchecked((int)0x80070000) | iCode);
		}

		/// <summary>The network's domains, by flat name.</summary>
		private static List<string> DomainNames()
		{
			IntPtr pBuffer;
			int iRead = 0, iTotal = 0;
			int iResult = Win32API.NetServerEnum(null, 101, out pBuffer, -1, ref iRead, ref iTotal, (Win32API.SV_TYPES)SV_TYPE_DOMAIN_ENUM, null, IntPtr.Zero);
			List<string> arrNames = new List<string>();
			try
			{
				if (iResult != 0)
				{
					throw Error(iResult, "WinNT:");
				}
				for (int i = 0; i < iRead; i++)
				{
					IntPtr pEntry = new IntPtr(pBuffer.ToInt64() + i * Marshal.SizeOf(typeof(Win32API.SERVER_INFO_101)));
					arrNames.Add(((Win32API.SERVER_INFO_101)Marshal.PtrToStructure(pEntry, typeof(Win32API.SERVER_INFO_101))).sv101_name);
				}
			}
			finally
			{
				Win32API.NetApiBufferFree(pBuffer);
			}
			return arrNames;
		}

		/// <summary>
		/// The domain's users, groups and computers, read from its directory at the controller that
		/// DsGetDcName names (sAMAccountName, objectClass, member).
		/// </summary>
		private static List<DirectoryEntry> DomainAccounts(string strDomain)
		{
			DomainInfo oInfo = new DomainInfo();
			try
			{
				oInfo.GetInfo(strDomain);
			}
			catch (GetDomainInfoException e)
			{
				throw Error((int)e.HRESULT, strDomain);
			}
			string strRoot = "LDAP://" + oInfo.GetDomainControllerAddress().TrimStart('\\') + "/DC=" + oInfo.GetDNSName().Replace(".", ",DC=");
			List<DirectoryEntry> arrAccounts = new List<DirectoryEntry>();
			using (System.DirectoryServices.DirectoryEntry oRoot = new System.DirectoryServices.DirectoryEntry(strRoot))
			using (DirectorySearcher oSearcher = new DirectorySearcher(oRoot, "(sAMAccountName=*)"))
			{
				oSearcher.SearchScope = SearchScope.Subtree;
				foreach (SearchResult oResult in oSearcher.FindAll())
				{
					ResultPropertyValueCollection oClasses = oResult.Properties["objectClass"];
					string strName = (string)oResult.Properties["sAMAccountName"][0];
					DirectoryEntry oAccount;
					if (oClasses.Contains("computer"))
						oAccount = new DirectoryEntry(strName.TrimEnd('$'), "Computer");
					else if (oClasses.Contains("group"))
						oAccount = new DirectoryEntry(strName, "Group");
					else if (oClasses.Contains("user"))
						oAccount = new DirectoryEntry(strName, "User");
					else
						continue;
					// the path is LDAP://host/dn
					oAccount.m_strDistinguishedName = oResult.Path.Substring(oResult.Path.IndexOf('/', "LDAP://".Length) + 1);
					if (oResult.Properties.Contains("member"))
					{
						foreach (string strMember in oResult.Properties["member"])
						{
							oAccount.m_setMembers.Add(strMember);
						}
					}
					arrAccounts.Add(oAccount);
				}
			}
			return arrAccounts;
		}

		/// <summary>Adds the names (level 0) of a local account enumeration, whose buffer it frees.</summary>
		private void AddLocalAccounts(List<DirectoryEntry> arrAccounts, int iResult, IntPtr pBuffer, int iRead, string strSchemaClassName)
		{
			try
			{
				if (iResult != 0)
				{
					throw Error(iResult, m_astrPath[0]);
				}
				for (int i = 0; i < iRead; i++)
				{
					arrAccounts.Add(new DirectoryEntry(Marshal.PtrToStringUni(Marshal.ReadIntPtr(pBuffer, i * IntPtr.Size)), strSchemaClassName));
				}
			}
			finally
			{
				Win32API.NetApiBufferFree(pBuffer);
			}
		}
	}
}
