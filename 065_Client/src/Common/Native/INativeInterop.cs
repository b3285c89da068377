/*
 * Wraps native window region calls: creating rectangle regions, combining them, applying one to a
 * window, and deleting objects. The combine mode values follow the Win32 RGN_AND through RGN_COPY
 * constants.
 */
using System;

namespace Client.Common.Native
{
    internal enum RegionCombineMode
    {
        And = 1,
        Or = 2,
        Xor = 3,
        Diff = 4,
        Copy = 5
    }

    internal interface INativeInterop
    {
        IntPtr CreateRectRgn(int left, int top, int right, int bottom);
        int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);
        int CombineRgn(IntPtr hrgnDst, IntPtr hrgnSrc1, IntPtr hrgnSrc2, RegionCombineMode combineMode);
        bool DeleteObject(IntPtr hObject);
    }
}
