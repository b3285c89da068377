/*
 * Where a firmware can be obtained: server, internet download, or client import.
 */
namespace Client.Common.Firmware {
    public enum FirmwareLocation {
        AvailableOnServer = 0,
        DownloadableFromInternet = 1,
        ImportableFromClient = 2,
    }
}
