using System;
using System.Runtime.InteropServices;

using renvaTix.Server.NetworkManagement;
using renvaTix.Configuration.Ini;

namespace renvaTix.Server.NetworkManagement
{
    public class DomainInfo
    {
        /// <summary>
        /// Fields are protected and never set here, so values come only from derived types; until
        /// then strings are null.
        /// </summary>
        protected string m_strName;
        protected string m_strDnsName;
        protected string m_strForestName;
        protected string m_strFlatName;
        /// <summary>
        /// Flags are kept raw and returned unchanged by the getter.
        /// </summary>
        protected UInt32 m_flags;
        protected Guid m_guid;
        protected bool m_bActiveDirectory;

        public DomainInfo()
        {
        }

        public String GetDNSName()
        {
            return m_strDnsName;
        }

        public String GetFlatName()
        {
            return m_strFlatName;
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

        /// <summary>
        /// Marshalled as a one-byte value so native callers read a single-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsActiveDirectoryDomain()
        {
            return m_bActiveDirectory;
        }
    }
}
