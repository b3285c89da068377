namespace CA.Core.Certificates
{
    /// <summary>
    /// Reads a certificate file picked for installing.
    /// </summary>
    public interface ICreateCertificateService
    {
        PreInstallCertificate CreateCertificate(CertificateToBeInstalled file);
    }
}
