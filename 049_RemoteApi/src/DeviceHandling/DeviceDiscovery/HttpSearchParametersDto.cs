#region Import Directives
using System.Runtime.Serialization;
using WindowsClientApi.Common;
#endregion

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    [DataContract]
    public class HttpSearchParametersDto : Dto
    {
        public HttpSearchParametersDto(string ipRanges, int httpPort)
        {
            // Kept as one unparsed string. This class does not check its format.
            IPRanges = ipRanges;
            HttpPort = httpPort;
        }

        [DataMember]
        public string IPRanges { get; private set; }

        [DataMember]
        public int HttpPort { get; private set; }

        /// <summary>
        /// The newer wizard's form: port ranges as typed (for example "80,8080-8090"), unparsed like the IP ranges;
        /// a single port is also given as HttpPort.
        /// </summary>
        public HttpSearchParametersDto(string ipRanges, string httpPortRanges)
        {
            IPRanges = ipRanges;
            HttpPortRanges = httpPortRanges;
            HttpPort = int.TryParse(httpPortRanges, out int httpPort) ? httpPort : 0;
        }

        [DataMember]
        public string HttpPortRanges { get; private set; }
    }
}
