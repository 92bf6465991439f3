using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using dfsSharp.Server.DataCollector;
using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using renvaTix.Server.RemotingServices;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The remoting channel of RemotingServer and ObjectFactoryClient, compression sinks on both ends.
	/// </summary>
	public class RemotingTests
	{
		/// <summary>A singleton of the factory type under the service Uri, started on the port.</summary>
		static RemotingServer Serve( Type factory, string strServiceUri, int iPort )
		{
			RemotingServer server = new RemotingServer();
			server.ListenPort = iPort;
			server.RegisterServiceType( factory, strServiceUri, WellKnownObjectMode.Singleton );
			server.Start();
			return server;
		}

		[Fact]
		public void CallOverLoopbackThroughCompressedChannelComesBackWhole()
		{
			int iPort = TestPorts.Free();
			RemotingServer server = Serve( typeof( EchoFactory ), "Echo" + iPort, iPort );
			AppDomain domain = AppDomain.CreateDomain( "client", null, AppDomain.CurrentDomain.SetupInformation );
			try
			{
				EchoClientSide client = (EchoClientSide)domain.CreateInstanceAndUnwrap( typeof( EchoClientSide ).Assembly.FullName, typeof( EchoClientSide ).FullName );
				string strName = "\\\\machine\\share\\" + new string( 'x', 200000 ) + "\u00fc\u4e2d end";

				Assert.Equal( strName, client.NameOf( iPort, "Echo" + iPort, strName ) );
				// a handler of the client's is an object reference, which the server refuses to read
				Assert.Throws<System.Security.SecurityException>( () => client.Subscribe( iPort, "Echo" + iPort ) );
				Assert.Equal( strName, client.NameOf( iPort, "Echo" + iPort, strName ) );
			}
			finally
			{
				AppDomain.Unload( domain );
				server.Stop();
			}
		}

		[Fact]
		public void ServedObjectIsAnsweredAgainAfterItsLeaseRanOut()
		{
			TimeSpan tsPoll = LifetimeServices.LeaseManagerPollTime, tsRenewOnCall = LifetimeServices.RenewOnCallTime;
			LifetimeServices.LeaseManagerPollTime = TimeSpan.FromSeconds( 1 );
			LifetimeServices.RenewOnCallTime = TimeSpan.FromSeconds( 1 );
			int iPort = TestPorts.Free();
			RemotingServer server = Serve( typeof( ShortLeaseFactory ), "ShortLease" + iPort, iPort );
			AppDomain domain = AppDomain.CreateDomain( "client", null, AppDomain.CurrentDomain.SetupInformation );
			try
			{
				LeaseClientSide client = (LeaseClientSide)domain.CreateInstanceAndUnwrap( typeof( LeaseClientSide ).Assembly.FullName, typeof( LeaseClientSide ).FullName );
				string strHost = Dns.GetHostName();

				// the old proxy reconnects to the object made anew; a new GetObject gets it too; the machine opened
				// by its short name was superseded by its resolved one, and its lease ran out with the server running
				Assert.Equal( new string[] { strHost, strHost, strHost, "fs1.corp.example" }, client.NamesAcrossLease( iPort, "ShortLease" + iPort ) );
			}
			finally
			{
				AppDomain.Unload( domain );
				server.Stop();
				LifetimeServices.LeaseManagerPollTime = tsPoll;
				LifetimeServices.RenewOnCallTime = tsRenewOnCall;
			}
		}
	}

	/// <summary>The server's factory with a root whose objects lease for two seconds.</summary>
	public class ShortLeaseFactory : ObjectFactoryServer
	{
		private static ObjectFactory ms_Factory = new ObjectFactory();

		static ShortLeaseFactory()
		{
			ms_Factory.RegisterObjectAssembly( typeof( SxRootObject ).Assembly.FullName );
			ms_Factory.AddContainerFor( typeof( SxRootObject ), TimeSpan.MaxValue, TimeSpan.FromSeconds( 2 ) );
		}

		public override ObjectFactory Factory { get { return ms_Factory; } }
		public override IBaseObject RootObject { get { return GetObject( new Uri( typeof( SxRootObject ), "Top" ) ); } }
	}

	public class LeaseClientSide : MarshalByRefObject
	{
		/// <summary>The root's name, then, after its lease ran out, through the same proxy and through a new GetObject;
		/// then the name of a machine opened by its short name, after the lease (a minute) of the superseded object ran out.</summary>
		public string[] NamesAcrossLease( int iPort, string strServiceUri )
		{
			ObjectFactoryClient client = EchoClientSide.Client( iPort, strServiceUri );
			IBaseObject root = client.GetObject( null );
			string strFirst = root.Name;
			// superseded once its name resolves; its proxy then reaches the object of the resolved name
			IBaseObject machine = client.GetObjectByName( @"\\fs1" );
			for ( int i = 0; i < 500 && machine.Name != "fs1.corp.example"; i++ )
			{
				Thread.Sleep( 10 );
			}
			Thread.Sleep( TimeSpan.FromSeconds( 70 ) );
			return new string[] { strFirst, root.Name, client.GetObject( null ).Name, machine.Name };
		}
	}

	/// <summary>Runs ObjectFactoryClient in an application domain of its own, as a client program would.</summary>
	public class EchoClientSide : MarshalByRefObject
	{
		/// <summary>A client of the service on this machine's port.</summary>
		internal static ObjectFactoryClient Client( int iPort, string strServiceUri )
		{
			ObjectFactoryClient client = new ObjectFactoryClient();
			client.ServerName = "127.0.0.1";
			client.ServerPort = iPort;
			client.RemoteServiceUri = strServiceUri;
			return client;
		}

		public string NameOf( int iPort, string strServiceUri, string strName )
		{
			return Client( iPort, strServiceUri ).GetObjectByName( strName ).Name;
		}

		public void Subscribe( int iPort, string strServiceUri )
		{
			Client( iPort, strServiceUri ).MessageArrived += delegate( Message msg ) { };
		}
	}

	/// <summary>The test's own served object: names each object after the name asked for.</summary>
	public class EchoFactory : MarshalByRefObject, IObjectFactoryServer
	{
		public IBaseObject RootObject { get { return null; } }
		public IBaseObject RefreshObject( Uri uri ) { return null; }
		public IBaseObject GetObject( Uri uri, TimeSpan tsMaxAge ) { return null; }
		public IBaseObject GetObject( Uri uri ) { return null; }
		public IBaseObject GetObjectByName( string strFullName, TypeHint eTypeHint ) { return new EchoObject( strFullName ); }
		public event MessageArrivedHandler MessageArrived { add { } remove { } }
	}

	public class EchoObject : MarshalByRefObject, IBaseObject
	{
		private string m_strName;
		public EchoObject( string strName ) { m_strName = strName; }
		public Uri Id { get { return new Uri( typeof( EchoObject ), m_strName ); } }
		public string Name { get { return m_strName; } }
		public Uri ParentId { get { return null; } }
		public BaseObjectBasicProperties BasicProperties { get { return null; } }
		public ArrayList GetChildren( BaseObjectFilter filter ) { return new ArrayList(); }
		public BaseObjectBasicProperties[] GetBasicPropertiesOfChildren( BaseObjectFilter filter ) { return null; }
		public ArrayList GetContainedTypes( bool bRecursive ) { return new ArrayList(); }
		public IBaseObject NewChildObjectOfType( Type type, BaseProperty[] props ) { return null; }
		public void DeleteResource() { }
		public void RemoveChildReference( Uri childID ) { }
		public string[] PropertyGroups { get { return new string[ 0 ]; } }
		public BaseProperty[] GetProperties( string[] arrPropertyGroupNames ) { return null; }
		public void SetProperties( BaseProperty[] arrProperties ) { }
		public string AssemblyVersion { get { return GetType().Assembly.FullName; } }
	}

	public static class TestPorts
	{
		/// <summary>A TCP port on the loopback that nothing listens on now.</summary>
		public static int Free()
		{
			TcpListener listener = new TcpListener( IPAddress.Loopback, 0 );
			listener.Start();
			int iPort = ( (IPEndPoint)listener.LocalEndpoint ).Port;
			listener.Stop();
			return iPort;
		}

		/// <summary>Waits up to 30 seconds for something to listen on the loopback port.</summary>
		public static bool WaitListening( int iPort )
		{
			for ( int i = 0; i < 300; i++ )
			{
				try
				{
					using ( TcpClient client = new TcpClient( "127.0.0.1", iPort ) )
					{
						return true;
					}
				}
				catch ( SocketException )
				{
					System.Threading.Thread.Sleep( 100 );
				}
			}
			return false;
		}
	}
}
