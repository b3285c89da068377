/*
 * Carries a product version and a protocol version as System.Version values, both set once in the
 * constructor and kept fixed by private setters.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Versions
{
    [DataContract]
    public class VersionDto : Dto
    {
        public VersionDto(Version productVersion, Version protocolVersion)
        {
            this.ProductVersion = productVersion;
            this.ProtocolVersion = protocolVersion;
        }

        [DataMember]
        public Version ProductVersion { get; private set; }

        [DataMember]
        public Version ProtocolVersion { get; private set; }
    }
}
