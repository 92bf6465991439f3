/*
 * Gathers a Windows domain's names, GUID, flags and controller address by calling DsGetDcName
 * twice, caches them in protected fields and hands them out through plain getters. GetInfo must
 * run first. It drives both lookups through GetControllerInfo, which copies each native result
 * into a managed struct and frees the native buffer. A failed lookup raises GetDomainInfoException
 * carrying the Win32 error code.
 */
using System;
using System.Runtime.InteropServices;
using talsaTro.ErrorHandling;
using talsaTro.NetUtils;

using renvaTix.Server.NetworkManagement;

namespace renvaTix.Server.NetworkManagement
{
    public class DomainInfo
    {
        /// <summary>
        /// Fields are protected and set by GetInfo; until then strings are null.
        /// </summary>
        protected string m_strName;
        protected string m_strDnsName;
        protected string m_strForestName;
        protected string m_strFlatName;
        protected string m_strControllerAddress;
        /// <summary>
        /// Raw DsGetDcName flags from the DNS-name lookup; m_bActiveDirectory is derived from the
        /// same value.
        /// </summary>
        protected UInt32 m_flags;
        protected Guid m_guid;
        protected bool m_bActiveDirectory;

        public DomainInfo()
        {
        }

        /// <summary>
        /// Reads the domain's names, GUID and flags from a controller of the domain (DsGetDcName,
        /// once for the DNS names and once for the flat name).
        /// </summary>
        public void GetInfo(String strDomainName)
        {
            Win32API.DOMAIN_CONTROLLER_INFO dci = GetControllerInfo(strDomainName, Win32API.DS_RETURN_DNS_NAME);
            m_strName = strDomainName;
            m_strDnsName = dci.DomainName;
            m_strForestName = dci.DnsForestName;
            m_strControllerAddress = dci.DomainControllerAddress;
            m_guid = dci.DomainGuid;
            m_flags = dci.Flags;
            // DS_DS_FLAG marks a controller that runs Active Directory, so any flags value with
            // that bit set makes this true whatever other bits are present.
            m_bActiveDirectory = (dci.Flags & Win32API.DS_DS_FLAG) != 0;
            // Only DomainName is kept from this second lookup; if it throws, the fields set above
            // already hold the new domain's values.
            m_strFlatName = GetControllerInfo(strDomainName, Win32API.DS_RETURN_FLAT_NAME).DomainName;
        }

        private static Win32API.DOMAIN_CONTROLLER_INFO GetControllerInfo(String strDomainName, UInt32 uiFlags)
        {
            IntPtr pInfo;
            // A null computer name, null site name and no GUID leave the choice of controller to
            // the local machine; uiFlags picks the form of the name returned.
            int iResult = Win32API.DsGetDcName(null, strDomainName, IntPtr.Zero, null, uiFlags, out pInfo);
            if (iResult != 0)
            {
                throw new GetDomainInfoException(String.Format("DsGetDcName failed for domain {0}", strDomainName), (UInt32)iResult);
            }
            try
            {
                // The struct is copied out here before the finally block releases the native
                // buffer.
                return (Win32API.DOMAIN_CONTROLLER_INFO)Marshal.PtrToStructure(pInfo, typeof(Win32API.DOMAIN_CONTROLLER_INFO));
            }
            finally
            {
                Win32API.NetApiBufferFree(pInfo);
            }
        }

        public String GetDNSName()
        {
            return m_strDnsName;
        }

        public String GetFlatName()
        {
            return m_strFlatName;
        }

        /// <summary>
        /// The address of the controller that answered, as \\address.
        /// </summary>
        public String GetDomainControllerAddress()
        {
            return m_strControllerAddress;
        }

        public String GetDomainForestName()
        {
            return m_strForestName;
        }

        public UInt32 GetFlags()
        {
            return m_flags;
        }

        public Guid GetGuid()
        {
            return m_guid;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsActiveDirectoryDomain()
        {
            return m_bActiveDirectory;
        }
    }
}
