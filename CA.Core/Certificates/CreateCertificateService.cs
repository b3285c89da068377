using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace CA.Core.Certificates
{
    /// <summary>
    /// Loads the file's bytes (DER, PEM or PKCS#12 with its password). A file that loads with no password but not with
    /// the given one, or the other way round, is a wrong password; a CA certificate file must hold a CA certificate.
    /// </summary>
    public class CreateCertificateService : ICreateCertificateService
    {
        public PreInstallCertificate CreateCertificate(CertificateToBeInstalled file)
        {
            X509Certificate2 certificate;
            try
            {
                certificate = new X509Certificate2(file.RawData, file.Password, X509KeyStorageFlags.Exportable);
            }
            catch (CryptographicException)
            {
                var status = IsPkcs12(file.RawData)
                    ? PreInstallCertificateStatus.WrongFilePassword
                    : PreInstallCertificateStatus.InvalidFileFormat;
                return new PreInstallCertificate(file, status, null);
            }

            if (file.CertificateType == CertificateType.CACertificate && !IsCertificateAuthority(certificate))
            {
                certificate.Dispose();
                return new PreInstallCertificate(file, PreInstallCertificateStatus.InvalidCAChain, null);
            }

            return new PreInstallCertificate(file, PreInstallCertificateStatus.Readable, certificate);
        }

        private static bool IsPkcs12(byte[] rawData)
        {
            try
            {
                return X509Certificate2.GetCertContentType(rawData) == X509ContentType.Pfx;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        private static bool IsCertificateAuthority(X509Certificate2 certificate)
        {
            return certificate.Extensions.OfType<X509BasicConstraintsExtension>().Any(e => e.CertificateAuthority);
        }
    }
}
