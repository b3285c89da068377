/*
 * Describes the outcome of a certificate update as a three-way status enum plus a class that pairs
 * that status with a device id.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Certificates.Https
{
    [DataContract]
    public enum UpdateCertificateResultEnumDto
    {
        [EnumMember]
        Ok,
        [EnumMember]
        Failed,
        [EnumMember]
        Canceled
    }

    [DataContract]
    public class UpdateCertificateResultDto
    {
        /// <summary>
        /// Both values are assigned unchanged, and the private setters let only this constructor
        /// and deserialization set them.
        /// </summary>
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
