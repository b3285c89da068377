namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A certificate installed on a device.
    /// </summary>
    [DataContract]
    public class DeviceCertificateDto : Dto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Thumbprint { get; set; }

        [DataMember]
        public CertificateTypeDto CertificateType { get; set; }

        [DataMember]
        public string Issuer { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public DateTime ValidTo { get; set; }

        [DataMember]
        public CertificateValidityPeriodStatusDto ValidityPeriodStatus { get; set; }

        [DataMember]
        public IList<CertificateDetailsDto> Details { get; set; }
    }
}
