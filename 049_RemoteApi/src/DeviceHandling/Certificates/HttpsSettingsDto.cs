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
        /// <summary>
        /// The settings as the certificate settings page shows them: validate the device's
        /// certificate, and its address.
        /// </summary>
        public HttpsSettingsDto(bool isValidatingCertificate, bool isValidatingCertificateAddress)
        {
            IsValidatingCertificate = isValidatingCertificate;
            IsValidatingCertificateAddress = isValidatingCertificateAddress;
        }

        /// <summary>
        /// The settings with the validity of issued certificates and the thumbprint of the store's
        /// certificate that signs them.
        /// </summary>
        public HttpsSettingsDto(bool ignoreCertificateValidation, CommonNameSyntaxDto commonNameSyntax, int validDays, string defaultSigningThumbprint)
            : this(ignoreCertificateValidation, commonNameSyntax)
        {
            ValidDays = validDays;
            DefaultSigningThumbprint = defaultSigningThumbprint;
        }

        [DataMember]
        public bool IsValidatingCertificate { get; }

        [DataMember]
        public bool IsValidatingCertificateAddress { get; }

        [DataMember]
        public int ValidDays { get; }

        [DataMember]
        public string DefaultSigningThumbprint { get; }

        [DataMember]
        public bool IgnoreCertificateValidation { get; }

        /// <summary>
        /// Common Name syntax type for the HTTPs certificate
        /// </summary>
        [DataMember]
        public CommonNameSyntaxDto CommonNameSyntax { get; }
    }
}
