/*
 * Hosts .NET Remoting services over a compressed TCP channel. Callers queue well-known service
 * types with RegisterServiceType, then call Start, which builds the channel on ListenPort,
 * registers it and then registers every queued type. Stop unregisters only the channel and keeps
 * the queued types, so a later Start registers them again. Start and Stop lock on the instance,
 * and the service table has its own lock.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;


namespace renvaTix.Server.RemotingServices
{
    public enum DefaultPorts
    {
        /// <summary>
        /// This value is the ListenPort default that the constructor sets.
        /// </summary>
        RemotingServer = 6005
        ,ObjectFactoryClientEventPort = 6006
    }

    /// <summary>
    /// 	<para>
    /// Provides TCP communication services for remoting clients.
    /// </para>
    /// </summary>
    public class RemotingServer
    {
        private TcpChannel m_Channel;
        private int m_iListenPort;
        private Hashtable m_Services = new Hashtable();
        private bool m_bStarted;
        private bool m_bRegistered;

        public RemotingServer()
        {
            m_bStarted = false;
            m_bRegistered = false;
            m_Channel = null;
            m_iListenPort = (int)DefaultPorts.RemotingServer;
        }

        public int ListenPort
        {
            get
            {
                return m_iListenPort;
            }
            set
            {
                m_iListenPort = value;
            }
        }

        public bool IsRegistered
        {
            get
            {
                return m_bRegistered;
            }
        }

        public bool IsStarted
        {
            get
            {
                return m_bStarted;
            }
        }


        /// <summary>
        /// Types are queued only before Start, and later calls are silently ignored. Entries are
        /// keyed by the type's Name, so a second type with the same name makes Hashtable.Add throw.
        /// A null Uri falls back to that name.
        /// </summary>
        public void RegisterServiceType(Type t, string Uri, WellKnownObjectMode eMode)
        {
            if (!IsStarted)
            {
                lock (m_Services.SyncRoot)
                {
                    m_Services.Add(t.Name, new WellKnownServiceTypeEntry(t, Uri == null ? t.Name : Uri, eMode));
                }
            }
        }

        public void Start()
        {
            lock (this)
            {
                if (m_bStarted) return; //already started
                talsaTro.Zip.Compression.CompressionServerSinkProvider ServerSinkProvider = new talsaTro.Zip.Compression.CompressionServerSinkProvider(null, null);
                talsaTro.Zip.Compression.CompressionClientSinkProvider ClientSinkProvider = new talsaTro.Zip.Compression.CompressionClientSinkProvider(null, null);
                BinaryClientFormatterSinkProvider BinaryClientSinkProvider = new BinaryClientFormatterSinkProvider();
                // On the client side the binary formatter serializes first, and the compression
                // sink then compresses the bytes on their way out.
                BinaryClientSinkProvider.Next = ClientSinkProvider;

                // Low: a caller's message may carry plain serializable values, never object references or
                // delegates, since anyone who reaches the port can send one.
                System.Runtime.Serialization.Formatters.TypeFilterLevel level = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
                // create a new server channel, adding the compression sink
                Hashtable ht = new Hashtable();
                // The port is read only here, so a change to ListenPort after Start takes effect
                // only after Stop and a new Start.
                ht["port"]=m_iListenPort;
                BinaryServerFormatterSinkProvider BinaryServerSinkProvider=new BinaryServerFormatterSinkProvider();
                BinaryServerSinkProvider.TypeFilterLevel = level;

                // The server chain runs the other way: incoming bytes are decompressed before the
                // binary formatter deserializes them.
                ServerSinkProvider.Next = BinaryServerSinkProvider; 
                m_Channel = new TcpChannel(ht, BinaryClientSinkProvider, ServerSinkProvider);

                RemotingConfiguration.CustomErrorsEnabled(false);

                //register the channel
                ChannelServices.RegisterChannel(m_Channel);

                // The channel is registered before the types, so the queued services are exposed
                // through this channel.
                m_bStarted = true;

                lock (m_Services.SyncRoot)
                {
                    //register well known object types
                    foreach (WellKnownServiceTypeEntry entry in m_Services.Values)
                    {
                        RemotingConfiguration.RegisterWellKnownServiceType(entry.ObjectType, entry.ObjectUri, entry.Mode);
                    }
                }

                m_bRegistered = true;
            }
        }

        //unregister callers, but don't remove them from the list
        public void Stop()
        {
            lock (this)
            {
                // Calling Stop when the server is not started does nothing. The flags are cleared
                // only when a channel exists.
                if (!m_bStarted) return;

                if (m_Channel != null)
                {
                    ChannelServices.UnregisterChannel(m_Channel);
                    m_Channel = null;
                    m_bRegistered = false;
                    m_bStarted = false;
                }
            }
        }
    }
}
