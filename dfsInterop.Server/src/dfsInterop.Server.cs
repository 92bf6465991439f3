/*
 * Declares delegate types that fix the native calling shapes for snapshot exposure and listing,
 * machine probing, agent lifecycle and settings, and credential storage. Each parameter attribute
 * sets how a value is converted when a delegate instance crosses between managed and native code.
 * Strings travel as BSTRs, and collections and helper objects travel as COM interface pointers.
 * Enums, integers and booleans travel at their stated native widths. Callers and implementers must
 * match these signatures exactly, because changing any attribute changes the native layout on both
 * sides.
 */
namespace dfsInterop.Server
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;

    using talsaTro;
    using RemotingEnums = RemotingTypes.Enums;

    /// <summary>
    /// The int goes back as the return value, and the exposed UNC path reaches the caller as a BSTR
    /// through the out parameter.
    /// </summary>
    public delegate int ExposeSnapshotAsShareMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strMachineName,
        [In] RemotingEnums.SnapshotProvider eSnapshotProvider,
        [In][MarshalAs(UnmanagedType.BStr)] string strSnapshotId,
        [Out][MarshalAs(UnmanagedType.BStr)] out string strExposedUNCPath);

    /// <summary>
    /// This adds the source volume to the inputs of the share form and yields an exposed volume
    /// name instead of a UNC path.
    /// </summary>
    public delegate int ExposeSnapshotAsVolumeMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strMachineName,
        [In] RemotingEnums.SnapshotProvider eSnapshotProvider,
        [In][MarshalAs(UnmanagedType.BStr)] string strSourceVolume,
        [In][MarshalAs(UnmanagedType.BStr)] string strSnapshotId,
        [Out][MarshalAs(UnmanagedType.BStr)] out string strExposedVolume);

    /// <summary>
    /// The snapshot details arrive as a COM interface pointer, so the implementer must supply an
    /// object that can be wrapped as the helper type.
    /// </summary>
    public delegate int GetSnapshotInformationMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strAgentMachine,
        [In] RemotingEnums.SnapshotProvider eSnapshotProvider,
        [In][MarshalAs(UnmanagedType.BStr)] string strSnapshotId,
        [Out, MarshalAs(UnmanagedType.Interface)]
        out SnapshotInformationHelper oSnapshotInfo);    
    

    /// <summary>
    /// The identifier list crosses as an interface pointer to an ArrayList rather than as a native
    /// array.
    /// </summary>
    public delegate int GetSnapshotListMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strMachineName,
        [In] RemotingEnums.SnapshotProvider eSnapshotProvider,
        [In][MarshalAs(UnmanagedType.BStr)] string strVolume,
        [Out][MarshalAs(UnmanagedType.Interface)] out ArrayList arrSnapshotIds);

    public delegate int GetVolumeListMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strMachineName,
        [Out][MarshalAs(UnmanagedType.Interface)] out ArrayList arrVolumes);

    /// <summary>
    /// VariantBool makes the flag a 2-byte VARIANT_BOOL, where true is -1 and false is 0, unlike
    /// the 4-byte BOOL used elsewhere.
    /// </summary>
    public delegate int IsSnapshotInUseMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strAgentMachine,
        [In] RemotingEnums.SnapshotProvider eSnapshotProvider,
        [In][MarshalAs(UnmanagedType.BStr)] string strSnapshotId,
        [Out][MarshalAs(UnmanagedType.VariantBool)] out bool bIsInUse);

    /// <summary>
    /// Mark and unmark take the same three inputs, and the returned int is their only result.
    /// </summary>
    public delegate int MarkSnapshotInUseMethod([In][MarshalAs(UnmanagedType.BStr)] string strAgentMachine,
        [In] RemotingEnums.SnapshotProvider eSnapshotProvider,
        [In][MarshalAs(UnmanagedType.BStr)] string strSnapshotId);

    public delegate int MarkSnapshotNotInUseMethod([In][MarshalAs(UnmanagedType.BStr)] string strAgentMachine,
        [In] RemotingEnums.SnapshotProvider eSnapshotProvider,
        [In][MarshalAs(UnmanagedType.BStr)] string strSnapshotId);

    public delegate int NetProbeMachineMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strMachineName);

    /// <summary>
    /// With no MarshalAs on the return, the bool crosses as a 4-byte Win32 BOOL, where any nonzero
    /// value reads as true.
    /// </summary>
    public delegate bool IsMachineNetAppFilerMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strMachineName);

    public delegate bool IsMachineWin2k3Method(
        [In][MarshalAs(UnmanagedType.BStr)] string strMachineName);

    public delegate void RefreshMachineManagerMethod();

    public delegate void RefreshAgentManagerMethod();

    /// <summary>
    /// Start and Shutdown share one signature, with iTimeout as a plain 32-bit int and
    /// bWaitForCompletion as a default 4-byte BOOL.
    /// </summary>
    public delegate void StartMethod(
        [In] RemotingEnums.AgentType eAgentType,
        [In] RemotingEnums.PlatformType ePlatform,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [In][MarshalAs(UnmanagedType.BStr)] string strPassword,
        [In] bool bWaitForCompletion,
        [In] int iTimeout);

    public delegate void ShutdownMethod(
        [In]RemotingEnums.AgentType eAgentType,
        [In]RemotingEnums.PlatformType ePlatform,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [In][MarshalAs(UnmanagedType.BStr)] string strPassword,
        [In] bool bWaitForCompletion,
        [In] int iTimeout);

    /// <summary>
    /// The delegate returns void, so the count comes back only through the out int.
    /// </summary>
    public delegate void GetJobCountMethod(
        [In] RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [Out] out int jobCount);
    
    /// <summary>
    /// Here the agent type is forced to an unsigned 32-bit value. GetAgentInfoMethod marshals it as
    /// signed I4, and the other delegates use the enum's underlying type.
    /// </summary>
    public delegate void PurgeAgentMethod(
        [In][MarshalAs(UnmanagedType.U4)] RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName);

    /// <summary>
    /// agentInfo is marked Out but is not an out parameter, so the caller passes an existing
    /// instance and the callee fills it in rather than replacing the reference.
    /// </summary>
    public delegate void GetAgentInfoMethod(
        [In][MarshalAs(UnmanagedType.I4)]RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [In] int knownListenPort,
        [Out] AgentInfoHelper agentInfo);

    public delegate void GetMetricsMethod(
        [In]RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName);

    public delegate void VaultCredentialMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [In][MarshalAs(UnmanagedType.BStr)] string strPassword);

    public delegate void GetLecacyVaultedCredentialsMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [Out][MarshalAs(UnmanagedType.BStr)] out string strPassword);

    public delegate void UnVaultCredentialMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername);

    public delegate void InstallAgentMethod(
        [In]RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [In] int iListenPort,
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [In][MarshalAs(UnmanagedType.BStr)] string strPassword,
        [In] int iTimeout);

    public delegate void UpgradeAgentMethod(
        [In]RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [In] int iListenPort,
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [In][MarshalAs(UnmanagedType.BStr)] string strPassword,
        [In] int iTimeout);
        
    public delegate void UninstallAgentMethod(
        [In]RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [In] int iListenPort,
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [In][MarshalAs(UnmanagedType.BStr)] string strPassword,
        [In] int iTimeout);

    /// <summary>
    /// The Guid is passed by reference, so the native side gets a pointer to the 16-byte GUID
    /// rather than a copy.
    /// </summary>
    public delegate void PerformHealthCheckMethod(
    [In]RemotingEnums.AgentType eAgentType,
    [In] ref Guid uGuid,
    [In]RemotingEnums.PlatformType ePlatform,
    [In][MarshalAs(UnmanagedType.BStr)] string strServerName);

    /// <summary>
    /// Each start and end value is a 64-bit unsigned integer, and each enabled flag is a 4-byte
    /// BOOL paired with an int hour. The weekend set repeats the weekday pattern of six fields.
    /// </summary>
    public delegate void SetThrottleValuesMethod(
        [In]RemotingEnums.AgentType eAgentType,
        [In][MarshalAs(UnmanagedType.BStr)] string strServerName,
        [In]RemotingEnums.PlatformType ePlatformType,
        [In][MarshalAs(UnmanagedType.BStr)] string strUsername,
        [In][MarshalAs(UnmanagedType.BStr)] string strAgentPassword,
        [In][MarshalAs(UnmanagedType.U8)] ulong iuWeekdayStart,
        [In][MarshalAs(UnmanagedType.U8)] ulong iuWeekdayEnd,
        [In][MarshalAs(UnmanagedType.Bool)]bool bWeekdayBusinessEnabled,
        [In]int iWeekdayBusinessHour,
        [In][MarshalAs(UnmanagedType.Bool)]bool bWeekdayNonBusinessEnabled,
        [In]int iWeekdayNonBusinessHour,
        [In][MarshalAs(UnmanagedType.U8)] ulong iuWeekendStart,
        [In][MarshalAs(UnmanagedType.U8)] ulong iuWeekendEnd,
        [In][MarshalAs(UnmanagedType.Bool)]bool bWeekendBusinessEnabled,
        [In]int iWeekendBusinessHour,
        [In][MarshalAs(UnmanagedType.Bool)]bool bWeekendNonBusinessEnabled,
        [In]int iWeekendNonBusinessHour);

    /// <summary>
    /// The agent is identified by a GUID passed as a string, and the location comes back as a BSTR.
    /// The set form below takes the same two strings, both as inputs.
    /// </summary>
    public delegate void GetMonitoringAgentAppSnapSaveLocationMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strAgentGUID,
        [Out][MarshalAs(UnmanagedType.BStr)] out string strSaveLocation);

    public delegate void SetMonitoringAgentAppSnapSaveLocationMethod(
        [In][MarshalAs(UnmanagedType.BStr)] string strAgentGUID,
        [In][MarshalAs(UnmanagedType.BStr)] string strSaveLocation);
    
    
}
