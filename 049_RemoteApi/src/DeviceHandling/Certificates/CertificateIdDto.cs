namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for Certificate Id.
    /// </summary>
    public class CertificateIdDto
    {
        /// <summary>
        /// Intialize <see cref="CertificateIdDto"/> for the provided id.
        /// </summary>
        public CertificateIdDto(int id)
        {
            // The class has no DataContract attribute, so the DataMember on Id depends on the
            // serializer's default handling.
            Id = id;
        }

        /// <summary>
        /// Id of the Certificate.
        /// </summary>
        [DataMember]
        public int Id { get; set; }
    }
}
