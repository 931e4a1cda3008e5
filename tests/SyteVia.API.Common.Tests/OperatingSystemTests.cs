/*
 * Checks the operating-system catalogue and the flag helpers. OperatingSystems flag sets are
 * turned into name lists and back, combined, intersected and tested for covering all systems. A
 * system is also identified from a funky string of platform, version and pointer size, or from
 * separate parts. Unsupported members such as Win95 are left out of names and parsed values, and
 * malformed strings come back unchanged.
 */
using System.Linq;
using Xunit;

namespace SyteVia.API.Common.Tests
{
    public class OperatingSystemTests
    {
        [Fact]
        public void Names_OfCombinedFlagsLeaveOutUnsupportedSystems()
        {
            // Win95 is in these flags but not among the supported systems, so each name list below
            // holds only the other two, joined by commas without spaces.
            OperatingSystems os = OperatingSystems.Win95 | OperatingSystems.WinXP | OperatingSystems.Win7_x64;

            Assert.Equal("Windows XP,Windows 7 64-bit", OperatingSystemInfo.GetOperatingSystemFriendlyNames(os));
            Assert.Equal("Windows XP,Windows 7 64 bit", OperatingSystemInfo.GetOperatingSystemDisplayNames(os));
            Assert.Equal("XP,Win 7 64-bit", OperatingSystemInfo.GetOperatingSystemShortNames(os));
            Assert.Equal("XP,WIN764", OperatingSystemInfo.GetOperatingSystemAbbreviations(os));
            Assert.Equal("", OperatingSystemInfo.GetOperatingSystemFriendlyNames((OperatingSystems?)null));
        }

        [Fact]
        public void GetOperatingSystemValues_FromACommaListAndFromABitFlag()
        {
            // Entries may mix friendly names, short names and abbreviations with spaces after the
            // commas, and "Windows 7,WIN7" names one system twice yet gives a single flag.
            Assert.Equal(OperatingSystems.WinXP | OperatingSystems.Vista_x64 | OperatingSystems.Win7,
                OperatingSystemInfo.GetOperatingSystemValues("XP, Vista64,Windows 7"));
            Assert.Equal(OperatingSystems.Win7, OperatingSystemInfo.GetOperatingSystemValues("Windows 7,WIN7"));
            // A raw bit value keeps only supported members, so Win95's bit is dropped.
            Assert.Equal(OperatingSystems.WinXP,
                OperatingSystemInfo.GetOperatingSystemValues((long)(OperatingSystems.Win95 | OperatingSystems.WinXP)));
            Assert.Null(OperatingSystemInfo.GetOperatingSystemValues((long?)null));
        }

        [Fact]
        public void CombineCompareAndIsAllOperatingSystems()
        {
            Assert.Equal(OperatingSystems.Win7, OperatingSystemInfo.CombineOperatingSystems(null, OperatingSystems.Win7));
            Assert.Equal(OperatingSystems.Win7 | OperatingSystems.Vista, OperatingSystemInfo.CombineOperatingSystems(OperatingSystems.Vista, OperatingSystems.Win7));
            // Compare returns the members both sets share, and a null side gives Unknown, while
            // Combine treats null as nothing to add.
            Assert.Equal(OperatingSystems.Win7, OperatingSystemInfo.CompareOperatingSystems(OperatingSystems.WinXP | OperatingSystems.Win7, OperatingSystems.Win7 | OperatingSystems.Vista));
            Assert.Equal(OperatingSystems.Unknown, OperatingSystemInfo.CompareOperatingSystems(null, OperatingSystems.Win7));

            Assert.True(OperatingSystemInfo.IsAllOperatingSystems(OperatingSystems.AllOperatingSystems));
            Assert.True(OperatingSystemInfo.IsAllOperatingSystems(OperatingSystemInfo.AllSupportedOperatingSystems));
            Assert.False(OperatingSystemInfo.IsAllOperatingSystems(OperatingSystems.WinXP));
            Assert.False(OperatingSystemInfo.IsAllOperatingSystems((OperatingSystems?)null));
        }

        [Fact]
        public void Catalogue_HoldsAllMembersAndTheSupportedOnesWhicheverIsAskedFirst()
        {
            // The supported catalogue is asked for before the full one, to show that building it
            // first does not shrink the full catalogue of 25 entries.
            Assert.Equal(17, OperatingSystemInfo.GetOperatingSystems(true).Count);
            Assert.True(OperatingSystemInfo.GetOperatingSystems(true).Values.All(info => info.IsSupported));
            Assert.Equal(25, OperatingSystemInfo.GetOperatingSystems().Count);
            // Win95 is still in the full catalogue and can be named, though
            // AllSupportedOperatingSystems leaves it out.
            Assert.Equal("Windows 95", OSUtility.GetFriendlyOSName("Win32Windows-4.0-4"));
            Assert.Equal(OperatingSystems.WinXP, OperatingSystemInfo.AllSupportedOperatingSystems & (OperatingSystems.WinXP | OperatingSystems.Win95));
        }

        [Fact]
        public void OSUtility_IdentifiesASystemFromAFunkyStringOrVersionParts()
        {
            // The last part of the string is the pointer size: 8 gives the 64-bit entry, 4 the
            // 32-bit one.
            Assert.Equal("Windows 7 64-bit", OSUtility.GetFriendlyOSName("Win32NT-6.1-8"));
            Assert.Equal("Windows NT 4.0", OSUtility.GetFriendlyOSName("Win32NT-4.0-4"));
            Assert.Equal("Windows 2000", OSUtility.GetFriendlyOSName("Win32NT", 5, 0, 3, 4));
            Assert.Equal(OperatingSystems.Vista, OSUtility.GetOperatingSystemEnum("Win32NT", 6, 0, 1, 4));
            Assert.Equal(OperatingSystems.Win2008, OSUtility.GetOperatingSystemEnum("Win32NT", 6, 0, 3, 4));
            Assert.Equal(OperatingSystems.Win2008_x64, OSUtility.GetOperatingSystemEnum("Win32NT", 6, 0, 2, 8));

            OperatingSystemInfo win7x64 = OperatingSystemInfo.GetOperatingSystemInfo(OperatingSystems.Win7_x64);
            Assert.Equal("Win32NT-6.1-8", win7x64.FunkyString);
            // A lookup by funky string returns the very catalogue instance, not a copy.
            Assert.Same(win7x64, OSUtility.GetOperatingSystemInfo(win7x64.FunkyString));
        }

        [Fact]
        public void OSUtility_HandsBackAMalformedFunkyString()
        {
            // A string missing its pointer size, or with a version that is not numeric, is handed
            // back as given rather than named.
            Assert.Equal("Win32NT-6.1", OSUtility.GetFriendlyOSName("Win32NT-6.1"));
            Assert.Equal("Win32NT-six-8", OSUtility.GetFriendlyOSName("Win32NT-six-8"));
            Assert.Equal(OperatingSystems.Unknown, OSUtility.GetOperatingSystemEnum("Win32NT-six-8"));
            Assert.Null(OSUtility.GetOperatingSystemInfo("Win32NT"));
        }
    }
}
