/*
 * Acts as the collection of installed agents. It lists one AgentObject child per row of the Agents
 * table and runs install, uninstall, upgrade, health-check and purge on remote machines through
 * AgentManagementWrapper. Each single-agent operation follows the same path: decode agent type and
 * machine name from the agent URI, and resolve the name through the network-names object. It then
 * fills in a missing port or user from stored defaults, gets or stores the password with the
 * credentials manager, calls the wrapper, updates the Agents table where needed, and finally
 * forces this object to reload and refresh. The array overloads call the single-agent versions in
 * order.
 */
using renvaTix.Server.DataCollector;
using dfsSharp.Server.ADO;
using System;
using renvaTix;
using RemotingTypes;
using talsaTro;
using talsaTro.ErrorHandling;
using dfsSharp.Server.ADO.Tables;
using Uri = renvaTix.Server.DataCollector.Uri;
using Enums = RemotingTypes.Enums;

namespace dfsSharp.Server.DataCollector
{
    public class AgentsObject : BaseObject, IAgentsObject
    {
        #region Constructor
        public AgentsObject(ObjectFactory owningFactory, Uri uri)
            : base(owningFactory, uri)
        {}
        #endregion

		#region Children Collection
		protected override void CollectChildrenOfType(System.Type typeToCollect)
		{
			string CallerId = "dfsSharp.Server.DataCollector.AgentsObject.CollectChildrenOfType";
			string strError = string.Format("{0}: Error retrieving children collection for object: {1}",CallerId , Id);

			// Children get ParentId set to this object's Id before being added, which links each
			// agent back to this collection; a null from the factory is skipped.
			if(typeToCollect.IsAssignableFrom( typeof(AgentObject) ) )
			{
                ObjectFactory objectFactory = this.Factory;
                using( Agents agents = new Agents() )
                {
                    agents.SelectFields = Agents.Fields.agents_machine;
                    agents.SelectFields = Agents.Fields.type;
                    agents.Query();

                    while(!agents.IsEoF())
                    {
                        // The key is built from the row's type and machine name, the same form the
                        // operations below build from a resolved machine name.
                        string strInstanceId = UriHelpers.CreateAgentUriInstanceData(agents.type, agents.agents_machine);
                        BaseObject baseObject = objectFactory.GetObject( 
                            new Uri( typeof(AgentObject), strInstanceId ) );
                        if(baseObject != null)
                        {
                            baseObject.ParentId = this.Id;       // set the relationship
                            AddChildOfType(typeToCollect, baseObject);
                        }
                        // Shutdown is checked only after each row, so an empty table never checks
                        // it.
                        if(Logging.IsShutdownSignaled())
                            throw new XApplicationShutdown();
                        agents.MoveNext();
                    }
                }
			}
		}
		#endregion Children Collection
        #region IAgentsObject Members
        #region AgentInstall
        public void AgentInstall(string strUsername, string strPassword, int iListenPort, Uri[] arrAgentsToInstall)
        {
            // Agents are handled one at a time. An exception from one agent is rethrown, so agents
            // later in the array are not attempted and earlier ones stay installed.
            foreach (Uri uri in arrAgentsToInstall)
            {
                AgentInstall(strUsername, strPassword, iListenPort, uri);
            }
        }

        public void AgentInstall(string strUsername, string strPassword, int iListenPort, Uri uri)
        {
            string CallerId = "dfsSharp.Server.DataCollector.AgentsObject.AgentInstall";
            dfsInterop.Server.AgentManagementWrapper agentMgmt = new dfsInterop.Server.AgentManagementWrapper();

            Enums.AgentType type = UriHelpers.GetAgentTypeFromAgentUri(uri);
            string strMachineName = UriHelpers.GetMachineNameFromAgentUri(uri);
            // Name resolution runs before the try block, so a failure here reaches the caller
            // without being logged by the handlers below.
            INetworkNamesObject netObj = (INetworkNamesObject) Factory.GetObject( 
                new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
            // The resolved name, not the one inside the URI, is used for the remote call, the
            // Agents row and the error messages.
            strMachineName = netObj.ResolveNetworkName(strMachineName);

            try
            {
                // Defaults are read from the agent-type record for
                // Enums.PlatformType.PlatformIdWin, whatever platform the URI's machine has.
                IAgentTypeObject agenttype = (IAgentTypeObject) Factory.GetObject( new Uri( typeof(AgentTypeObject), UriHelpers.CreateAgentTypeUriInstanceData(type, Enums.PlatformType.PlatformIdWin)) );
                // A port of 0 or a null or empty user means "use the default"; e.g.
                // AgentInstall(null, pw, 0, uri) installs with the type's DefaultListenPort and
                // DefaultUser.
                if(iListenPort == 0) iListenPort = agenttype.DefaultListenPort;
                if(strUsername == null || strUsername.Length==0) strUsername = agenttype.DefaultUser;

                // See if we have a matching entry in the admin SSO table
                CredentialsManagerObject credMan= (CredentialsManagerObject) Factory.GetObject(new Uri( typeof(CredentialsManagerObject), CredentialsManagerObject.ms_ObjectName));
                if(credMan == null)
                    throw new NullReferenceException("Unable to get credentials manager object from object factory");

                // A null password is looked up for the chosen user through GetPasswordForUser; a
                // supplied one is passed to VaultCredentials and then used as given.
                if(strPassword == null)
                    credMan.GetPasswordForUser(strUsername, out strPassword);
                else
                    credMan.VaultCredentials(strUsername, strPassword);

				// The Agents row is written only after InstallAgent returns, so an install that
				// throws leaves no new row.
				agentMgmt.InstallAgent(type, strMachineName, iListenPort, strUsername, strPassword, ms_iDefaultTimeout);
                // the agent manager keeps no row of its own: the new agent's row goes into Agents here
                ((AgentObject) Factory.GetObject(new Uri(typeof(AgentObject), UriHelpers.CreateAgentUriInstanceData(type, strMachineName)))).CommitInstalled(strUsername);

                // Clearing the loaded flag makes CollectProperties query again instead of
                // returning at once; every single-agent operation here ends with this reload and
                // base.Refresh.
                m_bHavePropertiesBeenCollected = false;
                CollectProperties();
                base.Refresh();
            } 
            catch(AllatorApplicationException ex)
            {
                // Both handlers log and then rethrow the same exception:
                // AllatorApplicationException is logged as text that includes ex.ToString(), and
                // any other exception goes through LogException.
                string strError = string.Format("{0}: Error installing agent type {1} on machine {2} with user {3}.\n {4} : {5}",
                    CallerId, type, strMachineName, strUsername, ex.ToString(), ex.Message);
                Logging.LogPrintf(LogCategories.Server.DataCollector, Logging.LogSeverity.Error, strError);
                throw ex;
            }
            catch(Exception ex)
            {
                string strError = string.Format("{0}: Error installing agent type {1} on machine {2} with user {3}.",
                    CallerId, type, strMachineName, strUsername);
                Logging.LogException(ex, strError);
                throw ex;
            }
        }
        #endregion
        #region AgentUninstall
        public void AgentUninstall(string strUsername, string strPassword, int iListenPort, Uri[] arrAgentsToUninstall)
        {
            foreach (Uri uri in arrAgentsToUninstall)
            {
                AgentUninstall(strUsername, strPassword, iListenPort, uri);
            }
        }

        public void AgentUninstall(string strUsername, string strPassword, int iListenPort, Uri uri)
        {
            string CallerId = "dfsSharp.Server.DataCollector.AgentsObject.AgentUninstall";
            dfsInterop.Server.AgentManagementWrapper agentMgmt = new dfsInterop.Server.AgentManagementWrapper();

            // Create a URI for the instance to uninstall
            Enums.AgentType type = UriHelpers.GetAgentTypeFromAgentUri(uri);
            string strMachineName = UriHelpers.GetMachineNameFromAgentUri(uri);
            INetworkNamesObject netObj = (INetworkNamesObject) Factory.GetObject(
                new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
            strMachineName = netObj.ResolveNetworkName(strMachineName);

            Uri theURI = new Uri( typeof(AgentObject), UriHelpers.CreateAgentUriInstanceData(type,strMachineName) );

            try
            {
                // Unlike install, the port and user defaults come from the existing agent object
                // rather than from its agent type.
                IAgentObject agent = (IAgentObject) Factory.GetObject(theURI);
                if(iListenPort == 0) iListenPort = agent.ListenPort;
                if(strUsername == null || strUsername.Length==0) strUsername = agent.Username;

                // See if we have a matching entry in the admin SSO table
                CredentialsManagerObject credMan= (CredentialsManagerObject) Factory.GetObject(new Uri( typeof(CredentialsManagerObject), CredentialsManagerObject.ms_ObjectName));
                if(credMan == null)
                    throw new NullReferenceException("Unable to get credentials manager object from object factory");

                if(strPassword == null)
                    credMan.GetPasswordForUser(strUsername, out strPassword);
                else
                    credMan.VaultCredentials(strUsername, strPassword);

				// The Agents row is deleted only after the remote uninstall returns; if
				// UninstallAgent throws, the row stays and the agent still appears as a child.
				agentMgmt.UninstallAgent(type, strMachineName, iListenPort, strUsername, strPassword, ms_iDefaultTimeout);
                ADO.StoredProcedures.sx_Delete_Agent.Execute(type, strMachineName);

                m_bHavePropertiesBeenCollected = false;
                CollectProperties();
                base.Refresh();
            } 
            catch(AllatorApplicationException ex)
            {
                string strError = string.Format("{0}: Error uninstalling agent type {1} on machine {2} with user {3}.\n {4} : {5}",
                    CallerId, type, strMachineName, strUsername, ex.ToString(), ex.Message);
                Logging.LogPrintf(LogCategories.Server.DataCollector, Logging.LogSeverity.Error, strError);
                throw ex;
            }
            catch(Exception ex)
            {
                string strError = string.Format("{0}: Error uninstalling agent type {1} on machine {2} with user {3}.",
                    CallerId, type, strMachineName, strUsername);
                Logging.LogException(ex, strError);
                throw ex;
            }
        }
        #endregion
        #region AgentUpgrade
        public void AgentUpgrade(string strUsername, string strPassword, int iListenPort, Uri[] arrAgentsToUpgrade)
        {
            foreach (Uri uri in arrAgentsToUpgrade)
            {
                AgentUpgrade(strUsername, strPassword, iListenPort, uri);
            }
        }

        public void AgentUpgrade(string strUsername, string strPassword, int iListenPort, Uri uri)
        {
            string CallerId = "dfsSharp.Server.DataCollector.AgentsObject.AgentUpgrade";
            dfsInterop.Server.AgentManagementWrapper agentMgmt = new dfsInterop.Server.AgentManagementWrapper();

            // Create a URI for the instance to upgrade
            Enums.AgentType type = UriHelpers.GetAgentTypeFromAgentUri(uri);
            string strMachineName = UriHelpers.GetMachineNameFromAgentUri(uri);
            INetworkNamesObject netObj = (INetworkNamesObject) Factory.GetObject(
                new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
            strMachineName = netObj.ResolveNetworkName(strMachineName);

            Uri theURI = new Uri( typeof(AgentObject), UriHelpers.CreateAgentUriInstanceData(type,strMachineName) );

            try
            {
                // Defaults come from the existing agent, as in uninstall. An upgrade leaves the
                // Agents table unchanged, so only the reload follows the wrapper call.
                IAgentObject agent = (IAgentObject) Factory.GetObject(theURI);
                if(iListenPort == 0) iListenPort = agent.ListenPort;
                if(strUsername == null || strUsername.Length==0) strUsername = agent.Username;

                // See if we have a matching entry in the admin SSO table
                CredentialsManagerObject credMan= (CredentialsManagerObject) Factory.GetObject(new Uri( typeof(CredentialsManagerObject), CredentialsManagerObject.ms_ObjectName));
                if(credMan == null)
                    throw new NullReferenceException("Unable to get credentials manager object from object factory");

                if(strPassword == null)
                    credMan.GetPasswordForUser(strUsername, out strPassword);
                else
                    credMan.VaultCredentials(strUsername, strPassword);

                agentMgmt.UpgradeAgent(type, strMachineName, iListenPort, strUsername, strPassword, ms_iDefaultTimeout);

                m_bHavePropertiesBeenCollected = false;
                CollectProperties();
                base.Refresh();
            } 
            catch(AllatorApplicationException ex)
            {
                string strError = string.Format("{0}: Error upgrading agent type {1} on machine {2} with user {3}.\n {4} : {5}",
                    CallerId,type, strMachineName, strUsername, ex.ToString(), ex.Message);
                Logging.LogPrintf(LogCategories.Server.DataCollector, Logging.LogSeverity.Error, strError);
                throw ex;
            }
            catch(Exception ex)
            {
                string strError = string.Format("{0}: Error upgrading agent type {1} on machine {2} with user {3}.",
                    CallerId,  type, strMachineName, strUsername);
                Logging.LogException(ex, strError);
                throw ex;
            }
        }
        #endregion
        #region AgentHealthCheck
        public void AgentHealthCheck(Uri[] arrAgentsToHealthCheck)
        {
            foreach (Uri uri in arrAgentsToHealthCheck)
            {
                AgentHealthCheck(uri);
            }
        }

         public void AgentHealthCheck(Uri uri)
        {
            string CallerId = "dfsSharp.Server.DataCollector.AgentsObject.AgentHealthCheck";
            dfsInterop.Server.AgentManagementWrapper agentMgmt = new dfsInterop.Server.AgentManagementWrapper();
            // Declared outside the try so the error messages can include it; it stays empty if the
            // failure happens before the agent is read.
            string strUsername = "";
            // Create a URI for the instance to health-check
            Enums.AgentType type = UriHelpers.GetAgentTypeFromAgentUri(uri);
            string strMachineName = UriHelpers.GetMachineNameFromAgentUri(uri);
            INetworkNamesObject netObj = (INetworkNamesObject) Factory.GetObject(
                new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
            strMachineName = netObj.ResolveNetworkName(strMachineName);

            Uri theURI = new Uri( typeof(AgentObject), UriHelpers.CreateAgentUriInstanceData(type,strMachineName) );

            try
            {
                IAgentObject agent = (IAgentObject) Factory.GetObject(theURI);
                // The user always comes from the stored agent, since this operation takes no user,
                // password or port from the caller.
                strUsername = agent.Username;
                string strPassword = null;
               
                // See if we have a matching entry in the admin SSO table
                CredentialsManagerObject credMan= (CredentialsManagerObject) Factory.GetObject(new Uri( typeof(CredentialsManagerObject), CredentialsManagerObject.ms_ObjectName));
                if(credMan == null)
                    throw new NullReferenceException("Unable to get credentials manager object from object factory");

                if(strPassword == null)
                    credMan.GetPasswordForUser(strUsername, out strPassword);
                else
                    credMan.VaultCredentials(strUsername, strPassword);

                Guid guidAgent = agent.AgentGuid;
                // The agent's Guid is copied into a local through its string form and passed by
                // ref, so anything the wrapper writes to it does not change agent.AgentGuid.
                Guid guid = new Guid(guidAgent.ToString());
                // No timeout is passed here, unlike install, uninstall and upgrade.
                agentMgmt.PerformHealthCheck(type, ref guid,  agent.Platform, strMachineName);

                m_bHavePropertiesBeenCollected = false;
                CollectProperties();
                base.Refresh();
            } 
            catch(AllatorApplicationException ex)
            {
                string strError = string.Format("{0}: Error performing health check on agent type {1} on machine {2} with user {3}.\n {4} : {5}",
                    CallerId,type, strMachineName, strUsername, ex.ToString(), ex.Message);
                Logging.LogPrintf(LogCategories.Server.DataCollector, Logging.LogSeverity.Error, strError);
                throw ex;
            }
            catch(Exception ex)
            {
                string strError = string.Format("{0}: Error performing health check on agent type {1} on machine {2} with user {3}.",
                    CallerId,  type, strMachineName, strUsername);
                Logging.LogException(ex, strError);
                throw ex;
            }
        }
        #endregion
        #region Delete agent
        public void PurgeAgent(Uri uri)
        {
            string CallerId = "dfsSharp.Server.DataCollector.AgentsObject.PurgeAgent";

            // All working values are declared before the try with neutral values so both catch
            // blocks can format them. If the failure comes early, the message shows type Unknown
            // and an empty machine name.
            Enums.AgentType type = Enums.AgentType.Unknown;
            string strMachineName = null;
            renvaTix.Server.DataCollector.INetworkNamesObject netObj = null;
            Uri uriAgent = null;
            dfsInterop.Server.AgentManagementWrapper agentMgmt = null;
            IAgentObject agent = null;


            try
            {
                // need to make sure that any removed agents do not cause us to barf here
                CollectChildrenOfType(typeof(AgentObject));
                
                // Create a URI for the instance to purge
                type = UriHelpers.GetAgentTypeFromAgentUri(uri);
                strMachineName = UriHelpers.GetMachineNameFromAgentUri(uri);
                netObj = (INetworkNamesObject) Factory.GetObject(
                    new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName));
                // Unlike the other operations, name resolution here sits inside the try, so its
                // failures are logged by the handlers below.
                strMachineName = netObj.ResolveNetworkName(strMachineName);
                uriAgent = new Uri( typeof(AgentObject), UriHelpers.CreateAgentUriInstanceData(type,strMachineName) );
                agentMgmt = new dfsInterop.Server.AgentManagementWrapper();

                // If the factory returns null, a NullReferenceException is thrown, and the general
                // handler logs and rethrows it. Purging an unknown agent therefore fails before
                // the wrapper is called.
                agent = (IAgentObject) Factory.GetObject(uriAgent, false);
                if(agent == null)
                    throw new NullReferenceException();  // don't really care ...

				// Purge passes no credentials, port or timeout. As in uninstall, the Agents row is
				// deleted only after the wrapper returns.
				agentMgmt.PurgeAgent(type, strMachineName);
                ADO.StoredProcedures.sx_Delete_Agent.Execute(type, strMachineName);

                m_bHavePropertiesBeenCollected = false;
                CollectProperties();
                base.Refresh();
            } 
            catch(AllatorApplicationException ex)
            {
                string strError = string.Format("{0}: Error purging agent type {1} on machine {2}.\n {3} : {4}",
                    CallerId,type, strMachineName, ex.ToString(), ex.Message);
                Logging.LogPrintf(LogCategories.Server.DataCollector, Logging.LogSeverity.Error, strError);
                throw ex;
            }
            catch(Exception ex)
            {
                string strError = string.Format("{0}: Error purging agent type {1} on machine {2}.",
                    CallerId,  type, strMachineName);
                Logging.LogException(ex, strError);
                throw ex;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Counterpart of the ms_ObjectName strings that this class passes as URI instance data
        /// when fetching the network-names and credentials-manager objects.
        /// </summary>
        public static string ms_ObjectName = "Agents";
        /// <summary>
        /// Timeout handed to InstallAgent, UninstallAgent and UpgradeAgent. It is public and
        /// static, so changing it affects every later call on any instance.
        /// </summary>
        public static int ms_iDefaultTimeout = 30000;
    }
}
