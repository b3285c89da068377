using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DateAndTime.Ntp
{
    [DataContract]
    public class NtpManualServerDto : NtpServerDto
    {
        public NtpManualServerDto(string hostName)
            : base(hostName)
        {
        }
    }
}
