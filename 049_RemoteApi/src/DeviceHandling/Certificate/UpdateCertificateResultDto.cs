/*
 * Reports the result of a certificate update for one device by pairing the device's id with a
 * result value. Both values come in through the constructor and are serialized as data members.
 */
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Certificate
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
