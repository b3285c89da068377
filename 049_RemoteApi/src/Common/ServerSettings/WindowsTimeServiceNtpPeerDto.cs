using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerSettings
{
    [DataContract]
    public class WindowsTimeServiceNtpPeerDto
    {
        public WindowsTimeServiceNtpPeerDto(string server)
        {
            Server = server;
        }

        [DataMember]
        public string Server { get; private set; }
    }
}
