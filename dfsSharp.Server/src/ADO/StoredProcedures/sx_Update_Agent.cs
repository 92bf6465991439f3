using System;
using RemotingTypes;

namespace dfsSharp.Server.ADO.StoredProcedures 
{
	/// <summary>
	/// Writes the row of one agent, keyed by its type and machine.
	/// </summary>
	public sealed class sx_Update_Agent
	{
		/// <summary>
		/// Name of the stored procedure that Execute calls; it takes the parameters of the procedure
		/// whose call Execute hands on to.
		/// </summary>
		const string ms_strProcedureName = "sx_Update_Agent";

		private sx_Update_Agent()
		{
		}
		/// <summary>
		/// Updates the agent row; enums are stored by their integer values. Returns false on a nonzero
		/// procedure result (no such agent) or on any exception.
		/// </summary>
		public static bool Execute(Enums.AgentType eAgentType, string strMachineName, string strVersion, string strUsername, string strServerName, bool bAmIAllowedToTalk, bool bAmITheOwner, Enums.AgentStatus eStatus, Enums.Brand eBrandValue, int iListenPort, DateTime dtInstalled, DateTime dtLastHealthCheck, int iEventRecordId, Enums.AgentRole eRole, Guid AgentGuid, Enums.PlatformType ePlatformType)
		{
			return sx_Insert_Agent.Execute(ms_strProcedureName, eAgentType, strMachineName, strVersion, strUsername, strServerName, bAmIAllowedToTalk, bAmITheOwner, eStatus, eBrandValue, iListenPort, dtInstalled, dtLastHealthCheck, iEventRecordId, eRole, AgentGuid, ePlatformType);
		} 
	}
}
