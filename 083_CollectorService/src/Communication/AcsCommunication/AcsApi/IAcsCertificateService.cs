using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CollectorService.Communication.AcsCommunication.AcsApi;

/// <summary>
///     Service validating certificates provided by the ACS server.
///     Some validation is based on what certificates the ACS server is supposed to provide and use.
/// </summary>
public interface IAcsCertificateService
{
    /// <summary>
    ///     Validates that certificate provided from ACS server is is the same as the ACS server thumbprint found in the registry.
    /// </summary>
    /// <param name="requestMessage">Information concerning request from Acs Client to the Acs Server.</param>
    /// <param name="certificate">
    ///     The certificate to validate, though not used as the certificate validation still passes when this is set to anything actually.
    /// </param>
    /// <param name="chain">Certificate chain containing, among other things, the server certificate.</param>
    /// <param name="sslPolicyErrors">Any SSL policy error that may be provided by the ACS server when sending the certificate.</param>
    /// <returns>True if the certificate validation passed, false if not.</returns>
    public bool ValidateCertificateAgainstAcs(HttpRequestMessage requestMessage,
                                              X509Certificate2? certificate,
                                              X509Chain? chain,
                                              SslPolicyErrors sslPolicyErrors);
}
