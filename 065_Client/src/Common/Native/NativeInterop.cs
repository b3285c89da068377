using System;
using System.Runtime.InteropServices;

namespace Client.Common.Native
{
    /// <summary>
    /// The Win32 region calls of <see cref="INativeInterop"/> (gdi32, user32).
    /// </summary>
    internal sealed class NativeInterop : INativeInterop
    {
        public IntPtr CreateRectRgn(int left, int top, int right, int bottom) => NativeMethods.CreateRectRgn(left, top, right, bottom);

        public int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw) => NativeMethods.SetWindowRgn(hWnd, hRgn, bRedraw);

        public int CombineRgn(IntPtr hrgnDst, IntPtr hrgnSrc1, IntPtr hrgnSrc2, RegionCombineMode combineMode) =>
            NativeMethods.CombineRgn(hrgnDst, hrgnSrc1, hrgnSrc2, (int)combineMode);

        public bool DeleteObject(IntPtr hObject) => NativeMethods.DeleteObject(hObject);

        private static class NativeMethods
        {
            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

            [DllImport("user32.dll")]
            public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, [MarshalAs(UnmanagedType.Bool)] bool bRedraw);

            [DllImport("gdi32.dll")]
            public static extern int CombineRgn(IntPtr hrgnDst, IntPtr hrgnSrc1, IntPtr hrgnSrc2, int fnCombineMode);

            [DllImport("gdi32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool DeleteObject(IntPtr hObject);
        }
    }
}
