/*
 * Lists five wizard types; their integer values follow declaration order from zero.
 */
namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    public enum CertificateWizardType
    {
        CAInAdm,

        ExternalCA,

        GeneratedCA,

        ExternalCertificate,
        ExistingCA,
    }
}
