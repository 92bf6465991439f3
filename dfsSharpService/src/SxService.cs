using System;
using System.Configuration;
using System.Runtime.Remoting;

using dfsInterop.Server;
using dfsSharp.Server.RemotingServices;
using renvaTix.Server.RemotingServices;
using Stubs.NativeCore;

namespace dfsSharp.Server
{
	/// <summary>
	/// The server program: serves the object tree through SxObjectFactoryServer over remoting.
	/// Run as "dfsSharpService.exe /console", or under the service control manager.
	/// </summary>
	public class SxService : talsaTro.ServiceProcess.ServiceBase
	{
		#region Members

		private RemotingServer m_RemotingServer;
		private int m_iListenPort;

		#endregion

		public SxService()
		{
			ServiceName = "dfsSharpService";
			string strPort = ConfigurationManager.AppSettings[ "RemotingPort" ];
			m_iListenPort = ( strPort != null && strPort.Length > 0 ) ? int.Parse( strPort ) : (int)DefaultPorts.RemotingServer;
		}

		/// <summary>
		/// The TCP port the object factory is served on; the "RemotingPort" app setting, else 6005.
		/// </summary>
		public int ListenPort
		{
			get { return m_iListenPort; }
			set { m_iListenPort = value; }
		}

		public static void Main( string[] args )
		{
			talsaTro.ServiceProcess.ServiceBase.Run( new talsaTro.ServiceProcess.ServiceBase[] { new SxService() }, args );
		}

		protected override void OnStart( string[] args )
		{
			// the native server core fills the interop slots; the server's own delegates fill three of them
			NativeServerCore.Install();
			AgentManagementWrapper.m_CancelJobMethod = new CancelJobMethod( ServerDelegates.AgentManagementCancelJob );
			ReportingManagementWrapper.m_DropDatabaseMethod = new DropDatabaseMethod( ServerDelegates.DropReportingDatabaseMethod );
			LegacySubSystemsWrapper.m_IsMachineNetAppFilerMethod = new IsMachineNetAppFilerMethod( ServerDelegates.LegacySubSystemsWrapperIsMachineNetAppFiler );

			m_RemotingServer = new RemotingServer();
			m_RemotingServer.ListenPort = m_iListenPort;
			m_RemotingServer.RegisterServiceType( typeof( SxObjectFactoryServer ), ServiceURIs.ObjectFactory, WellKnownObjectMode.Singleton );
			m_RemotingServer.Start();
		}

		protected override void OnStop()
		{
			if ( m_RemotingServer != null )
			{
				m_RemotingServer.Stop();
				m_RemotingServer = null;
			}
		}
	}
}
