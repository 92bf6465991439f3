using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using talsaTro;
using talsaTro.NetUtils;
using static RemotingTypes.Enums;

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

        /// <summary>
        /// The local path on its server of a \\server\share[\subpath] path, through the share's
        /// information; false when the share can't be read.
        /// </summary>
        public static bool LocalPathOfShare(string strUncPath, out string strLocalPath)
        {
            strLocalPath = null;
            Path path = new Path(strUncPath);
            if (!path.IsUncPath || !path.HasShare)
            {
                return false;
            }
            IntPtr pShareInfo;
            int iResult = Win32API.NetShareGetInfo(path.Server, path.Share, 502, out pShareInfo);
            if (iResult != 0 || pShareInfo == IntPtr.Zero)
            {
                Logging.LogPrintf((uint)iResult, Logging.LogSeverity.Error, "NetUtilWrapper.LocalPathOfShare: NetShareGetInfo failed for " + strUncPath);
                return false;
            }
            try
            {
                Win32API.SHARE_INFO_502 info = (Win32API.SHARE_INFO_502)Marshal.PtrToStructure(pShareInfo, typeof(Win32API.SHARE_INFO_502));
                strLocalPath = info.shi502_path;
                if (path.HasSubpath)
                {
                    strLocalPath = strLocalPath.TrimEnd('\\') + "\\" + path.Subpath.Trim('\\');
                }
            }
            finally
            {
                Win32API.NetApiBufferFree(pShareInfo);
            }
            return true;
        }

        /// <summary>
        /// Writes the lines as the file at strPath on the machine, through the machine's remote
        /// shell; false when the file can't be written.
        /// </summary>
        public static bool WriteRemoteFile(string strServer, string strPath, string strUsername, string strPassword,
            string strPPKFile, ShellType eShellType, PlatformType ePlatform, StringCollection lines)
        {
            try
            {
                NativeNetUtil.WriteRemoteFile(strServer, strPath, strUsername, strPassword, strPPKFile, eShellType, ePlatform, lines);
                return true;
            }
            catch (Exception e)
            {
                Logging.LogException(e, "NetUtilWrapper.WriteRemoteFile: " + strServer + " " + strPath);
                return false;
            }
        }

        /// <summary>
        /// The root volume of a filer, asked through its remote shell; false when it can't be had.
        /// </summary>
        public static bool GetRootVolumeOfFiler(string strFiler, string strUsername, string strPassword,
            string strPPKFile, ShellType eShellType, out string strRootVolume)
        {
            strRootVolume = null;
            try
            {
                strRootVolume = NativeNetUtil.GetRootVolumeOfFiler(strFiler, strUsername, strPassword, strPPKFile, eShellType);
                return strRootVolume != null;
            }
            catch (Exception e)
            {
                Logging.LogException(e, "NetUtilWrapper.GetRootVolumeOfFiler: " + strFiler);
                return false;
            }
        }
    }
    #endregion
}
