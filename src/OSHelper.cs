using System;
using System.Runtime.InteropServices;

namespace SyteVia.API.Common
{
    /// <summary>
    /// Facts about the operating system of this machine.
    /// </summary>
    public static class OSHelper
    {
        #region "Private Declarations"

        /// <summary>
        /// The fields must match the native structure in order and size, because GetVersionEx fills
        /// it by position. wProductType and wReserved are single bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX versionInfo);

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Gets the product type that Windows reports for this machine (the values of <see cref="WindowsProductTypes"/>),
        /// or null on other operating systems.
        /// </summary>
        public static int? ProductType
        {
            get
            {
                // GetVersionEx comes from kernel32, so on any other system the call is never made.
                if (!OperatingSystem.IsWindows())
                    return null;

                OSVERSIONINFOEX versionInfo = new OSVERSIONINFOEX();
                // GetVersionEx reads this size to tell which form of the structure it was given,
                // so it must be set before the call.
                versionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
                if (!GetVersionEx(ref versionInfo))
                    return null;
                return versionInfo.wProductType;
            }
        }

        /// <summary>
        /// Gets whether the operating system of this machine is 64-bit.
        /// </summary>
        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Determines whether a pointer size, as written in a funky string, is that of a 64-bit operating system.
        /// </summary>
        /// <param name="intPtrSize">Size of a pointer in bytes: 4 or 8.</param>
        /// <returns>True where the pointer size is 8 bytes.</returns>
        public static bool CheckIs64BitIntPtrSize(int? intPtrSize)
        {
            // A null size compares unequal to 8, so it gives false. 4 also gives false.
            return intPtrSize == 8;
        }

        #endregion
    }
}
