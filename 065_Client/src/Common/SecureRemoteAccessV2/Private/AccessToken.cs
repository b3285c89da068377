/*
 * Holds an access token read from JSON. The token text stays encrypted in memory, and the object
 * remembers when it was fetched so that the relative expires_in value can be turned into an expiry
 * check.
 */
using System;
using CA.Core.Security.Cryptography;
using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    public class AccessToken
    {
        #region Constructor

        public AccessToken(DateTime? fetchedAt = null)
        {
            // When no time is passed in, the moment of construction counts as the fetch time, and
            // expiry is measured from there.
            fetched = fetchedAt ?? DateTime.UtcNow;
        }

        #endregion

        #region Private members

        private readonly DateTime fetched;
        private EncryptedString encryptedTokenString;

        #endregion


        #region Public methods

        public bool IsExpiredOrIsExpiringIn(TimeSpan expirationMargin)
        {
            // Example: fetched at 10:00:00 UTC, with ExpiresIn 3600 and a 60 second margin, this
            // gives 10:59:00, and from then on the method returns true.
            var actualExpirationTime = fetched + TimeSpan.FromSeconds(ExpiresIn) - expirationMargin;
            return DateTime.UtcNow >= actualExpirationTime;
        }

        #endregion

        #region Public properties

        [JsonProperty("access_token")]
        public string TokenString
        {
            // Returns null when decryption fails instead of throwing.
            get => encryptedTokenString.TryDecrypt(out var tokenString) ? tokenString : null;
            set => encryptedTokenString = EncryptedString.Encrypt(value);
        }

        [JsonProperty("expires_at")]
        public ulong ExpiresAt { get; set; }

        [JsonProperty("expires_in")]
        public ulong ExpiresIn { get; set; }

        public static bool HoldsNull(AccessToken accessToken) => EncryptedStringHelper.HoldsNull(accessToken?.encryptedTokenString);

        #endregion
    }
}
