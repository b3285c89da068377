using System.Collections.Immutable;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;

/// <summary>
/// Gets ACS certificate information in order to make requests to the API with HTTPS
/// </summary>
public interface ICertificateService
{
    /// <summary>
    /// Tries to load the certificate
    /// </summary>
    bool TryGetCertificate();

    /// <summary>
    /// Validates a certificate to see if it is valid to be able to make a https request
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="certificate">The certificate to validate</param>
    /// <param name="chain">The certificate chain</param>
    /// <param name="sslPolicyErrors">The ssl policy errors</param>
    /// <returns>True if the certificate is valid to be able to make a https request to API</returns>
    bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain,
        SslPolicyErrors sslPolicyErrors);

    /// <summary>
    /// Gets the IP addresses from a certificate
    /// </summary>
    /// <param name="certificate">The certificate</param>
    /// <returns>The IP addresses from the certificate</returns>
    IImmutableList<string> GetIPAddressesFromCertificate(X509Certificate2 certificate);
}
