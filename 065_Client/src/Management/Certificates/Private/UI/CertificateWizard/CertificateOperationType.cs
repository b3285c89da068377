/*
 * Lists six operations, an enable and a disable each for Https, Dot1X and Combined.
 */
namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    public enum CertificateOperationType
    {
        EnableHttps,

        EnableDot1X,

        EnableCombined,

        DisableHttps,

        DisableDot1X,

        DisableCombined,
    }
}
