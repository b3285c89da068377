using System;

namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    public readonly struct RawInputHeader
    {
        /// <summary>
        /// Field order follows the native header layout and must be kept when editing.
        /// </summary>
        private readonly RawInputDeviceInfo.RawInputDeviceType dwType;
        
        // Size of RAWINPUTHEADER + the data after it
        private readonly int dwSize;

        private readonly nint hDevice;

        /// <summary>
        /// Info passed by the WM_INPUT message.
        /// </summary>
        private readonly IntPtr wParam;

        public RawInputDeviceInfo.RawInputDeviceType Type => dwType;

        public nint DeviceHandle => hDevice;
    }
}
