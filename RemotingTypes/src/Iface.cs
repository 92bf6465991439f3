/*
 * Declares the remoting contracts for the server's object tree: agents, agent types,
 * configuration, credentials, DFS links, machine configs, reports and snapshots in use. Every
 * object interface extends IBaseObject. Parent and child links are expressed only through the
 * marker container interfaces at the end of the file. Report objects form a chain: IReportsObject
 * creates schedule groups, a schedule group creates scope groups, and a scope group creates report
 * definitions. Each create call returns an IBaseObject and reports through an out flag whether the
 * object already existed. Uri here is aliased to renvaTix.Server.DataCollector.Uri, not
 * System.Uri.
 */
using System;
using System.Collections.Specialized;

using renvaTix.Server.DataCollector;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace RemotingTypes
{
    // Define an object type
    // derives from IBaseObject
    public interface IAgentObject : IBaseObject
    {
        Enums.AgentType AgentType { get; }
        string MachineName { get; }
        string Version { get; }
        string Username { get; }
        string ServerName { get; }
        bool AllowedToTalk { get; }
        bool Owner { get; }
        Enums.AgentStatus Status { get; }
        Enums.Brand Brand { get; }
        int ListenPort { get; }
        DateTime DateInstalled { get; }
        DateTime HealthCheck { get; }
        int EventRecordId { get; }
        Enums.AgentRole Role { get; }
        Guid AgentGuid { get; }
        RemotingTypes.Enums.PlatformType Platform { get;}
        string AppSnapSaveLocation { get; }

        /// <summary>
        /// The two business and non-business hour parameters for weekends come in the opposite
        /// order from the weekday pair, so callers must match them by name and not by position.
        /// </summary>
        void SetThrottleValues(
            ulong iWeekdayStart, ulong iWeekdayEnd,
            bool bWeekdayBusinessEnabled, int iWeekdayBusinessHour,
            bool bWeekdayNonBusinessEnabled, int iWeekdayNonBusinessHour,
            ulong iWeekendStart, ulong iWeekendEnd,
            bool bWeekendBusinessEnabled, int iWeekendNonBusinessHour,
            bool bWeekendNonBusinessEnabled, int iWeekendBusinessHour);

        void CtrlPause();
        void CtrlResume();
        void Shutdown();
        void Start();

        /// <summary>
        /// The volume names come back through the out array rather than a return value.
        /// </summary>
        void GetVolumeList(out string[] arrVolumes);
        /// <summary>
        /// Lists the snapshot ids for one volume under one provider, returned as a Guid array
        /// through the out parameter.
        /// </summary>
        void GetSnapshotList(
            Enums.SnapshotProvider eSnapshotProvider,
            string strVolume,
            out Guid[] arrSnapshotIds);
    }

    /// <summary>
    /// Describes one agent type. The type is found as a child of IAgentTypesObject through
    /// IAgentTypeObjectContainer.
    /// </summary>
    public interface IAgentTypeObject : IBaseObject
    {
        Enums.AgentType AgentType { get; }
        int DefaultListenPort { get; }
        string DefaultUser { get; }
        RemotingTypes.Enums.PlatformType PlatformType { get; }

    }
    /// <summary>
    /// Each operation has a batch form taking an array of agent addresses and a single form taking
    /// one address.
    /// </summary>
    public interface IAgentsObject : IBaseObject, IAgentObjectContainer
    {
        /// <summary>
        /// The batch form applies one username, password and listen port to every address in
        /// arrAgents.
        /// </summary>
        void AgentInstall(
            string strUsername, string strPassword, int iListenPort, Uri[] arrAgents);

        void AgentInstall(
            string strUsername, string strPassword, int iListenPort, Uri uri);

        void AgentUninstall(
            string strUsername, string strPassword, int iListenPort, Uri[] arrAgents);

        void AgentUninstall(
            string strUsername, string strPassword, int iListenPort, Uri uri);

        void AgentUpgrade(
            string strUsername, string strPassword, int iListenPort, Uri[] arrAgents);

        void AgentUpgrade(
            string strUsername, string strPassword, int iListenPort, Uri uri);

        /// <summary>
        /// Health checks take only addresses, with no credentials or port, unlike install,
        /// uninstall and upgrade.
        /// </summary>
        void AgentHealthCheck(
            Uri[] arrAgents);

        void AgentHealthCheck(
            Uri uri);

        /// <summary>
        /// Has only a single-address form and returns nothing, unlike
        /// IMachinesConfigObject.PurgeMachine, which returns a bool.
        /// </summary>
        void PurgeAgent(Uri uri);
    }

    /// <summary>
    /// Values are addressed by name. SetValue carries the Type next to the value. GetValue returns
    /// a plain object, so callers must cast it.
    /// </summary>
    public interface IConfigurationObject : IBaseObject
    {
        object GetValue(string strValueName);
        void SetValue(string strValueName, Type eType, object obj);
    }

    public interface ICredentialsManagerObject :
        IBaseObject,
        ICredentialsManagerObjectContainer
    {
        string[] GetVaultedCredentials();
        void VaultCredentials(string strUsername, string strPassword);
        /// <summary>
        /// Takes only the username, so vaulted credentials are removed by user name alone.
        /// </summary>
        void RemoveCredentials(string strUsername);
    }

    /// <summary>
    /// A DFS link can hold directory and file children through the two container interfaces it
    /// extends.
    /// </summary>
    public interface IDFSLinkObject :
        IBaseObject,
        IDirectoryObjectContainer,
        IFileObjectContainer
    {
        bool Exists { get; }
        string Comment { get; }
        uint State { get; }
        bool TimeoutAndGuidValid { get; }
        uint Timeout { get; }
        Guid GuidValue { get; }
        StringCollection StoragePaths { get; }
    }

    /// <summary>
    /// Every member is read-only. The throttle settings here are changed through
    /// IAgentObject.SetThrottleValues, not through this interface.
    /// </summary>
    public interface IMachineConfigObject : IBaseObject
    {
        string MachineName { get; }
        bool ChangeJournalEnabled { get; }
        string ExtendedInfo { get; }
        int FileSystemsSupported { get; }
        string HostingFiler { get; }
        bool IsImpossibleToDeploy { get; }
        bool IsReplAgentDeployable { get; }
        DateTime LastModification { get; }
        string ShellPassword { get; }
        string ShellUser { get; }
        Enums.PlatformType PlatformId { get; }
        string PPKFile { get; }
        RemotingTypes.Enums.ShellType ShellType { get; }
        int NfsUserId { get; }
        int NfsGroupId { get; }
        string SNMPCommunity { get; }
        bool TriedToDeploy { get; }

        /// <summary>
        /// These eight flags and values match SetThrottleValues' parameters by name; map them by
        /// name, because the weekend pair sits in the opposite order there.
        /// </summary>
        bool WeekdayBusinessHourThrottlingEnabled { get; }
        bool WeekdayNonBusinessHourThrottlingEnabled { get; }

        bool WeekendBusinessHourThrottlingEnabled { get; }
        bool WeekendNonBusinessHourThrottlingEnabled { get; }

        int WeekdayBusinessHourValue { get; }
        int WeekdayNonBusinessHourValue { get; }
        int WeekendBusinessHourValue { get; }
        int WeekendNonBusinessHourValue { get; }

        /// <summary>
        /// Start and end are ulong here, matching the types of iWeekdayStart and iWeekdayEnd in
        /// SetThrottleValues.
        /// </summary>
        ulong WeekdayEnd { get; }
        ulong WeekdayStart { get; }

        ulong WeekendEnd { get; }
        ulong WeekendStart { get; }
    }

    public interface IMachinesConfigObject :
        IBaseObject,
        IMachineConfigObjectContainer
    {
        /// <summary>
        /// Returns a bool result, unlike IAgentsObject.PurgeAgent.
        /// </summary>
        bool PurgeMachine(Uri uri);
    }

    public interface IReportDefinitionObject :
        IBaseObject
    {
        /// <summary>
        /// The out flag reports whether a run was already going when the kick was requested.
        /// </summary>
        void Kick(out bool bAlreadyInProgress);

        /// <summary>
        /// These properties read back the values given to IReportScopeGroupObject.CreateReport
        /// under the matching parameter names.
        /// </summary>
        bool Publish             { get; }
        int ArchiveCount         { get; }
        string ReportType        { get; }
        int AlternateOutput      { get; }
        string AlternateOutputBatch { get; }
        string Metadata          { get; }
        /// <summary>
        /// Matches the iScopeGroupId passed to CreateReport and links the definition to its scope
        /// group.
        /// </summary>
        int ScopeGroupId         { get; }
        int ReportId             { get; }
        int ReportFolderId       { get; }
    }

    /// <summary>
    /// A report folder can hold subfolders and report definitions, so folders nest to any depth.
    /// </summary>
    public interface IReportFolderObject :
        IBaseObject,
        IReportFolderObjectContainer,
        IReportDefinitionObjectContainer
    {
        /// <summary>
        /// The out flag tells whether the folder already existed, so callers can tell a new folder
        /// from one that was found.
        /// </summary>
        IBaseObject CreateChildFolder(
            string strFullPath,
            out bool bAlreadyExisted);

        /// <summary>
        /// Removes a child by its Uri and reports the outcome as a bool.
        /// </summary>
        bool DeleteChildFolder(Uri oChildUri);
    }

    /// <summary>
    /// Sits between IReportsObject, which creates it, and the scope groups it holds through
    /// IReportScopeGroupObjectContainer.
    /// </summary>
    public interface IReportScheduleGroupObject :
        IBaseObject,
        IReportScopeGroupObjectContainer
    {
        /// <summary>
        /// Uses the same out-flag contract as IReportDefinitionObject.Kick.
        /// </summary>
        void Kick(out bool bAlreadyInProgress);

        /// <summary>
        /// Scope groups are deleted through their parent by Uri, not through a call on the scope
        /// group itself.
        /// </summary>
        bool DeleteScopeGroup(Uri oScopeGroupUri);

        /// <summary>
        /// Scope paths are passed in the type-checked list, which only admits
        /// ReportScopePathObject.
        /// </summary>
        IBaseObject CreateScopeGroup(
            int iScheduleGroupId,
            string strScopeGroupName,
            string strPreBatch,
            string strPostBatch,
            ReportScopePathArrayList arrScopePaths,
            out bool bAlreadyExisted);

        string PreBatch          { get; }
        string PostBatch         { get; }
        Guid EvalAgent           { get; }
        DateTime LastStartTime   { get; }
        DateTime LastEndTime     { get; }
        DateTime NextRunTime     { get; }
        /// <summary>
        /// Its Schedules array is null, not empty, when the group was sized with
        /// ResizeSchedules(0).
        /// </summary>
        ScheduleGroupObject ScheduleGroup { get; }
    }

    /// <summary>
    /// A scope group holds report definitions through IReportDefinitionObjectContainer.
    /// </summary>
    public interface IReportScopeGroupObject :
        IBaseObject,
        IReportDefinitionObjectContainer
    {
        void Kick(out bool bAlreadyInProgress);

        /// <summary>
        /// The scope group id is passed explicitly even though the call is made on a scope group.
        /// These values come back as the IReportDefinitionObject properties.
        /// </summary>
        IBaseObject CreateReport(
            int iScopeGroupId,
            string strReportName,
            bool bPublish,
            int iArchiveCount,
            string strReportType,
            int iAlternateOutput,
            string strAlternateOutputBatch,
            string strMetadata,
            int iReportFolderId,
            out bool bAlreadyExisted);
        /// <summary>
        /// Takes the Uri of a report definition held by this scope group.
        /// </summary>
        bool DeleteReportGroup(Uri oReportUri);

        string PreBatch          { get; }
        string PostBatch         { get; }
        string DatabaseName      { get; }
        /// <summary>
        /// Matches the iScheduleGroupId given to CreateScopeGroup and links back to the parent
        /// schedule group.
        /// </summary>
        int ScheduleGroupId      { get; }
        int ScopeGroupId         { get; }
        DateTime LastStartTime   { get; }
        DateTime LastEndTime     { get; }
        /// <summary>
        /// The same list type that CreateScopeGroup accepts, so only its Add checks that entries
        /// are ReportScopePathObject.
        /// </summary>
        ReportScopePathArrayList ScopePaths           { get; }
    }

    /// <summary>
    /// The top of the reports tree. It holds schedule groups, folders and definitions directly.
    /// </summary>
    public interface IReportsObject :
        IBaseObject,
        IReportScheduleGroupObjectContainer,
        IReportFolderObjectContainer,
        IReportDefinitionObjectContainer
    {
        /// <summary>
        /// Callers usually build oScheduleGroup with ResizeSchedules and then fill each Schedule.
        /// For example, ResizeSchedules(2) yields schedules with Index 0 and 1.
        /// </summary>
        IBaseObject CreateReportScheduleGroup(
            string strDisplayName,
            string strPreBatch,
            string strPostBatch,
            Guid evalAgent,
            ScheduleGroupObject oScheduleGroup,
            out bool bAlreadyExisted);

        /// <summary>
        /// Creates a folder by display name, whereas IReportFolderObject.CreateChildFolder takes a
        /// full path.
        /// </summary>
        IBaseObject CreateChildReportFolder(
            string strDisplayName,
            out bool bAlreadyExisted);

        /// <summary>
        /// Stores a report directly in the folder given by Uri, with no scope group or publish and
        /// archive settings.
        /// </summary>
        IBaseObject StoreObjectAsReport(
            Uri folderUri,
            string strReportName,
            string strReportType,
            string strMetadata,
            out bool bAlreadyExisted);
    }

    /// <summary>
    /// Tracks snapshots in use. It is reached through IRuntimeObject, which holds it via
    /// ISnapshotsInUseObjectContainer.
    /// </summary>
    public interface ISnapshotsInUseObject :
        IBaseObject
    {
        /// <summary>
        /// Add accepts only SnapshotInformationObject or null; Insert, AddRange and the indexer
        /// setter are not checked.
        /// </summary>
        SnapshotInformationObjectArrayList Snapshots { get; }

        /// <summary>
        /// Returns a snapshot for the machine and source path. Going by the parameter names,
        /// iMaxAgeInSeconds bounds how old a reused snapshot may be and bCreateIfNoMatch asks for a
        /// new one when none fits; SnapshotInformationObject.IsOlderThan treats -1 as no limit.
        /// </summary>
        void GetSnapshot(string strMachine,
                         string strSourcePath,
                         string strPolicyUri,
                         bool bExlusivePolicyUse,
                         int iMaxAgeInSeconds,
                         bool bCreateIfNoMatch,
                         out string strSnapshotId,
                         out string strExposedVolume);

        /// <summary>
        /// Takes a snapshot id, such as one returned by GetSnapshot, together with a policy Uri
        /// string in the same form as GetSnapshot's strPolicyUri.
        /// </summary>
        void DestroySnapshot(string strSnapshotId, string strPolicyUri);
        /// <summary>
        /// Unlike DestroySnapshot, this one is called with a volume, snapshot id and server name
        /// rather than a policy address.
        /// </summary>
        void DestroySnapshotNoLogic(string strSourceVolume, string strSnapshotId, string strServerName);
        /// <summary>
        /// Takes no arguments and returns nothing, so callers get no report of what it did.
        /// </summary>
        void CleanUpRoutine();
    }
}

namespace RemotingTypes
{
    // Containers: I<X>Container collects children of type I<X>
    // (see BaseObject.GetContainedTypesFor).
    public interface IAgentObjectContainer : IBaseContainer { }
    public interface ICredentialsManagerObjectContainer : IBaseContainer { }
    public interface IMachineConfigObjectContainer : IBaseContainer { }
    public interface IReportFolderObjectContainer : IBaseContainer { }
    public interface IReportDefinitionObjectContainer : IBaseContainer { }
    public interface IReportScopeGroupObjectContainer : IBaseContainer { }
    public interface IReportScheduleGroupObjectContainer : IBaseContainer { }
    public interface IAgentsObjectContainer : IBaseContainer { }
    public interface IAgentTypeObjectContainer : IBaseContainer { }
    public interface IAgentTypesObjectContainer : IBaseContainer { }
    public interface IConfigurationObjectContainer : IBaseContainer { }
    public interface IDFSFolderObjectContainer : IBaseContainer { }
    public interface IDFSLinkObjectContainer : IBaseContainer { }
    public interface IDFSRootObjectContainer : IBaseContainer { }
    public interface IInfrastructureObjectContainer : IBaseContainer { }
    public interface ILogicalNamespaceObjectContainer : IBaseContainer { }
    public interface IMachinesConfigObjectContainer : IBaseContainer { }
    public interface IReferencedResourcesObjectContainer : IBaseContainer { }
    public interface IReportsObjectContainer : IBaseContainer { }
    public interface IRuntimeObjectContainer : IBaseContainer { }
    public interface IServerObjectContainer : IBaseContainer { }
    public interface ISnapshotsInUseObjectContainer : IBaseContainer { }
    public interface ISxEntireNetworkObjectContainer : IBaseContainer { }
    public interface IUserDefinedFolderObjectContainer : IBaseContainer { }

    // Objects of the server's tree: each extends the containers of the children its class collects.
    public interface ISxRootObject : IBaseObject, ISxEntireNetworkObjectContainer, ILogicalNamespaceObjectContainer,
        IReportsObjectContainer, IServerObjectContainer { }
    /// <summary>
    /// The entire-network node holds network objects and the referenced-resources branch.
    /// </summary>
    public interface ISxEntireNetworkObject : IBaseObject, IMicrosoftWindowsNetworkObjectContainer,
        IReferencedResourcesObjectContainer { }
    public interface IReferencedResourcesObject : IBaseObject, IUserDefinedFolderObjectContainer { }
    /// <summary>
    /// Extends its own container, so user-defined folders can nest to any depth and hold machines
    /// at each level.
    /// </summary>
    public interface IUserDefinedFolderObject : IBaseObject, IUserDefinedFolderObjectContainer, IMachineObjectContainer { }
    public interface ILogicalNamespaceObject : IBaseObject, IDFSRootObjectContainer { }
    public interface IDFSRootObject : IBaseObject, IDFSFolderObjectContainer, IDFSLinkObjectContainer { }
    /// <summary>
    /// DFS folders nest the same way and can hold links at any depth beneath a DFS root.
    /// </summary>
    public interface IDFSFolderObject : IBaseObject, IDFSFolderObjectContainer, IDFSLinkObjectContainer { }
    /// <summary>
    /// Reports can hang under both the root and a server, since ISxRootObject and IServerObject
    /// both extend IReportsObjectContainer.
    /// </summary>
    public interface IServerObject : IBaseObject, INetworkNamesObjectContainer, IReportsObjectContainer,
        IInfrastructureObjectContainer, IConfigurationObjectContainer, IRuntimeObjectContainer, INamespaceRootsObjectContainer { }
    /// <summary>
    /// Groups the agents, agent types, machine configs and credentials manager beneath a server.
    /// </summary>
    public interface IInfrastructureObject : IBaseObject, IAgentsObjectContainer, IAgentTypesObjectContainer,
        IMachinesConfigObjectContainer, ICredentialsManagerObjectContainer { }
    /// <summary>
    /// The only parent of ISnapshotsInUseObject in this tree.
    /// </summary>
    public interface IRuntimeObject : IBaseObject, ISnapshotsInUseObjectContainer { }
    public interface IAgentTypesObject : IBaseObject, IAgentTypeObjectContainer { }
}
