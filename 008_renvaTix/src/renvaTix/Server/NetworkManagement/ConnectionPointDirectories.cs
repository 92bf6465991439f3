using renvaTix.Base.Server;
using renvaTix.Threading.Win32;
using renvaTix.Configuration;
using renvaTix.Base;


using renvaTix.Transport.UNCPath.Wrapper;
using renvaTix.Configuration.Wrapper;
using renvaTix.UserAccount.Wrapper;
using dorveTec;

namespace renvaTix.Server.NetworkManagement
{
    public class ConnectionPointDirectories
    {
        public ConnectionPointDirectories()
        {
            // The native runtime is started on every construction, so it must run before any
            // native member of this type is used.
            Class.InitCRT();
        }
    }
}
