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
    }
}
