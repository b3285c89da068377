using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DateAndTime.Ntp
{
    /// <summary>
    /// NTP servers advertised to the device by DHCP. Sent to the server without servers: the device takes them.
    /// </summary>
    [DataContract]
    public class NtpDhcpSourceDto : NtpSourceDto
    {
        public NtpDhcpSourceDto()
            : this(new List<string>())
        {
        }

        public NtpDhcpSourceDto(IReadOnlyList<string> advertisedServers)
        {
            AdvertisedServers = advertisedServers;
        }

        [DataMember]
        public IReadOnlyList<string> AdvertisedServers { get; private set; }
    }
}
