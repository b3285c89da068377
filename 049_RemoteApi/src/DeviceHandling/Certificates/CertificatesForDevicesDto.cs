namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Data Transfer Object for installed certificates for CameraAdmin.
    /// </summary>
    [DataContract]
    public class CertificatesForDevicesDto : Dto
    {
        /// <summary>
        /// Intialize <see cref="CertificatesForDevicesDto"/> with <see cref="DeviceCertificateMappingDto"/> and <see cref="Dot1XCertificateDto"/> list.
        /// </summary>
        public CertificatesForDevicesDto(IEnumerable<DeviceCertificateMappingDto> deviceCertificateMappings, IEnumerable<Dot1XCertificateDto> certificates)
        {
            // ToList copies each input into a new list, so later changes to the caller's sequences
            // do not show here; a null argument throws.
            DeviceCertificateMappings = deviceCertificateMappings.ToList();
            // The copy also runs any deferred query once, here, rather than each time the list is
            // read.
            Certificates = certificates.ToList();
        }

        /// <summary>
        /// List of <see cref="DeviceCertificateMappingDto"/> containing associations between Devices and Certificates.
        /// </summary>
        [DataMember]
        public IReadOnlyList<DeviceCertificateMappingDto> DeviceCertificateMappings { get; private set; }

        /// <summary>
        /// List of installed certificates.
        /// </summary>
        [DataMember]
        public IReadOnlyList<Dot1XCertificateDto> Certificates { get; private set; }
    }
}
