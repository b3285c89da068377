using System;
using System.Runtime.InteropServices;

namespace Setup.CustomActions.Util
{
    /// <summary>user32 calls that bring a started process's window to the front.</summary>
    internal static class NativeMethods
    {
        internal enum WindowShowStyle
        {
            ShowNormal = 1,
            ShowMinimized = 2,
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
