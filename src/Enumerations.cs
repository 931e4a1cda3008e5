/*
 * Lists the operating systems as a 64-bit flags enumeration in which each real member owns one
 * bit, so a set of systems can be stored as a single value by OR-ing members together. Each member
 * carries an OperatingSystemInfo attribute holding its metadata: short codes, display names, a
 * PlatformID, a major and minor version pair, a WindowsProductTypes value and several booleans.
 * WindowsProductTypes supplies the product-type argument for those attributes. The XmlType
 * attribute with IncludeInSchema set to false keeps the enumeration out of generated XML schemas.
 */
using System;

namespace SyteVia.API.Common
{
    /// <summary>
    /// The enumeration of operating systems.
    /// </summary>
    [Flags]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum OperatingSystems : long
    {
        /// <summary>
        /// Unknown is zero, so under [Flags] it means an empty set rather than a bit of its own;
        /// Enum.HasFlag(Unknown) returns true for every value, so tests for it need an equality
        /// check instead.
        /// </summary>
        [OperatingSystemInfo(0, "UK", "Unknown", "UK", PlatformID.Unix, 0, -1, false, WindowsProductTypes.Unknown, false, false, false)]
        Unknown = 0,
        /// <summary>
        /// The first attribute argument repeats the member's own numeric value in decimal, for
        /// example 1 here and 0x00000800 = 2048 for Vista, so the two must be changed together.
        /// </summary>
        [OperatingSystemInfo(1, "95", "Windows 95", "95", PlatformID.Win32Windows, 4, 0, true, WindowsProductTypes.Unknown, false, false, false)]
        Win95 = 0x00000001,
        [OperatingSystemInfo(2, "98", "Windows 98", "98", PlatformID.Win32Windows, 4, 10, true, WindowsProductTypes.Unknown, false, false, false)]
        Win98 = 0x00000002,
        [OperatingSystemInfo(4, "ME", "Windows Me", "Me", PlatformID.Win32Windows, 4, 90, true, WindowsProductTypes.Unknown, false, false, false)]
        WinMe = 0x00000004,
        [OperatingSystemInfo(8, "NT351", "Windows NT 3.51", "NT 3.51", PlatformID.Win32NT, 3, -1, false, WindowsProductTypes.Unknown, false, false, false)]
        WinNT35 = 0x00000008,
        [OperatingSystemInfo(16, "NT40", "Windows NT 4.0", "NT 4.0", PlatformID.Win32NT, 4, -1, false, WindowsProductTypes.Unknown, false, false, false)]
        WinNT40 = 0x00000010,
        [OperatingSystemInfo(32, "2000", "Windows 2000", "2000", PlatformID.Win32NT, 5, 0, true, WindowsProductTypes.Unknown, false, false, true)]
        Win2000 = 0x00000020,
        [OperatingSystemInfo(64, "200064", "Windows 2000 64-bit", "2000 64-bit", PlatformID.Win32NT, 5, 0, true, WindowsProductTypes.Unknown, false, true, false)]
        Win2000_x64 = 0x00000040,
        [OperatingSystemInfo(128, "XP", "Windows XP", "XP", PlatformID.Win32NT, 5, 1, true, WindowsProductTypes.Unknown, false, false, true)]
        WinXP = 0x00000080,
        /// <summary>
        /// XP 64-bit has the same 5, 2 version pair as both Server 2003 entries, and its remaining
        /// arguments match Win2003_x64 except the product type, so version numbers alone cannot
        /// tell these three apart.
        /// </summary>
        [OperatingSystemInfo(256, "XP64", "Windows XP 64-bit", "XP 64-bit", PlatformID.Win32NT, 5, 2, true, WindowsProductTypes.Workstation, true, true, true)]
        WinXP_x64 = 0x00000100,
        [OperatingSystemInfo(512, "2003", "Windows Server 2003", "2003", PlatformID.Win32NT, 5, 2, true, WindowsProductTypes.Server, true, false, true)]
        Win2003 = 0x00000200,
        [OperatingSystemInfo(1024, "200364", "Windows Server 2003 64-bit", "2003 64-bit", PlatformID.Win32NT, 5, 2, true, WindowsProductTypes.Server, true, true, true)]
        Win2003_x64 = 0x00000400,
        /// <summary>
        /// Each workstation and server pair shares one version pair: Vista and 2008 use 6, 0, Win7
        /// and 2008 R2 use 6, 1, and Win8 and 2012 use 6, 2. Within each pair, the product type and
        /// the 64-bit variants separate the entries.
        /// </summary>
        [OperatingSystemInfo(2048, "Vista", "Windows Vista", "Vista", PlatformID.Win32NT, 6, 0, true, WindowsProductTypes.Workstation, true, false, true)]
        Vista = 0x00000800,
        [OperatingSystemInfo(4096, "Vista64", "Windows Vista 64-bit", "Vista 64-bit", PlatformID.Win32NT, 6, 0, true, WindowsProductTypes.Workstation, true, true, true)]
        Vista_x64 = 0x00001000,
        [OperatingSystemInfo(8192, "2008", "Windows Server 2008", "2008", PlatformID.Win32NT, 6, 0, true, WindowsProductTypes.Server, true, false, true)]
        Win2008 = 0x00002000,
        [OperatingSystemInfo(16384, "200864", "Windows Server 2008 64-bit", "2008 64-bit", PlatformID.Win32NT, 6, 0, true, WindowsProductTypes.Server, true, true, true)]
        Win2008_x64 = 0x00004000,
        [OperatingSystemInfo(32768, "WIN7", "Windows 7", "Win 7", PlatformID.Win32NT, 6, 1, true, WindowsProductTypes.Workstation, true, false, true)]
        Win7 = 0x00008000,
        [OperatingSystemInfo(65536, "WIN764", "Windows 7 64-bit", "Win 7 64-bit", PlatformID.Win32NT, 6, 1, true, WindowsProductTypes.Workstation, true, true, true)]
        Win7_x64 = 0x00010000,
        [OperatingSystemInfo(131072, "2008R2", "Windows Server 2008 R2", "2008 R2", PlatformID.Win32NT, 6, 1, true, WindowsProductTypes.Server, true, false, true)]
        Win2008R2 = 0x00020000,
        [OperatingSystemInfo(262144, "2008R264", "Windows Server 2008 R2 64-bit", "2008 R2 64-bit", PlatformID.Win32NT, 6, 1, true, WindowsProductTypes.Server, true, true, true)]
        Win2008R2_x64 = 0x00040000,
        [OperatingSystemInfo(524288, "WIN8", "Windows 8", "Win 8", PlatformID.Win32NT, 6, 2, true, WindowsProductTypes.Workstation, true, false, true)]
        Win8 = 0x00080000,
        [OperatingSystemInfo(1048576, "WIN864", "Win 8 64-bit", "Win 8 64-bit", PlatformID.Win32NT, 6, 2, true, WindowsProductTypes.Workstation, true, true, true)]
        Win8_x64 = 0x00100000,
        [OperatingSystemInfo(2097152, "2012", "Windows Server 2012", "2012", PlatformID.Win32NT, 6, 2, true, WindowsProductTypes.Server, true, false, true)]
        Win2012 = 0x00200000,
        [OperatingSystemInfo(4194304, "201264", "Windows Server 2012 64-bit", "2012 64-bit", PlatformID.Win32NT, 6, 2, true, WindowsProductTypes.Server, true, true, true)]
        Win2012_x64 = 0x00400000,
        /// <summary>
        /// 8388607 equals 0x7FFFFF, which is 2^23 − 1. That is the OR of all 23 single-bit members
        /// from Win95 (bit 0) to Win2012_x64 (bit 22). A new member at 0x00800000 or above would
        /// not be included unless this mask and its attribute value are widened.
        /// </summary>
        [OperatingSystemInfo(8388607, "ALL", "All Operating Systems", "ALL", PlatformID.Unix, 0, -1, false, WindowsProductTypes.Unknown, false, false, false)]
        AllOperatingSystems = 0x007FFFFF
    }

    /// <summary>
    /// Enumeration of product types.
    /// </summary>
    public enum WindowsProductTypes
    {
        /// <summary>
        /// Product type is unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The product is a workstation edition.
        /// </summary>
        Workstation = 1,
        /// <summary>
        /// The product is a domain controller edition.
        /// </summary>
        DomainController = 2,
        /// <summary>
        /// The product is a server edition.
        /// </summary>
        Server = 3
    }
}
