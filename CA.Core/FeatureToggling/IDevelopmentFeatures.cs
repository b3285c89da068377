namespace CA.Core.FeatureToggling
{
    /// <summary>
    /// Feature profiles of the product for classes that take them by injection (AcsDevelopmentFeatures,
    /// AcmDevelopmentFeatures).
    /// </summary>
    public interface IDevelopmentFeatures
    {
        bool SystemServer { get; }
        bool NewClientStructure { get; }
        bool CertificateManagement { get; }
        bool CACertificatePinning { get; }
        bool RouteViaApiGateway { get; }

        /// <summary>
        /// Remote Access v2 entries are kept beside the local ones for the same server (testing SRA locally).
        /// </summary>
        bool SRAv2EnableLocal { get; }

        /// <summary>
        /// The Microsoft (Entra ID) sign-in is offered at log-on.
        /// </summary>
        bool MicrosoftAuthentication { get; }

        /// <summary>
        /// The system description export page is offered in the configuration.
        /// </summary>
        bool SystemDescription { get; }

        /// <summary>
        /// The server page's allow-internet-access check box can be changed.
        /// </summary>
        bool EnableAllowInternetAccessCheckBox { get; }

        /// <summary>
        /// The connection of a camera or other device can be changed in its edit dialog.
        /// </summary>
        bool AllowEditCameraConnectionConfiguration { get; }

        /// <summary>
        /// The SD card storage features are offered.
        /// </summary>
        bool SdCardStorage { get; }
    }
}
