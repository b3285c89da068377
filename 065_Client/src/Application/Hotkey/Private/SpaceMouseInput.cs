using System;
using System.Windows;
using System.Windows.Interop;
using Telvonex.Core.Logging;
using Client.Application.Hotkey.Private.SpaceMouseRawInput;

namespace Client.Application.Hotkey.Private
{
    /// <summary>
    /// Holds the latest translation and rotation of a 3D mouse, taken from raw input sent to the
    /// main window. Values are raw signed 16-bit readings and persist until the next report.
    /// </summary>
    public class SpaceMouseInput
    {
        private const int WmInput = 0x00FF;

        public SpaceMouseInput(Window mainWindow)
        {
            // The window must already have a handle. Without an HwndSource nothing is hooked or
            // registered, and every telvonex stays 0.
            var handle = new WindowInteropHelper(mainWindow).Handle;
            var source = HwndSource.FromHwnd(handle);
            if (source == null)
            {
                Log.Error("Failed to get HwndSource for SpaceMouse registration.");
                return;
            }
            source.AddHook(Hook);
            var rawInputDevice = new RawInputDeviceRegistration(1, 8, 0x00000100, handle);
            User32.RegisterRawInputDevices(new[] { rawInputDevice });
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public int Z { get; private set; }

        public int RotationX { get; private set; }
        
        public int RotationY { get; private set; }
        
        public int RotationZ { get; private set; }

        /// <summary>
        /// Filters devices by vendor id. For the first vendor the product id range is inclusive at
        /// both ends.
        /// </summary>
        private static bool IsSpaceMouse(RawInputHidData hidData)
        {
            return (hidData.VendorId == 1133 && hidData.ProductId <= 50731 && hidData.ProductId >= 50691) ||
                hidData.VendorId == 9583;
        }

        private IntPtr Hook(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            if (msg != WmInput)
            {
                return IntPtr.Zero;
            }

            // FromHandle throws for raw input that is not HID.
            var data = RawInputHidData.FromHandle(lparam);

            if (!IsSpaceMouse(data))
            {
                return IntPtr.Zero;
            }

            var rawData = data.Hid.RawData;
            
            // Byte 0 is the report id and each telvonex is an Int16. Report 0x01 holds X, Y and Z at
            // offsets 1, 3 and 5. A report of 13 bytes or more also holds rotation at offsets 7, 9
            // and 11.
            if (rawData.Length >= 7 && rawData[0] == 0x01) // Translation data
            {
                X = BitConverter.ToInt16(rawData, 1);
                Y = BitConverter.ToInt16(rawData, 3);
                Z = BitConverter.ToInt16(rawData, 5);
                if (rawData.Length >= 13) // If rotation also exists
                {
                    RotationX = BitConverter.ToInt16(rawData, 7);
                    RotationY = BitConverter.ToInt16(rawData, 9);
                    RotationZ = BitConverter.ToInt16(rawData, 11);
                }
            }
            else if (rawData.Length >= 7 && rawData[0] == 0x02) // Rotation data only
            {
                RotationX = BitConverter.ToInt16(rawData, 1);
                RotationY = BitConverter.ToInt16(rawData, 3);
                RotationZ = BitConverter.ToInt16(rawData, 5);
            }

            // Always returns zero without setting handled, so other hooks still receive the
            // message.
            return IntPtr.Zero;
        }
    }
}
