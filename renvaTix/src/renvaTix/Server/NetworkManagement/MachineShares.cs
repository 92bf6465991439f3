using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using talsaTro.ErrorHandling;
using talsaTro.NetUtils;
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

        /// <summary>
        /// The disk shares of a machine (NetShareEnum), each as \\server\share. The administrative
        /// shares (STYPE_SPECIAL: C$, ADMIN$) are left out unless bIncludeSpecial is set; other hidden
        /// shares (a name ending in $) are listed, and WindowsShareObject.Hidden tells them apart.
        /// </summary>
        public StringCollection Get(String strMachineName, bool bIncludeSpecial)
        {
            StringCollection scShares = new StringCollection();
            IntPtr pBuffer;
            int iEntriesRead, iTotalEntries, iResumeHandle = 0;

            int iResult = Win32API.NetShareEnum(strMachineName, 1, out pBuffer, -1, out iEntriesRead, out iTotalEntries, ref iResumeHandle);
            if (iResult != 0)
            {
                throw new GetMachineSharesException(String.Format("NetShareEnum failed for machine {0}", strMachineName), (UInt32)iResult);
            }
            try
            {
                int iSize = Marshal.SizeOf(typeof(Win32API.SHARE_INFO_1));
                for (int i = 0; i < iEntriesRead; i++)
                {
                    Win32API.SHARE_INFO_1 si = (Win32API.SHARE_INFO_1)Marshal.PtrToStructure(new IntPtr(pBuffer.ToInt64() + i * iSize), typeof(Win32API.SHARE_INFO_1));
                    // Only disk shares; printers, devices and IPC$ have other types.
                    if ((si.shi1_type & 0xFF) != Win32API.STYPE_DISKTREE)
                    {
                        continue;
                    }
                    if (bIncludeSpecial || (si.shi1_type & Win32API.STYPE_SPECIAL) == 0)
                    {
                        scShares.Add(@"\\" + strMachineName.TrimStart('\\') + @"\" + si.shi1_netname);
                    }
                }
            }
            finally
            {
                Win32API.NetApiBufferFree(pBuffer);
            }
            return scShares;
        }
    }
}
