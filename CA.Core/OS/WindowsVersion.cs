using System;

namespace CA.Core.OS
{
    /// <summary>
    /// Windows version numbers (Environment.OSVersion.Version) the code compares against.
    /// </summary>
    public static class WindowsVersion
    {
        public static readonly Version WindowsVistaVersion = new Version(6, 0);
    }
}
