/*
 * Turns Windows version data into a friendly OS name, an OperatingSystemInfo object or an
 * OperatingSystems enum value. The data comes from the running process or from a dash-separated
 * string. Each entry point funnels through overloads that fill in a missing product type with null
 * and turn a pointer size into a 64-bit flag. Every path ends at GetOperatingSystemInfo with five
 * arguments, which hands the lookup to OperatingSystemInfo. One static lock guards the parsing and
 * lookup methods, and callers need no call order.
 */
using System;

namespace SyteVia.API.Common
{
    public static class OSUtility
    {
        #region "Private Declarations"

        /// <summary>
        /// Every locking method here shares this one monitor. Parse overloads call other locking
        /// overloads while holding it, and that works because a C# lock can be re-entered by the
        /// thread that holds it.
        /// </summary>
        private static readonly object lockObject = new object();

        #endregion

        #region "Public Methods (Helper)"

        public static string GetFriendlyOSName()
        {
            // Reads the platform, major and minor version from Environment.OSVersion and adds the
            // product type and 64-bit flag from OSHelper.
            return GetFriendlyOSName(
                System.Environment.OSVersion.Platform.ToString(),
                System.Environment.OSVersion.Version.Major,
                System.Environment.OSVersion.Version.Minor,
                OSHelper.ProductType,
                OSHelper.Is64BitOperatingSystem
            );
        }

        /// <summary>
        /// Expects "platform-version-pointerSize". For example, "Win32NT-6.1-8" splits into
        /// "Win32NT", major 6, minor 1 and pointer size 8.
        /// </summary>
        public static string GetFriendlyOSName(string funkyString)
        {
            string returnData;
            lock (lockObject)
            {
                try
                {
                    // Only exactly three parts go on to the lookup. A version with a dash in it,
                    // or a missing part, changes the count and returns the input unchanged.
                    string[] funkyArray = funkyString.Split('-');
                    if (funkyArray.Length == 3)
                    {
                        string platformID = funkyArray[0];
                        // The Version constructor needs at least "major.minor". A bare "6" throws
                        // here and lands in the catch below.
                        Version version = new Version(funkyArray[1]);
                        int intPtrSize = Convert.ToInt32(funkyArray[2]);
                        // Because intPtrSize is an int, overload resolution picks the int?
                        // pointer-size overload, not the bool one.
                        returnData = GetFriendlyOSName(platformID, version.Major, version.Minor, intPtrSize);
                    }
                    else
                        returnData = funkyString;
                }
                catch (System.Exception)
                {
                    // A null input, a bad version or a non-numeric size all fall back to returning
                    // the raw input string.
                    returnData = funkyString;
                }
            }

            return returnData;
        }

        public static string GetFriendlyOSName(string platformID, int majorVersion, int? minorVersion, int? intPtrSize)
        {
            return GetFriendlyOSName(platformID, majorVersion, minorVersion, null, intPtrSize);
        }

        public static string GetFriendlyOSName(string platformID, int majorVersion, int? minorVersion, int? productType, int? intPtrSize)
        {
            // OSHelper.CheckIs64BitIntPtrSize turns the nullable pointer size into the bool that
            // the final overload takes.
            return GetFriendlyOSName(platformID, majorVersion, minorVersion, productType, OSHelper.CheckIs64BitIntPtrSize(intPtrSize));
        }

        public static string GetFriendlyOSName(string platformID, int majorVersion, int? minorVersion, bool is64Bit)
        {
            return GetFriendlyOSName(platformID, majorVersion, minorVersion, null, is64Bit);
        }


        public static string GetFriendlyOSName(string platformID, int majorVersion, int? minorVersion, int? productType, bool is64Bit)
        {
            string returnData;
            lock (lockObject)
            {
                var operatingSystemInfo = GetOperatingSystemInfo(platformID, majorVersion, minorVersion, productType, is64Bit);

                // When no OS is matched, the caller gets an empty string rather than null.
                if (operatingSystemInfo != null)
                    returnData = operatingSystemInfo.FriendlyName;
                else
                    returnData = string.Empty;
            }
            return returnData;
        }


        public static OperatingSystemInfo GetOperatingSystemInfo()
        {
            return GetOperatingSystemInfo(System.Environment.OSVersion.Platform.ToString(), System.Environment.OSVersion.Version.Major, System.Environment.OSVersion.Version.Minor, OSHelper.ProductType, OSHelper.Is64BitOperatingSystem);
        }

        public static OperatingSystemInfo GetOperatingSystemInfo(string funkyString)
        {
            OperatingSystemInfo returnData;
            lock (lockObject)
            {
                try
                {
                    // Parses the same three-part format as GetFriendlyOSName(string), but any
                    // failure yields null instead of the input.
                    string[] funkyArray = funkyString.Split('-');
                    if (funkyArray.Length == 3)
                    {
                        string platformID = funkyArray[0];
                        Version version = new Version(funkyArray[1]);
                        int intPtrSize = Convert.ToInt32(funkyArray[2]);
                        returnData = GetOperatingSystemInfo(platformID, version.Major, version.Minor, intPtrSize);
                    }
                    else
                        returnData = null;
                }
                catch (System.Exception)
                {
                    returnData = null;
                }
            }

            return returnData;
        }

        public static OperatingSystemInfo GetOperatingSystemInfo(string platformID, int majorVersion, int? minorVersion, int? intPtrSize)
        {
            return GetOperatingSystemInfo(platformID, majorVersion, minorVersion, null, intPtrSize);
        }
        public static OperatingSystemInfo GetOperatingSystemInfo(string platformID, int majorVersion, int? minorVersion, int? productType, int? intPtrSize)
        {
            return GetOperatingSystemInfo(platformID, majorVersion, minorVersion, productType, OSHelper.CheckIs64BitIntPtrSize(intPtrSize));
        }
        public static OperatingSystemInfo GetOperatingSystemInfo(string platformID, int majorVersion, int? minorVersion, int? productType, bool is64Bit)
        {
            WindowsProductTypes? windowsProductType;
            OperatingSystemInfo returnData;
            lock (lockObject)
            {
                System.PlatformID platformIDType;

                // Only the exact text "Win32Windows" or "Win32NT" is recognised. Any other value,
                // including null (which a string switch sends to default), is treated as
                // Win32Windows.
                switch (platformID)
                {
                    case "Win32Windows":
                        platformIDType = System.PlatformID.Win32Windows;
                        break;
                    case "Win32NT":
                        platformIDType = System.PlatformID.Win32NT;
                        break;
                    default:
                        platformIDType = System.PlatformID.Win32Windows;
                        break;
                }

                if (productType != null)
                    windowsProductType = (WindowsProductTypes)System.Enum.ToObject(typeof(WindowsProductTypes), (int)productType);
                else
                    windowsProductType = null;

                // The five-argument OperatingSystemInfo.GetOperatingSystemInfo does the actual
                // match, with the platform now a System.PlatformID instead of text.
                returnData = OperatingSystemInfo.GetOperatingSystemInfo(platformIDType, majorVersion, minorVersion, windowsProductType, is64Bit);
            }
            return returnData;
        }

        public static OperatingSystems GetOperatingSystemEnum()
        {
            // Unlike the parameterless GetFriendlyOSName, this call passes no
            // OSHelper.ProductType. It goes through the four-argument bool overload, so the
            // product type arrives as null.
            return GetOperatingSystemEnum(System.Environment.OSVersion.Platform.ToString(), System.Environment.OSVersion.Version.Major, System.Environment.OSVersion.Version.Minor, OSHelper.Is64BitOperatingSystem);
        }

        public static OperatingSystems GetOperatingSystemEnum(string funkyString)
        {
            OperatingSystems operatingSystem;
            lock (lockObject)
            {
                try
                {
                    // Uses the same three-part parse as the other string overloads, and any
                    // failure maps to OperatingSystems.Unknown.
                    string[] funkyArray = funkyString.Split('-');
                    if (funkyArray.Length == 3)
                    {
                        string platformID = funkyArray[0];
                        Version version = new Version(funkyArray[1]);
                        int intPtrSize = Convert.ToInt32(funkyArray[2]);
                        // The int pointer size selects the int? overload, which converts it to the
                        // 64-bit flag before the lookup.
                        operatingSystem = GetOperatingSystemEnum(platformID, version.Major, version.Minor, intPtrSize);
                    }
                    else
                        operatingSystem = OperatingSystems.Unknown;
                }
                catch (System.Exception)
                {
                    operatingSystem = OperatingSystems.Unknown;
                }
            }

            return operatingSystem;
        }

        public static OperatingSystems GetOperatingSystemEnum(string platformID, int majorVersion, int? minorVersion, int? intPtrSize)
        {
            return GetOperatingSystemEnum(platformID, majorVersion, minorVersion, null, intPtrSize);
        }
        public static OperatingSystems GetOperatingSystemEnum(string platformID, int majorVersion, int? minorVersion, int? productType, int? intPtrSize)
        {
            return GetOperatingSystemEnum(platformID, majorVersion, minorVersion, productType, OSHelper.CheckIs64BitIntPtrSize(intPtrSize));
        }
        public static OperatingSystems GetOperatingSystemEnum(string platformID, int majorVersion, int? minorVersion, bool is64Bit)
        {
            return GetOperatingSystemEnum(platformID, majorVersion, minorVersion, null, is64Bit);
        }
        public static OperatingSystems GetOperatingSystemEnum(string platformID, int majorVersion, int? minorVersion, int? productType, bool is64Bit)
        {
            OperatingSystems returnData;
            lock (lockObject)
            {
                // Reuses the shared lookup and takes only its enum. A null result becomes Unknown,
                // so this method never returns null.
                var operatingSystemInfo = GetOperatingSystemInfo(platformID, majorVersion, minorVersion, productType, is64Bit);
                if (operatingSystemInfo != null)
                    returnData = operatingSystemInfo.OperatingSystemEnum;
                else
                    returnData = OperatingSystems.Unknown;
            }

            return returnData;
        }
        #endregion
    }
}
