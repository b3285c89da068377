using System.Runtime.InteropServices;

namespace Client.Views.Cameras.Private.Modules.Live;

internal static class NativeMethods
{
    /// <summary>
    /// Binds the user32 SetCursorPos export, so the continuous PTZ control can keep the cursor on its arrow.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool SetCursorPos(int x, int y);
}
