/*
 * Imports the Win32 mouse_event function from user32.dll so managed code can generate mouse input
 * from flags, coordinates and extra data.
 */
using System.Runtime.InteropServices;
namespace Client.Application.Hotkey.Private;

internal static class NativeMethods
{
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto, EntryPoint = "mouse_event")]
	internal static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, nint dwExtraInfo);
}
