// Stand-in for the native server core (agent manager, legacy subsystems, snapshot provider, report
// manager), which is not rebuilt: plain managed methods for the static delegate slots of the
// dfsInterop.Server wrappers, keeping their state in memory for the life of the process. The three
// slots that ServerDelegates.cs fills itself (cancel job, drop database, is NetApp filer) reach the
// matching methods here through stubs/NativeCore/ServerNative.cs. Credential cypher text is made with
// ProtectedData (the current user's key, kept by Mono under ~/.config/.mono/keypairs), so cypher text
// stored in the database still decrypts after a restart. Machines are probed through netapi32
// NetServerGetInfo (level 101), as declared in talsaTro.NetUtils.Win32API, and the netapi32 stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

using dfsInterop.Server;
using RemotingTypes.ErrorHandling;
using talsaTro.ErrorHandling;
using talsaTro.NetUtils;
using static RemotingTypes.Enums;

namespace Stubs.NativeCore
{
	/// <summary>
	/// The native server core's stand-in: Install() fills the wrapper slots with the methods below.
	/// </summary>
	public static class NativeServerCore
	{
		#region Result codes

		/// <summary>HRESULT_FROM_WIN32(ERROR_SERVICE_DOES_NOT_EXIST): the agent is not installed.</summary>
		public const uint HR_SERVICE_DOES_NOT_EXIST = 0x80070424;
		/// <summary>HRESULT_FROM_WIN32(ERROR_SERVICE_EXISTS): the agent is installed already.</summary>
		public const uint HR_SERVICE_EXISTS = 0x80070431;
		/// <summary>HRESULT_FROM_WIN32(ERROR_SERVICE_ALREADY_RUNNING).</summary>
		public const uint HR_SERVICE_ALREADY_RUNNING = 0x80070420;
		/// <summary>HRESULT_FROM_WIN32(ERROR_SERVICE_NOT_ACTIVE): the agent is stopped.</summary>
		public const uint HR_SERVICE_NOT_ACTIVE = 0x80070426;
		/// <summary>HRESULT_FROM_WIN32(ERROR_SERVICE_CANNOT_ACCEPT_CTRL): pause of a paused agent, resume of a running one.</summary>
		public const uint HR_SERVICE_CANNOT_ACCEPT_CTRL = 0x80070425;
		/// <summary>HRESULT_FROM_WIN32(ERROR_NOT_FOUND).</summary>
		public const uint HR_NOT_FOUND = 0x80070490;
		/// <summary>HRESULT_FROM_WIN32(ERROR_ALREADY_EXISTS).</summary>
		public const uint HR_ALREADY_EXISTS = 0x800700B7;
		/// <summary>HRESULT_FROM_WIN32(ERROR_BUSY): the snapshot is in use.</summary>
		public const uint HR_BUSY = 0x800700AA;
		/// <summary>HRESULT_FROM_WIN32(ERROR_NO_MORE_ITEMS): no drive letter is left to expose a snapshot on.</summary>
		public const uint HR_NO_MORE_ITEMS = 0x80070103;
		public const uint E_INVALIDARG = 0x80070057;
		public const uint E_FAIL = 0x80004005;
		/// <summary>NTE_BAD_DATA: cypher text that does not decrypt.</summary>
		public const uint NTE_BAD_DATA = 0x80090005;
		/// <summary>VSS_E_OBJECT_NOT_FOUND: no such snapshot on the machine.</summary>
		public const uint VSS_E_OBJECT_NOT_FOUND = 0x80042308;

		// Snapshot attribute bits (VSS_VOLSNAP_ATTR_*) reported in SnapshotInformationHelper.m_iFlags
		private const int SNAPSHOT_PERSISTENT = 0x00000001;
		private const int SNAPSHOT_EXPOSED_LOCALLY = 0x00100000;
		private const int SNAPSHOT_EXPOSED_REMOTELY = 0x00200000;

		// NetServerGetInfo level 101 values
		private const int PLATFORM_ID_NT = 500;
		private const uint SV_TYPE_SERVER_UNIX = 0x00000800;
		private const uint SV_TYPE_WINDOWS = 0x00400000;

		#endregion

		#region State

		/// <summary>One agent service on one machine.</summary>
		private class Agent
		{
			public bool m_bInstalled;
			public AgentStatus m_eStatus;
			public string m_strVersion;
			public int m_iListenPort;
			public string m_strUsername;
			public string m_strPassword;
			public PlatformType m_ePlatform;
			public Guid m_AgentGuid;
			public ulong[] m_arrThrottleWindows;		// weekday start, end, weekend start, end
			public bool[] m_arrThrottleEnabled;		// weekday business, non-business, weekend business, non-business
			public int[] m_arrThrottleHours;			// in the same order as the enabled flags
		}

		/// <summary>One snapshot on one machine.</summary>
		private class Snapshot
		{
			public Guid m_Id;
			public Guid m_SetId;
			public SnapshotProvider m_eProvider;
			public string m_strSourceVolume;
			public DateTime m_dtUTCCreationTime;
			public string m_strExposedVolume;
			public string m_strExposedShare;
			public bool m_bInUse;
		}

		/// <summary>One NFS export on one machine.</summary>
		private class NfsExport
		{
			public string m_strSourcePath;
			public string m_strExposedPath;
			public string m_strDescription;
		}

		/// <summary>Volumes, snapshots and NFS exports of one machine.</summary>
		private class Machine
		{
			public List<string> m_lstVolumes = new List<string>();
			public Dictionary<Guid, Snapshot> m_mapSnapshots = new Dictionary<Guid, Snapshot>();
			public Dictionary<string, NfsExport> m_mapExports = new Dictionary<string, NfsExport>(StringComparer.OrdinalIgnoreCase);
		}

		private static readonly object ms_Lock = new object();
		private static readonly Dictionary<string, Agent> ms_mapAgents = new Dictionary<string, Agent>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, string> ms_mapVault = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<Guid, string> ms_mapSaveLocations = new Dictionary<Guid, string>();
		private static readonly Dictionary<string, Machine> ms_mapMachines = new Dictionary<string, Machine>(StringComparer.OrdinalIgnoreCase);

		#endregion

		#region Install

		/// <summary>
		/// Fills every slot of AgentManagementWrapper, LegacySubSystemsWrapper and
		/// AgentSnapshotingWrapper but the two that ServerDelegates fills (cancel job, is NetApp filer);
		/// ReportingManagementWrapper's one slot (drop database) is ServerDelegates' too.
		/// </summary>
		public static void Install()
		{
			AgentManagementWrapper.m_InstallAgentMethod = InstallAgent;
			AgentManagementWrapper.m_UppgradeAgentMethod = UpgradeAgent;
			AgentManagementWrapper.m_UninstallAgentMethod = UninstallAgent;
			AgentManagementWrapper.m_PerformHealthCheckMethod = PerformHealthCheck;
			AgentManagementWrapper.m_ChangeServiceListenPortMethod = ChangeServiceListenPort;
			AgentManagementWrapper.m_ChangeServiceCredentialsMethod = ChangeServiceCredentials;
			AgentManagementWrapper.m_CtrlPauseMethod = CtrlPause;
			AgentManagementWrapper.m_ShutdownMethod = Shutdown;
			AgentManagementWrapper.m_StartMethod = Start;
			AgentManagementWrapper.m_CtrlResumeMethod = CtrlResume;
			AgentManagementWrapper.m_GetLecacyVaultedCredentialsMethod = GetLecacyVaultedCredentials;
			AgentManagementWrapper.m_PurgeAgentMethod = PurgeAgent;
			AgentManagementWrapper.m_SetThrottleValuesMethod = SetThrottleValues;
			AgentManagementWrapper.m_GetJobCountMethod = GetJobCount;
			AgentManagementWrapper.m_GetMetricsMethod = GetMetrics;
			AgentManagementWrapper.m_GetAgentInfoMethod = GetAgentInfo;

			LegacySubSystemsWrapper.m_RefreshMachineManagerMethod = RefreshMachineManager;
			LegacySubSystemsWrapper.m_RefreshAgentManagerMethod = RefreshAgentManager;
			LegacySubSystemsWrapper.m_VaultCredentialMethod = VaultCredential;
			LegacySubSystemsWrapper.m_UnVaultCredentialMethod = UnVaultCredential;
			LegacySubSystemsWrapper.m_EncryptMethod = Encrypt;
			LegacySubSystemsWrapper.m_DecryptUsernameMethod = DecryptUsername;
			LegacySubSystemsWrapper.m_DecryptPasswordMethod = DecryptPassword;
			LegacySubSystemsWrapper.m_NetProbeMachineMethod = NetProbeMachine;
			LegacySubSystemsWrapper.m_IsMachineWin2k3Method = IsMachineWin2k3;
			LegacySubSystemsWrapper.m_SetMonitoringAgentAppSnapSaveLocationMethod = SetMonitoringAgentAppSnapSaveLocation;
			LegacySubSystemsWrapper.m_GetMonitoringAgentAppSnapSaveLocationMethod = GetMonitoringAgentAppSnapSaveLocation;

			AgentSnapshotingWrapper.m_GetSnapshotListMethod = GetSnapshotList;
			AgentSnapshotingWrapper.m_GetVolumeListMethod = GetVolumeList;
			AgentSnapshotingWrapper.m_CreateSnapshotMethod = CreateSnapshot;
			AgentSnapshotingWrapper.m_DestroySnapshotMethod = DestroySnapshot;
			AgentSnapshotingWrapper.m_ExposeSnapshotAsVolumeMethod = ExposeSnapshotAsVolume;
			AgentSnapshotingWrapper.m_ExposeSnapshotAsShareMethod = ExposeSnapshotAsShare;
			AgentSnapshotingWrapper.m_MarkSnapshotInUseMethod = MarkSnapshotInUse;
			AgentSnapshotingWrapper.m_MarkSnapshotNotInUseMethod = MarkSnapshotNotInUse;
			AgentSnapshotingWrapper.m_IsSnapshotInUseMethod = IsSnapshotInUse;
			AgentSnapshotingWrapper.m_GetSnapshotInformationMethod = GetSnapshotInformation;
			AgentSnapshotingWrapper.m_CreateNFSExportMethod = CreateNFSExport;
			AgentSnapshotingWrapper.m_DeleteNFSExportMethod = DeleteNFSExport;
		}

		#endregion

		#region Agent management

		/// <summary>Machine names without leading backslashes, so \\HOST and HOST are one machine.</summary>
		private static string MachineKey(string strServerName)
		{
			return (strServerName ?? "").TrimStart('\\');
		}

		private static string AgentKey(AgentType eAgentType, string strServerName)
		{
			return ((int)eAgentType).ToString() + "|" + MachineKey(strServerName);
		}

		/// <summary>The installed agent, or the error the native core reports for a missing service.</summary>
		private static Agent GetInstalledAgent(string strFunction, AgentType eAgentType, string strServerName, AgentOperation eOperation)
		{
			Agent oAgent;
			if (!ms_mapAgents.TryGetValue(AgentKey(eAgentType, strServerName), out oAgent) || !oAgent.m_bInstalled)
			{
				throw new AgentManagementException(strFunction, strServerName, eAgentType, eOperation, HR_SERVICE_DOES_NOT_EXIST);
			}
			return oAgent;
		}

		/// <summary>The version that install and upgrade put on a machine: this server's own build.</summary>
		private static string ServerVersion()
		{
			return typeof(NativeServerCore).Assembly.GetName().Version.ToString();
		}

		private static void InstallAgent(AgentType eAgentType, string strServerName, int iListenPort, string strUsername, string strPassword, int iTimeout)
		{
			const string METHOD = "NativeServerCore.InstallAgent";
			lock (ms_Lock)
			{
				Agent oAgent;
				string strKey = AgentKey(eAgentType, strServerName);
				if (ms_mapAgents.TryGetValue(strKey, out oAgent) && oAgent.m_bInstalled)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.Install, HR_SERVICE_EXISTS);
				}
				oAgent = new Agent();
				oAgent.m_bInstalled = true;
				oAgent.m_eStatus = AgentStatus.Running;
				oAgent.m_strVersion = ServerVersion();
				oAgent.m_iListenPort = iListenPort;
				oAgent.m_strUsername = strUsername;
				oAgent.m_strPassword = strPassword;
				oAgent.m_ePlatform = (PlatformType)NetProbeMachine(MachineKey(strServerName));
				oAgent.m_AgentGuid = Guid.NewGuid();
				ms_mapAgents[strKey] = oAgent;
			}
		}

		private static void UpgradeAgent(AgentType eAgentType, string strServerName, int iListenPort, string strUsername, string strPassword, int iTimeout)
		{
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent("NativeServerCore.UpgradeAgent", eAgentType, strServerName, AgentOperation.Upgrade);
				// The new build is installed over the old one and started again.
				oAgent.m_strVersion = ServerVersion();
				oAgent.m_iListenPort = iListenPort;
				oAgent.m_strUsername = strUsername;
				oAgent.m_strPassword = strPassword;
				oAgent.m_eStatus = AgentStatus.Running;
			}
		}

		private static void UninstallAgent(AgentType eAgentType, string strServerName, int iListenPort, string strUsername, string strPassword, int iTimeout)
		{
			lock (ms_Lock)
			{
				GetInstalledAgent("NativeServerCore.UninstallAgent", eAgentType, strServerName, AgentOperation.Uninstall);
				ms_mapAgents.Remove(AgentKey(eAgentType, strServerName));
			}
		}

		/// <summary>
		/// Reaches the agent: a stopped one does not answer. An empty GUID comes back as the agent's
		/// own; a given one is taken as the agent's identity.
		/// </summary>
		private static void PerformHealthCheck(AgentType eAgentType, ref Guid uGuid, PlatformType ePlatform, string strServerName)
		{
			const string METHOD = "NativeServerCore.PerformHealthCheck";
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent(METHOD, eAgentType, strServerName, AgentOperation.HealthCheck);
				if (oAgent.m_eStatus == AgentStatus.NotStarted)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.HealthCheck, HR_SERVICE_NOT_ACTIVE);
				}
				if (uGuid == Guid.Empty)
				{
					uGuid = oAgent.m_AgentGuid;
				}
				else
				{
					oAgent.m_AgentGuid = uGuid;
				}
				oAgent.m_ePlatform = ePlatform;
			}
		}

		private static void ChangeServiceListenPort(AgentType eAgentType, string strServerName, int iOldListenPort, int iNewListenPort)
		{
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent("NativeServerCore.ChangeServiceListenPort", eAgentType, strServerName, AgentOperation.ConfigChange);
				oAgent.m_iListenPort = iNewListenPort;
			}
		}

		/// <summary>A null password leaves the service's password as it was.</summary>
		private static void ChangeServiceCredentials(AgentType eAgentType, string strServerName, string strNewUsername, string strNewPassword)
		{
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent("NativeServerCore.ChangeServiceCredentials", eAgentType, strServerName, AgentOperation.ConfigChange);
				oAgent.m_strUsername = strNewUsername;
				if (strNewPassword != null)
				{
					oAgent.m_strPassword = strNewPassword;
				}
			}
		}

		private static void CtrlPause(AgentType eAgentType, string strServerName)
		{
			const string METHOD = "NativeServerCore.CtrlPause";
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent(METHOD, eAgentType, strServerName, AgentOperation.Pause);
				if (oAgent.m_eStatus == AgentStatus.NotStarted)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.Pause, HR_SERVICE_NOT_ACTIVE);
				}
				if (oAgent.m_eStatus == AgentStatus.Paused)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.Pause, HR_SERVICE_CANNOT_ACCEPT_CTRL);
				}
				oAgent.m_eStatus = AgentStatus.Paused;
			}
		}

		private static void CtrlResume(AgentType eAgentType, string strServerName)
		{
			const string METHOD = "NativeServerCore.CtrlResume";
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent(METHOD, eAgentType, strServerName, AgentOperation.Resume);
				if (oAgent.m_eStatus == AgentStatus.NotStarted)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.Resume, HR_SERVICE_NOT_ACTIVE);
				}
				if (oAgent.m_eStatus == AgentStatus.Running)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.Resume, HR_SERVICE_CANNOT_ACCEPT_CTRL);
				}
				oAgent.m_eStatus = AgentStatus.Running;
			}
		}

		private static void Shutdown(AgentType eAgentType, PlatformType ePlatform, string strServerName, string strUsername, string strPassword, bool bWaitForCompletion, int iTimeout)
		{
			const string METHOD = "NativeServerCore.Shutdown";
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent(METHOD, eAgentType, strServerName, AgentOperation.Shutdown);
				if (oAgent.m_eStatus == AgentStatus.NotStarted)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.Shutdown, HR_SERVICE_NOT_ACTIVE);
				}
				oAgent.m_eStatus = AgentStatus.NotStarted;
			}
		}

		/// <summary>Starts a stopped agent and lets a paused one run again.</summary>
		private static void Start(AgentType eAgentType, PlatformType ePlatform, string strServerName, string strUsername, string strPassword, bool bWaitForCompletion, int iTimeout)
		{
			const string METHOD = "NativeServerCore.Start";
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent(METHOD, eAgentType, strServerName, AgentOperation.Start);
				if (oAgent.m_eStatus == AgentStatus.Running)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.Start, HR_SERVICE_ALREADY_RUNNING);
				}
				oAgent.m_eStatus = AgentStatus.Running;
			}
		}

		/// <summary>The vaulted password of the user, or null when none is vaulted.</summary>
		private static void GetLecacyVaultedCredentials(string strUsername, out string strPassword)
		{
			lock (ms_Lock)
			{
				if (strUsername == null || !ms_mapVault.TryGetValue(strUsername, out strPassword))
				{
					strPassword = null;
				}
			}
		}

		/// <summary>Forgets the agent without reaching its machine; an unknown agent is no error.</summary>
		private static void PurgeAgent(AgentType eAgentType, string strServerName)
		{
			lock (ms_Lock)
			{
				ms_mapAgents.Remove(AgentKey(eAgentType, strServerName));
			}
		}

		/// <summary>
		/// The throttle schedule goes to the running agent; a stopped one cannot take it. A machine with no
		/// agent installed has none to take it: MachineConfigObject.Commit skips the push for a missing agent
		/// and still saves the machine's settings.
		/// </summary>
		private static void SetThrottleValues(AgentType eAgentType, string strServerName, PlatformType eAgentPlatformType,
			string strServiceLogonUsername, string strServiceLogonPassword,
			ulong iuWeekdayStart, ulong iuWeekdayEnd, bool bWeekdayBusinessEnabled, int iWeekdayBusinessHour,
			bool bWeekdayNonBusinessEnabled, int iWeekdayNonbusinessHour,
			ulong iuWeekendStart, ulong iuWeekendEnd, bool bWeekdendBusinessEnabled, int iWeekendBusinessHour,
			bool bWeekdendNonBusinessEnabled, int iWeekendNonbusinessHour)
		{
			const string METHOD = "NativeServerCore.SetThrottleValues";
			lock (ms_Lock)
			{
				Agent oAgent;
				if (!ms_mapAgents.TryGetValue(AgentKey(eAgentType, strServerName), out oAgent) || !oAgent.m_bInstalled)
				{
					return;
				}
				if (oAgent.m_eStatus == AgentStatus.NotStarted)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.ConfigChange, HR_SERVICE_NOT_ACTIVE);
				}
				oAgent.m_arrThrottleWindows = new ulong[] { iuWeekdayStart, iuWeekdayEnd, iuWeekendStart, iuWeekendEnd };
				oAgent.m_arrThrottleEnabled = new bool[] { bWeekdayBusinessEnabled, bWeekdayNonBusinessEnabled, bWeekdendBusinessEnabled, bWeekdendNonBusinessEnabled };
				oAgent.m_arrThrottleHours = new int[] { iWeekdayBusinessHour, iWeekdayNonbusinessHour, iWeekendBusinessHour, iWeekendNonbusinessHour };
			}
		}

		/// <summary>
		/// Cancels a job of the agent (reached from ServerDelegates through Module). The stand-in's
		/// agents run no jobs, so an installed agent reports every job id as not found.
		/// </summary>
		/// <returns>0 on success, a negative HRESULT otherwise</returns>
		public static int CancelJob(AgentType eAgentType, string strServerName, int iJobId, int iTimeoutInSeconds)
		{
			lock (ms_Lock)
			{
				Agent oAgent;
				if (!ms_mapAgents.TryGetValue(AgentKey(eAgentType, strServerName), out oAgent) || !oAgent.m_bInstalled)
				{
					return unchecked((int)HR_SERVICE_DOES_NOT_EXIST);
				}
				return unchecked((int)HR_NOT_FOUND);
			}
		}

		/// <summary>The stand-in's agents run no jobs.</summary>
		private static void GetJobCount(AgentType eAgentType, string strServerName, out int jobCount)
		{
			lock (ms_Lock)
			{
				GetInstalledAgent("NativeServerCore.GetJobCount", eAgentType, strServerName, AgentOperation.GetJobCount);
				jobCount = 0;
			}
		}

		/// <summary>Metrics come from a running agent; the stand-in's agents gather none.</summary>
		private static void GetMetrics(AgentType eAgentType, string strServerName)
		{
			const string METHOD = "NativeServerCore.GetMetrics";
			lock (ms_Lock)
			{
				Agent oAgent = GetInstalledAgent(METHOD, eAgentType, strServerName, AgentOperation.GetMetrics);
				if (oAgent.m_eStatus == AgentStatus.NotStarted)
				{
					throw new AgentManagementException(METHOD, strServerName, eAgentType, AgentOperation.GetMetrics, HR_SERVICE_NOT_ACTIVE);
				}
			}
		}

		/// <summary>An agent that is not installed is reported so, at the port the caller knows.</summary>
		private static void GetAgentInfo(AgentType eAgentType, string strServerName, int knownListenPort, AgentInfoHelper agentInfo)
		{
			lock (ms_Lock)
			{
				Agent oAgent;
				if (ms_mapAgents.TryGetValue(AgentKey(eAgentType, strServerName), out oAgent) && oAgent.m_bInstalled)
				{
					agentInfo.m_IsInstalled = true;
					agentInfo.m_ListenPort = oAgent.m_iListenPort;
					agentInfo.m_Platform = oAgent.m_ePlatform;
				}
				else
				{
					agentInfo.m_IsInstalled = false;
					agentInfo.m_ListenPort = knownListenPort;
					agentInfo.m_Platform = PlatformType.PlatformUndecided;
				}
			}
		}

		#endregion

		#region Legacy subsystems

		/// <summary>The native machine manager reread its cache from the database; the stand-in keeps none.</summary>
		private static void RefreshMachineManager()
		{
		}

		/// <summary>The native agent manager reread its cache from the database; the stand-in keeps none.</summary>
		private static void RefreshAgentManager()
		{
		}

		private static void VaultCredential(string strUsername, string strPassword)
		{
			lock (ms_Lock)
			{
				ms_mapVault[strUsername ?? ""] = strPassword;
			}
		}

		private static void UnVaultCredential(string strUsername)
		{
			lock (ms_Lock)
			{
				ms_mapVault.Remove(strUsername ?? "");
			}
		}

		/// <summary>
		/// The user name and the password, each length-prefixed, protected with the current user's
		/// key and written as base64.
		/// </summary>
		private static void Encrypt(string strUsername, string strPassword, out string strCypherText)
		{
			using (MemoryStream oStream = new MemoryStream())
			{
				using (BinaryWriter oWriter = new BinaryWriter(oStream, Encoding.UTF8))
				{
					oWriter.Write(strUsername ?? "");
					oWriter.Write(strPassword ?? "");
				}
				byte[] arrCypher = ProtectedData.Protect(oStream.ToArray(), null, DataProtectionScope.CurrentUser);
				strCypherText = Convert.ToBase64String(arrCypher);
			}
		}

		/// <summary>Both parts of the cypher text that Encrypt made; empty text holds no credentials.</summary>
		private static void Decrypt(string strCypherText, out string strUsername, out string strPassword)
		{
			strUsername = "";
			strPassword = "";
			if (strCypherText == null || strCypherText.Length == 0)
			{
				return;
			}
			try
			{
				byte[] arrPlain = ProtectedData.Unprotect(Convert.FromBase64String(strCypherText), null, DataProtectionScope.CurrentUser);
				using (BinaryReader oReader = new BinaryReader(new MemoryStream(arrPlain), Encoding.UTF8))
				{
					strUsername = oReader.ReadString();
					strPassword = oReader.ReadString();
				}
			}
			catch (Exception e)
			{
				throw new OperationFailedException("NativeServerCore.Decrypt: the cypher text does not decrypt: " + e.Message, NTE_BAD_DATA);
			}
		}

		private static void DecryptUsername(string strCypherText, out string strUsername)
		{
			string strPassword;
			Decrypt(strCypherText, out strUsername, out strPassword);
		}

		private static void DecryptPassword(string strCypherText, out string strPassword)
		{
			string strUsername;
			Decrypt(strCypherText, out strUsername, out strPassword);
		}

		/// <summary>
		/// The machine's NetServerGetInfo level 101 answer; false when the machine does not answer.
		/// </summary>
		private static bool GetServerInfo(string strMachineName, out Win32API.SERVER_INFO_101 oInfo)
		{
			oInfo = new Win32API.SERVER_INFO_101();
			IntPtr pBuffer = IntPtr.Zero;
			int iResult = Win32API.NetServerGetInfo(MachineKey(strMachineName), 101, out pBuffer);
			if (iResult != 0 || pBuffer == IntPtr.Zero)
			{
				return false;
			}
			try
			{
				oInfo = (Win32API.SERVER_INFO_101)Marshal.PtrToStructure(pBuffer, typeof(Win32API.SERVER_INFO_101));
			}
			finally
			{
				Win32API.NetApiBufferFree(pBuffer);
			}
			return true;
		}

		/// <summary>
		/// The machine's platform (a PlatformType value): DOS, OS/2, NT, OSF and VMS from the
		/// platform id (PlatformType holds them as id / 100); an NT-platform server is a Windows 9x
		/// one by SV_TYPE_WINDOWS, a Unix one by SV_TYPE_SERVER_UNIX, a NetApp filer when its comment
		/// names NetApp. PlatformIdUnknown when the machine does not answer.
		/// </summary>
		public static int NetProbeMachine(string strMachineName)
		{
			Win32API.SERVER_INFO_101 oInfo;
			if (!GetServerInfo(strMachineName, out oInfo))
			{
				return (int)PlatformType.PlatformIdUnknown;
			}
			if (oInfo.sv101_platform_id != PLATFORM_ID_NT)
			{
				return oInfo.sv101_platform_id / 100;
			}
			if (oInfo.sv101_comment != null && oInfo.sv101_comment.IndexOf("NetApp", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return (int)PlatformType.PlatformIdNetAppFiler;
			}
			if ((oInfo.sv101_type & SV_TYPE_SERVER_UNIX) != 0)
			{
				return (int)PlatformType.PlatformIdUnix;
			}
			if ((oInfo.sv101_type & SV_TYPE_WINDOWS) != 0)
			{
				return (int)PlatformType.PlatformIdWin;
			}
			return (int)PlatformType.PlatformIdNT;
		}

		/// <summary>Windows Server 2003 is NT platform version 5.2.</summary>
		private static bool IsMachineWin2k3(string strMachineName)
		{
			Win32API.SERVER_INFO_101 oInfo;
			return GetServerInfo(strMachineName, out oInfo) &&
				oInfo.sv101_platform_id == PLATFORM_ID_NT &&
				oInfo.sv101_version_major == 5 && oInfo.sv101_version_minor == 2;
		}

		/// <summary>Agent GUIDs in any of their string forms name one agent.</summary>
		private static Guid GuidKey(string strAgentGUID)
		{
			try
			{
				return new Guid(strAgentGUID);
			}
			catch (Exception e)
			{
				throw new OperationFailedException("NativeServerCore: not an agent GUID: " + strAgentGUID + " (" + e.Message + ")", E_INVALIDARG);
			}
		}

		private static void SetMonitoringAgentAppSnapSaveLocation(string strAgentGUID, string strSaveLocation)
		{
			Guid uKey = GuidKey(strAgentGUID);
			lock (ms_Lock)
			{
				ms_mapSaveLocations[uKey] = strSaveLocation;
			}
		}

		/// <summary>The location set last for the agent, or null when none was set.</summary>
		private static void GetMonitoringAgentAppSnapSaveLocation(string strAgentGUID, out string strSaveLocation)
		{
			Guid uKey = GuidKey(strAgentGUID);
			lock (ms_Lock)
			{
				if (!ms_mapSaveLocations.TryGetValue(uKey, out strSaveLocation))
				{
					strSaveLocation = null;
				}
			}
		}

		#endregion

		#region Snapshots

		private static Machine GetMachine(string strMachineName)
		{
			Machine oMachine;
			string strKey = MachineKey(strMachineName);
			if (!ms_mapMachines.TryGetValue(strKey, out oMachine))
			{
				oMachine = new Machine();
				ms_mapMachines[strKey] = oMachine;
			}
			return oMachine;
		}

		/// <summary>The machine's snapshot of that id (in any GUID form), or null.</summary>
		private static Snapshot FindSnapshot(Machine oMachine, string strSnapshotId)
		{
			Guid uId;
			Snapshot oSnapshot;
			if (strSnapshotId == null || !Guid.TryParse(strSnapshotId, out uId) || !oMachine.m_mapSnapshots.TryGetValue(uId, out oSnapshot))
			{
				return null;
			}
			return oSnapshot;
		}

		/// <summary>Ids of the machine's snapshots of that provider on the volume (every volume when none is named).</summary>
		private static int GetSnapshotList(string strMachineName, SnapshotProvider eSnapshotProvider, string strVolume, out ArrayList arrSnapshotIds)
		{
			arrSnapshotIds = new ArrayList();
			lock (ms_Lock)
			{
				foreach (Snapshot oSnapshot in GetMachine(strMachineName).m_mapSnapshots.Values)
				{
					if (oSnapshot.m_eProvider == eSnapshotProvider &&
						(strVolume == null || strVolume.Length == 0 || string.Equals(oSnapshot.m_strSourceVolume, strVolume, StringComparison.OrdinalIgnoreCase)))
					{
						arrSnapshotIds.Add(oSnapshot.m_Id.ToString());
					}
				}
			}
			return 0;
		}

		/// <summary>The machine's volumes: those snapshots were taken of, and those snapshots are exposed as.</summary>
		private static int GetVolumeList(string strMachineName, out ArrayList arrVolumes)
		{
			arrVolumes = new ArrayList();
			lock (ms_Lock)
			{
				Machine oMachine = GetMachine(strMachineName);
				arrVolumes.AddRange(oMachine.m_lstVolumes);
				foreach (Snapshot oSnapshot in oMachine.m_mapSnapshots.Values)
				{
					if (oSnapshot.m_strExposedVolume != null)
					{
						arrVolumes.Add(oSnapshot.m_strExposedVolume);
					}
				}
			}
			return 0;
		}

		private static int CreateSnapshot(string strAgentMachine, SnapshotProvider eSnapshotProvider, string strSourceVolume, out string strSnapshotId)
		{
			strSnapshotId = null;
			if (strSourceVolume == null || strSourceVolume.Length == 0)
			{
				return unchecked((int)E_INVALIDARG);
			}
			lock (ms_Lock)
			{
				Machine oMachine = GetMachine(strAgentMachine);
				Snapshot oSnapshot = new Snapshot();
				oSnapshot.m_Id = Guid.NewGuid();
				oSnapshot.m_SetId = Guid.NewGuid();
				oSnapshot.m_eProvider = eSnapshotProvider;
				oSnapshot.m_strSourceVolume = strSourceVolume;
				oSnapshot.m_dtUTCCreationTime = DateTime.UtcNow;
				oMachine.m_mapSnapshots[oSnapshot.m_Id] = oSnapshot;
				if (!oMachine.m_lstVolumes.Exists(s => string.Equals(s, strSourceVolume, StringComparison.OrdinalIgnoreCase)))
				{
					oMachine.m_lstVolumes.Add(strSourceVolume);
				}
				strSnapshotId = oSnapshot.m_Id.ToString();
			}
			return 0;
		}

		/// <summary>Whether the volume is a drive (C: or C:\).</summary>
		private static bool IsDriveVolume(string strVolume)
		{
			return strVolume != null && (strVolume.Length == 2 || (strVolume.Length == 3 && strVolume[2] == '\\')) && char.IsLetter(strVolume[0]) && strVolume[1] == ':';
		}

		/// <summary>A snapshot in use goes only when forced; its exposed volume and share go with it, and the exposed drive's share (Z$).</summary>
		private static int DestroySnapshot(string strMachineName, SnapshotProvider eSnapshotProvider, string strVolume, string strSnapshotId, bool bForce)
		{
			lock (ms_Lock)
			{
				Machine oMachine = GetMachine(strMachineName);
				Snapshot oSnapshot = FindSnapshot(oMachine, strSnapshotId);
				if (oSnapshot == null)
				{
					return unchecked((int)VSS_E_OBJECT_NOT_FOUND);
				}
				if (oSnapshot.m_bInUse && !bForce)
				{
					return unchecked((int)HR_BUSY);
				}
				oMachine.m_mapSnapshots.Remove(oSnapshot.m_Id);
				if (IsDriveVolume(oSnapshot.m_strSourceVolume) && oSnapshot.m_strExposedVolume != null)
				{
					Win32API.NetShareDel(MachineKey(strMachineName), oSnapshot.m_strExposedVolume.Substring(0, 1) + "$", 0);
				}
			}
			return 0;
		}

		/// <summary>
		/// Exposes the snapshot as a volume: a snapshot of a drive (C:) on the machine's highest drive
		/// letter that no volume and no drive share (X$) holds, whatever the provider, the machine then
		/// sharing that drive (Z$) onto the snapped drive's folder, as Windows shares each drive; a
		/// NetApp or LVM snapshot of another volume (both of NFS exports) under its volume's ~snapshot
		/// folder (written \\\vol\name\~snapshot\id, which the caller turns into
		/// /vol/name/.snapshot/id); any other on a free drive letter. Exposing again gives the same volume.
		/// </summary>
		private static int ExposeSnapshotAsVolume(string strMachineName, SnapshotProvider eSnapshotProvider, string strSourceVolume, string strSnapshotId, out string strExposedVolume)
		{
			strExposedVolume = null;
			lock (ms_Lock)
			{
				Machine oMachine = GetMachine(strMachineName);
				Snapshot oSnapshot = FindSnapshot(oMachine, strSnapshotId);
				if (oSnapshot == null)
				{
					return unchecked((int)VSS_E_OBJECT_NOT_FOUND);
				}
				if (oSnapshot.m_strExposedVolume == null)
				{
					bool bDrive = IsDriveVolume(oSnapshot.m_strSourceVolume);
					if (!bDrive && (eSnapshotProvider == SnapshotProvider.NetApp || eSnapshotProvider == SnapshotProvider.LVM))
					{
						string[] arrParts = oSnapshot.m_strSourceVolume.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
						string strVolumeName = arrParts.Length == 0 ? oSnapshot.m_strSourceVolume : arrParts[arrParts.Length - 1];
						oSnapshot.m_strExposedVolume = "\\\\\\vol\\" + strVolumeName + "\\~snapshot\\" + oSnapshot.m_Id.ToString();
					}
					else
					{
						ArrayList arrVolumes;
						GetVolumeList(strMachineName, out arrVolumes);
						for (char cDrive = 'Z'; cDrive >= 'D' && oSnapshot.m_strExposedVolume == null; cDrive--)
						{
							string strDrive = cDrive + ":";
							bool bTaken = false;
							foreach (string strVolume in arrVolumes)
							{
								bTaken |= strVolume.StartsWith(strDrive, StringComparison.OrdinalIgnoreCase);
							}
							IntPtr pShare;
							if (!bTaken && Win32API.NetShareGetInfo(MachineKey(strMachineName), cDrive + "$", 502, out pShare) == 0)
							{
								Win32API.NetApiBufferFree(pShare);
								bTaken = true;
							}
							if (!bTaken)
							{
								oSnapshot.m_strExposedVolume = strDrive;
							}
						}
						if (oSnapshot.m_strExposedVolume == null)
						{
							return unchecked((int)HR_NO_MORE_ITEMS);
						}
						if (bDrive)
						{
							Win32API.SHARE_INFO_2 oShare = new Win32API.SHARE_INFO_2();
							oShare.shi2_netname = oSnapshot.m_strExposedVolume.Substring(0, 1) + "$";
							oShare.shi2_type = Win32API.STYPE_DISKTREE | Win32API.STYPE_SPECIAL;
							oShare.shi2_remark = "Default share";
							oShare.shi2_max_uses = -1;
							oShare.shi2_path = oSnapshot.m_strSourceVolume.Substring(0, 2) + "\\";
							int iParmErr;
							int iResult = Win32API.NetShareAdd(MachineKey(strMachineName), 2, ref oShare, out iParmErr);
							if (iResult != 0)
							{
								oSnapshot.m_strExposedVolume = null;
								return unchecked((int)(0x80070000 | (uint)iResult));
							}
						}
					}
				}
				strExposedVolume = oSnapshot.m_strExposedVolume;
			}
			return 0;
		}

		/// <summary>Exposes the snapshot as a share of the machine named after the snapshot; exposing again gives the same share.</summary>
		private static int ExposeSnapshotAsShare(string strMachineName, SnapshotProvider eSnapshotProvider, string strSnapshotId, out string strExposedUNCPath)
		{
			strExposedUNCPath = null;
			lock (ms_Lock)
			{
				Snapshot oSnapshot = FindSnapshot(GetMachine(strMachineName), strSnapshotId);
				if (oSnapshot == null)
				{
					return unchecked((int)VSS_E_OBJECT_NOT_FOUND);
				}
				if (oSnapshot.m_strExposedShare == null)
				{
					oSnapshot.m_strExposedShare = "\\\\" + MachineKey(strMachineName) + "\\Snapshot_" + oSnapshot.m_Id.ToString("N");
				}
				strExposedUNCPath = oSnapshot.m_strExposedShare;
			}
			return 0;
		}

		private static int SetSnapshotInUse(string strAgentMachine, string strSnapshotId, bool bInUse)
		{
			lock (ms_Lock)
			{
				Snapshot oSnapshot = FindSnapshot(GetMachine(strAgentMachine), strSnapshotId);
				if (oSnapshot == null)
				{
					return unchecked((int)VSS_E_OBJECT_NOT_FOUND);
				}
				oSnapshot.m_bInUse = bInUse;
			}
			return 0;
		}

		private static int MarkSnapshotInUse(string strAgentMachine, SnapshotProvider eSnapshotProvider, string strSnapshotId)
		{
			return SetSnapshotInUse(strAgentMachine, strSnapshotId, true);
		}

		private static int MarkSnapshotNotInUse(string strAgentMachine, SnapshotProvider eSnapshotProvider, string strSnapshotId)
		{
			return SetSnapshotInUse(strAgentMachine, strSnapshotId, false);
		}

		private static int IsSnapshotInUse(string strAgentMachine, SnapshotProvider eSnapshotProvider, string strSnapshotId, out bool bIsInUse)
		{
			bIsInUse = false;
			lock (ms_Lock)
			{
				Snapshot oSnapshot = FindSnapshot(GetMachine(strAgentMachine), strSnapshotId);
				if (oSnapshot == null)
				{
					return unchecked((int)VSS_E_OBJECT_NOT_FOUND);
				}
				bIsInUse = oSnapshot.m_bInUse;
			}
			return 0;
		}

		private static int GetSnapshotInformation(string strAgentMachine, SnapshotProvider eSnapshotProvider, string strSnapshotId, out SnapshotInformationHelper oSnapshotInfo)
		{
			oSnapshotInfo = null;
			lock (ms_Lock)
			{
				Snapshot oSnapshot = FindSnapshot(GetMachine(strAgentMachine), strSnapshotId);
				if (oSnapshot == null)
				{
					return unchecked((int)VSS_E_OBJECT_NOT_FOUND);
				}
				oSnapshotInfo = new SnapshotInformationHelper();
				oSnapshotInfo.m_strID = oSnapshot.m_Id.ToString();
				oSnapshotInfo.m_strSetID = oSnapshot.m_SetId.ToString();
				oSnapshotInfo.m_strOriginatingMachine = MachineKey(strAgentMachine);
				oSnapshotInfo.m_strServiceMachine = MachineKey(strAgentMachine);
				oSnapshotInfo.m_strSourceVolume = oSnapshot.m_strSourceVolume;
				oSnapshotInfo.m_dtUTCCreationTime = oSnapshot.m_dtUTCCreationTime;
				oSnapshotInfo.m_iFlags = SNAPSHOT_PERSISTENT;
				if (oSnapshot.m_strExposedVolume != null)
				{
					oSnapshotInfo.m_strExposedName = oSnapshot.m_strExposedVolume;
					oSnapshotInfo.m_strExposedPath = oSnapshot.m_strExposedVolume;
					oSnapshotInfo.m_iFlags |= SNAPSHOT_EXPOSED_LOCALLY;
				}
				if (oSnapshot.m_strExposedShare != null)
				{
					if (oSnapshotInfo.m_strExposedPath == null)
					{
						oSnapshotInfo.m_strExposedName = oSnapshot.m_strExposedShare.Substring(oSnapshot.m_strExposedShare.LastIndexOf('\\') + 1);
						oSnapshotInfo.m_strExposedPath = oSnapshot.m_strExposedShare;
					}
					oSnapshotInfo.m_iFlags |= SNAPSHOT_EXPOSED_REMOTELY;
				}
				oSnapshotInfo.m_eState = SnapshotState.Created;
			}
			return 0;
		}

		/// <summary>Records the export; one of that name and exposed path existing already is success.</summary>
		private static int CreateNFSExport(string strMachine, string strExportName, string strSourcePath, string strExposedPath, string strDescription,
			PlatformType ePlatformType, ShellType eShellType, string strUsername, string strPassword, string strPPKFile)
		{
			if (strExportName == null || strExportName.Length == 0)
			{
				return unchecked((int)E_INVALIDARG);
			}
			lock (ms_Lock)
			{
				Machine oMachine = GetMachine(strMachine);
				NfsExport oExport;
				if (oMachine.m_mapExports.TryGetValue(strExportName, out oExport))
				{
					return string.Equals(oExport.m_strExposedPath, strExposedPath) ? 0 : unchecked((int)HR_ALREADY_EXISTS);
				}
				oExport = new NfsExport();
				oExport.m_strSourcePath = strSourcePath;
				oExport.m_strExposedPath = strExposedPath;
				oExport.m_strDescription = strDescription;
				oMachine.m_mapExports[strExportName] = oExport;
			}
			return 0;
		}

		/// <summary>The export is named by its name or by its exposed path (server:path or path), as an NFS server knows it.</summary>
		private static int DeleteNFSExport(string strMachine, string strExportName, PlatformType ePlatformType, ShellType eShellType,
			string strUsername, string strPassword, string strPPKFile)
		{
			lock (ms_Lock)
			{
				Machine oMachine = GetMachine(strMachine);
				string strPath = strExportName == null ? null : strExportName.Substring(strExportName.IndexOf(":/") + 1);
				foreach (KeyValuePair<string, NfsExport> oEntry in oMachine.m_mapExports)
				{
					if (string.Equals(oEntry.Value.m_strExposedPath, strPath))
					{
						strExportName = oEntry.Key;
						break;
					}
				}
				if (strExportName == null || !oMachine.m_mapExports.Remove(strExportName))
				{
					return unchecked((int)HR_NOT_FOUND);
				}
			}
			return 0;
		}

		#endregion

		#region Report manager

		/// <summary>
		/// Drops the report database of that name from the server's MariaDB (reached from
		/// ServerDelegates through Module). The name is quoted as an identifier, since it cannot be a
		/// parameter.
		/// </summary>
		/// <returns>0 on success, a negative HRESULT otherwise</returns>
		public static int DropDatabase(string strDatabaseName)
		{
			// MariaDB names are at most 64 characters and hold no NUL
			if (strDatabaseName == null || strDatabaseName.Length == 0 || strDatabaseName.Length > 64 || strDatabaseName.IndexOf('\0') >= 0)
			{
				return unchecked((int)E_INVALIDARG);
			}
			try
			{
				talsaTro.ADO.NNonQuery.Execute("DROP DATABASE `" + strDatabaseName.Replace("`", "``") + "`");
				return 0;
			}
			catch (Exception e)
			{
				talsaTro.Logging.LogException(e, "NativeServerCore.DropDatabase: error dropping database " + strDatabaseName);
				return unchecked((int)E_FAIL);
			}
		}

		#endregion
	}
}
