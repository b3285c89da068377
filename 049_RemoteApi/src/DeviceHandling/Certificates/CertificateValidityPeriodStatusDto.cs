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
        BeforeValidityPeriod = 3,
        [EnumMember] AfterValidityPeriod = 4,
        [EnumMember] Invalid = 5,
        [EnumMember] IsAboutToExpireSoon = 6,
        [EnumMember] IsExpired = 7,
        [EnumMember] IsNotYetValid = 8,
        [EnumMember] IsValidNow = 9,
        [EnumMember] NotPresent = 10,
        [EnumMember] NotValidYet = 11,
        [EnumMember] Valid = 12,
    }
}
