/*
 * Wraps an integer certificate id, which the Dot1X facade accepts in lists for matching and
 * deleting certificates.
 */
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    public class CertificateIdDto
    {
        public CertificateIdDto(int id)
        {
            Id = id;
        }

        [DataMember]
        public int Id { get; set; }
    }
}
