namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object to get certificate setting.
    /// </summary>
    [DataContract]
    public class CertificateSettingsDto : CertificateViewBaseDto
    {
        /// <summary>
        /// Intialize <see cref="CertificateSettingsDto"/> with values for expiration warning days .
        /// </summary>
        public CertificateSettingsDto(int expirationWarningDays) : base()
        {
            // The value is stored unchecked, so zero or a negative number of days passes through
            // unchanged.
            ExpirationWarningDays = expirationWarningDays;
        }

        /// <summary>
        /// Days to show a warning for certificate expiration date.
        /// </summary>
        [DataMember]
        public int ExpirationWarningDays { get; }
    }
}
