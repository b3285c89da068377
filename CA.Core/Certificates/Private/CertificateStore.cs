using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CA.Core.Environments;
using Telvonex.Core.Logging;

namespace CA.Core.Certificates.Private
{
    /// <summary>
    /// The product's certificate authorities are the CA certificates (basic constraints) in the local machine's
    /// Trusted Root and Intermediate stores whose subject names the company.
    /// </summary>
    internal class CertificateStore : ICertificateStore
    {
        public bool TryRemoveCertificateAuthorities(out string details)
        {
            try
            {
                var removed = 0;
                foreach (var storeName in new[] { StoreName.Root, StoreName.CertificateAuthority })
                {
                    using (var store = new X509Store(storeName, StoreLocation.LocalMachine))
                    {
                        store.Open(OpenFlags.ReadWrite);
                        foreach (var certificate in store.Certificates.Cast<X509Certificate2>().Where(IsProductAuthority).ToList())
                        {
                            Log.Info("Removing certificate authority {0} ({1}) from {2}", certificate.Subject, certificate.Thumbprint, storeName);
                            store.Remove(certificate);
                            removed++;
                        }
                    }
                }

                details = removed + " certificate authorities removed";
                return true;
            }
            catch (Exception e) when (e is CryptographicException || e is PlatformNotSupportedException || e is UnauthorizedAccessException)
            {
                details = e.Message;
                return false;
            }
        }

        private static bool IsProductAuthority(X509Certificate2 certificate)
        {
            var constraints = certificate.Extensions.OfType<X509BasicConstraintsExtension>().FirstOrDefault();
            return constraints != null
                && constraints.CertificateAuthority
                && certificate.Subject.IndexOf(TelvonexEnvironment.CompanyName, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
