/*
 * Forwards agent management requests (install, upgrade, uninstall, start, shutdown, pause, resume,
 * purge, credential and port changes, throttling, job control, metrics and agent info) from
 * AgentManagementWrapper to handler delegates that the hosting code stores in the wrapper's static
 * fields. Each public method tests its own field. When the field is set, the method passes its
 * arguments through unchanged; when it is null, the method throws NotImplementedException. Results
 * come back only through out and ref parameters and the caller-supplied AgentInfoHelper. Handlers
 * must be assigned before the first call, and because the fields are static, one assignment serves
 * every wrapper instance.
 */
using System;
using System.Runtime.InteropServices;
using static RemotingTypes.Enums;

namespace dfsInterop.Server
{
	// Install the monitoring agent on a given machine, through inter agent communication.
	public delegate void InstallAgentMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] int iListenPort,
		[In] string strUsername,
		[In] string strPassword,
		[In] int iTimeout
	);

	/// <summary>
	/// Same parameter list as InstallAgentMethod; UpgradeAgent forwards all six values in their
	/// declared order.
	/// </summary>
	public delegate void UpgradeAgentMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] int iListenPort,
		[In] string strUsername,
		[In] string strPassword,
		[In] int iTimeout
	);

	public delegate void UninstallAgentMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] int iListenPort,
		[In] string strUsername,
		[In] string strPassword,
		[In] int iTimeout
	);

	/// <summary>
	/// uGuid is passed by reference, so a handler may overwrite it and the caller of
	/// PerformHealthCheck sees the new value once the call returns.
	/// </summary>
	public delegate void PerformHealthCheckMethod
	(
		[In] AgentType eAgentType,
		[In] ref Guid uGuid,
		[In] PlatformType ePlatform,
		[In] string strServerName
	);

	/// <summary>
	/// Takes both the current and the requested port, and ChangeServiceListenPort passes them in
	/// that order with no check that they differ.
	/// </summary>
	public delegate void ChangeServiceListenPortMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] int iOldListenPort,
		[In] int iNewListenPort
	);

	public delegate void ChangeServiceCredentialsMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] string strNewUsername,
		[In] string strNewPassword
	);

	public delegate void CtrlPauseMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName
	);

	public delegate void ShutdownMethod
	(
		[In] AgentType eAgentType,
		[In] PlatformType ePlatform,
		[In] string strServerName,
		[In] string strUsername,
		[In] string strPassword,
		[In] bool bWaitForCompletion,
		[In] int iTimeout
	);

	public delegate void StartMethod
	(
		[In] AgentType eAgentType,
		[In] PlatformType ePlatform,
		[In] string strServerName,
		[In] string strUsername,
		[In] string strPassword,
		[In] bool bWaitForCompletion,
		[In] int iTimeout
	);

	public delegate void CtrlResumeMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName
	);

	/// <summary>
	/// The password comes back through the out parameter, and GetLecacyVaultedCredentials hands it
	/// to its own caller unchanged.
	/// </summary>
	public delegate void GetLecacyVaultedCredentialsMethod
	(
		[In] string strUsername,
		out string strPassword
	);

	public delegate void PurgeAgentMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName
	);

	/// <summary>
	/// Weekday and weekend settings each take a ulong start and end, then a business part and a
	/// non-business part. Each part is an enabled flag followed by an hour value. The parameters
	/// spelled Weekdend are used as they stand.
	/// </summary>
	public delegate void SetThrottleValuesMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] PlatformType eAgentPlatformType,
		[In] string strServiceLogonUsername,
		[In] string strServiceLogonPassword,
		[In] ulong iuWeekdayStart,
		[In] ulong iuWeekdayEnd,
		[In] bool bWeekdayBusinessEnabled,
		[In] int iWeekdayBusinessHour,
		[In] bool bWeekdayNonBusinessEnabled,
		[In] int iWeekdayNonbusinessHour,
		[In] ulong iuWeekendStart,
		[In] ulong iuWeekendEnd,
		[In] bool bWeekdendBusinessEnabled,
		[In] int iWeekendBusinessHour,
		[In] bool bWeekdendNonBusinessEnabled,
		[In] int iWeekendNonbusinessHour
	);

	public delegate void CancelJobMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] int jobID,
		[In] int timeoutInSeconds
	);

	/// <summary>
	/// jobCount is written only by the handler; when no handler is set the wrapper throws, so a
	/// caller never receives an unassigned count.
	/// </summary>
	public delegate void GetJobCountMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		out int jobCount
	);

	public delegate void GetMetricsMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName
	);

	/// <summary>
	/// agentInfo is a reference to an object the caller allocates. The handler cannot replace it,
	/// so results arrive only when the handler writes its fields.
	/// </summary>
	public delegate void GetAgentInfoMethod
	(
		[In] AgentType eAgentType,
		[In] string strServerName,
		[In] int knownListenPort,
		[Out] AgentInfoHelper agentInfo
	);

	/// <summary>
	/// Result holder filled by a GetAgentInfoMethod handler. Any field the handler leaves alone
	/// keeps its default: 0, false, or the enum's zero value.
	/// </summary>
	public class AgentInfoHelper
	{
		public int m_ListenPort;
		public bool m_IsInstalled;
		public PlatformType m_Platform;
	}

	// This class attempts to manage a monitoring agent, using inter agent communication to directly
	//   talk to an agent and control all of its capabilites
	public class AgentManagementWrapper
	{
		/// <summary>
		/// Handler slots, one per operation, assigned by the hosting code. They are static, so
		/// every wrapper instance calls the same handlers, and a reassignment takes effect for all
		/// instances at their next call.
		/// </summary>
		public static InstallAgentMethod m_InstallAgentMethod;
		/// <summary>
		/// Spelled with a double p; UpgradeAgent reads this exact field, so code that installs the
		/// upgrade handler must use this name.
		/// </summary>
		public static UpgradeAgentMethod m_UppgradeAgentMethod;
		public static UninstallAgentMethod m_UninstallAgentMethod;
		public static PerformHealthCheckMethod m_PerformHealthCheckMethod;
		public static ChangeServiceListenPortMethod m_ChangeServiceListenPortMethod;
		public static ChangeServiceCredentialsMethod m_ChangeServiceCredentialsMethod;
		public static CtrlPauseMethod m_CtrlPauseMethod;
		public static ShutdownMethod m_ShutdownMethod;
		public static StartMethod m_StartMethod;
		public static CtrlResumeMethod m_CtrlResumeMethod;
		public static GetLecacyVaultedCredentialsMethod m_GetLecacyVaultedCredentialsMethod;
		public static PurgeAgentMethod m_PurgeAgentMethod;
		public static SetThrottleValuesMethod m_SetThrottleValuesMethod;
		public static CancelJobMethod m_CancelJobMethod;
		public static GetJobCountMethod m_GetJobCountMethod;
		public static GetMetricsMethod m_GetMetricsMethod;
		public static GetAgentInfoMethod m_GetAgentInfoMethod;

		/// <summary>
		/// Construction runs Class.InitCRT, so the CRT is initialized before any call goes through
		/// this wrapper.
		/// </summary>
		public AgentManagementWrapper()
		{
			Class.InitCRT();
		}

		public void InstallAgent
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] int iListenPort,
			[In] string strUsername,
			[In] string strPassword,
			[In] int iTimeout
		)
		{
			// A null field means no install handler was registered, and the call fails with
			// NotImplementedException instead of returning normally.
			if (m_InstallAgentMethod != null)
				m_InstallAgentMethod(eAgentType, strServerName, iListenPort, strUsername, strPassword, iTimeout);
			else
				throw new NotImplementedException();
		}

		public void UpgradeAgent
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] int iListenPort,
			[In] string strUsername,
			[In] string strPassword,
			[In] int iTimeout
		)
		{
			if (m_UppgradeAgentMethod != null)
				m_UppgradeAgentMethod(eAgentType, strServerName, iListenPort, strUsername, strPassword, iTimeout);
			else
				throw new NotImplementedException();
		}

		public void UninstallAgent
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] int iListenPort,
			[In] string strUsername,
			[In] string strPassword,
			[In] int iTimeout
		)
		{
			if (m_UninstallAgentMethod != null)
				m_UninstallAgentMethod(eAgentType, strServerName, iListenPort, strUsername, strPassword, iTimeout);
			else
				throw new NotImplementedException();
		}

		public void PerformHealthCheck
		(
			[In] AgentType eAgentType,
			[In] ref Guid uGuid,
			[In] PlatformType ePlatform,
			[In] string strServerName
		)
		{
			// ref is kept on the forwarded call so any change the handler makes to uGuid reaches
			// the wrapper's caller.
			if (m_PerformHealthCheckMethod != null)
				m_PerformHealthCheckMethod(eAgentType, ref uGuid, ePlatform, strServerName);
			else
				throw new NotImplementedException();
		}

		public void ChangeServiceListenPort
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] int iOldListenPort,
			[In] int iNewListenPort
		)
		{
			if (m_ChangeServiceListenPortMethod != null)
				m_ChangeServiceListenPortMethod(eAgentType, strServerName, iOldListenPort, iNewListenPort);
			else
				throw new NotImplementedException();
		}

		public void ChangeServiceCredentials
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] string strNewUsername,
			[In] string strNewPassword
		)
		{
			if (m_ChangeServiceCredentialsMethod != null)
				m_ChangeServiceCredentialsMethod(eAgentType, strServerName, strNewUsername, strNewPassword);
			else
				throw new NotImplementedException();
		}

		public void CtrlPause
		(
			[In] AgentType eAgentType,
			[In] string strServerName
		)
		{
			if (m_CtrlPauseMethod != null)
				m_CtrlPauseMethod(eAgentType, strServerName);
			else
				throw new NotImplementedException();
		}

		public void CtrlResume
		(
			[In] AgentType eAgentType,
			[In] string strServerName
		)
		{
			if (m_CtrlResumeMethod != null)
				m_CtrlResumeMethod(eAgentType, strServerName);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// U1 marshals bWaitForCompletion as a one-byte boolean for callers that reach this method
		/// through interop; the handler receives an ordinary bool.
		/// </summary>
		public void Shutdown
		(
			[In] AgentType eAgentType,
			[In] PlatformType ePlatform,
			[In] string strServerName,
			[In] string strUsername,
			[In] string strPassword,
			[In, MarshalAs(UnmanagedType.U1)] bool bWaitForCompletion,
			[In] int iTimeout
		)
		{
			if (m_ShutdownMethod != null)
				m_ShutdownMethod(eAgentType, ePlatform, strServerName, strUsername, strPassword, bWaitForCompletion, iTimeout);
			else
				throw new NotImplementedException();
		}

		public void Start
		(
			[In] AgentType eAgentType,
			[In] PlatformType ePlatform,
			[In] string strServerName,
			[In] string strUsername,
			[In] string strPassword,
			[In, MarshalAs(UnmanagedType.U1)] bool bWaitForCompletion,
			[In] int iTimeout
		)
		{
			if (m_StartMethod != null)
				m_StartMethod(eAgentType, ePlatform, strServerName, strUsername, strPassword, bWaitForCompletion, iTimeout);
			else
				throw new NotImplementedException();
		}

		public void GetLecacyVaultedCredentials
		(
			[In] string strUsername,
			out string strPassword
		)
		{
			// On the throw path strPassword is never assigned, which C# allows because the method
			// does not return normally.
			if (m_GetLecacyVaultedCredentialsMethod != null)
				m_GetLecacyVaultedCredentialsMethod(strUsername, out strPassword);
			else
				throw new NotImplementedException();
		}

		public void PurgeAgent
		(
			[In] AgentType eAgentType,
			[In] string strServerName
		)
		{
			if (m_PurgeAgentMethod != null)
				m_PurgeAgentMethod(eAgentType, strServerName);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// The weekend hours come in the opposite order from the delegate's slots, so each is
		/// forwarded to the slot of its own name.
		/// </summary>
		public void SetThrottleValues
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] PlatformType ePlatformType,
			[In] string strUsername,
			[In] string strAgentPassword,
			[In] ulong iuWeekdayStart,
			[In] ulong iuWeekdayEnd,
			[In, MarshalAs(UnmanagedType.U1)] bool bWeekdayBusinessEnabled,
			[In] int iWeekdayBusinessHour,
			[In, MarshalAs(UnmanagedType.U1)] bool bWeekdayNonBusinessEnabled,
			[In] int iWeekdayNonBusinessHour,
			[In] ulong iuWeekendStart,
			[In] ulong iuWeekendEnd,
			[In, MarshalAs(UnmanagedType.U1)] bool bWeekdendBusinessEnabled,
			[In] int iWeekendNonBusinessHour,
			[In, MarshalAs(UnmanagedType.U1)] bool bWeekdendNonBusinessEnabled,
			[In] int iWeekendBusinessHour
		)
		{
			// Worked example: a caller passing true, 8, false, 20 as the last four values sets
			// iWeekendNonBusinessHour to 8 and iWeekendBusinessHour to 20. The forwarded call puts
			// 20 after bWeekdendBusinessEnabled and 8 after bWeekdendNonBusinessEnabled, so the
			// handler receives a business hour of 20 and a non-business hour of 8. ePlatformType,
			// strUsername and strAgentPassword fill the platform and service logon slots.
			if (m_SetThrottleValuesMethod != null)
				m_SetThrottleValuesMethod(eAgentType, strServerName, ePlatformType, strUsername, strAgentPassword,
					iuWeekdayStart, iuWeekdayEnd, bWeekdayBusinessEnabled, iWeekdayBusinessHour,
					bWeekdayNonBusinessEnabled, iWeekdayNonBusinessHour, iuWeekendStart, iuWeekendEnd,
					bWeekdendBusinessEnabled, iWeekendBusinessHour, bWeekdendNonBusinessEnabled, iWeekendNonBusinessHour);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// timeoutInSeconds and jobID are forwarded as given; no range check is applied, so zero or
		/// negative values reach the handler unchanged.
		/// </summary>
		public void CancelJob
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] int jobID,
			[In] int timeoutInSeconds
		)
		{
			if (m_CancelJobMethod != null)
				m_CancelJobMethod(eAgentType, strServerName, jobID, timeoutInSeconds);
			else
				throw new NotImplementedException();
		}

		public void GetJobCount
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			out int jobCount
		)
		{
			if (m_GetJobCountMethod != null)
				m_GetJobCountMethod(eAgentType, strServerName, out jobCount);
			else
				throw new NotImplementedException();
		}

		public void GetMetrics
		(
			[In] AgentType eAgentType,
			[In] string strServerName
		)
		{
			if (m_GetMetricsMethod != null)
				m_GetMetricsMethod(eAgentType, strServerName);
			else
				throw new NotImplementedException();
		}

		public void GetAgentInfo
		(
			[In] AgentType eAgentType,
			[In] string strServerName,
			[In] int knownListenPort,
			[Out] AgentInfoHelper agentInfo
		)
		{
			// agentInfo is passed through even when null, so any null check is left to the
			// handler.
			if (m_GetAgentInfoMethod != null)
				m_GetAgentInfoMethod(eAgentType, strServerName, knownListenPort, agentInfo);
			else
				throw new NotImplementedException();
		}
	}
}
