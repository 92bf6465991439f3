using renvaTix.Configuration.Wrapper;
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
    }
}
