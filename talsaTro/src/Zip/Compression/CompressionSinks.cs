/*
 * Plugs gzip compression into .NET Remoting channels as a pair of sink providers. The client sink
 * compresses each request before the next sink sends it, then decompresses the reply. The server
 * sink decompresses each incoming request before the next sink, then compresses the response. Both
 * ends must be configured: if the peer is not sending gzip data, Decompress throws a ZipException.
 * CompressionHelper buffers each whole message in a MemoryStream.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace talsaTro.Zip.Compression
{
	#region CompressionHelper

	/// <summary>
	/// GZip of one whole message stream, as the two sinks pass it to each other.
	/// </summary>
	internal class CompressionHelper
	{
		/// <summary>
		/// Has only static methods.
		/// </summary>
		private CompressionHelper()
		{
		}

		/// <summary>
		/// The leaveOpen flag lets disposing the GZipStream write the gzip trailer without closing
		/// msOut. Position is then reset so the next reader starts at the first compressed byte.
		/// </summary>
		public static Stream Compress( Stream inStream )
		{
			MemoryStream msOut = new MemoryStream();
			using ( GZipStream gzStream = new GZipStream( msOut, CompressionMode.Compress, true ) )
			{
				inStream.CopyTo( gzStream );
			}
			msOut.Position = 0;
			return msOut;
		}

		/// <summary>
		/// The leaveOpen flag keeps inStream open. Data that is not valid gzip surfaces as
		/// InvalidDataException, which is rethrown as a ZipException.
		/// </summary>
		public static Stream Decompress( Stream inStream )
		{
			MemoryStream msOut = new MemoryStream();
			using ( GZipStream gzStream = new GZipStream( inStream, CompressionMode.Decompress, true ) )
			{
				try
				{
					gzStream.CopyTo( msOut );
				}
				catch ( InvalidDataException e )
				{
					throw new ZipException( "Not a GZip message: " + e.Message );
				}
			}
			msOut.Position = 0;
			return msOut;
		}
	}

	#endregion

	#region Client side

	/// <summary>
	/// Client end: compresses each request and decompresses each response.
	/// </summary>
	public class CompressionClientSinkProvider : IClientChannelSinkProvider
	{
		private IClientChannelSinkProvider m_next;

		/// <summary>
		/// Configuration properties and provider data are ignored.
		/// </summary>
		public CompressionClientSinkProvider( IDictionary properties, ICollection providerData )
		{
		}

		public IClientChannelSinkProvider Next
		{
			get { return m_next; }
			set { m_next = value; }
		}

		/// <summary>
		/// The next provider's sink is built first, so this sink sits in front of it in the chain.
		/// </summary>
		public IClientChannelSink CreateSink( IChannelSender channel, string url, object remoteChannelData )
		{
			IClientChannelSink nextSink = m_next.CreateSink( channel, url, remoteChannelData );
			return new CompressionClientSink( nextSink );
		}
	}

	internal class CompressionClientSink : BaseChannelSinkWithProperties, IClientChannelSink
	{
		private IClientChannelSink m_next;

		public CompressionClientSink( IClientChannelSink next )
		{
			m_next = next;
		}

		public IClientChannelSink NextChannelSink
		{
			get { return m_next; }
		}

		public void ProcessMessage( IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, 
			out ITransportHeaders responseHeaders, out Stream responseStream )
		{
			requestStream = CompressionHelper.Compress( requestStream );
			m_next.ProcessMessage( msg, requestHeaders, requestStream, out responseHeaders, out responseStream );
			// The reply is decompressed before it is returned up the chain.
			responseStream = CompressionHelper.Decompress( responseStream );
		}

		public void AsyncProcessRequest( IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream )
		{
			stream = CompressionHelper.Compress( stream );
			// Pushing this sink makes the stack call AsyncProcessResponse when the reply arrives.
			sinkStack.Push( this, null );
			m_next.AsyncProcessRequest( sinkStack, msg, headers, stream );
		}

		public void AsyncProcessResponse( IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream )
		{
			stream = CompressionHelper.Decompress( stream );
			sinkStack.AsyncProcessResponse( headers, stream );
		}

		/// <summary>
		/// Returning null makes remoting serialize into its own stream and pass that stream to
		/// ProcessMessage.
		/// </summary>
		public Stream GetRequestStream( IMessage msg, ITransportHeaders headers )
		{
			// the whole request is needed before it can be compressed
			return null;
		}
	}

	#endregion

	#region Server side

	/// <summary>
	/// Server end: decompresses each request and compresses each response.
	/// </summary>
	public class CompressionServerSinkProvider : IServerChannelSinkProvider
	{
		private IServerChannelSinkProvider m_next;

		public CompressionServerSinkProvider( IDictionary properties, ICollection providerData )
		{
		}

		public IServerChannelSinkProvider Next
		{
			get { return m_next; }
			set { m_next = value; }
		}

		public void GetChannelData( IChannelDataStore channelData )
		{
		}

		public IServerChannelSink CreateSink( IChannelReceiver channel )
		{
			IServerChannelSink nextSink = m_next.CreateSink( channel );
			return new CompressionServerSink( nextSink );
		}
	}

	internal class CompressionServerSink : BaseChannelSinkWithProperties, IServerChannelSink
	{
		private IServerChannelSink m_next;

		public CompressionServerSink( IServerChannelSink next )
		{
			m_next = next;
		}

		public IServerChannelSink NextChannelSink
		{
			get { return m_next; }
		}

		public ServerProcessing ProcessMessage( IServerChannelSinkStack sinkStack, IMessage requestMsg, 
			ITransportHeaders requestHeaders, Stream requestStream, out IMessage responseMsg, 
			out ITransportHeaders responseHeaders, out Stream responseStream )
		{
			requestStream = CompressionHelper.Decompress( requestStream );
			// Pushed so that this sink can be kept for an asynchronous response.
			sinkStack.Push( this, null );
			ServerProcessing eProcessing = m_next.ProcessMessage( sinkStack, requestMsg, requestHeaders, requestStream, 
				out responseMsg, out responseHeaders, out responseStream );
			switch ( eProcessing )
			{
				case ServerProcessing.Complete:
					sinkStack.Pop( this );
					// Only a completed call has a response stream that must be compressed for the
					// client.
					responseStream = CompressionHelper.Compress( responseStream );
					break;
				case ServerProcessing.OneWay:
					sinkStack.Pop( this );
					break;
				case ServerProcessing.Async:
					// Store keeps this sink, so AsyncProcessResponse compresses the response
					// later.
					sinkStack.Store( this, null );
					break;
			}
			return eProcessing;
		}

		public void AsyncProcessResponse( IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, 
			ITransportHeaders headers, Stream stream )
		{
			stream = CompressionHelper.Compress( stream );
			sinkStack.AsyncProcessResponse( msg, headers, stream );
		}

		public Stream GetResponseStream( IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers )
		{
			// the whole response is needed before it can be compressed
			return null;
		}
	}

	#endregion
}
