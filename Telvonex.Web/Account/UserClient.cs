using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Account
{
    /// <summary>
    /// The vendor's account portal can't be reached here: reading the account answers "no contact".
    /// </summary>
    public class UserClient : IUserClient
    {
        public Task<UserInfo> GetUserInfoAsync(TokenCredentials credentials, CancellationToken ct)
        {
            throw new NoContactWebException("The vendor's account portal can't be reached");
        }
    }
}
