/*
 * P/Invoke declarations for the Windows Mpr.dll functions that connect to and disconnect from a
 * network resource, such as a shared folder, using credentials.
 */
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Storage
{
    internal static class NativeMethods
    {
        [DllImport("Mpr.dll", EntryPoint = "WNetUseConnection", CharSet = CharSet.Unicode)]
        public static extern int WNetUseConnection(
            nint hwndOwner,
            NetResource lpNetResource,
            string lpPassword,
            string lpUserID,
            int dwFlags,
            string lpAccessName,
            string lpBufferSize,
            string lpResult);

        /// <summary>
        /// Takes the local or remote name of the connection; fForce true drops it even while files
        /// are open.
        /// </summary>
        [DllImport("Mpr.dll", EntryPoint = "WNetCancelConnection2", CharSet = CharSet.Unicode)]
        public static extern int WNetCancelConnection2(string lpName, int dwFlags, [MarshalAs(UnmanagedType.Bool)] bool fForce);
    }
}
