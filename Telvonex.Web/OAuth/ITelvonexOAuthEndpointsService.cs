using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// The addresses of the vendor's OAuth sign-in: temporary credentials, the page where the user authorizes
    /// them, and token credentials.
    /// </summary>
    public interface ITelvonexOAuthEndpointsService
    {
        Task<Uri> GetTemporaryCredentialsEndpointAsync(CancellationToken ct);

        Task<Uri> GetAuthorizeEndpointAsync(CancellationToken ct);

        Task<Uri> GetTokenCredentialsEndpointAsync(CancellationToken ct);
    }
}
