namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Common Name syntax type for a certificate.
    /// </summary>
    [DataContract]
    public enum CommonNameSyntaxDto
    {
        /// <summary>
        /// IP address
        /// </summary>
        [EnumMember]
        IP = 0,

        /// <summary>
        /// Fully qualified domain name
        /// </summary>
        [EnumMember]
        Fqdn = 1,

        /// <summary>
        /// EAP identity
        /// </summary>
        [EnumMember]
        EapIdentity = 2
    }
}
