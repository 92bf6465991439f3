/*
 * Tests three library utilities. DistinguishedName converts between LDAP DNs and slash-separated
 * display paths. Agent Uris carry an agent type and a machine name in their instance data. A
 * replication exception puts its error code into its message and, like a commit exception wrapping
 * it, survives binary serialization as a remoting client receives it.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using dfsSharp.Server.DataCollector;
using dfsSharp.Server.RemotingServices;
using RemotingTypes;
using RemotingTypes.ErrorHandling;
using talsaTro.DirectoryServices;
using talsaTro.ErrorHandling;
using Xunit;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Tests
{
	/// <summary>
	/// The library utilities of talsaTro and RemotingTypes.
	/// </summary>
	public class UtilityTests
	{
		[Fact]
		public void DistinguishedNameParsesFormatsBackAndRefusesADoubledSlash()
		{
			DistinguishedName dn = new DistinguishedName();
			dn.DN = "CN=Bob,OU=Sales,DC=corp,DC=example";
			// The DC parts, joined by dots, form the first segment, then the remaining values from
			// the outermost inward; ParentDN drops only the first component.
			Assert.Equal( "corp.example/Sales/Bob", dn.DisplayPath );
			Assert.Equal( "OU=Sales,DC=corp,DC=example", dn.ParentDN );

			DistinguishedName back = new DistinguishedName();
			back.DisplayPath = dn.DisplayPath;
			// Going back, every segment after the domain becomes an OU, so the original CN does
			// not survive the round trip.
			Assert.Equal( "OU=Bob,OU=Sales,DC=corp,DC=example", back.DN );
			back.DisplayPath = "sales.corp.example/East";
			// AppendChild puts the new component in front, as the most specific part of the DN.
			back.AppendChild( "CN", "Team" );
			Assert.Equal( "CN=Team,OU=East,DC=sales,DC=corp,DC=example", back.DN );

			// A doubled slash is an empty segment and is refused; the exception keeps the input in
			// InputStr, and DN is left empty.
			StringFormatException e = Assert.Throws<StringFormatException>( () => back.DisplayPath = "corp.example/Sales//Bob" );
			Assert.Equal( "corp.example/Sales//Bob", e.InputStr );
			Assert.Equal( "", back.DN );
		}

		[Fact]
		public void AgentUriCarriesTypeAndMachineThroughItsText()
		{
			// as the agent management dialog names an agent
			Uri uri = new Uri( "dfsSharp.Server.DataCollector.AgentObject", UriHelpers.CreateAgentUriInstanceData( Enums.AgentType.Replication, "fs1" ) );

			// Rebuilt from its text alone, so agent type and machine must both be recoverable from
			// ToString.
			Uri back = new Uri( uri.ToString() );
			Assert.Equal( Enums.AgentType.Replication, UriHelpers.GetAgentTypeFromAgentUri( back ) );
			Assert.Equal( "fs1", UriHelpers.GetMachineNameFromAgentUri( back ) );
		}

		[Fact]
		public void ErrorCodeIsFormattedIntoTheMessageAndCrossesTheWire()
		{
			SnapshotsInUseObject snapshots = (SnapshotsInUseObject)SxObjectFactoryServer.FactorySingleton.GetObject( new Uri( typeof( SnapshotsInUseObject ), SnapshotsInUseObject.ms_ObjectName ) );

			// An empty second argument is refused with ARG_ERROR, and HRESULT is compared as uint.
			SnapshotBasedReplicationException e = Assert.Throws<SnapshotBasedReplicationException>( () => snapshots.DestroySnapshot( "1", "" ) );
			Assert.Equal( (uint)ErrorCodes.ARG_ERROR, e.HRESULT );
			// The message is the error text, a newline, then the code after "HResult Value:".
			Assert.Equal( "An Empty Policy URI was passed" + Environment.NewLine + "HResult Value: 3774808321", e.Message );

			// a remoting client receives it serialized
			MemoryStream stream = new MemoryStream();
			// Serialized in memory with BinaryFormatter, as remoting does; SnapshotId must be
			// serialized for the check below to pass.
			new BinaryFormatter().Serialize( stream, e );
			stream.Position = 0;
			SnapshotBasedReplicationException received = (SnapshotBasedReplicationException)new BinaryFormatter().Deserialize( stream );
			Assert.Equal( e.Message, received.Message );
			Assert.Equal( "1", received.SnapshotId );

			// and so does the error of a commit that wraps it, as SetProperties throws it
			stream.SetLength( 0 );
			// SetLength(0) above truncates the stream and sets its position to zero; otherwise
			// this object would follow the first, and reading from zero would return the first
			// again.
			new BinaryFormatter().Serialize( stream, new ObjectCommitOperationException( "policy", e ) );
			stream.Position = 0;
			ObjectCommitOperationException commit = (ObjectCommitOperationException)new BinaryFormatter().Deserialize( stream );
			Assert.Equal( "policy", commit.ObjectUri );
			// The wrapped exception comes back through AllatorException with its own fields
			// intact.
			Assert.Equal( "1", ( (SnapshotBasedReplicationException)commit.AllatorException ).SnapshotId );
		}
	}
}
