namespace ServiceControl.Certificate
{
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Reads a certificate chain with its private key from a PKCS#12 container or from PEM files.
    /// </summary>
    public interface ICertificateFileService
    {
        CertificateOperationResult TryReadPfxCertificates(string containerPath, string password, out X509Certificate2Collection certificates);

        CertificateOperationResult TryReadPemCertificates(string certificatePath, string keyPath, string password, out X509Certificate2Collection certificates);
    }
}
