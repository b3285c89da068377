/*
 * NTP source type with explicit values: Static is 0 and DHCP is 1.
 */
namespace Client.Configuration.Devices.Time
{
    public enum NtpSourceType
    {
        Static = 0,
        DHCP = 1,
    }
}
