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
        GeneratedServer = 6
    }
}
