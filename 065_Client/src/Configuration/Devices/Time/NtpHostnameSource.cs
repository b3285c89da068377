/*
 * Three NTP hostname sources, with None as the zero default.
 */
namespace Client.Configuration.Devices.Time
{
    public enum NtpHostnameSource
    {
        None,
        Manual,
        CameraStation,
    }
}
