using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DateAndTime.Ntp
{
    /// <summary>
    /// The server itself as the device's NTP server; the host name is the server's (null when the client sends it).
    /// </summary>
    [DataContract]
    public class NtpAcsServerDto : NtpServerDto
    {
        public NtpAcsServerDto(string hostName)
            : base(hostName)
        {
        }
    }
}
