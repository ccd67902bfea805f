using System;
using System.Runtime.InteropServices;

namespace WELVILIA.Helper
{
    /// <summary>
    /// The user32 calls that let the borderless main window be dragged.
    /// </summary>
    internal sealed class Win32
    {
        private Win32()
        {
        }

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
