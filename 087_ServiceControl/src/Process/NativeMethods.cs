namespace ServiceControl.Process
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// user32: lets the running copy take the foreground when a second copy wakes it (ApplicationWindowBehaviour).
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool AllowSetForegroundWindow(int dwProcessId);
    }
}
