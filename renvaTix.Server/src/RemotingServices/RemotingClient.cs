/*
 * Connects to remote services over a TCP remoting channel and exposes the object factory to local
 * code. RemotingClient registers the client channel on first use, guarded by a static flag, then
 * lazily builds the remote proxy from protocol, server, port and service name. ObjectFactoryClient
 * wraps each object it returns in a RemotedObjectProxy whose reconnector is its own
 * ReconnectObject. It also relays server messages: the server calls ProcessMessage, which queues
 * them, and a background thread delivers the queue to local subscribers every 250 ms.
 */
using renvaTix.Server.DataCollector;

namespace renvaTix.Server.RemotingServices
{
	using System;
	using System.Threading;
	using System.Collections;
	using System.Runtime.Remoting.Channels.Tcp;
	using System.Runtime.Remoting.Channels;
	using talsaTro.Zip.Compression;

	/// <summary>
	/// RemotingClient is the base class of all remoting clients used to connect to the various renvaTixServer services.
	/// </summary>
	public abstract class RemotingClient : System.MarshalByRefObject
	{
		/// <summary>
		/// This flag is static and shared by all clients, so only the first RemoteService access of
		/// any instance registers the channel.
		/// </summary>
		private static bool s_bInitialized = false;
		private object m_RemoteService = null;
		private string m_strRemoteServiceUri = null;

		private string		m_strProtocol = "tcp";
		private int			m_iServerPort = (int)DefaultPorts.RemotingServer;
		private int			m_iEventPort = (int)DefaultPorts.ObjectFactoryClientEventPort;
		private string		m_strServer = "127.0.0.1";

		#region Virtual Functions

		protected abstract Type GetRemoteServiceType();

		#endregion

		public RemotingClient() { }

		#region Properties
		public string Protocol
		{
			get { return (m_strProtocol);}
			set { m_strProtocol = value; }
		}
						
		public int ServerPort
		{
			get { return (m_iServerPort); }
			set { m_iServerPort = value; }
		}

		public int EventPort
		{
			get { return (m_iEventPort); }
			set { m_iEventPort = value; }
		}

		public string RemoteServiceUri
		{
			get { return (m_strRemoteServiceUri); }
			set { m_strRemoteServiceUri = value; }
		}

		public string ServerName
		{
			set { m_strServer = value; }
			get { return (m_strServer); }
		}

		protected object RemoteService
		{
			get
			{
				// The proxy is created on first access only. Later changes to Protocol,
				// ServerName, ServerPort or RemoteServiceUri take effect only after RemoteService
				// is set to null.
				if (m_RemoteService == null)
				{
					// Create and register the client side channel.  The client end of the channel requires a compression
					// sink.
					if (!s_bInitialized)
					{
						CompressionClientSinkProvider cliSinkProvider = new CompressionClientSinkProvider(null, null);
						BinaryClientFormatterSinkProvider formatterSink = new BinaryClientFormatterSinkProvider();
						// Chaining the compression sink after the binary formatter means messages
						// are serialized first and then compressed before sending.
						formatterSink.Next = cliSinkProvider;
						TcpChannel ch = new TcpChannel(null, formatterSink, null);
						ChannelServices.RegisterChannel(ch);
						s_bInitialized = true;
					}

					// Get a reference to the remote object.
					//
					string strURL;
					Type remoteObjectType;

					strURL = this.GetServerObjectUrl();
					remoteObjectType = this.GetRemoteServiceType();

					// GetObject only builds a proxy for the URL; no call reaches the server until
					// a member is used.
					m_RemoteService = Activator.GetObject(remoteObjectType, strURL);
				}

				return (m_RemoteService);
			}
			set
			{
				m_RemoteService = value;
			}
		}
		#endregion

		#region Helpers
		private string GetServerObjectUrl()
		{
			return (string.Format("{0}://{1}:{2}/{3}", this.Protocol, this.ServerName, this.ServerPort, this.RemoteServiceUri));
		}
		#endregion

		#region Overrides
		public override object InitializeLifetimeService()
		{
			// Returning null designates an infinite non-expiring lease.
			// We must therefore ensure that RemotingClient objects are 
			// destroyed when they are no longer needed.
			return (null);
		}
		#endregion
	}

	/// <summary>
	/// ObjectFactoryClient
	/// </summary>
	public class ObjectFactoryClient : RemotingClient
	{
		private MessageArrivedHandler  messageArrivedHandlers;


		#region Constructor(s)

		public ObjectFactoryClient()
		{
			this.RemoteServiceUri = "ObjectFactory";
			// The worker thread starts with the client and loops forever. As a background thread
			// it does not keep the process alive.
			m_workerThread = new System.Threading.Thread(new System.Threading.ThreadStart(WorkerThreadProc));
			m_workerThread.IsBackground = true;
			m_workerThread.Start();
		}
		#endregion

		#region Properties

		public event MessageArrivedHandler MessageArrived
		{
			add
			{
				// The client subscribes ProcessMessage to the server only when the first local
				// handler is added, and unsubscribes when the handler list becomes empty again.
				bool firstAttach = false;
				if ( this.messageArrivedHandlers == null )
				{
					firstAttach = true;
				}
				this.messageArrivedHandlers += value; 
				if (this.messageArrivedHandlers != null)
				{
					if (firstAttach)
					{
						IObjectFactoryServer server = this.RemoteService as IObjectFactoryServer;
						if (server != null)
						{
							server.MessageArrived += new MessageArrivedHandler(this.ProcessMessage);
						}
					}
				}
			}
			remove
			{
				this.messageArrivedHandlers -= value; 
				if (this.messageArrivedHandlers == null)
				{
					IObjectFactoryServer server = this.RemoteService as IObjectFactoryServer;
					if (server != null)
					{
						server.MessageArrived -= new MessageArrivedHandler(this.ProcessMessage);
					}
				}
			}

		}
		public IObjectFactoryServer ObjectFactoryService
		{
			get	{ return ((IObjectFactoryServer)this.RemoteService); }
			set	{ this.RemoteService = value; }
		}
		#endregion

		#region Data Members

		private System.Threading.Thread		m_workerThread;
		private object						m_lockMessaging = new object();
		private ArrayList					m_ReceivedMessages = new ArrayList();

		#endregion

		#region Public Functions

		/// <summary>
		/// GetObject
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public IBaseObject GetObject(renvaTix.Server.DataCollector.Uri uri)
		{
			IBaseObject obj;

			// A null uri means the factory's root object.
			if (uri == null)
			{
				obj = this.ObjectFactoryService.RootObject;
			}
			else
			{
				obj = this.ObjectFactoryService.GetObject(uri);
			}

			if (obj != null)
			{
				// Wrap the object with a Remoting OBject
				RemotedObjectReconnector reconnector = new RemotedObjectReconnector(this.ReconnectObject);
				RemotedObjectProxy proxy = new RemotedObjectProxy(obj, reconnector);
				obj = (IBaseObject)proxy.GetTransparentProxy();
			}
			return (obj);
		}

		public IBaseObject GetObjectByName(string sName)
		{
			IBaseObject obj = this.ObjectFactoryService.GetObjectByName(sName, TypeHint.Path);

			if (obj != null)
			{
				// Wrap the object with a Remoting OBject
				RemotedObjectProxy proxy = new RemotedObjectProxy(obj, new RemotedObjectReconnector(this.ReconnectObject));
				obj = (IBaseObject)proxy.GetTransparentProxy();
			}
			return (obj);
		}

		private void VerifyAssembly(IBaseObject obj, bool bLogOnMismatch, bool bThrowOnMismatch)
		{
			if (obj != null)
			{
				// Compares the full name of the local assembly that defines obj's type with the
				// assembly string the object reports. The flags choose logging, throwing, both or
				// neither on a mismatch.
				string strLocalAssembly = System.Reflection.Assembly.GetAssembly(obj.GetType()).FullName;
				if (!strLocalAssembly.Equals(obj.AssemblyVersion))
				{
					string strMsg = string.Format("Remoting Assembly version '{0}' not maching server version '{1}'", strLocalAssembly, obj.AssemblyVersion);
					if (bLogOnMismatch)
						talsaTro.Logging.PrintWarning(strMsg);
					if (bThrowOnMismatch)
						throw new System.ApplicationException(strMsg);
				}
			}
		}

		public IBaseObject ReconnectObject(renvaTix.Server.DataCollector.Uri uri)
		{
			if (uri == null)
			{
				// Clearing the service makes the next RemoteService access build a new proxy, so
				// the root is fetched through a fresh one.
				this.ObjectFactoryService = null;
			}
			return (GetObject(uri));
		}

		public void RefreshObject(renvaTix.Server.DataCollector.Uri uri)
		{
			this.ObjectFactoryService.RefreshObject(uri);
		}
		#endregion

		#region Protected Functions

		protected override Type GetRemoteServiceType()
		{
			return (typeof(IObjectFactoryServer));
		}

		#endregion

		#region Message Processing
		public void ProcessMessage(renvaTix.Server.DataCollector.Message msg)
		{
			// Only queues the message, so the calling server does not wait for local handlers.
			lock(this.m_lockMessaging)
			{
					this.m_ReceivedMessages.Add(msg);
			}
		}
		public void WorkerThreadProc()
		{
			while(true)
			{
				try
				{
					if (this.m_ReceivedMessages.Count > 0)
					{
						// Don't hold the lock this way while we process the messages.
						ArrayList copyList;
						// Swapping in a new list under the lock lets ProcessMessage keep queueing
						// while this batch is delivered outside the lock.
						lock(this.m_lockMessaging)
						{
							copyList = this.m_ReceivedMessages;
							this.m_ReceivedMessages = new ArrayList();
						}
						foreach (renvaTix.Server.DataCollector.Message msg in copyList)
						{
							// Messages are delivered in arrival order. The whole loop body sits in
							// one try, so an exception from a handler abandons the rest of this
							// batch, and the empty catch discards it.
							this.messageArrivedHandlers(msg);
						}
					}
				}
				catch (System.Exception)
				{
				}
				// The thread sleeps 250 ms after every pass, whether or not messages were found.
				System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(250));
			}
		}
		#endregion
	}
}
