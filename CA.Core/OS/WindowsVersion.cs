using System;

namespace CA.Core.OS
{
    /// <summary>
    /// Windows version numbers (Environment.OSVersion.Version) the code compares against.
    /// </summary>
    public static class WindowsVersion
    {
        public static readonly Version WindowsVistaVersion = new Version(6, 0);

        /// <summary>Windows XP (5.1, or 5.2 on a workstation: XP x64).</summary>
        public static bool IsXP => IsWindows && Version.Major == 5 && (Version.Minor == 1 || (Version.Minor == 2 && !IsServer));

        /// <summary>Windows Server 2003 (5.2 on a server).</summary>
        public static bool IsServer2003 => IsWindows && Version.Major == 5 && Version.Minor == 2 && IsServer;

        /// <summary>Windows Vista (6.0 on a workstation).</summary>
        public static bool IsVista => IsWindows && Version.Major == 6 && Version.Minor == 0 && !IsServer;

        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        private static Version Version => Environment.OSVersion.Version;

        /// <summary>A server edition: the product type in the registry is not WinNT.</summary>
        private static bool IsServer => !string.Equals(Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\ProductOptions", "ProductType", "WinNT") as string, "WinNT", StringComparison.OrdinalIgnoreCase);
    }
}
