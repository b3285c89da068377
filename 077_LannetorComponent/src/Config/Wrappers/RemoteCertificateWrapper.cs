/*
 * A certificate validation callback bound to one expected thumbprint: a certificate is accepted
 * when the platform found no policy errors, and otherwise only when its thumbprint equals the
 * given one.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Lannetor.Component.Config.Wrappers;

public class RemoteCertificateWrapper(string thumbprint)
{
    public bool ValidateCertificate(object sender,
        X509Certificate? certificate,
        X509Chain? chain,
        SslPolicyErrors sslPolicyErrors)
    {
        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            return true;
        }

        if (certificate is not X509Certificate2 x509Certificate)
        {
            return false;
        }

        if (x509Certificate.Thumbprint == null)
        {
            return false;
        }

        // The comparison is ordinal and case-sensitive, so a lowercase thumbprint never matches
        // the uppercase hex that X509Certificate2.Thumbprint returns.
        return thumbprint == x509Certificate.Thumbprint;
    }
}
