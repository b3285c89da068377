using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Telvonex.Core.Logging;

namespace CA.Core.OS
{
    /// <summary>
    /// Opens a file, folder or address with the program the shell associates with it.
    /// </summary>
    public static class Shell
    {
        private const uint MbOk = 0x0;
        private const uint MbIconError = 0x10;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int MessageBox(IntPtr hWnd, string text, string caption, uint type);

        /// <summary>
        /// When the shell can't open it, the error is logged and shown in an error box with the given text and title. The
        /// owner window (a WPF window of the caller) is not known here: the box is shown without one.
        /// </summary>
        public static void Start(string fileName, object owner, string errorMessage, string errorTitle)
        {
            try
            {
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
            }
            catch (Exception e) when (e is Win32Exception || e is InvalidOperationException || e is FileNotFoundException)
            {
                Log.Warn(e, $"Failed to open {fileName}");
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    MessageBox(IntPtr.Zero, errorMessage, errorTitle, MbOk | MbIconError);
                }
            }
        }
    }
}
