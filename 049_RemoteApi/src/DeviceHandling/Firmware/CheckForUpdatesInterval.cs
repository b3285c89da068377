/*
 * Firmware update check schedule. Never is 0, so it is the default value.
 */
namespace WindowsClientApi.DeviceHandling.Firmware
{
    public enum CheckForUpdatesInterval
    {
        Never = 0,
        ClientStartup
    }
}
