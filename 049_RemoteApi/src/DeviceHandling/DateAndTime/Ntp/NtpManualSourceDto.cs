using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DateAndTime.Ntp
{
    /// <summary>
    /// NTP servers set on the device by hand, the primary first.
    /// </summary>
    [DataContract]
    public class NtpManualSourceDto : NtpSourceDto
    {
        public NtpManualSourceDto(IReadOnlyList<NtpServerDto> manualServers)
        {
            ManualServers = manualServers;
        }

        [DataMember]
        public IReadOnlyList<NtpServerDto> ManualServers { get; private set; }
    }
}
