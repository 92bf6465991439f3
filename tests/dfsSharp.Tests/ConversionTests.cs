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
	/// Job J14: namespace conversion. A DFS namespace of the network table (\\fs1\dfs) and automap files
	/// go into and out of the namespace roots store (database sx).
	/// </summary>
	public class ConversionTests
	{
		static INamespaceRootObject NewRoot( ObjectFactory factory )
		{
			INamespaceRootsObject roots = (INamespaceRootsObject)factory.GetObject( new Uri( typeof( NamespaceRootsObject ), "Namespace Roots" ) );
			return roots.AddRoot( "conversion-" + Guid.NewGuid().ToString( "N" ) );
		}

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
				Assert.Equal( new string[] { "/data\t\\\\fs1\\data", "/projects/alpha\t\\\\filer1\\vol1\\eng",
					"/projects/alpha\t\\\\fs1\\projects\\alpha", "/projects/beta\t\\\\fs1\\projects\\beta" },
					Sorted( NISNamespaceConverter.NamespaceAsStringCollection( root ) ) );

				DFSNamespaceConverter.Load( factory, copy, @"\\fs1\dfs" );
				INamespaceFolderObject projects = (INamespaceFolderObject)BaseObjectHelpers.GetChildByTypeAndName( copy.RootFolder, typeof( INamespaceFolderObject ), "projects" );
				( (INamespaceLinkObject)BaseObjectHelpers.GetChildByTypeAndName( projects, typeof( INamespaceLinkObject ), "beta" ) ).DeleteResource();
				copy.RootFolder.AddLink( "tools", new string[] { @"\\fs1\data\tools" } );

				StringCollection missing, extra;
				NamespaceDiff.Diff( root, copy, out missing, out extra );
				Assert.Equal( new string[] { "/projects/beta\t\\\\fs1\\projects\\beta" }, Sorted( missing ) );
				Assert.Equal( new string[] { "/tools\t\\\\fs1\\data\\tools" }, Sorted( extra ) );
			}
			finally
			{
				root.DeleteResource();
				copy.DeleteResource();
			}
		}
	}
}
