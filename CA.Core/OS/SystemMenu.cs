using System;
using System.Runtime.InteropServices;

namespace CA.Core.OS
{
    /// <summary>The window menu of the console the process runs in.</summary>
    public static class SystemMenu
    {
        private const uint ScClose = 0xF060;
        private const uint MfByCommand = 0x0;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        /// <summary>Removes the close button (and Close item) of the console window; a console without a window is left as it is.</summary>
        public static void HideCloseButtonFromConsole()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            var window = GetConsoleWindow();
            if (window != IntPtr.Zero)
            {
                DeleteMenu(GetSystemMenu(window, false), ScClose, MfByCommand);
            }
        }
    }
}
