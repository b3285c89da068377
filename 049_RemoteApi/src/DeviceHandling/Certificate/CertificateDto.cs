/*
 * Carries a certificate's raw bytes over the data contract; the given array is stored by
 * reference, unchecked.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificate
{
    [DataContract]
    public class CertificateDto
    {
        public CertificateDto(byte[] rawCertificate)
        {
            RawCertificate = rawCertificate;
        }

        [DataMember]
        public byte[] RawCertificate { get; private set; }
    }
}
