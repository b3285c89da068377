using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// The OAuth 1.0 (RFC 5849) steps of signing in to the vendor's account: temporary credentials, then token
    /// credentials for the verifier the sign-in page returned.
    /// </summary>
    public interface IOAuthService
    {
        Task<TemporaryCredentials> AcquireTemporaryCredentialsAsync(Uri endpoint, ClientCredentials clientCredentials, string callbackUrl, CancellationToken ct);

        Task<TokenCredentials> AcquireTokenCredentialsAsync(Uri endpoint, ClientCredentials clientCredentials, TemporaryCredentials temporaryCredentials, string verifier, CancellationToken ct);
    }
}
