/*
 * Proxy settings passed to AddLicenseAsync and returned by GetServerProxyAsync. Every member has a
 * public setter and there is no constructor, so a new object holds None, null strings, port 0 and
 * false.
 */
using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class ProxyConfigurationDto : Dto
    {
        [DataMember]
        public ProxyTypeDto ProxyType { get; set; }

        [DataMember]
        public string ProxyAddress { get; set; }

        [DataMember]
        public int ProxyPort { get; set; }

        [DataMember]
        public bool ProxyBypassLocals { get; set; }

        [DataMember]
        public string ProxyExceptions { get; set; }
    }
}
