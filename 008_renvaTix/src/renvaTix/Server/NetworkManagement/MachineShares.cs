using renvaTix.Configuration.Ini;
using dorveTec;

namespace renvaTix.Server.NetworkManagement
{
    public class MachineShares
    {
        public MachineShares()
        {
            // Starts the native runtime before any share lookup on this object.
            Class.InitCRT();
        }
    }
}
