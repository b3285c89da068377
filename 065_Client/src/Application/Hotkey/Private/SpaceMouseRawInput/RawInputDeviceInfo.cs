/*
 * Mirrors the native raw-input device info record with explicit offsets: size and device type
 * first, then a union of mouse, keyboard and HID details, of which only the HID part and the type
 * are exposed.
 */
using System.Runtime.InteropServices;

namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    /// <remarks>
    /// https://docs.microsoft.com/en-us/windows/desktop/api/winuser/ns-winuser-taginputdeviceinfo
    /// </remarks>
    [StructLayout(LayoutKind.Explicit)]
    public readonly struct RawInputDeviceInfo
    {
        [FieldOffset(0)]
        private readonly int sbSize;

        [FieldOffset(4)]
        private readonly RawInputDeviceType dwType;

        /// <summary>
        /// These three fields overlap at offset 8; only the one matching dwType holds meaningful
        /// data, so Hid is valid only when Type is Hid.
        /// </summary>
        [FieldOffset(8)]
        private readonly RawInputMouseInfo mouse;

        [FieldOffset(8)]
        private readonly RawInputKeyboardInfo keyboard;

        [FieldOffset(8)]
        private readonly RawInputHidInfo hid;

        public RawInputDeviceType Type => dwType;

        public RawInputHidInfo Hid => hid;

        /// <remarks>
        /// https://docs.microsoft.com/en-us/windows/desktop/api/winuser/ns-winuser-taginputdeviceinfo
        /// </remarks>
        public enum RawInputDeviceType
        {
            Mouse = 0x00000000,

            Keyboard = 0x00000001,

            Hid = 0x00000002
        }
    }
}
