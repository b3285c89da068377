using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DateAndTime.Ntp
{
    /// <summary>
    /// One NTP server of a manual source: a host named by hand (<see cref="NtpManualServerDto"/>) or the server
    /// itself (<see cref="NtpAcsServerDto"/>).
    /// </summary>
    [DataContract]
    [KnownType(typeof(NtpManualServerDto))]
    [KnownType(typeof(NtpAcsServerDto))]
    public abstract class NtpServerDto
    {
        protected NtpServerDto(string hostName)
        {
            HostName = hostName;
        }

        [DataMember]
        public string HostName { get; private set; }
    }
}
