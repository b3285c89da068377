using System.Runtime.InteropServices;

namespace AcsService
{
    internal static class NativeMethods
    {
        private const int ProcessRedirectionTrustPolicy = 16;
        private const uint EnforceRedirectionTrust = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct ProcessMitigationRedirectionTrustPolicy
        {
            public uint Flags;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetProcessMitigationPolicy(int mitigationPolicy, ref ProcessMitigationRedirectionTrustPolicy buffer, int length);

        /// <summary>
        /// Makes the process refuse file redirections (junctions) created by non-admin users.
        /// </summary>
        internal static bool EnableRedirectionTrustPolicy()
        {
            var policy = new ProcessMitigationRedirectionTrustPolicy { Flags = EnforceRedirectionTrust };
            return SetProcessMitigationPolicy(ProcessRedirectionTrustPolicy, ref policy, Marshal.SizeOf(policy));
        }
    }
}
