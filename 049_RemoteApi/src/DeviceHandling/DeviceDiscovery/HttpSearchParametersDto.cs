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
    }
}
