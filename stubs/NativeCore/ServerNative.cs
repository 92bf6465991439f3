// Stand-in for the native server core's functions that the server's managed code calls by name:
// Module.RemotingAgentManagementCancelJob and Module.ReportMesgMgrDropDatabase (ServerDelegates.cs)
// and ServerDelegates.LegacySubSystemsWrapperNetProbeMachine. Each hands on to NativeServerCore
// (stubs/NativeCore/NativeServerCore.cs). Compiled into the server program with ServerDelegates.cs.
using System;

using Stubs.NativeCore;
using static RemotingTypes.Enums;

internal static partial class Module
{
	/// <summary>Cancels an agent's job; a negative result is the failure's HRESULT.</summary>
	internal static unsafe int RemotingAgentManagementCancelJob(uint eAgentType, ushort* pServerName, uint jobID, uint timeout)
	{
		return NativeServerCore.CancelJob((AgentType)eAgentType, new string((char*)pServerName), unchecked((int)jobID), unchecked((int)timeout));
	}

	/// <summary>Drops a report database; a negative result is the failure's HRESULT.</summary>
	internal static unsafe int ReportMesgMgrDropDatabase(ushort* pDbName)
	{
		return NativeServerCore.DropDatabase(new string((char*)pDbName));
	}
}

internal partial class ServerDelegates
{
	/// <summary>The machine's platform, a PlatformType value.</summary>
	public static int LegacySubSystemsWrapperNetProbeMachine(String strMachineName)
	{
		return NativeServerCore.NetProbeMachine(strMachineName);
	}
}
