namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Validity period status of a certificate.
    /// </summary>
    [DataContract]
    public enum CertificateValidityPeriodStatusDto
    {
        /// <summary>
        /// The certificate is valid
        /// </summary>
        [EnumMember]
        Ok = 0,

        /// <summary>
        /// The certificate is about to expire
        /// </summary>
        [EnumMember]
        AboutToExpire = 1,

        /// <summary>
        /// The certificate has expired
        /// </summary>
        [EnumMember]
        Expired = 2,

        /// <summary>
        /// The validity period of the certificate has not started yet
        /// </summary>
        [EnumMember]
        BeforeValidityPeriod = 3
    }
}
