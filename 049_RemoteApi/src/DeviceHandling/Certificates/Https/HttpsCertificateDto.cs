/*
 * Wraps one HTTPS certificate's raw bytes for transfer, stored exactly as the constructor receives
 * them.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Certificates.Https
{
    [DataContract]
    public class HttpsCertificateDto
    {
        public HttpsCertificateDto(byte[] rawCertificate)
        {
            RawCertificate = rawCertificate;
        }

        /// <summary>
        /// The private setter leaves this settable only by the constructor and by deserialization.
        /// </summary>
        [DataMember]
        public byte[] RawCertificate { get; private set; }
    }
}
