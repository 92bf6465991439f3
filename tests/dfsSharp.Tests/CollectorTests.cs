/*
 * Tests the collector's object factory, the namespace roots store it reads and writes, and the
 * splitting of UNC paths. The factory test shows that objects are cached by Uri without regard to
 * letter case. The store test builds a root holding a folder, a link and a second target, then
 * renames and commits it. It then reads everything back through a new factory, deletes the root
 * and queries the targets table directly to see that the rows went with it.
 */
using System;
using System.Collections;
using renvaTix.Server.DataCollector;
using talsaTro.ADO;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The data collector's ObjectFactory and the paths it splits.
	/// </summary>
	public class CollectorTests
	{
		/// <summary>
		/// The two Uris differ only in case, and Assert.Same requires one instance for both; Name
		/// keeps the case of the first request.
		/// </summary>
		[Fact]
		public void FactoryGivesOneObjectForUrisThatDifferOnlyInCase()
		{
			ObjectFactory factory = new ObjectFactory();

			BaseObject boLower = factory.GetObject( new Uri( typeof( WindowsShareObject ), @"\\server\share" ) );
			BaseObject boUpper = factory.GetObject( new Uri( typeof( WindowsShareObject ), @"\\SERVER\SHARE" ) );

			Assert.Same( boLower, boUpper );
			Assert.Equal( "share", boLower.Name );
		}

		/// <summary>
		/// Scans the children of the "Namespace Roots" object and compares RootName with ==, which
		/// is ordinal and case-sensitive; returns null when no root matches, which the deletion
		/// check below relies on.
		/// </summary>
		static INamespaceRootObject RootNamed( ObjectFactory factory, string strName )
		{
			IBaseObject roots = factory.GetObject( new Uri( typeof( NamespaceRootsObject ), "Namespace Roots" ) );
			foreach ( INamespaceRootObject root in roots.GetChildren( null ) )
			{
				if ( root.RootName == strName )
				{
					return root;
				}
			}
			return null;
		}

		/// <summary>The namespace roots store in the database sx (db/setup.sh makes it).</summary>
		[Fact]
		public void NamespaceStoreCreatesRenamesReadsBackAndDeletes()
		{
			// A GUID in "N" format keeps the name unique across runs, so the duplicate AddRoot
			// below fails only because of this test's own root.
			string strName = "root-" + Guid.NewGuid().ToString( "N" );
			ObjectFactory factory = new ObjectFactory();
			INamespaceRootsObject roots = (INamespaceRootsObject)factory.GetObject( new Uri( typeof( NamespaceRootsObject ), "Namespace Roots" ) );
			INamespaceRootObject root = roots.AddRoot( strName );
			// The same name a second time is refused by the store and surfaces as
			// NStoredProcedureException.
			Assert.Throws<NStoredProcedureException>( () => roots.AddRoot( strName ) );

			INamespaceFolderObject folder = root.RootFolder.AddSubFolder( "folder" );
			INamespaceLinkObject link = folder.AddLink( "link", new string[] { @"\\server\share" } );
			link.AddTarget( @"\\other\share" );
			// The new name reaches the database only through Commit; the lookup below finds the
			// root only by that name.
			root.RootName = strName + "-renamed";
			( (BaseObject)root ).Commit();

			// A second factory reads everything back from the database.
			INamespaceRootObject rootBack = RootNamed( new ObjectFactory(), strName + "-renamed" );
			// Assert.Single checks that there is exactly one child and returns it.
			INamespaceFolderObject folderBack = (INamespaceFolderObject)Assert.Single( rootBack.RootFolder.GetChildren( null ) );
			Assert.Equal( "folder", folderBack.FolderName );
			INamespaceLinkObject linkBack = (INamespaceLinkObject)Assert.Single( folderBack.GetChildren( null ) );
			Assert.Equal( "link", linkBack.LinkName );
			ArrayList alTargets = linkBack.GetChildren( null );
			// One target from AddLink plus one from AddTarget; their order is not checked, hence
			// Contains over both paths.
			Assert.Equal( 2, alTargets.Count );
			Assert.Contains( @"\\other\share", new string[] { ( (INamespaceTargetObject)alTargets[0] ).Path, ( (INamespaceTargetObject)alTargets[1] ).Path } );

			rootBack.DeleteResource();
			Assert.Null( RootNamed( new ObjectFactory(), strName + "-renamed" ) );
			using ( NamespaceTargetsTable targets = new NamespaceTargetsTable() )
			{
				// Filters rows by the link's numeric id, parsed from its Uri's InstanceData, to
				// show that deleting the root removed the target rows too.
				targets.Criteria = string.Format( "{0} = {1}", NamespaceTargetsTable.ms_fld_namespacefolders_id, int.Parse( linkBack.Id.InstanceData ) );
				targets.Query();
				Assert.Equal( 0, targets.RecordCount );
			}
		}

		[Fact]
		public void PathSplitsUncPathIntoServerShareAndSubpath()
		{
			talsaTro.Path path = new talsaTro.Path( @"\\server\share\dir\file.txt" );

			Assert.True( path.IsUncPath );
			Assert.Equal( "server", path.Server );
			Assert.Equal( "share", path.Share );
			// The subpath is what follows the share, without a leading backslash.
			Assert.Equal( @"dir\file.txt", path.Subpath );
			// A path ending at the share has no subpath, and one ending at the server has no
			// share.
			Assert.False( new talsaTro.Path( @"\\server\share" ).HasSubpath );
			Assert.False( new talsaTro.Path( @"\\server" ).HasShare );
		}
	}
}
