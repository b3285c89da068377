using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// The certificate chain a component file is signed with (DER); all null for an unsigned file.
    /// </summary>
    [DataContract]
    public class ComponentCertificateDto : Dto
    {
        public ComponentCertificateDto(Guid serverId, byte[] leafCertificate, byte[] intermediateCertificate, byte[] rootCertificate)
            : base(serverId)
        {
            LeafCertificate = leafCertificate;
            IntermediateCertificate = intermediateCertificate;
            RootCertificate = rootCertificate;
        }

        [DataMember]
        public byte[] LeafCertificate { get; private set; }

        [DataMember]
        public byte[] IntermediateCertificate { get; private set; }

        [DataMember]
        public byte[] RootCertificate { get; private set; }
    }
}
