using System;
using System.Collections;
using System.Threading;
using dfsSharp.Server.RemotingServices;
using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// Browsing physical resources and resolving network names through the server's own factory, on the
	/// network's stand-ins (stubs/network.tbl, the directory of stubs/ldap; see README, The network).
	/// </summary>
	public class BrowseTests
	{
		static ObjectFactory Factory
		{
			get { return SxObjectFactoryServer.FactorySingleton; }
		}

		/// <summary>A filter for children of one type, as the browse dialog builds it; with the dialog's
		/// constraint that leaves hidden shares out when bShowHidden is false.</summary>
		static BaseObjectFilter Only( Type t, bool bShowHidden )
		{
			BaseObjectFilter filter = new BaseObjectFilter();
			filter.AddTypeConstraint( t, ConstraintTypes.Include );
			if ( !bShowHidden )
			{
				BasePropertyFilter bpf = new BasePropertyFilter();
				bpf.PropertyName = "Hidden";
				bpf.PropertyValue = true;
				bpf.ConstraintType = ConstraintTypes.Exclude;
				filter.AddPropertyConstraint( typeof( IWindowsShareObject ), bpf );
			}
			return filter;
		}

		static string[] Names( ArrayList alObjects )
		{
			ArrayList alNames = new ArrayList();
			foreach ( IBaseObject o in alObjects )
			{
				alNames.Add( o.Name );
			}
			alNames.Sort( StringComparer.Ordinal );
			return (string[])alNames.ToArray( typeof( string ) );
		}

		static IBaseObject Named( ArrayList alObjects, string strName )
		{
			foreach ( IBaseObject o in alObjects )
			{
				if ( o.Name == strName )
				{
					return o;
				}
			}
			return null;
		}

		/// <summary>The machine of that name, once the name resolver has given the factory its canonical name
		/// (until then a reference made under the name asked for reconnects to the object of the canonical one).</summary>
		static IBaseObject Machine( string strName )
		{
			Uri uri = new Uri( typeof( MachineObject ), strName );
			for ( int i = 0; i < 500 && Factory.GetObject( uri ).Name == strName; i++ )
			{
				Thread.Sleep( 10 );
			}
			return Factory.GetObject( uri );
		}

		[Fact]
		public void MachineListsItsSharesAndHiddenOnesOnlyWhenTheFilterAsks()
		{
			IBaseObject machine = Factory.GetObject( new Uri( typeof( MachineObject ), "fs1" ) );

			// C$ (an administrative share), IPC$ and the printer are no disk shares of the browse.
			Assert.Equal( new string[] { "backup$", "data", "dfs", "projects" }, Names( machine.GetChildren( Only( typeof( IWindowsShareObject ), true ) ) ) );
			Assert.Equal( new string[] { "data", "dfs", "projects" }, Names( machine.GetChildren( Only( typeof( IWindowsShareObject ), false ) ) ) );
		}

		[Fact]
		public void ShareOpenedByNameListsItsDirectoriesAndFiles()
		{
			IBaseObject share = Factory.GetObjectByName( @"\\fs1\data", TypeHint.Path );

			Assert.IsAssignableFrom<IWindowsShareObject>( share );
			ArrayList alChildren = share.GetChildren( null );
			Assert.Equal( new string[] { "readme.txt", "reports" }, Names( alChildren ) );
			IBaseObject directory = Named( alChildren, "reports" );
			Assert.IsAssignableFrom<IDirectoryObject>( directory );
			Assert.Equal( new string[] { "q1.txt" }, Names( directory.GetChildren( null ) ) );
		}

		[Fact]
		public void NfsExportListsItsDirectories()
		{
			IBaseObject machine = Machine( "nfs1" );
			IBaseObject home = Named( machine.GetChildren( Only( typeof( INFSExportObject ), true ) ), "nfs1.corp.example:/export/home" );

			ArrayList alDirectories = home.GetChildren( Only( typeof( IDirectoryObject ), true ) );
			Assert.Equal( new string[] { "alice", "bob" }, Names( alDirectories ) );
			Assert.IsAssignableFrom<IDirectoryObject>( alDirectories[ 0 ] );
		}

		/// <summary>The domain's controller is the LDAP server that DsGetDcName names (stubs/ldap).</summary>
		[Fact]
		public void DomainListsUsersGroupsComputersAndContainersFromTheDirectory()
		{
			// A machine object made under a name the resolver has yet to answer is superseded by its canonical one.
			foreach ( string strMachine in new string[] { "fs1", "nfs1", "filer1" } )
			{
				Machine( strMachine );
			}
			IBaseObject domain = Factory.GetObject( new Uri( typeof( WindowsDomainObject ), "CORP" ) );

			Assert.Contains( "alice", Names( domain.GetChildren( Only( typeof( IWindowsDomainUserObject ), true ) ) ) );
			Assert.Contains( "Engineers", Names( domain.GetChildren( Only( typeof( IWindowsDomainGroupObject ), true ) ) ) );
			// (groups and containers, which hold computers, come with them)
			string[] astrMachines = Array.FindAll( Names( domain.GetChildren( Only( typeof( IMachineObject ), true ) ) ), s => s.EndsWith( ".corp.example" ) );
			Assert.Equal( new string[] { "filer1.corp.example", "fs1.corp.example", "nfs1.corp.example" }, astrMachines );

			Machine( "ws1" );
			ArrayList alContainers = domain.GetChildren( Only( typeof( IActiveDirectoryGroupObject ), true ) );
			Assert.Equal( new string[] { "Builtin", "Computers", "Sales", "Users" }, Names( alContainers ) );
			BaseObject sales = (BaseObject)Named( alContainers, "Sales" );
			Assert.Equal( ( (BaseObject)domain ).Id, sales.ParentId );
			// An organisational unit lists what lies in it, and not itself.
			Assert.Equal( new string[] { "Sales Team", "carol", "ws1$" }, Names( sales.GetChildren( Only( typeof( IWindowsDomainUserObject ), true ) ) ) );
			Assert.Empty( sales.GetChildren( Only( typeof( IActiveDirectoryGroupObject ), true ) ) );
			// a machine in it belongs to the container's domain
			Assert.Equal( "corp.example", ( (MachineObject)Named( sales.GetChildren( Only( typeof( IMachineObject ), true ) ), "ws1.corp.example" ) ).DomainName );
		}

		/// <summary>The WinNT provider's listings (stubs/DirectoryServices): the network's domains, a machine's local
		/// accounts (the network table's), a domain group's members (the directory's).</summary>
		[Fact]
		public void WindowsNetworkListsItsDomainsAMachineItsLocalAccountsAndAGroupItsMembers()
		{
			IBaseObject network = Factory.GetObject( new Uri( typeof( MicrosoftWindowsNetworkObject ), MicrosoftWindowsNetworkObject.ms_ObjectName ) );
			Assert.Equal( new string[] { "CORP" }, Names( network.GetChildren( null ) ) );

			// without a filter: shares, local users and local groups, each once
			ArrayList alAccounts = new ArrayList();
			foreach ( IBaseObject o in Machine( "fs1" ).GetChildren( null ) )
			{
				if ( o is IWindowsLocalUserObject || o is IWindowsLocalGroupObject )
				{
					alAccounts.Add( o );
				}
			}
			Assert.Equal( new string[] { "Administrator", "Administrators", "Guest", "Users" }, Names( alAccounts ) );

			IBaseObject engineers = Factory.GetObject( new Uri( typeof( WindowsDomainGroupObject ), @"CORP\Engineers" ) );
			Assert.Equal( new string[] { "alice", "bob" }, Names( engineers.GetChildren( null ) ) );
		}

		/// <summary>The names of one machine give one machine object.</summary>
		[Fact]
		public void NamesOfOneMachineGiveOneMachineObject()
		{
			// a reference made before the resolver answered reconnects to the object of the canonical name
			IBaseObject early = Factory.GetObject( new Uri( typeof( MachineObject ), "127.0.0.11" ) );
			IBaseObject machine = Machine( "fs1" );

			Assert.Equal( "fs1.corp.example", machine.Name );
			Assert.Same( machine, Machine( "files" ) );
			Assert.Same( machine, Machine( "127.0.0.11" ) );
			Assert.Equal( "fs1.corp.example", early.Name );
			// the name that opening \\fs1 by path gives the factory
			Assert.Same( machine, Machine( @"\\fs1" ) );
		}
	}
}
