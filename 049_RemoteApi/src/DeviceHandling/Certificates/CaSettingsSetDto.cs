namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// CA Settings DTO
    /// </summary>
    [DataContract]
    public class CASettingsSetDto : CertificateViewBaseDto
    {
        /// <summary>
        /// Default value for certificate valid days.
        /// </summary>
        public const int ValidDaysDefault = 365;

        /// <summary>
        /// Initialize <see cref="CASettingsSetDto" /> with default values.
        /// </summary>
        public CASettingsSetDto() : base()
        {
            // New instances start at 365 valid days; the other members stay null or false until
            // set.
            ValidDays = ValidDaysDefault;
        }

        /// <summary>
        /// CA Certificate (private).
        /// </summary>
        [DataMember]
        public byte[] CACertificate { get; set; }

        /// <summary>
        /// CA Certificate with its private key (PFX, protected with the passphrase), where CACertificate holds only the
        /// public certificate.
        /// </summary>
        [DataMember]
        public byte[] CACertificateWithPrivateKey { get; set; }

        /// <summary>
        /// CA Public Certificate.
        /// </summary>
        [DataMember]
        public byte[] CACertificatePublic{ get; set; }

        /// <summary>
        /// CA Certificate display name.
        /// </summary>
        [DataMember]
        public string CACertificateDisplayName { get; set; }

        /// <summary>
        /// Should the passphrase be remembered.
        /// </summary>
        [DataMember]
        public bool ShouldRememberPassphrase { get; set; }

        /// <summary>
        /// CA Private key Passphrase
        /// </summary>
        [DataMember]
        public string Passphrase { get; set; }

        /// <summary>
        /// Days on which the certificate will be valid.
        /// </summary>
        [DataMember]
        public int ValidDays { get; set; }
    }
}
