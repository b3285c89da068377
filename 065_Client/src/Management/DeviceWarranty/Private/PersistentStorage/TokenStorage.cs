/*
 * Persists OAuth tokens as JSON in a per-user text file through FileStorageBase and keeps the last
 * loaded or set value in memory. GetAsync reads the file only while nothing is cached. SetAsync
 * updates the cache before writing, so the new value stays in memory even if the write fails.
 * Clearing writes an empty file, and InitDataAsync later reads that back as no tokens.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Management.DeviceWarranty.Oauth;
using Newtonsoft.Json;

namespace Client.Management.DeviceWarranty.Private.PersistentStorage
{
    [SingleInstance]
    internal class TokenStorage : FileStorageBase, ITokenStorage
    {
        /// <summary>
        /// This is the shape written to the file. The DataMember names set the JSON property names,
        /// so renaming them changes how existing files map onto these properties.
        /// </summary>
        [DataContract]
        private class OauthTokensData
        {
            [DataMember(Name = "AccessToken")]
            public string AccessToken { get; set; }

            [DataMember(Name = "AccessTokenApproximateExpireTimeUtc")]
            public DateTime AccessTokenApproximateExpireTimeUtc { get; set; }

            [DataMember(Name = "RefreshToken")]
            public string RefreshToken { get; set; }

            [DataMember(Name = "RefreshTokenApproximateExpireTimeUtc")]
            public DateTime RefreshTokenApproximateExpireTimeUtc { get; set; }
        }

        private OauthTokens tokens;

        public TokenStorage()
        {
            this.tokens = null;
        }

        protected override string FileName => "DeviceRegisterTokens.txt";

        public async Task<OauthTokens> GetAsync()
        {
            // A null cache triggers a file read, so while no tokens are stored every call reads
            // the file again.
            if (this.tokens == null)
            {
                await this.InitDataAsync();
            }

            return this.tokens;
        }

        public async Task SetAsync(OauthTokens newTokens)
        {
            this.tokens = newTokens;

            if (this.tokens == null)
            {
                // An empty file stands for no tokens, because InitDataAsync treats empty content
                // as null.
                await this.TrySaveAsync(string.Empty);
            }
            else
            {
                var jsonData = JsonConvert.SerializeObject(new OauthTokensData
                {
                    AccessToken = this.tokens.AccessToken,
                    AccessTokenApproximateExpireTimeUtc = this.tokens.AccessTokenApproximateExpireTimeUtc,
                    RefreshToken = this.tokens.RefreshToken,
                    RefreshTokenApproximateExpireTimeUtc = this.tokens.RefreshTokenApproximateExpireTimeUtc
                });

                await this.TrySaveAsync(jsonData);
            }
        }

        public async Task ClearAsync()
        {
            await this.SetAsync(null);
        }

        private async Task InitDataAsync()
        {
            var fileContent = await this.TryLoadAsync();

            if (string.IsNullOrEmpty(fileContent))
            {
                this.tokens = null;
            }
            else
            {
                try
                {
                    // Any non-fatal failure while parsing or building the tokens, such as
                    // malformed JSON, falls back to no tokens instead of throwing.
                    var storageData = JsonConvert.DeserializeObject<OauthTokensData>(fileContent);
                    this.tokens = new OauthTokens(storageData.AccessToken, storageData.AccessTokenApproximateExpireTimeUtc, storageData.RefreshToken, storageData.RefreshTokenApproximateExpireTimeUtc);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    this.tokens = null;
                    Log.Info("JSON decode error when reading OAuth tokens from file");
                }
            }
        }
    }
}
