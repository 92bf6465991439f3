/*
 * Builds 32-bit error codes by OR-ing fields that sit in separate byte ranges: severity in the top
 * nibble, facility in bits 16–23, subsystem in bits 8–15, and a code number in the low byte. The
 * internal enums supply each field's values. The public ErrorCodes enum combines them into
 * complete codes.
 */
namespace talsaTro.ErrorHandling
{
    #region Enumerators
    #region Severity
    /// <summary>
    /// Only the top nibble is set, so a severity never overlaps the facility, subsystem or code
    /// bits.
    /// </summary>
    enum NV_SEV : uint
    {
        INF = 0x60000000, //0110
        WRN = 0xA0000000, //1010
        ERR = 0xE0000000, //1110
    }
    #endregion

    #region Facility
    /// <summary>
    /// Facility values only use bits 16–23, so they OR cleanly with severity and subsystem.
    /// </summary>
    enum NV_FACILITY : uint
    {
        UTIL = 0x00010000,
        WIN32 = 0x00020000,
        NET = 0x00030000,
        APP = 0x00040000,
        AGENT = 0x00050000,
        DEVICE = 0x00060000,
        SNMP = 0x00070000,
        DB = 0x00080000,
        NS = 0x00090000,
        /// <summary>
        /// Hexadecimal: this is facility 0x10 (16), one byte-range value distinct from the others.
        /// </summary>
        SNAPSHOT = 0x00100000,

        GENERAL = 0x00ff0000,
    }
    #endregion

    #region Subsystem
    enum NV_SUBSYS : uint
    {
        GENERAL = 0x0000ff00,
    }
    #endregion

    #region Utility Subsystem
    /// <summary>
    /// Subsystem values repeat across these enums; for example 0x100 is LOGGING here but FILE under
    /// Win32, so a subsystem's meaning depends on the facility it is combined with.
    /// </summary>
    enum NV_UTIL_SUBSYS : uint
    {
        LOGGING = 0x00000100,
        UPDATE = 0x00000200,
        LICENSE = 0x00000300,
        AGENT = 0x00000400,
        SCHEDULER = 0x00000500,
        TASK = 0x00000600,
        COMPRESS = 0x00000700,
        FILESTORE = 0x00000800,
    }
    #endregion

    #region Win32 Subsystem
    enum NV_WIN32_SUBSYS : uint
    {
        FILE       = 0x00000100,
        MUTEX      = 0x00000200,
        REGISTRY   = 0x00000300,
        FILEMAP    = 0x00000400,
        EVENT      = 0x00000500,
        INTNL      = 0x00000600,
        GDI        = 0x00000700,
        COM        = 0x00000800,
        IOCP       = 0x00000900,
        DFS        = 0x00000A00,
        LANMAN     = 0x00000B00,
        SECURITY   = 0x00000C00,
        SERVICE    = 0x00000D00,
        PROCESS    = 0x00000E00,
        RPC        = 0x00000F00,
    }
    #endregion

    #region Device Subsystem
    enum NV_DEV_SUBSYS : uint
    {
        NETAPP     = 0x00000100,
        ONTAPI     = 0x00000200,
        UNIX       = 0x00000300,
        EMC        = 0x00000400,
    }
    #endregion

    #region Network Subsystem
    enum NV_NET_SUBSYS : uint
    {
        WINSOCK   = 0x00000100,
        NFS       = 0x00000200,
        ONCRPC    = 0x00000300,
        NLM       = 0x00000400,
    }
    #endregion

    #region Application Subsystem
    enum NV_APP_SUBSYS : uint
    {
        ADMIN = 0x00000100,
        RPT   = 0x00000200,
    }
    #endregion

    #region General Subsystem
    enum NV_GEN_SUBSYS : uint
    {
        ERROR     = 0x00000100,
    }
    #endregion

    #region Error codes
    /// <summary>
    /// The product's error codes: severity, facility and subsystem OR'd with the code itself.
    /// </summary>
    public enum ErrorCodes : uint
    {
        /// <summary>
        /// Worked value: 0xE0000000 | 0x00FF0000 | 0x00000100 | 0x01 = 0xE0FF0101.
        /// </summary>
        ARG_ERROR = (uint)NV_SEV.ERR | (uint)NV_FACILITY.GENERAL | (uint)NV_GEN_SUBSYS.ERROR | 0x01,
    }
    #endregion
    #endregion
}
