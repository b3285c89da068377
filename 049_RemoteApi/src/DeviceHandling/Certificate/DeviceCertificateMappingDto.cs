/*
 * Links one device id to a sequence of certificate ids.
 */
namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class DeviceCertificateMappingDto
    {
        public DeviceCertificateMappingDto(int deviceId, IEnumerable<int> certificateIds)
        {
            this.DeviceId = deviceId;
            // The sequence is stored as given and not turned into a list, so a lazy query runs
            // again each time it is read or serialized.
            this.CertificateIds = certificateIds;
        }

        [DataMember]
        public int DeviceId { get; set; }

        [DataMember]
        public IEnumerable<int> CertificateIds { get; set; }
    }
}
