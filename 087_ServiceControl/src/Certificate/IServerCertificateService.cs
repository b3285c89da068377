namespace ServiceControl.Certificate
{
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// The server's own (remoting) certificate: read, import, export and generate.
    /// </summary>
    public interface IServerCertificateService
    {
        bool ServerCertificateFolderExist();

        CertificateOperationResult TryGetServerCertificates(out X509Certificate2Collection certificates);

        CertificateOperationResult TryImportCertificates(X509Certificate2Collection certificates);

        CertificateOperationResult TryExportServerCertificateAsPfx(string filePath, bool includePrivateKey);

        CertificateOperationResult TryGenerateNewAndImportDefaultRemotingCertificate();
    }
}
