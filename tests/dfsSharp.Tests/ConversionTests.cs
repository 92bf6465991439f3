/*
 * Tests moving namespaces between the roots store and two outside forms: a DFS namespace loaded
 * from a UNC path, and automap text files, including one written over NFS. Each test makes
 * throwaway roots with NewRoot and deletes them in finally, so the store is left as it was.
 * Namespaces are compared as lines of a slash-separated link path, a tab and one target, either
 * through NamespaceAsStringCollection or through NamespaceDiff. Both sides are sorted first so
 * that output order does not matter.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using dfsSharp.Server.DataCollector;
using dfsSharp.Server.RemotingServices;
using renvaTix.Server.DataCollector;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// Namespace conversion. A DFS namespace of the network table (\\fs1\dfs) and automap files
	/// go into and out of the namespace roots store (database sx).
	/// </summary>
	public class ConversionTests
	{
		/// <summary>
		/// The GUID suffix keeps root names from colliding with earlier runs or with the other root
		/// made in the same test.
		/// </summary>
		static INamespaceRootObject NewRoot( ObjectFactory factory )
		{
			INamespaceRootsObject roots = (INamespaceRootsObject)factory.GetObject( new Uri( typeof( NamespaceRootsObject ), "Namespace Roots" ) );
			return roots.AddRoot( "conversion-" + Guid.NewGuid().ToString( "N" ) );
		}

		/// <summary>
		/// Copies to an array and sorts ordinally, so comparisons depend neither on the order the
		/// converter or diff emits lines nor on the current culture.
		/// </summary>
		static string[] Sorted( StringCollection lines )
		{
			string[] astrLines = new string[ lines.Count ];
			lines.CopyTo( astrLines, 0 );
			Array.Sort( astrLines, StringComparer.Ordinal );
			return astrLines;
		}

		[Fact]
		public void DfsNamespaceLoadsAndDiffsAgainstAChangedCopy()
		{
			ObjectFactory factory = SxObjectFactoryServer.FactorySingleton;
			INamespaceRootObject root = NewRoot( factory );
			INamespaceRootObject copy = NewRoot( factory );
			try
			{
				DFSNamespaceConverter.Load( factory, root, @"\\fs1\dfs" );
				// One line per link target: "/projects/alpha" has two targets, so it appears
				// twice.
				Assert.Equal( new string[] { "/data\t\\\\fs1\\data", "/projects/alpha\t\\\\filer1\\vol1\\eng",
					"/projects/alpha\t\\\\fs1\\projects\\alpha", "/projects/beta\t\\\\fs1\\projects\\beta" },
					Sorted( NISNamespaceConverter.NamespaceAsStringCollection( root ) ) );

				// The copy is loaded from the same namespace; then the "beta" link under
				// "projects" is deleted and a "tools" link is added at the top, so the diff has
				// exactly one line on each side.
				DFSNamespaceConverter.Load( factory, copy, @"\\fs1\dfs" );
				INamespaceFolderObject projects = (INamespaceFolderObject)BaseObjectHelpers.GetChildByTypeAndName( copy.RootFolder, typeof( INamespaceFolderObject ), "projects" );
				( (INamespaceLinkObject)BaseObjectHelpers.GetChildByTypeAndName( projects, typeof( INamespaceLinkObject ), "beta" ) ).DeleteResource();
				copy.RootFolder.AddLink( "tools", new string[] { @"\\fs1\data\tools" } );

				StringCollection missing, extra;
				// As the asserts show, missing holds lines of root that copy lacks, and extra
				// holds lines of copy that root lacks.
				NamespaceDiff.Diff( root, copy, out missing, out extra );
				Assert.Equal( new string[] { "/projects/beta\t\\\\fs1\\projects\\beta" }, Sorted( missing ) );
				Assert.Equal( new string[] { "/tools\t\\\\fs1\\data\\tools" }, Sorted( extra ) );
			}
			finally
			{
				// Runs even when an assertion fails, so no test roots stay in the store.
				root.DeleteResource();
				copy.DeleteResource();
			}
		}

		[Fact]
		public void AutomapFileStoresAndLoadsBack()
		{
			ObjectFactory factory = SxObjectFactoryServer.FactorySingleton;
			INamespaceRootObject root = NewRoot( factory );
			INamespaceRootObject back = NewRoot( factory );
			string strDir = Path.Combine( Path.GetTempPath(), "automap-" + Guid.NewGuid().ToString( "N" ) );
			// The "maps" folder is where the NFS store below is expected to write its file.
			Directory.CreateDirectory( Path.Combine( strDir, "maps" ) );
			try
			{
				// Two host:path targets on one link check that several targets survive the file
				// round trip.
				root.RootFolder.AddSubFolder( "eng" ).AddLink( "tools", new string[] { "nfs1:/export/tools", "filer1:/vol/vol1/tools" } );
				root.RootFolder.AddLink( "home", new string[] { "nfs1:/export/home" } );
				string strFile = Path.Combine( strDir, "auto.local" );
				NISNamespaceConverter.Store( root, strFile );
				// The comment appended after Store must be skipped by Load, since the diff has to
				// be empty in both directions.
				File.AppendAllText( strFile, "# comment line\n" );

				NISNamespaceConverter.Load( back, strFile );
				StringCollection missing, extra;
				NamespaceDiff.Diff( root, back, out missing, out extra );
				Assert.Empty( missing );
				Assert.Empty( extra );

				// An NFS path goes through the machine's remote shell; this test's own network table
				// exports the folder "maps".
				File.WriteAllText( Path.Combine( strDir, "network.tbl" ), "machine nfs1 127.0.0.13 - CORP 500 4.17 0x00009803 -\nexport nfs1 /export/maps maps\n" );
				Environment.SetEnvironmentVariable( "DFSSHARP_NETWORK_TABLE", Path.Combine( strDir, "network.tbl" ) );
				try
				{
					NISNamespaceConverter.Store( root, "nfs1:/export/maps/auto.nfs" );
				}
				finally
				{
					// Reset in finally so that later tests do not pick up this table.
					Environment.SetEnvironmentVariable( "DFSSHARP_NETWORK_TABLE", null );
				}
				StringCollection nfsLines = new StringCollection();
				nfsLines.AddRange( File.ReadAllLines( Path.Combine( strDir, "maps", "auto.nfs" ) ) );
				// The file written over NFS must hold the same lines as the in-memory namespace,
				// order aside.
				Assert.Equal( Sorted( NISNamespaceConverter.NamespaceAsStringCollection( root ) ), Sorted( nfsLines ) );
			}
			finally
			{
				root.DeleteResource();
				back.DeleteResource();
				// Recursive, so the maps folder and both automap files go too.
				Directory.Delete( strDir, true );
			}
		}
	}
}
