using System;
using System.Runtime.InteropServices;

namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    /// <summary>
    /// The raw input calls of user32.dll the space mouse reads through.
    /// </summary>
    internal static class User32
    {
        private const uint RidInput = 0x10000003;

        private const uint RidHeader = 0x10000005;

        private const uint RidiDeviceInfo = 0x2000000b;

        public static bool RegisterRawInputDevices(RawInputDeviceRegistration[] devices)
        {
            return RegisterRawInputDevices(devices, (uint)devices.Length, (uint)Marshal.SizeOf<RawInputDeviceRegistration>());
        }

        public static RawInputHeader GetRawInputDataHeader(nint rawInput)
        {
            uint size = (uint)Marshal.SizeOf<RawInputHeader>();
            GetRawInputData(rawInput, RidHeader, out RawInputHeader header, ref size, (uint)Marshal.SizeOf<RawInputHeader>());
            return header;
        }

        public static RawInputHid GetRawInputHidData(nint rawInput, out RawInputHeader header)
        {
            int headerSize = Marshal.SizeOf<RawInputHeader>();
            uint size = 0;
            GetRawInputData(rawInput, RidInput, IntPtr.Zero, ref size, (uint)headerSize);
            IntPtr buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                GetRawInputData(rawInput, RidInput, buffer, ref size, (uint)headerSize);
                header = Marshal.PtrToStructure<RawInputHeader>(buffer);
                return RawInputHid.FromPointer(IntPtr.Add(buffer, headerSize));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static RawInputDeviceInfo GetRawInputDeviceInfo(nint device)
        {
            int size = Marshal.SizeOf<RawInputDeviceInfo>();
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // The first field (cbSize) must hold the structure size before the call.
                Marshal.WriteInt32(buffer, size);
                uint bufferSize = (uint)size;
                GetRawInputDeviceInfo(device, RidiDeviceInfo, buffer, ref bufferSize);
                return Marshal.PtrToStructure<RawInputDeviceInfo>(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterRawInputDevices(RawInputDeviceRegistration[] devices, uint count, uint size);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetRawInputData(IntPtr rawInput, uint command, out RawInputHeader data, ref uint size, uint headerSize);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetRawInputData(IntPtr rawInput, uint command, IntPtr data, ref uint size, uint headerSize);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetRawInputDeviceInfo(IntPtr device, uint command, IntPtr data, ref uint size);
    }
}
