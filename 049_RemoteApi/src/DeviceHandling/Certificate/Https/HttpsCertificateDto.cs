/*
 * Holds a device's HTTPS certificate as raw bytes, returned by the facade's certificate lookups.
 * The setter is private, so the value is set at construction or by the data contract serializer.
 */
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate.Https
{
    [DataContract]
    public class HttpsCertificateDto
    {
        public HttpsCertificateDto(byte[] rawCertificate)
        {
            RawCertificate = rawCertificate;
        }

        /// <summary>
        /// Gets the raw certificate.
        /// </summary>
        [DataMember]
        public byte[] RawCertificate { get; private set; }
    }
}
