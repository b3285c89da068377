/*
 * Immutable summary of a parsed firmware file: header version, firmware version and hardware
 * identifiers.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Client.Management.Firmware.FirmwareFileParser
{
    public class FirmwareFileInfo
    {
        public FirmwareFileInfo(System.Version firmwareHeaderVersion, string firmwareVersion, IEnumerable<HardwareId> hardwareIds)
        {
            FirmwareHeaderVersion = firmwareHeaderVersion;
            // Copies the sequence into a new list, so later changes to the caller's collection do
            // not show here.
            HardwareIds = new List<HardwareId>(hardwareIds);
            FirmwareVersion = firmwareVersion;
        }

        public System.Version FirmwareHeaderVersion { get; }

        public string FirmwareVersion { get; }

        public IReadOnlyList<HardwareId> HardwareIds { get; }

        public override string ToString()
        {
            // Uses invariant culture and newlines; a null header version, as given for older
            // firmware, prints as empty.
            return string.Format(CultureInfo.InvariantCulture, "FirmwareInfoVersion: {0}\nFirmwareVersion: {1}\nHardwareIds: {2}",
                FirmwareHeaderVersion, FirmwareVersion, string.Join(", ", HardwareIds));
        }
    }
}
