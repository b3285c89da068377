using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web
{
    /// <summary>
    /// The vendor's account portal can't be reached here: signing in answers "no contact".
    /// </summary>
    public class DeviceSignInService : IDeviceSignInService
    {
        public Task<TokenCredentials> SignInAcsClientAsync(string userName, string password, CancellationToken ct)
        {
            throw new NoContactWebException("The vendor's account portal can't be reached");
        }
    }
}
