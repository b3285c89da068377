using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// The vendor's sign-in addresses come from its portal, which can't be reached here: every call answers
    /// "no contact", which the sign-in treats as the portal being offline.
    /// </summary>
    public class TelvonexOAuthEndpointsService : ITelvonexOAuthEndpointsService
    {
        public Task<Uri> GetTemporaryCredentialsEndpointAsync(CancellationToken ct) => NoContact();

        public Task<Uri> GetAuthorizeEndpointAsync(CancellationToken ct) => NoContact();

        public Task<Uri> GetTokenCredentialsEndpointAsync(CancellationToken ct) => NoContact();

        private static Task<Uri> NoContact()
        {
            throw new NoContactWebException("The vendor's sign-in portal can't be reached");
        }
    }
}
