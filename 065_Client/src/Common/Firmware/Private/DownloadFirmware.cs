/*
 * Pairs a firmware DTO with a file path; both are set at construction and read-only afterwards.
 */
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Common.Firmware.Private
{
    public class DownloadFirmware
    {
        public DownloadFirmware(FirmwareDto firmware, string filePath)
        {
            this.Firmware = firmware;
            this.FilePath = filePath;
        }

        /// <summary>
        /// Leaves FilePath null when no local file is given.
        /// </summary>
        public DownloadFirmware(FirmwareDto firmware)
            : this(firmware, null)
        {
        }

        public FirmwareDto Firmware { get; private set; }
        public string FilePath { get; private set; }
    }
}
