/*
 * An OAuth client with settable tokens and three asynchronous, cancellable steps: a browser login
 * for an authentication code, a token fetch with the authorization key, and a refresh with the
 * refresh token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Oauth
{
    public interface IOAuthClientBase
    {
        OauthTokens Tokens { get; set; }

        bool LastTryToOpenBrowserFailed { get; }

        Task<OauthResult> TryLoginToFetchAuthenticationCodeAsync(CancellationToken cancellationToken);

        Task<OauthResult> TryFetchTokensWithAuthorizationKeyAsync(CancellationToken cancellationToken);

        Task<OauthResult> TryRefreshTokensWithRefreshTokenAsync(CancellationToken cancellationToken);
    }
}
