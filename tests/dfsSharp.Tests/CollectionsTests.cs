using talsaTro.Collections;
using Xunit;

namespace dfsSharp.Tests
{
	public class CollectionsTests
	{
		[Fact]
		public void CaseInsensitiveHashtableFindsStringKeyInOtherCaseAndTypeKey()
		{
			CaseInsensitiveHashtable table = new CaseInsensitiveHashtable( 4 );
			table[ "\\\\Server1\\Share" ] = 1;
			table[ typeof( string ) ] = 2;

			Assert.Equal( 1, table[ "\\\\SERVER1\\share" ] );
			Assert.Equal( 2, table[ typeof( string ) ] );
			Assert.Null( table[ typeof( int ) ] );
			Assert.Null( table[ "\\\\Server2\\Share" ] );
		}
	}
}
