// Telvonex.Web.Firmware.FirmwareInfo: one firmware the vendor's firmware portal lists, written from its callers.
using System.Collections.Generic;

namespace Telvonex.Web.Firmware
{
    /// <summary>
    /// A firmware of the portal: its id there, the hardware it fits, its version and track, where the file and its
    /// release notes are, the file's hash and whether it is the newest of its track.
    /// </summary>
    public class FirmwareInfo
    {
        public FirmwareInfo()
        {
        }

        /// <summary>
        /// A firmware known only by its version and the address of its file.
        /// </summary>
        public FirmwareInfo(string version, string path)
        {
            Version = version;
            Path = path;
        }

        public int Id { get; set; }

        public IReadOnlyList<string> HardwareIds { get; set; }

        public string Version { get; set; }

        public string Path { get; set; }

        public string Track { get; set; }

        public string Hash { get; set; }

        public bool IsLatest { get; set; }

        public string ReleaseNotesPath { get; set; }
    }
}
