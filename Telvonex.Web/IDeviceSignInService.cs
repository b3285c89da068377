using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web
{
    /// <summary>
    /// Signs a client in to the vendor's account portal with a user name and password, for the token credentials
    /// the server keeps for it.
    /// </summary>
    public interface IDeviceSignInService
    {
        Task<TokenCredentials> SignInAcsClientAsync(string userName, string password, CancellationToken ct);
    }
}
