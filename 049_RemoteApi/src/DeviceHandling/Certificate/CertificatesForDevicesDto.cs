/*
 * Bundles a set of device-to-certificate mappings with a list of certificates in one serializable
 * object.
 */
namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class CertificatesForDevicesDto
    {
        public CertificatesForDevicesDto(IEnumerable<DeviceCertificateMappingDto> deviceCertificateMappings,
            IEnumerable<Dot1XCertificateDto> certificates)
        {
            // ToList runs each sequence once and stores the result, so a lazy query is not run
            // again on a later read; a null argument throws here.
            this.DeviceCertificateMappings = deviceCertificateMappings.ToList();
            this.Certificates = certificates.ToList();
        }

        [DataMember]
        public IReadOnlyList<DeviceCertificateMappingDto> DeviceCertificateMappings { get; private set; }

        [DataMember]
        public IReadOnlyList<Dot1XCertificateDto> Certificates { get; private set; }
    }
}
