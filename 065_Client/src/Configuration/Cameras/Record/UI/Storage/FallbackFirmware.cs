namespace Client.Configuration.Cameras.Record.UI.Storage
{
    using System;

    using CA.Core;

    using Client.Configuration.Storage.Management.Data;

    /// <summary>
    /// Whether a storage's firmware allows fallback (failover) recording. Only recorders run firmware of their own:
    /// a server disk always allows it, no storage never does.
    /// </summary>
    public static class FallbackFirmware
    {
        /// <summary>
        /// The oldest recorder firmware with fallback recording.
        /// </summary>
        private static readonly Version MinimumRecorderVersion = new Version(10, 0);

        /// <summary>
        /// A recorder that reports no firmware version is not sufficient; one whose version doesn't parse is.
        /// </summary>
        public static bool IsSufficient(StorageModel storage)
        {
            if (storage == null)
            {
                return false;
            }

            if (storage.IsTelvonexRecorder != true)
            {
                return true;
            }

            if (string.IsNullOrEmpty(storage.RecorderFirmwareVersion))
            {
                return false;
            }

            var version = new SoftwareVersion(storage.RecorderFirmwareVersion);
            return !version.IsVersionValid || version.Version >= MinimumRecorderVersion;
        }
    }
}
