namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Type of a certificate.
    /// </summary>
    [DataContract]
    public enum CertificateTypeDto
    {
        /// <summary>
        /// CA certificate
        /// </summary>
        [EnumMember]
        CA = 0,

        /// <summary>
        /// Client certificate
        /// </summary>
        [EnumMember]
        Client = 1,

        /// <summary>
        /// Server certificate
        /// </summary>
        [EnumMember]
        Server = 2,

        /// <summary>
        /// Externally installed client/server certificate
        /// </summary>
        [EnumMember]
        ExternallyInstalledCS = 3,

        /// <summary>
        /// Externally installed CA certificate
        /// </summary>
        [EnumMember]
        ExternallyInstalledCA = 4,

        /// <summary>
        /// Generated client certificate
        /// </summary>
        [EnumMember]
        GeneratedClient = 5,

        /// <summary>
        /// Generated server certificate
        /// </summary>
        [EnumMember]
        GeneratedServer = 6,
        [EnumMember] CertificateAndKey = 7,
        [EnumMember] ClientCertificate = 8,
        [EnumMember] ClientServer = 9,
        [EnumMember] ClientVerification = 10,
        [EnumMember] CodeSigning = 11,
        [EnumMember] Combined = 12,
        [EnumMember] DocumentSigning = 13,
        [EnumMember] Dot1XClient = 14,
        [EnumMember] EncryptionAndDecryption = 15,
        [EnumMember] ExternalCA = 16,
        [EnumMember] Https = 17,
        [EnumMember] NonEncryptionAndDecryption = 18,
        [EnumMember] OnvifClientServer = 19,
        [EnumMember] Other = 20,
        [EnumMember] ServerCertificate = 21,
        [EnumMember] ServerVerification = 22,
        [EnumMember] TimeStamping = 23,
    }
}
