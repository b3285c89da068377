using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Account
{
    /// <summary>
    /// Reads the vendor account that token credentials belong to.
    /// </summary>
    public interface IUserClient
    {
        Task<UserInfo> GetUserInfoAsync(TokenCredentials credentials, CancellationToken ct);
    }
}
