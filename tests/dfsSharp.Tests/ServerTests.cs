using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using dfsSharp.Server;
using renvaTix.Server.DataCollector;
using renvaTix.Server.RemotingServices;
using talsaTro.NetUtils;
using Xunit;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The server program's own service, run as "/console" runs it, reached through ObjectFactoryClient.
	/// </summary>
	public class ServerTests
	{
		[Fact]
		public void ServiceServesTheTreeAndStopsOnShutdownSignal()
		{
			SxService service = new SxService();
			service.ListenPort = TestPorts.Free();
			Thread runner = new Thread( delegate() { talsaTro.ServiceProcess.ServiceBase.Run( new talsaTro.ServiceProcess.ServiceBase[] { service }, new string[] { "/console" } ); } );
			runner.Start();
			AppDomain domain = AppDomain.CreateDomain( "client", null, AppDomain.CurrentDomain.SetupInformation );
			try
			{
				Assert.True( TestPorts.WaitListening( service.ListenPort ) );
				TreeClientSide client = (TreeClientSide)domain.CreateInstanceAndUnwrap( typeof( TreeClientSide ).Assembly.FullName, typeof( TreeClientSide ).FullName );

				// the root, its four children, a property of one, a refresh
				string[] astrTree = client.Walk( service.ListenPort );
				Assert.Equal( Dns.GetHostName(), astrTree[ 0 ] );
				Assert.Equal( new string[] { "Logical Resources", "Physical Resources", "Reports", "Server" }, astrTree[ 1 ].Split( '|' ) );
				Assert.Equal( "Physical Resources", astrTree[ 2 ] );
				Assert.Equal( astrTree[ 3 ], astrTree[ 4 ] );
			}
			finally
			{
				AppDomain.Unload( domain );
				// the console run ends on the shutdown signal, and the port is free again
				talsaTro.ServiceProcess.ServiceBase.SignalAppShutdown( Win32API.ServiceControl.SERVICE_CONTROL_STOP );
				Assert.True( runner.Join( TimeSpan.FromSeconds( 30 ) ) );
			}
			TcpListener listener = new TcpListener( IPAddress.Any, service.ListenPort );
			listener.Start();
			listener.Stop();
		}
	}

	/// <summary>Walks the served tree from an application domain of its own, as a client program would.</summary>
	public class TreeClientSide : MarshalByRefObject
	{
		/// <summary>The root's name; its children's names, sorted, joined by '|'; the basic Name property of the
		/// child named "Physical Resources" (when its parent is the root); that child's Uri; the Uri of the object that RefreshObject gives.</summary>
		public string[] Walk( int iPort )
		{
			ObjectFactoryClient client = new ObjectFactoryClient();
			client.ServerName = "127.0.0.1";
			client.ServerPort = iPort;
			IBaseObject root = client.GetObject( null );
			ArrayList names = new ArrayList();
			IBaseObject physical = null;
			foreach ( IBaseObject child in root.GetChildren( null ) )
			{
				names.Add( child.Name );
				if ( child.Name == "Physical Resources" )
				{
					physical = child;
				}
			}
			names.Sort( StringComparer.Ordinal );
			BaseObjectBasicProperties basic = physical.BasicProperties;
			string strProperty = root.Id.Equals( basic.ParentID ) ? basic.Name : null;
			IBaseObject refreshed = client.ObjectFactoryService.RefreshObject( physical.Id );
			return new string[] { root.Name, string.Join( "|", (string[])names.ToArray( typeof( string ) ) ), strProperty,
				physical.Id.ToString(), refreshed.Id.ToString() };
		}
	}
}
