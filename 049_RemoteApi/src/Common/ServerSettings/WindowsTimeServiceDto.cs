using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// The Windows time service of a server: whether it runs and the NTP peers it takes its time from.
    /// </summary>
    [DataContract]
    public class WindowsTimeServiceDto
    {
        public WindowsTimeServiceDto(bool isRunning, IReadOnlyList<WindowsTimeServiceNtpPeerDto> ntpPeers)
        {
            IsRunning = isRunning;
            NtpPeers = ntpPeers;
        }

        [DataMember]
        public bool IsRunning { get; private set; }

        [DataMember]
        public IReadOnlyList<WindowsTimeServiceNtpPeerDto> NtpPeers { get; private set; }
    }
}
