/*
 * Stores OAuth tokens asynchronously, with get, set and clear operations.
 */
using Client.Management.DeviceWarranty.Oauth;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.PersistentStorage
{
    internal interface ITokenStorage
    {
        Task<OauthTokens> GetAsync();

        Task SetAsync(OauthTokens tokens);

        Task ClearAsync();
    }
}
