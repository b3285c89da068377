/*
 * Holds an access token and a refresh token with approximate UTC expiry times. OAuthClientBase
 * computes these times from its request time plus expires_in or a configured lifetime, so they are
 * estimates rather than instants reported by the server.
 */
using System;

namespace Client.Management.DeviceWarranty.Oauth
{
    public class OauthTokens
    {
        public OauthTokens(
            string accessToken,
            DateTime accessTokenApproximateExpireTimeUtc,
            string refreshToken,
            DateTime refreshTokenApproximateExpireTimeUtc)
        {
            this.AccessToken = accessToken;
            this.AccessTokenApproximateExpireTimeUtc = accessTokenApproximateExpireTimeUtc;
            this.RefreshToken = refreshToken;
            this.RefreshTokenApproximateExpireTimeUtc = refreshTokenApproximateExpireTimeUtc;
        }

        /// <summary>
        /// Copies the four properties one by one, and throws NullReferenceException when tokens is
        /// null.
        /// </summary>
        public OauthTokens(OauthTokens tokens)
        {
            this.AccessToken = tokens.AccessToken;
            this.AccessTokenApproximateExpireTimeUtc = tokens.AccessTokenApproximateExpireTimeUtc;
            this.RefreshToken = tokens.RefreshToken;
            this.RefreshTokenApproximateExpireTimeUtc = tokens.RefreshTokenApproximateExpireTimeUtc;
        }

        /// <summary>
        /// All properties can be set after construction, so OAuthClientBase's check that both
        /// tokens are present applies only when the object is assigned.
        /// </summary>
        public string AccessToken
        {
            get; set;
        }

        public DateTime AccessTokenApproximateExpireTimeUtc
        {
            get; set;
        }

        public string RefreshToken
        {
            get; set;
        }

        public DateTime RefreshTokenApproximateExpireTimeUtc
        {
            get; set;
        }
    }
}
