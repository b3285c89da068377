/*
 * Links a full certificate DTO to the integer id of the device it was matched to. MatchResultDto
 * holds a list of these pairs.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling;
using WindowsClientApi.DeviceHandling.Certificate;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    public class MatchResultPairDto : Dto
    {
        /// <summary>
        /// The certificate parameter is stored in CertificateDto.
        /// </summary>
        public MatchResultPairDto(Dot1XCertificateDto certificate, int deviceId)
        {
            CertificateDto = certificate;
            DeviceId = deviceId;
        }

        [DataMember]
        public Dot1XCertificateDto CertificateDto { get; set; }

        [DataMember]
        public int DeviceId { get; set; }
    }
}
