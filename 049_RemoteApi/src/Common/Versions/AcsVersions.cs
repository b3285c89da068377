using System;

namespace WindowsClientApi.Common.Versions
{
    /// <summary>
    /// Which client and server versions may talk to each other.
    /// </summary>
    public static class AcsVersions
    {
        /// <summary>
        /// A developer build carries no product version (major version 0); version checks are
        /// skipped for it.
        /// </summary>
        public static bool IsAcsDeveloperVersion(Version fileVersion)
        {
            return fileVersion == null || fileVersion.Major == 0;
        }

        /// <summary>
        /// Client and server are compatible when they speak the same protocol version.
        /// </summary>
        public static bool AreCompatible(Version serverFileVersion, Version serverProtocolVersion, Version clientFileVersion, Version clientProtocolVersion)
        {
            return serverProtocolVersion != null && serverProtocolVersion.Equals(clientProtocolVersion);
        }
    }
}
