/*
 * Reads the Windows version through kernel32's GetVersionEx into a marshalled OSVERSIONINFOEX and
 * turns its fields into parts of a display name. GetOSName and GetOSProductType each call
 * GetVersionInfo afresh, and no state is kept between calls. The service pack text comes from the
 * Environment helper instead.
 */
using System;
using System.Runtime.InteropServices;

namespace WELVILIA.Helper
{
    /// <summary>
    /// The parts of the Windows version name, read with GetVersionEx.
    /// </summary>
    internal sealed class OSInfo
    {
        /// <summary>
        /// Only this platform id reaches the version switch; any other platform gets the plain
        /// "Windows".
        /// </summary>
        private const int VER_PLATFORM_WIN32_NT = 2;
        private const byte VER_NT_WORKSTATION = 1;
        private const short VER_SUITE_PERSONAL = 0x200;

        private OSInfo()
        {
        }

        [DllImport("kernel32.Dll")]
        private static extern short GetVersionEx(ref OSVERSIONINFOEX o);

        //  OSVERSIONINFOEX
        //      OSVERSIONINFO followed by the service pack numbers, the suite and the product type
        //
        struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        private static OSVERSIONINFOEX GetVersionInfo()
        {
            OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();
            // GetVersionEx needs the size of the structure it is given. Its return value is
            // ignored, so a failed call leaves the fields at zero, and GetOSName then answers
            // "Windows".
            osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            GetVersionEx(ref osVersionInfo);
            return osVersionInfo;
        }

        /// <summary>
        /// "Windows XP" and the like; "Windows" for a version without a name here.
        /// </summary>
        public static string GetOSName()
        {
            OSVERSIONINFOEX osVersionInfo = GetVersionInfo();
            if (osVersionInfo.dwPlatformId == VER_PLATFORM_WIN32_NT)
            {
                // Major and minor are packed into one number: 5.1 gives 51, "Windows XP", and 6.2
                // gives 62, which has no case and falls through to "Windows".
                switch (osVersionInfo.dwMajorVersion * 10 + osVersionInfo.dwMinorVersion)
                {
                    case 40: return "Windows NT 4.0";
                    case 50: return "Windows 2000";
                    case 51: return "Windows XP";
                    case 52: return "Windows Server 2003";
                    case 60: return "Windows Vista";
                    case 61: return "Windows 7";
                }
            }
            return "Windows";
        }

        /// <summary>
        /// " Home Edition", " Professional" or " Server", with the leading space, or empty.
        /// </summary>
        public static string GetOSProductType()
        {
            OSVERSIONINFOEX osVersionInfo = GetVersionInfo();
            // A workstation with the personal suite bit (0x200) set is Home Edition; without that
            // bit it is Professional.
            if (osVersionInfo.wProductType == VER_NT_WORKSTATION)
                return (osVersionInfo.wSuiteMask & VER_SUITE_PERSONAL) != 0 ? " Home Edition" : " Professional";

            // Product type 0 gives the empty string, and any other non-workstation value gives "
            // Server".
            return osVersionInfo.wProductType == 0 ? string.Empty : " Server";
        }

        public static string GetOSServicePack()
        {
            return Environment.GetServicePack();
        }
    }
}
