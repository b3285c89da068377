using System;

namespace WindowsClientApi.Common.Versions
{
    /// <summary>
    /// Which client and server versions may talk to each other.
    /// </summary>
    public static class AcsVersions
    {
        /// <summary>
        /// Servers above this protocol version speak a protocol of the multi-version scheme; 1.0 is the oldest protocol
        /// the contracts in this tree speak, so only a server that reports no protocol version is below it.
        /// </summary>
        public static readonly Version OldestCompatibleProtocol = new Version(0, 0);

        /// <summary>
        /// A developer build carries no product version (major version 0); version checks are
        /// skipped for it.
        /// </summary>
        public static bool IsAcsDeveloperVersion(Version fileVersion)
        {
            return fileVersion == null || fileVersion.Major == 0;
        }

        /// <summary>
        /// Servers from 5.0 on take part in the client switch (one client per server version installed side by side).
        /// </summary>
        public static bool IsAcsMultiClientVersion(Version fileVersion)
        {
            return fileVersion >= new Version("5.0");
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
