using Telvonex.Core.Contracts;
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace DatabaseManagement.Extension
{
    /// <summary>
    /// Checks whether a path is fully qualifed.
    /// </summary>
    public class PathVerifier : IPathVerifier
    {
        // This regex matches the following:
        // '\\**\*' : UNC Path style
        // '[A-Z]:\' : Windows path style, where [A-Z] is a drive letter
        // Note: This regex doesn't match any of the more exotic formats that Windows supports like '\\?\GLOBALROOT\Device\HarddiskVolume1' or '\\.\c:' path formatss.
        private static readonly Regex PathFullyQualifiedRegex = new Regex("^(?:[a-zA-Z]:[\\\\/]|[\\\\/]{2,})", RegexOptions.Compiled);

        /// <inheritdoc cref="IPathVerifier.IsPathFullyQualified(string)"/>
        public bool IsPathFullyQualified(string path)
        {
            // Null or whitespace paths are rejected before any platform check.
            Parameter.RequiresNotNullOrWhiteSpace(path);
            // On Linux only a leading '/' counts, so a Windows-style "C:\db" returns false there.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // For Linux just match for '/' only because we cannot reference the IsPathRooted() method from here.
                return path.StartsWith("/", StringComparison.InvariantCulture);
            }
            // Both slash kinds are accepted, so "C:\db", "d:/db", "\\server\share" and "//host"
            // match, while drive-relative "C:db" and rooted "\db" do not.
            return PathFullyQualifiedRegex.IsMatch(path);
        }
    }
}
