/*
 * P/Invoke binding to the Win32 mouse_event function in user32.dll, which synthesizes mouse input;
 * dwFlags takes values like those in MouseButtonTypes.
 */
namespace Client.Application.Hotkeys.Private.Adapters
{
    using System;
    using System.Runtime.InteropServices;

    static class NativeMethods
    {
        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/ms646260(VS.85).aspx
        /// </summary>
        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        internal static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, IntPtr dwExtraInfo);
    }
}
