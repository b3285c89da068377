/*
 * Decodes a native HID raw-input block: two 32-bit counts followed by the report bytes, copied
 * into a managed array.
 */
using System;
using System.Runtime.InteropServices;

namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    public struct RawInputHid
    {
        private int dwSizeHid;

        private int dwCount;

        public byte[] RawData { get; private set; }

        /// <summary>
        /// Will decode the unmanaged memory structured as RawInputHid.
        /// Does not free the unmanaged memory.
        /// </summary>
        public static RawInputHid FromPointer(nint ptr)
        {
            var result = new RawInputHid
            {
                dwSizeHid = Marshal.ReadInt32(ptr, 0),
                dwCount = Marshal.ReadInt32(ptr, 4)
            };
           
            // Buffer length is report size times report count, e.g. two 7-byte reports give 14
            // bytes.
            result.RawData = new byte[result.dwSizeHid * result.dwCount];
            // Report bytes start after the two 4-byte counts, hence offset 8.
            Marshal.Copy(IntPtr.Add(ptr, 8), result.RawData, 0, result.RawData.Length);
            
            return result;
        }
    }
}
