/*
 * Carries usage page, usage, flags and target window for raw-input registration; the fields are
 * never read in managed code, and their declaration order gives the marshaled layout.
 */
using System;
using System.Runtime.CompilerServices;

namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    /// <remarks>
    /// https://docs.microsoft.com/en-us/windows/win32/api/winuser/ns-winuser-rawinputdevice
    /// </remarks>
    public readonly struct RawInputDeviceRegistration
    {
        private readonly ushort usagePage;

        private readonly ushort usage;

        private readonly ushort flags;

        private readonly IntPtr hWndTarget;

        public RawInputDeviceRegistration(ushort usagePage, ushort usage, ushort flags, IntPtr hWndTarget)
        {
            this.usagePage = usagePage;
            this.usage = usage;
            this.flags = flags;
            this.hWndTarget = hWndTarget;
        }
    }
}
