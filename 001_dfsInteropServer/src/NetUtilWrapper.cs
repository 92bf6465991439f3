using System.Runtime.CompilerServices;

namespace dfsInterop.Server
{
    #region managed code
    /// <summary>
    /// Holds no state and does not initialize the CRT.
    /// </summary>
    public class NetUtilWrapper
    {
        public NetUtilWrapper()
        {
        }
    }
    #endregion
}
