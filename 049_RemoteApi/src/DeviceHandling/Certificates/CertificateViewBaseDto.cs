namespace WindowsClientApi.DeviceHandling.Certificates
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object to get certificate settings.
    /// </summary>
    [DataContract]
    public abstract class CertificateViewBaseDto : Dto
    {
        /// <summary>
        /// Intialize <see cref="CertificateViewBaseDto"/> instance.
        /// </summary>
        protected CertificateViewBaseDto() : base()
        {
            // The hash comes from the freshly built instance, so it identifies this object only
            // and is not derived from its settings values; two objects with equal settings usually
            // get different hashes.
            CreationHash = GetHashCode();
        }

        /// <summary>
        /// Creation Hash of settings dataType which changed.
        /// </summary>
        [DataMember]
        public int CreationHash { get; set; }
    }
}
