/*
 * Reads the major version of Comctl32 through its DllGetVersion export, which fills a version
 * structure whose size field the caller must set first.
 */
using System.Runtime.InteropServices;

namespace PrileDex.External.APIs
{
    public class APIsComctl32
    {
        #region P/Invoke Imports

        [DllImport("Comctl32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        private static extern int DllGetVersion(ref APIsStructs.DLLVERSIONINFO2 pdvi);

        #endregion

        #region Public

        public static int GetMajorVersion()
        {
            APIsStructs.DLLVERSIONINFO2 dvi = new APIsStructs.DLLVERSIONINFO2();
            // DllGetVersion reads cbSize to tell which structure layout it was handed, here the
            // full DLLVERSIONINFO2 size.
            dvi.info1.cbSize = Marshal.SizeOf(typeof(APIsStructs.DLLVERSIONINFO2));
            DllGetVersion(ref dvi);
            return dvi.info1.dwMajorVersion;
        }

        #endregion
    }
}
