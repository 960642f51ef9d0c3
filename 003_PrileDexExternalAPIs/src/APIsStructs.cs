/*
 * These are sequential layouts for the version structures filled by DllGetVersion. The caller sets
 * cbSize to the size of the structure it passes. DLLVERSIONINFO2 begins with a DLLVERSIONINFO.
 */
using System.Runtime.InteropServices;

namespace PrileDex.External.APIs
{
    public class APIsStructs
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct DLLVERSIONINFO
        {
            public int cbSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformID;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DLLVERSIONINFO2
        {
            public DLLVERSIONINFO info1;
            public uint dwFlags;
            public ulong ullVersion;
        }
    }
}
