namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Data Transfer Object for device certificates
    /// </summary>
    [DataContract]
    public class DeviceCertificateMappingDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="DeviceCertificateMappingDto"/> with a device id and collection of certificate ids
        /// </summary>
        public DeviceCertificateMappingDto(int deviceId, IEnumerable<int> certificateIds)
        {
            DeviceId = deviceId;
            // The sequence is stored unevaluated; a lazy query would be run again each time it is
            // enumerated or serialized.
            CertificateIds = certificateIds;
        }

        /// <summary>
        /// Device id associated with the collection of certificates
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }

        /// <summary>
        /// Collection of certificate ids
        /// </summary>
        [DataMember]
        public IEnumerable<int> CertificateIds { get; private set; }
    }
}
