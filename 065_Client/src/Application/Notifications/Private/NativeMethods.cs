using System;
using System.Runtime.InteropServices;

namespace Client.Application.Notifications.Private
{
    /// <summary>
    /// Win32 functions for installing and removing Windows hooks.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Keep a reference to any delegate passed to SetWindowsHookEx for as long as the hook is
        /// installed, or the garbage collector can free it while native code still calls it.
        /// </summary>
        public delegate IntPtr HookDelegate(int code);

        /// <summary>
        /// A hook procedure must pass the message on, or other hooks and applications stop
        /// receiving input.
        /// </summary>
        [DllImport("User32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Every handle returned by SetWindowsHookEx must be released here.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr UnhookWindowsHookEx(IntPtr hHook);

        [DllImport("User32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr SetWindowsHookEx(int idHook, HookDelegate lpfn, IntPtr hmod, int dwThreadId);
    }
}
