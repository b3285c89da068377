/*
 * Wraps the device warranty OAuth client so that tokens saved on disk are loaded into it before
 * first use and written back after each fetch or refresh. Every public method first awaits
 * InitiateIfNotDoneAsync, which copies the stored tokens into the client's Tokens once per
 * instance. The client's Tokens property is the shared state. Storage reads it after network
 * calls, and ClearStoredTokensAsync empties both the file and the client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Client.Management.DeviceWarranty.Oauth;
using Client.Management.DeviceWarranty.Private.PersistentStorage;

namespace Client.Management.DeviceWarranty.Private.ServerOauth
{
    [SingleInstance]
    internal class TokenManager : ITokenManager
    {
        private readonly ITokenStorage tokenStorage;
        private readonly IOauthClientDeviceWarranty oauthClientDeviceWarranty;

        private bool isInitiated;

        public TokenManager(ITokenStorage tokenStorage, IOauthClientDeviceWarranty oauthClientDeviceWarranty)
        {
            this.tokenStorage = tokenStorage;
            this.oauthClientDeviceWarranty = oauthClientDeviceWarranty;
            this.isInitiated = false;
        }

        public async Task<OauthResult> TryLoginToFetchAuthenticationCodeAsync(CancellationToken cancellationToken)
        {
            await this.InitiateIfNotDoneAsync();
            // This call only returns the login result, so no tokens are persisted here, unlike the
            // fetch and refresh methods.
            return await this.oauthClientDeviceWarranty.TryLoginToFetchAuthenticationCodeAsync(cancellationToken);
        }

        public async Task<OauthResult> TryFetchTokensWithAuthorizationKeyAsync(CancellationToken cancellationToken)
        {
            await this.InitiateIfNotDoneAsync();
            var result = await this.oauthClientDeviceWarranty.TryFetchTokensWithAuthorizationKeyAsync(cancellationToken);
            // The write is queued on the current dispatcher and not awaited, so the result returns
            // before the file changes. It stores whatever tokens the client holds, whatever the
            // fetch result was.
            this.UpdateStorage();
            return result;
        }

        public async Task<OauthResult> TryRefreshTokensWithRefreshTokenAsync(CancellationToken cancellationToken)
        {
            await this.InitiateIfNotDoneAsync();
            var result = await this.oauthClientDeviceWarranty.TryRefreshTokensWithRefreshTokenAsync(cancellationToken);
            this.UpdateStorage();
            return result;
        }

        public async Task<OauthTokens> GetTokensAsync()
        {
            await this.InitiateIfNotDoneAsync();
            return this.oauthClientDeviceWarranty.Tokens == null ? null : new OauthTokens(this.oauthClientDeviceWarranty.Tokens);
        }

        public async Task ClearStoredTokensAsync()
        {
            await this.InitiateIfNotDoneAsync();
            await this.tokenStorage.ClearAsync();
            this.oauthClientDeviceWarranty.Tokens = null;
        }

        private async Task InitiateIfNotDoneAsync()
        {
            if (!this.isInitiated)
            {
                var tokens = await this.tokenStorage.GetAsync();
                this.oauthClientDeviceWarranty.Tokens = tokens;
                // The flag is set only after the storage read completes, so a call that throws
                // during loading leaves it false and the next call tries again.
                this.isInitiated = true;
            }
        }

        private void UpdateStorage()
        {
            System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeAsync<Task>(this.UpdateStorageAsync);
        }

        private async Task UpdateStorageAsync()
        {
            await this.tokenStorage.SetAsync(this.oauthClientDeviceWarranty.Tokens);
        }
    }
}
