namespace Client.Application.Workspace.Private {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The user32.dll calls that take a popup window out of the topmost band and give it an owner.
    /// </summary>
    internal static class NativeMethods {
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const int GWL_HWNDPARENT = -8;

        internal static void SetNoTopMost(IntPtr windowHandle) {
            SetWindowPos(windowHandle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
        }

        internal static void SetOwner(IntPtr windowHandle, IntPtr ownerHandle) {
            if (IntPtr.Size == 8) {
                SetWindowLongPtr(windowHandle, GWL_HWNDPARENT, ownerHandle);
            } else {
                SetWindowLong(windowHandle, GWL_HWNDPARENT, ownerHandle.ToInt32());
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int index, IntPtr newValue);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int index, int newValue);
    }
}
