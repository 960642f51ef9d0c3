/*
 * Empties the Windows clipboard through user32: the clipboard is opened for the given window
 * handle, emptied, then closed again.
 */
using System;
using System.Runtime.InteropServices;

namespace PrileDex.External.APIs
{
    public class APIsClipboard
    {
        #region P/Invoke Imports

        [DllImport("user32.dll")]
        protected extern static bool EmptyClipboard();

        [DllImport("user32.dll")]
        protected extern static bool OpenClipboard(IntPtr hWnd);

        [DllImport("user32.dll")]
        protected extern static bool CloseClipboard();

        #endregion

        #region Public

        public static bool ClearClipboard(IntPtr hWnd)
        {
            if (!OpenClipboard(hWnd)) return false;

            bool success = EmptyClipboard();
            // Called whether or not emptying succeeded, so a clipboard that was opened is always
            // closed again.
            CloseClipboard();

            return success;
        }

        #endregion
    }
}
