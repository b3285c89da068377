using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DateAndTime.Ntp
{
    /// <summary>
    /// Where a device takes its NTP servers from: <see cref="NtpManualSourceDto"/> or <see cref="NtpDhcpSourceDto"/>.
    /// </summary>
    [DataContract]
    [KnownType(typeof(NtpManualSourceDto))]
    [KnownType(typeof(NtpDhcpSourceDto))]
    public abstract class NtpSourceDto
    {
    }
}
