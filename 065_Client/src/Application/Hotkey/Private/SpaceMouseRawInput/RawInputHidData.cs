/*
 * Wraps one HID raw-input message: header and report bytes are read at creation, while device
 * details for vendor and product ids are fetched once on first use.
 */
using System;

namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    public class RawInputHidData
    {
        /// <summary>
        /// Lazily filled cache; stays null when the header has no device handle.
        /// </summary>
        private RawInputDeviceInfo? deviceInfo;

        private RawInputHidData(RawInputHeader header, RawInputHid hid)
        {
            Header = header;
            Hid = hid;
        }

        public RawInputHeader Header { get; }
        public RawInputHid Hid { get; }

        public int VendorId
        {
            get
            {
                EnsureDeviceInfo();
                // If EnsureDeviceInfo left the cache empty because the handle was zero, Value
                // throws InvalidOperationException.
                return deviceInfo.Value.Hid.VendorId;
            }
        }

        public int ProductId
        {
            get
            {
                EnsureDeviceInfo();
                return deviceInfo.Value.Hid.ProductId;
            }
        }

        public static RawInputHidData FromHandle(nint lParam)
        {
            var header = User32.GetRawInputDataHeader(lParam);
            // Non-HID input is rejected with ArgumentException before any HID data is read.
            if (header.Type != RawInputDeviceInfo.RawInputDeviceType.Hid)
            {
                throw new ArgumentException($"Not of device type Hid, got {header.Type}");
            }

            var hid = User32.GetRawInputHidData(lParam, out _);
            return new RawInputHidData(header, hid);
        }

        private void EnsureDeviceInfo()
        {
            if (deviceInfo != null)
            {
                return;
            }

            if (Header.DeviceHandle != IntPtr.Zero)
            {
                deviceInfo = User32.GetRawInputDeviceInfo(Header.DeviceHandle);
            }
        }
    }
}
