/*
 * Win32 interop for passing deep link text between windows. SendMessage sends a WM_COPYDATA
 * message whose CopyData payload carries a UTF-16 string. ChangeWindowMessageFilterEx can let that
 * message through the receiving window's message filter. TryGetMessage reads the string back from
 * the payload pointer on the receiving side.
 */
using System;
using System.Runtime.InteropServices;
using Telvonex.Core.Logging;

namespace Client.Application.DeepLinks.Private;

internal class NativeMethods
{
    internal const uint WM_COPYDATA = 0x004A;

    [DllImport("User32.dll")]
    public static extern IntPtr SendMessage(IntPtr windowHandle, UInt32 messageType, IntPtr wParam, ref CopyData lParam);

    [StructLayout(LayoutKind.Sequential)]
    internal struct CopyData
    {
        public IntPtr Type;

        public UInt32 Size;

        /// <summary>
        /// Marshalled as a pointer to a null-terminated UTF-16 string, so the receiver must read it
        /// with this same layout.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public String Data;
    }

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool ChangeWindowMessageFilterEx(IntPtr windowHandle, uint messageType, FilterAction action, ref ChangeFilter changeInfo);

    internal enum FilterAction : uint
    {
        Reset = 0,
        Allow = 1,
        Disallow = 2
    }

    internal struct ChangeFilter
    {
        /// <summary>
        /// Must hold the struct's byte size before ChangeWindowMessageFilterEx is called.
        /// </summary>
        public uint size;
        public FilterStatus status;
    }

    internal enum FilterStatus : uint
    {
        None = 0,
        AlreadyAllowed = 1,
        AlreadyDisallowed = 2,
        AllowedHigher = 3,
    }

    /// <summary>
    /// Returns null instead of throwing when the pointer can't be marshalled into CopyData; fatal
    /// exceptions still propagate.
    /// </summary>
    public static string? TryGetMessage(IntPtr pointer)
    {
        try
        {
            var copyData = Marshal.PtrToStructure<CopyData>(pointer);
            return copyData.Data;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to read deep link message. (Marshal failed to resolve CopyData struct from pointer {pointer}: {ex}).");
        }

        return null;
    }
}
