/*
 * Reports the outcome of trusting a device certificate by pairing the device id with Ok, Failed or
 * Canceled. TrustCertificateAsync returns it, and both values are fixed at construction.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;


namespace WindowsClientApi.DeviceHandling.Certificate.Https
{
    [DataContract]
    public class UpdateCertificateResultDto
    {
        public UpdateCertificateResultDto(IdDto idDto, UpdateCertificateResultEnumDto updateCertificateResultEnumDto)
        {
            DeviceId = idDto;
            Result = updateCertificateResultEnumDto;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public UpdateCertificateResultEnumDto Result { get; private set; }
    }
}
