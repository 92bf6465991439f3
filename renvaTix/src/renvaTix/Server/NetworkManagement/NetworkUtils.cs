using System;
using System.Net;
using System.Net.Sockets;
using renvaTix.Server.NetworkManagement;

namespace renvaTix.Server.NetworkManagement
{
    public class NetworkUtils
    {
        /// <summary>
        /// Constructor does nothing and does not start the native runtime.
        /// </summary>
        public NetworkUtils()
        {
        }

        /// <summary>
        /// The canonical (fully qualified DNS) name of a machine; a name that DNS does not know
        /// comes back as given.
        /// </summary>
        public String CanonicalizeNetworkName(String strName)
        {
            try
            {
                return Dns.GetHostEntry(strName).HostName;
            }
            catch (SocketException)
            {
                return strName;
            }
        }
    }
}
