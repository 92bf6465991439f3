using System;
using System.Collections;
using System.IO;
using System.Linq;
using MySqlConnector;
using dfsInterop.Server;
using dfsSharp.Server;
using dfsSharp.Server.RemotingServices;
using RemotingTypes;
using renvaTix.Server.DataCollector;
using Stubs.NativeCore;
using talsaTro.ErrorHandling;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// Agents through the server's tree, in process, with the native core's stand-in in the
	/// slots as the server's start fills them.
	/// </summary>
	public class AgentsTests
	{
		/// <summary>
		/// The server's object factory, reached in process, with the interop slots filled as
		/// SxService.OnStart fills them (its ServerDelegates class is internal to the server program).
		/// </summary>
		internal static SxObjectFactoryServer StartServer()
		{
			NativeServerCore.Install();
			Type delegates = typeof( SxService ).Assembly.GetType( "ServerDelegates" );
			AgentManagementWrapper.m_CancelJobMethod = (CancelJobMethod)Delegate.CreateDelegate( typeof( CancelJobMethod ), delegates, "AgentManagementCancelJob" );
			ReportingManagementWrapper.m_DropDatabaseMethod = (DropDatabaseMethod)Delegate.CreateDelegate( typeof( DropDatabaseMethod ), delegates, "DropReportingDatabaseMethod" );
			LegacySubSystemsWrapper.m_IsMachineNetAppFilerMethod = (IsMachineNetAppFilerMethod)Delegate.CreateDelegate( typeof( IsMachineNetAppFilerMethod ), delegates, "LegacySubSystemsWrapperIsMachineNetAppFiler" );
			return new SxObjectFactoryServer();
		}

		/// <summary>The child of the object with the name given.</summary>
		internal static IBaseObject Child( IBaseObject parent, string strName )
		{
			foreach ( IBaseObject child in parent.GetChildren( null ) )
			{
				if ( child.Name == strName )
				{
					return child;
				}
			}
			return null;
		}

		[Fact]
		public void DeployStopChangePortAndUninstallAnAgent()
		{
			SxObjectFactoryServer server = StartServer();
			IAgentsObject agents = (IAgentsObject)Child( Child( Child( server.RootObject, "Server" ), "Infrastructure" ), "Agents" );
			// the agents are known by their machines' resolved names
			INetworkNamesObject names = (INetworkNamesObject)server.GetObject( new Uri( typeof( NetworkNamesObject ), NetworkNamesObject.ms_ObjectName ) );
			Uri uri = new Uri( typeof( dfsSharp.Server.DataCollector.AgentObject ), UriHelpers.CreateAgentUriInstanceData( Enums.AgentType.Replication, names.ResolveNetworkName( "ws1" ) ) );
			try
			{
				agents.AgentInstall( "CORP\\agent", "secret", 7001, new Uri[] { uri } );
				IAgentObject agent = (IAgentObject)server.RefreshObject( uri );
				Assert.Equal( Enums.AgentStatus.Running, agent.Status );
				Assert.Equal( "CORP\\agent", agent.Username );
				Assert.Contains( uri.ToString(), Array.ConvertAll( agents.GetBasicPropertiesOfChildren( null ), p => p.ID.ToString() ) );

				agent.Shutdown();
				Assert.Equal( Enums.AgentStatus.NotStarted, ( (IAgentObject)server.RefreshObject( uri ) ).Status );
				agent.Start();

				// the port as the agent-management dialog changes it
				agent = (IAgentObject)server.RefreshObject( uri );
				BaseProperty port = Array.Find( agent.GetProperties( null ), p => p.PropertyName == "ListenPort" );
				port.Value = 7002;
				agent.SetProperties( new BaseProperty[] { port } );
				agent = (IAgentObject)server.RefreshObject( uri );
				Assert.Equal( 7002, agent.ListenPort );
				Assert.Equal( Enums.AgentStatus.Running, agent.Status );

				agents.AgentUninstall( null, null, 0, new Uri[] { uri } );
				Assert.DoesNotContain( uri.ToString(), Array.ConvertAll( agents.GetBasicPropertiesOfChildren( null ), p => p.ID.ToString() ) );
				Assert.Equal( 0, ( (IAgentObject)server.RefreshObject( uri ) ).ListenPort );

				// a purge right after a server start knows the agent only from its row
				agents.AgentInstall( "CORP\\agent", "secret", 7001, new Uri[] { uri } );
				ObjectFactory restarted = new ObjectFactory();
				restarted.RegisterObjectAssembly( typeof( SxObjectFactoryServer ).Assembly.FullName );
				( (IAgentsObject)restarted.GetObject( agents.Id ) ).PurgeAgent( uri );
				Assert.DoesNotContain( uri.ToString(), Array.ConvertAll( ( (IAgentsObject)server.RefreshObject( agents.Id ) ).GetBasicPropertiesOfChildren( null ), p => p.ID.ToString() ) );
			}
			finally
			{
				agents.PurgeAgent( uri );
				dfsSharp.Server.ADO.StoredProcedures.sx_Delete_VaultedCredentials.Execute( "CORP\\agent" );
			}
		}
	}

	/// <summary>Snapshots in use through the server's tree.</summary>
	public class SnapshotsInUseTests
	{
		[Fact]
		public void CreateListAndDeleteASnapshotInUseWithAPolicy()
		{
			SxObjectFactoryServer server = AgentsTests.StartServer();
			IBaseObject runtime = AgentsTests.Child( AgentsTests.Child( server.RootObject, "Server" ), "RuntimeObjects" );
			ISnapshotsInUseObject snapshots = (ISnapshotsInUseObject)AgentsTests.Child( runtime, "SnapshotsInUse" );
			string strPolicy = "policy://" + Guid.NewGuid().ToString();
			string strId, strExposedPath;
			// a snapshot of the filer's volume, exposed as an NFS export
			snapshots.GetSnapshot( "filer1", "filer1:/vol/vol1/eng", strPolicy, false, 0, true, out strId, out strExposedPath );
			Assert.Equal( "filer1:/vol/vol1/.snapshot/" + strId, strExposedPath );

			// listed from the database, with its policy
			snapshots = (ISnapshotsInUseObject)server.RefreshObject( snapshots.Id );
			SnapshotInformationObject info = Find( snapshots, strId );
			Assert.Equal( "filer1:/vol/vol1/eng", info.SourcePath );
			Assert.Equal( "vol1", info.SourceVolume );
			Assert.Equal( new object[] { strPolicy }, info.Policies.ToArray() );

			// the filer's agent lists it among the volume's snapshots
			Guid[] arrSnapshotIds;
			INetworkNamesObject names = (INetworkNamesObject)server.GetObject( new Uri( typeof( NetworkNamesObject ), NetworkNamesObject.ms_ObjectName ) );
			IAgentObject agent = (IAgentObject)server.GetObject( new Uri( typeof( dfsSharp.Server.DataCollector.AgentObject ), UriHelpers.CreateAgentUriInstanceData( Enums.AgentType.Replication, names.ResolveNetworkName( "filer1" ) ) ) );
			agent.GetSnapshotList( Enums.SnapshotProvider.LVM, "vol1", out arrSnapshotIds );
			Assert.Contains( new Guid( strId ), arrSnapshotIds );

			snapshots.DestroySnapshot( strId, strPolicy );
			Assert.Null( Find( (ISnapshotsInUseObject)server.RefreshObject( snapshots.Id ), strId ) );

			// a snapshot of a Windows share: its drive (C:) exposed on a free drive letter and shared, on a copy of
			// the network table, which is as before once the snapshot is destroyed
			OnCopyOfNetworkTable( () =>
			{
				snapshots.GetSnapshot( "fs1", @"\\fs1\data", strPolicy, false, 0, true, out strId, out strExposedPath );
				Assert.Equal( @"\\fs1.corp.example\SxSnapshot_" + strId + @"\data", strExposedPath );
				Assert.Equal( Directory.GetFileSystemEntries( @"\\fs1\data" ).Select( Path.GetFileName ), Directory.GetFileSystemEntries( strExposedPath ).Select( Path.GetFileName ) );
				snapshots.DestroySnapshot( strId, strPolicy );
			} );
		}

		[Fact]
		public void SnapshotsAreAdoptedOnceKeptWhileTheirUseIsUnknownAndRolledBack()
		{
			SxObjectFactoryServer server = AgentsTests.StartServer();
			IBaseObject runtime = AgentsTests.Child( AgentsTests.Child( server.RootObject, "Server" ), "RuntimeObjects" );
			ISnapshotsInUseObject snapshots = (ISnapshotsInUseObject)AgentsTests.Child( runtime, "SnapshotsInUse" );
			INetworkNamesObject names = (INetworkNamesObject)server.GetObject( new Uri( typeof( NetworkNamesObject ), NetworkNamesObject.ms_ObjectName ) );
			string strMachine = names.ResolveNetworkName( "filer1" );
			string strPolicy = "policy://" + Guid.NewGuid().ToString(), strOther = "policy://" + Guid.NewGuid().ToString();
			string strId, strOtherId, strExposedPath;

			// with no age limit, the newest of the machine's snapshots is adopted (alone, so none that the list holds
			// comes first), and only it is recorded
			AgentSnapshotingWrapper agent = new AgentSnapshotingWrapper();
			string strOlder, strNewer;
			agent.CreateSnapshot( strMachine, Enums.SnapshotProvider.LVM, "vol1", out strOlder );
			agent.ExposeSnapshotAsVolume( strMachine, Enums.SnapshotProvider.LVM, "vol1", strOlder, out strExposedPath );
			agent.CreateSnapshot( strMachine, Enums.SnapshotProvider.LVM, "vol1", out strNewer );
			agent.ExposeSnapshotAsVolume( strMachine, Enums.SnapshotProvider.LVM, "vol1", strNewer, out strExposedPath );
			snapshots.GetSnapshot( "filer1", "filer1:/vol/vol1/eng", strPolicy, true, -1, false, out strId, out strExposedPath );
			Assert.Equal( strNewer, strId );
			Assert.Equal( "filer1:/vol/vol1/.snapshot/" + strId, strExposedPath );
			Assert.Null( Find( (ISnapshotsInUseObject)server.RefreshObject( snapshots.Id ), strOlder ) );
			snapshots.DestroySnapshot( strId, strPolicy );
			agent.DestroySnapshot( strMachine, Enums.SnapshotProvider.LVM, "vol1", strOlder, true );

			// a snapshot that one policy holds alone is not handed to another
			snapshots.GetSnapshot( "filer1", "filer1:/vol/vol1/eng", strPolicy, true, 0, true, out strId, out strExposedPath );
			snapshots.GetSnapshot( "filer1", "filer1:/vol/vol1/eng", strOther, true, 3600, true, out strOtherId, out strExposedPath );
			Assert.NotEqual( strId, strOtherId );
			snapshots.DestroySnapshot( strOtherId, strOther );

			// a snapshot whose use its machine doesn't answer for stays recorded
			string strUnanswered = Guid.NewGuid().ToString();
			long lRow = DatabaseJobsTests.Sql( "INSERT INTO SnapshotsInUse (machine_name, snapshotinuse_sourcevolume, snapshotinuse_sourcepath, snapshotinuse_id) VALUES ('nosuch', 'vol1', 'nosuch:/vol/vol1', @p0)", strUnanswered );
			try
			{
				snapshots.CleanUpRoutine();
				snapshots = (ISnapshotsInUseObject)server.RefreshObject( snapshots.Id );
				Assert.NotNull( Find( snapshots, strId ) );
				Assert.NotNull( Find( snapshots, strUnanswered ) );
			}
			finally
			{
				DatabaseJobsTests.Sql( "DELETE FROM SnapshotsInUse WHERE snapshotinuse_dbid = @p0", lRow );
				snapshots.DestroySnapshot( strId, strPolicy );
			}

			// a snapshot made for a path that has no share to expose it under is destroyed again, and its share
			// goes, on a copy of the network table
			string strFs1 = names.ResolveNetworkName( "fs1" );
			OnCopyOfNetworkTable( () =>
			{
				ArrayList arrBefore, arrAfter;
				agent.GetSnapshotList( strFs1, Enums.SnapshotProvider.LVM, null, out arrBefore );
				Assert.ThrowsAny<Exception>( () => snapshots.GetSnapshot( "fs1", @"C:\data", strPolicy, false, 0, true, out strId, out strExposedPath ) );
				agent.GetSnapshotList( strFs1, Enums.SnapshotProvider.LVM, null, out arrAfter );
				Assert.Equal( arrBefore.Count, arrAfter.Count );
			} );
		}

		/// <summary>Runs the body on a copy of the shipped network table (shares that the snapshots make are written
		/// into it), which must be as the shipped one afterwards.</summary>
		static void OnCopyOfNetworkTable( Action body )
		{
			string strStubs = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "..", "stubs" );
			string strTable = Path.Combine( strStubs, "network." + Guid.NewGuid().ToString( "N" ) + ".tbl" );
			File.Copy( Path.Combine( strStubs, "network.tbl" ), strTable );
			Environment.SetEnvironmentVariable( "DFSSHARP_NETWORK_TABLE", strTable );
			try
			{
				body();
				Assert.Equal( File.ReadAllText( Path.Combine( strStubs, "network.tbl" ) ), File.ReadAllText( strTable ) );
			}
			finally
			{
				Environment.SetEnvironmentVariable( "DFSSHARP_NETWORK_TABLE", null );
				File.Delete( strTable );
			}
		}

		static SnapshotInformationObject Find( ISnapshotsInUseObject snapshots, string strId )
		{
			foreach ( SnapshotInformationObject info in snapshots.Snapshots )
			{
				if ( info.SnapshotId == new Guid( strId ) )
				{
					return info;
				}
			}
			return null;
		}
	}

	/// <summary>Logical resources through the server's tree: the DFS roots that the database names.</summary>
	public class LogicalResourcesTests
	{
		[Fact]
		public void ADfsRootListsItsLinksAndALinkItsTargetDirectory()
		{
			SxObjectFactoryServer server = AgentsTests.StartServer();
			using ( MySqlConnection connection = new MySqlConnection( talsaTro.ADO.NDb.GetConnectionString() ) )
			{
				connection.Open();
				long lMachine = Execute( connection, "INSERT INTO FsNodes (fsnode_name, fsnode_type) VALUES ('fs1', 'machine')", 0 );
				long lRoot = Execute( connection, "INSERT INTO FsNodes (fsnode_name, fsnode_type, fsnode_parentid) VALUES ('dfs', 'nsroot', @id)", lMachine );
				Execute( connection, "INSERT INTO NsRoots (fsnode_id, nsroot_showintree) VALUES (@id, 1)", lRoot );
				try
				{
					IBaseObject root = null;
					foreach ( IBaseObject child in AgentsTests.Child( server.RootObject, "Logical Resources" ).GetChildren( null ) )
					{
						if ( child.Id.InstanceData == @"\\fs1\dfs" )
						{
							root = child;
						}
					}
					IBaseObject link = AgentsTests.Child( root, "data" );
					Assert.Equal( new string[] { @"\\fs1\data" }, ( (IDFSLinkObject)link ).StoragePaths.Cast<string>().ToArray() );
					Assert.Contains( "reports", Array.ConvertAll( link.GetChildren( null ).ToArray(), o => ( (IBaseObject)o ).Name ) );
					Assert.NotNull( AgentsTests.Child( AgentsTests.Child( root, "projects" ), "alpha" ) );
				}
				finally
				{
					Execute( connection, "DELETE FROM NsRoots WHERE fsnode_id = @id", lRoot );
					Execute( connection, "DELETE FROM FsNodes WHERE fsnode_id = @id", lRoot );
					Execute( connection, "DELETE FROM FsNodes WHERE fsnode_id = @id", lMachine );
				}
			}
		}

		/// <summary>Runs the statement with @id; the id of the row it inserted.</summary>
		static long Execute( MySqlConnection connection, string strSql, long lId )
		{
			using ( MySqlCommand command = new MySqlCommand( strSql, connection ) )
			{
				command.Parameters.AddWithValue( "@id", lId );
				command.ExecuteNonQuery();
				return command.LastInsertedId;
			}
		}
	}
}
