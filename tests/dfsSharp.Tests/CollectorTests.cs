using System;
using System.Threading;
using renvaTix.Server.DataCollector;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The data collector's ObjectFactory and the paths it splits.
	/// </summary>
	public class CollectorTests
	{
		[Fact]
		public void FactoryGivesOneObjectForUrisThatDifferOnlyInCase()
		{
			ObjectFactory factory = new ObjectFactory();

			BaseObject boLower = factory.GetObject( new Uri( typeof( WindowsShareObject ), @"\\server\share" ) );
			BaseObject boUpper = factory.GetObject( new Uri( typeof( WindowsShareObject ), @"\\SERVER\SHARE" ) );

			Assert.Same( boLower, boUpper );
			Assert.Equal( "share", boLower.Name );
		}

		[Fact]
		public void MachineKnownUnderAnotherNameIsSupersededAndCreatedAgain()
		{
			ObjectFactory factory = new ObjectFactory();
			// DNS gives this name back in lower case, so the resolver supersedes the first object.
			Uri uri = new Uri( typeof( MachineObject ), "LOCALHOST" );
			BaseObject boFirst = factory.GetObject( uri );

			BaseObject boNext = boFirst;
			for ( int i = 0; i < 500 && boNext == boFirst; i++ )
			{
				Thread.Sleep( 10 );
				boNext = factory.GetObject( uri );
			}

			Assert.NotSame( boFirst, boNext );
			Assert.Equal( "localhost", boNext.Name );
			// A reference to the superseded object reconnects to the new one.
			Assert.Equal( "localhost", boFirst.Name );
		}

		[Fact]
		public void OpenByPathGivesTheShareOfAUncPath()
		{
			ObjectFactory factory = new ObjectFactory();

			BaseObject bo = factory.GetObjectByName( @"\\server\share", TypeHint.Path );

			Assert.IsType<WindowsShareObject>( bo );
			Assert.Null( factory.GetObjectByName( @"\\server\share\dir", TypeHint.Path ) );
		}

		[Fact]
		public void PathSplitsUncPathIntoServerShareAndSubpath()
		{
			talsaTro.Path path = new talsaTro.Path( @"\\server\share\dir\file.txt" );

			Assert.True( path.IsUncPath );
			Assert.Equal( "server", path.Server );
			Assert.Equal( "share", path.Share );
			Assert.Equal( @"dir\file.txt", path.Subpath );
			Assert.False( new talsaTro.Path( @"\\server\share" ).HasSubpath );
			Assert.False( new talsaTro.Path( @"\\server" ).HasShare );
		}
	}
}
