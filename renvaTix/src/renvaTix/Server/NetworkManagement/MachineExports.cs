using System;
using System.Collections.Specialized;
using talsaTro.ErrorHandling;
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

        /// <summary>
        /// The NFS exports of a machine, each as server:/path. The second argument is the share
        /// lister's flag for administrative shares; exports have no such form, so it leaves the list as it is.
        /// </summary>
        public StringCollection Get(String strMachineName, bool bIncludeHidden)
        {
            StringCollection scExports = new StringCollection();
            try
            {
                foreach (String strPath in NativeNetwork.ListExports(strMachineName))
                {
                    scExports.Add(strMachineName + ":" + strPath);
                }
            }
            catch (Exception e)
            {
                throw new ListExportsException(String.Format("Listing the exports of {0} failed", strMachineName), e);
            }
            return scExports;
        }
    }
}
