using System;
using System.Runtime.InteropServices;

namespace Client.Application.Hotkey.Mouse.Private
{
    /// <summary>
    /// Synthesizes mouse clicks through user32 mouse_event. No move flag is sent and dx and dy are
    /// zero, so each click lands wherever the cursor currently is.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// This value specifies the type of the <see cref="mouse_event"/> parameter <see cref="MouseEventFlags"/>
        /// </summary>
        [Flags]
        private enum MouseEventFlags : uint
        {
            /// <summary>
            /// Left mouse button down
            /// </summary>
            MouseEventLeftDown = 0x00000002,

            /// <summary>
            /// Left mouse button up
            /// </summary>
            MouseEventLeftUp = 0x00000004,

            /// <summary>
            /// Right mouse button down
            /// </summary>
            MouseEventRightDown = 0x00000008,

            /// <summary>
            /// Right mouse button up
            /// </summary>
            MouseEventRightUp = 0x00000010
        }

        /// <summary>
        /// Wrapper function for interop calls: http://msdn.microsoft.com/en-us/library/ms646260(VS.85).aspx
        /// </summary>
        /// <param name="dwFlags"><see cref="MouseEventFlags"/></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="cButtons"></param>
        /// <param name="dwExtraInfo"></param>
        [DllImport("user32.dll", CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
        private static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, IntPtr dwExtraInfo); // NOSONAR - P/Invoke requirement

        /// <summary>
        /// This function will click the left mouse button once by calling <see cref="mouse_event"/> twice
        /// with each call consisting of a button down and button up.
        /// </summary>
        public static void ClickLeftMouseButton()
        {
            // Down has to come before up. In the reverse order the up has no press to end, and the
            // down leaves the left button held.
            mouse_event((int)MouseEventFlags.MouseEventLeftDown, 0, 0, 0, IntPtr.Zero);  // NOSONAR - P/Invoke requirement
            mouse_event((int)MouseEventFlags.MouseEventLeftUp, 0, 0, 0, IntPtr.Zero);    // NOSONAR - P/Invoke requirement
        }

        /// <summary>
        /// This function will click the right mouse button once by calling <see cref="mouse_event"/> twice
        /// with each call consisting of a button down and button up.
        /// </summary>
        public static void ClickRightMouseButton()
        {
            // Same down-then-up order as the left click. Swapping these two lines leaves the right
            // button held down.
            mouse_event((int)MouseEventFlags.MouseEventRightDown, 0, 0, 0, IntPtr.Zero); // NOSONAR - P/Invoke requirement
            mouse_event((int)MouseEventFlags.MouseEventRightUp, 0, 0, 0, IntPtr.Zero);   // NOSONAR - P/Invoke requirement
        }
    }
}
