using System;

namespace Telvonex.Web.Firmware
{
    /// <summary>
    /// One firmware version of a product and where the portal serves it.
    /// </summary>
    public class Software
    {
        public Software(Version version, string downloadFirmwarePath)
        {
            Version = version;
            DownloadFirmwarePath = downloadFirmwarePath;
        }

        public Version Version { get; }

        public string DownloadFirmwarePath { get; }
    }
}
