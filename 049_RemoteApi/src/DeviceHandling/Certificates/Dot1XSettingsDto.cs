namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer object for 802.1x device settings.
    /// </summary>
    [DataContract]
    public class Dot1XSettingsDto : CertificateViewBaseDto
    {
        /// <summary>
        /// Intialize <see cref="Dot1XSettingsDto"/> with the following parameters.
        /// </summary>
        /// <param name="eapolVersion">EapV version</param>
        /// <param name="eapIdentityType">EAP Identity Type</param>
        /// <param name="customEapIdentity">Custom Eap Identity</param>
        /// <param name="caCertificate">CA Certificate</param>
        /// <param name="commonNameSyntax">Common Name syntax type for the HTTPs certificate</param>
        public Dot1XSettingsDto(int eapolVersion, EapIdentityTypeDto eapIdentityType, string customEapIdentity, byte[] caCertificate, CommonNameSyntaxDto commonNameSyntax)
        {
            // The base constructor runs first and sets CreationHash from this new instance.
            EapolVersion = eapolVersion;
            EapIdentityType = eapIdentityType;
            // The custom identity applies together with the identity type; it is stored as given,
            // even when that type does not use it.
            CustomEapIdentity = customEapIdentity;
            // The byte array is kept by reference, so changing the caller's array afterwards also
            // changes this object.
            CACertificate = caCertificate;
            // ValidityPeriodStatus and Details are not set here; they keep their defaults, Ok and
            // null, until a caller assigns them.
            CommonNameSyntax = commonNameSyntax;
        }

        /// <summary>
        /// Gets EAPoL protocol version in terms of Eap_Version_Int.
        /// </summary>
        public Dot1XSettingsDto(int eapolVersion, EapIdentityTypeDto eapIdentityType, string customEapIdentity, byte[] caCertificate)
            : this(eapolVersion, eapIdentityType, customEapIdentity, caCertificate, default(CommonNameSyntaxDto))
        {
        }

        /// <summary>
        /// The settings with the validity of issued certificates, the thumbprint of the store's
        /// certificate that signs them and the thumbprints of the certificates that verify the
        /// network's authentication server.
        /// </summary>
        public Dot1XSettingsDto(int eapolVersion, EapIdentityTypeDto eapIdentityType, string customEapIdentity, CommonNameSyntaxDto commonNameSyntax,
            int validDays, string defaultSigningThumbprint, IList<string> verificationThumbprint)
            : this(eapolVersion, eapIdentityType, customEapIdentity, null, commonNameSyntax)
        {
            ValidDays = validDays;
            DefaultSigningThumbprint = defaultSigningThumbprint;
            VerificationThumbprint = verificationThumbprint;
        }

        [DataMember]
        public int ValidDays { get; }

        [DataMember]
        public string DefaultSigningThumbprint { get; }

        [DataMember]
        public IList<string> VerificationThumbprint { get; }

        [DataMember]
        public int EapolVersion { get; }

        /// <summary>
        /// Gets Eapol Identity Type
        /// </summary>
        [DataMember]
        public EapIdentityTypeDto EapIdentityType { get; }

        /// <summary>
        /// Gets EapIdentity
        /// </summary>
        [DataMember]
        public string CustomEapIdentity { get; }

        /// <summary>
        /// Gets certificate bytes
        /// </summary>
        [DataMember]
        public byte[] CACertificate { get; }

        /// <summary>
        /// Gets common name syntax
        /// </summary>
        [DataMember]
        public CommonNameSyntaxDto CommonNameSyntax { get; }

        /// <summary>
        /// Gets or sets the validity period status of the 802.1X certificate
        /// </summary>
        [DataMember]
        public CertificateValidityPeriodStatusDto ValidityPeriodStatus { get; set; }

        /// <summary>
        /// Gets or sets the additional certificate details
        /// </summary>
        [DataMember]
        public IReadOnlyList<CertificateDetailsDto> Details { get; set; }
    }
}
