using renvaTix.Base.Server;
using renvaTix.Base;
using dorveTec;

namespace renvaTix.Server.NetworkManagement
{
    public class MachineExports
    {
        public MachineExports()
        {
            // Starts the native runtime before any export lookup on this object.
            Class.InitCRT();
        }
    }
}
