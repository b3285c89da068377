namespace Telvonex.Firmware.FirmwareInfo
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// Class to use for storing firmware information.
    /// </summary>
    public class FirmwareFileInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareFileInfo"/> class.
        /// </summary>
        /// <param name="firmwareHeaderVersion">The version of the firmware info</param>
        /// <param name="firmwareVersion">The version of the firmware</param>
        /// <param name="hardwareIds">A list of hardware ids that a specific firmware is applicable for.</param>
        public FirmwareFileInfo(Version firmwareHeaderVersion, string firmwareVersion, IEnumerable<HardwareId> hardwareIds)
        {
            // The header version may be null, and the jffsid fallback passes null when no header
            // magic is found, so only the version string and id list are required.
            Parameter.RequiresNotNull(firmwareVersion, nameof(firmwareVersion));
            Parameter.RequiresNotNull(hardwareIds, nameof(hardwareIds));
            this.FirmwareHeaderVersion = firmwareHeaderVersion;
            // Copies the ids into a fresh list so later changes to the caller's sequence are not
            // seen through HardwareIds.
            this.HardwareIds = new List<HardwareId>(hardwareIds);
            this.FirmwareVersion = firmwareVersion;
        }

        /// <summary>
        /// Gets the version of the firmware information.
        /// </summary>
        public Version FirmwareHeaderVersion { get; }

        /// <summary>
        /// Gets a firmware version.
        /// </summary>
        public string FirmwareVersion { get; }

        /// <summary>
        /// Gets the hardware ids supported by the firmware.
        /// </summary>
        public IReadOnlyList<HardwareId> HardwareIds { get; }

        /// <summary>
        /// Overridden to string method.
        /// </summary>
        /// <returns>The overridden string</returns>
        public override string ToString()
        {
            // Invariant culture keeps the version formatting fixed, and an empty id list prints as
            // nothing after "HardwareIds: ".
            return string.Format(
                CultureInfo.InvariantCulture,
                "FirmwareInfoVersion: {0}\nFirmwareVersion: {1}\nHardwareIds: {2}",
                this.FirmwareHeaderVersion,
                this.FirmwareVersion,
                string.Join(", ", this.HardwareIds));
        }
    }
}
