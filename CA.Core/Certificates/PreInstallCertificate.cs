using System.Security.Cryptography.X509Certificates;

namespace CA.Core.Certificates
{
    /// <summary>
    /// A certificate file read before installing; Certificate is null unless Status is Readable.
    /// </summary>
    public class PreInstallCertificate
    {
        public PreInstallCertificate(CertificateToBeInstalled file, PreInstallCertificateStatus status, X509Certificate2 certificate)
        {
            FilePath = file.FilePath;
            Password = file.Password;
            CertificateType = file.CertificateType;
            Status = status;
            Certificate = certificate;
        }

        public string FilePath { get; }

        public string Password { get; }

        public CertificateType CertificateType { get; }

        public PreInstallCertificateStatus Status { get; }

        public X509Certificate2 Certificate { get; }
    }
}
