namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer object for HTTPs device settings.
    /// </summary>
    [DataContract]
    public class HttpsSettingsDto : CertificateViewBaseDto
    {
        /// <summary>
        /// Intialize <see cref="HttpsSettingsDto"/> instance.
        /// </summary>
        /// <param name="ignoreCertificateValidation">Specifies whether or not to ignore a certificate validation</param>
        /// <param name="commonNameSyntax">Common Name syntax type for the HTTPs certificate</param>
        public HttpsSettingsDto(bool ignoreCertificateValidation, CommonNameSyntaxDto commonNameSyntax)
        {
            // True turns off certificate validation for the device's HTTPS connection.
            IgnoreCertificateValidation = ignoreCertificateValidation;
            // The base constructor has already set CreationHash from this instance.
            CommonNameSyntax = commonNameSyntax;
        }

        /// <summary>
        /// Specifies whether or not to ignore a certificate validation.
        /// </summary>
        [DataMember]
        public bool IgnoreCertificateValidation { get; }

        /// <summary>
        /// Common Name syntax type for the HTTPs certificate
        /// </summary>
        [DataMember]
        public CommonNameSyntaxDto CommonNameSyntax { get; }
    }
}
