/*
 * Read-only view of a domain description: DNS, flat and forest names, GUID, flags, machine role
 * and an Active Directory marker. The fields are protected and only read here. Only a derived type
 * can assign them, so an instance built with the public constructor returns null strings,
 * Guid.Empty, zeros and false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

namespace dfsInterop.Server
{
    #region managed code
    public class DomainInfo
    {
        protected string m_strName;
        protected string m_strDnsName;
        protected string m_strForestName;
        protected string m_strFlatName;
        protected Guid m_Guid;
        protected uint m_flags;
        protected uint m_machineRole;
        protected bool m_bActiveDirectory;

        public DomainInfo()
        {
        }

        public string GetDNSName()
        {
            return m_strDnsName;
        }

        public string GetFlatName()
        {
            return m_strFlatName;
        }

        public string GetDomainForestName()
        {
            return m_strForestName;
        }

        public Guid GetGUID()
        {
            return m_Guid;
        }

        public uint GetFlags()
        {
            return m_flags;
        }

        public uint GetMachineRole()
        {
            return m_machineRole;
        }

        /// <summary>
        /// U1 marshals the result as a one-byte boolean for interop callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsActiveDirectoryDomain()
        {
            return m_bActiveDirectory;
        }
    }
    #endregion
}
