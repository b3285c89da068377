/*
 * Runs the three OAuth steps, each cancellable and each returning an OauthResult, and can read the
 * stored tokens or clear them asynchronously.
 */
using Client.Management.DeviceWarranty.Oauth;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.ServerOauth
{
    internal interface ITokenManager
    {
        Task<OauthResult> TryLoginToFetchAuthenticationCodeAsync(
            CancellationToken cancellationToken);

        Task<OauthResult> TryFetchTokensWithAuthorizationKeyAsync(
            CancellationToken cancellationToken);

        Task<OauthResult> TryRefreshTokensWithRefreshTokenAsync(
            CancellationToken cancellationToken);

        Task<OauthTokens> GetTokensAsync();

        Task ClearStoredTokensAsync();
    }
}
