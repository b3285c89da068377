/*
 * Runs an OAuth authorization-code login with a PKCE challenge and keeps the resulting tokens.
 * TryLoginToFetchAuthenticationCodeAsync opens a browser at the authorization URL, waits on a
 * local HttpListener for the redirect, and stores the code, verifier and redirect URI in fields.
 * TryFetchTokensWithAuthorizationKeyAsync must run after it to exchange those values for tokens.
 * TryRefreshTokensWithRefreshTokenAsync instead uses the refresh token already held in Tokens.
 * Both exchanges post a form body through TryDownloadTokensAsync, which sets Tokens with locally
 * computed expiry times. Subclasses supply the HTML page the browser shows after the redirect.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Telvonex.Core.Logging;
using CA.Core.Localization;
using Client.Management.DeviceWarranty.Oauth.Private;
using Newtonsoft.Json;

namespace Client.Management.DeviceWarranty.Oauth
{
    public abstract class OAuthClientBase : IOAuthClientBase
    {
        /// <summary>
        /// 49152–65535 is the dynamic (private) port range, so the redirect listener picks a port
        /// that no well-known service is registered on.
        /// </summary>
        private const int DefaultRedirectMinPort = 49152;
        private const int DefaultRedirectMaxPort = 65535;
        /// <summary>
        /// The loop condition uses &lt;=, so a limit of 40 allows up to 41 listener attempts.
        /// </summary>
        private const int DefaultRedirectUriPortTryLimit = 40;
        private const string DefaultAuthorizationEndPoint = "https://auth.vendor.example/oauth2/oauth-authorize";
        private const string DefaultTokenEndPoint = "https://auth.vendor.example/oauth2/oauth-token";
        private readonly string clientId;

        private readonly string redirectHost;
        private readonly string redirectPath;
        private readonly int redirectUriMinPort;
        private readonly int redirectUriMaxPort;
        private readonly int redirectUriPortTryLimit;
        private readonly Uri authorizationEndpoint;
        private readonly Uri tokenEndpoint;
        /// <summary>
        /// The token response carries no refresh-token lifetime, so the refresh token's expiry is
        /// estimated as request time plus this span.
        /// </summary>
        private readonly TimeSpan refreshTokenValidTime;

        /// <summary>
        /// Limits each token POST to 15 seconds. When the timeout expires, HttpClient throws an
        /// OperationCanceledException that the token download treats as a failure.
        /// </summary>
        private readonly TimeSpan httpClientTimeout = TimeSpan.FromSeconds(15);

        private readonly IPreferredLanguageService languageService;
        private readonly IBrowserManager browserManager;

        /// <summary>
        /// These three fields are written only by a successful login and read by the code exchange,
        /// so both calls must run on the same instance in that order.
        /// </summary>
        private OauthTokens oauthTokens;

        private string authorizationCode;

        private string authorizationCodeVerifier;

        private string authorizationCodeRedirectUri;

        /// <summary>
        /// Uses the default port range, try limit and endpoints.
        /// </summary>
        protected OAuthClientBase(
            string clientId,
            string redirectHost,
            string redirectPath,
            TimeSpan refreshTokenValidTime,
            IPreferredLanguageService languageService)
            : this(
                  clientId,
                  redirectHost,
                  redirectPath,
                  DefaultRedirectMinPort,
                  DefaultRedirectMaxPort,
                  DefaultRedirectUriPortTryLimit,
                  new Uri(DefaultAuthorizationEndPoint),
                  new Uri(DefaultTokenEndPoint),
                  refreshTokenValidTime,
                  languageService)
        {
        }

        protected OAuthClientBase(
            string clientId,
            string redirectHost,
            string redirectPath,
            int redirectUriMinPort,
            int redirectUriMaxPort,
            int redirectUriPortTryLimit,
            Uri authorizationEndpoint,
            Uri tokenEndpoint,
            TimeSpan refreshTokenValidTime,
            IPreferredLanguageService languageService)
        {
            this.clientId = clientId;
            this.redirectHost = redirectHost;
            this.redirectPath = redirectPath;
            this.redirectUriMinPort = redirectUriMinPort;
            this.redirectUriMaxPort = redirectUriMaxPort;
            this.redirectUriPortTryLimit = redirectUriPortTryLimit;
            this.authorizationEndpoint = authorizationEndpoint;
            this.tokenEndpoint = tokenEndpoint;
            this.refreshTokenValidTime = refreshTokenValidTime;
            this.Tokens = null;
            this.authorizationCode = null;
            this.authorizationCodeVerifier = null;
            this.authorizationCodeRedirectUri = null;
            this.LastTryToOpenBrowserFailed = false;
            this.languageService = languageService;
            // The browser manager is created here rather than passed in, so every instance tries
            // the same browsers in the same order.
            this.browserManager = new BrowserManager();
        }

        public OauthTokens Tokens
        {
            get
            {
                return this.oauthTokens;
            }

            set
            {
                // Accepts null or a complete pair only. An object that has one token but not the
                // other is logged and replaced by null, so a non-null Tokens always had both
                // tokens when it was assigned.
                if ((value == null) || ((value.AccessToken != null) && (value.RefreshToken != null)))
                {
                    this.oauthTokens = value;
                }
                else
                {
                    Log.Error("Incompatible value assignment");
                    this.oauthTokens = null;
                }
            }
        }

        /// <summary>
        /// Set to false before each browser launch and to true when no handler could open the URL.
        /// </summary>
        public bool LastTryToOpenBrowserFailed { get; private set; }

        protected string MyaxisSignOutWebAddress
        {
            get
            {
                return "https://my.vendor.example/api/auth/logout";
            }
        }

        /// <summary>
        /// Returns Success only when a redirect with a code arrived. Cancellation, a browser that
        /// will not open, and exhausted ports all give OtherFailure.
        /// </summary>
        public async System.Threading.Tasks.Task<OauthResult> TryLoginToFetchAuthenticationCodeAsync(CancellationToken cancellationToken)
        {
            // Clears the previous login's values so a failed attempt cannot leave an older code
            // behind for the token exchange.
            this.authorizationCode = null;
            this.authorizationCodeVerifier = null;
            this.authorizationCodeRedirectUri = null;

            var ready = false;
            var portProvider = new PortProvider(this.redirectUriMinPort, this.redirectUriMaxPort);
            // One verifier and challenge serve every port attempt in this login.
            var codeVerifier = GenerateCodeVerifier();
            var codeChallenge = GenerateCodeChallenge(codeVerifier);
            var portTryCount = 0;
            while ((portTryCount <= this.redirectUriPortTryLimit) && (!ready))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                HttpListener httpListener = null;
                try
                {
                    httpListener = new HttpListener();
                    // The listener variable is assigned before this registration, so Abort reaches
                    // the live listener and ends a pending wait for the redirect. The exception
                    // that follows is handled below, and the loop then stops at the cancellation
                    // check.
                    using (cancellationToken.Register(() => httpListener.Abort()))
                    {
                        var redirectUri = this.redirectHost + ":" + portProvider.GetNext() + this.redirectPath;
                        // HttpListener prefixes must end with '/'.
                        httpListener.Prefixes.Add(redirectUri + "/");
                        // When the port is busy or not permitted, Start throws
                        // HttpListenerException, and the catch below moves on to the next port.
                        httpListener.Start();
                        // "prompt=login" asks the server to show the sign-in page even when a
                        // session already exists. The state value is fixed and is never read back
                        // from the redirect.
                        var url = this.authorizationEndpoint?.ToString() +
                                  "?client_id=" + this.clientId +
                                  "&response_type=code&state=OAuthBase&code_challenge=" + codeChallenge +
                                  "&code_challenge_method=S256&redirect_uri=" + Uri.EscapeDataString(redirectUri) +
                                  "&prompt=login";
                        var preferredLanguage = this.languageService.TryGetPreferredLanguage();
                        // ui_locales is added only when a preferred language exists and can be
                        // converted to the five-letter form.
                        var preferredLanguageFiveLength = (preferredLanguage == null) ? null : LanguageCodeHelper.GetFiveLetterLanguageCode(preferredLanguage, "-");
                        if (preferredLanguageFiveLength != null)
                        {
                            url += "&ui_locales=" + preferredLanguageFiveLength;
                        }

                        this.LastTryToOpenBrowserFailed = false;
                        // A launch failure ends the whole login at once with no further port
                        // attempts. The finally block still closes the listener and calls
                        // FinishOpenedBrowser.
                        bool success = await this.browserManager.TryOpenUrlInBrowserAsync(url);
                        if (!success)
                        {
                            this.LastTryToOpenBrowserFailed = true;
                            return OauthResult.OtherFailure;
                        }

                        // Waits for a single request with no timeout. Only cancellation, through
                        // Abort, can end the wait early.
                        var context = await httpListener.GetContextAsync();
                        // A redirect without a code leaves ready false, so the loop tries a new
                        // port and opens the browser again.
                        var code = context.Request.QueryString.Get("code");
                        // Falls back to default settings when no handler is recorded.
                        var buffer = System.Text.Encoding.UTF8.GetBytes(this.GetRedirectResponseBody(this.browserManager.ReturnHtmlSettings ?? new ReturnHtmlSettings()));
                        context.Response.ContentLength64 = buffer.Length;
                        var output = context.Response.OutputStream;
                        output.Write(buffer, 0, buffer.Length);
                        output.Close();
                        // Gives the browser a moment to receive the page before the finally block
                        // closes the listener and the browser window. Cancellation during this
                        // delay throws OperationCanceledException.
                        await System.Threading.Tasks.Task.Delay(100, cancellationToken);
                        if (code != null)
                        {
                            this.authorizationCode = code;
                            this.authorizationCodeVerifier = codeVerifier;
                            this.authorizationCodeRedirectUri = redirectUri;
                            ready = true;
                        }
                    }
                }
                catch (HttpListenerException)
                {
                    // The port in the redirect URI can be busy or not allowed to use
                    // In that case try next port in the list
                }
                catch (OperationCanceledException ex)
                {
                    Log.Info("OperationCanceledException: {0}", ex);
                    // Stops the loop. The checks after the loop then report a failure, because no
                    // code was stored.
                    ready = true;
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Info("ObjectDisposedException: {0}", ex);
                    ready = true;
                }
                finally
                {
                    // Runs on every attempt, so each port's listener is closed and any window the
                    // handler tracked is asked to close before the next try.
                    httpListener?.Close();
                    this.browserManager.FinishOpenedBrowser();
                }

                ++portTryCount;
            }

            // Cancellation returns OtherFailure here, not Canceled, even when a code was stored
            // before cancellation.
            if (cancellationToken.IsCancellationRequested)
            {
                return OauthResult.OtherFailure;
            }

            if (this.authorizationCode == null)
            {
                return OauthResult.OtherFailure;
            }

            return OauthResult.Success;
        }

        /// <summary>
        /// The stored code fields are not cleared after this call, so the same code can be posted
        /// again.
        /// </summary>
        public async System.Threading.Tasks.Task<OauthResult> TryFetchTokensWithAuthorizationKeyAsync(CancellationToken cancellationToken)
        {
            if (this.authorizationCode == null ||
                this.authorizationCodeVerifier == null ||
                this.authorizationCodeRedirectUri == null)
            {
                Log.Error("OAuth error at warranty login");
                return OauthResult.OtherFailure;
            }

            var postBody = "client_id=" + this.clientId +
                           "&grant_type=authorization_code" +
                           "&code=" + this.authorizationCode +
                           "&redirect_uri=" + this.authorizationCodeRedirectUri +
                           "&code_verifier=" + this.authorizationCodeVerifier;

            return await this.TryDownloadTokensAsync(postBody, cancellationToken);
        }

        /// <summary>
        /// Needs Tokens from an earlier exchange, and reuses its refresh token.
        /// </summary>
        public async System.Threading.Tasks.Task<OauthResult> TryRefreshTokensWithRefreshTokenAsync(CancellationToken cancellationToken)
        {
            if (this.Tokens == null)
            {
                Log.Error("OAuth error at warranty login");
                return OauthResult.OtherFailure;
            }

            var postBody = "client_id=" + this.clientId +
                           "&grant_type=refresh_token" +
                           "&refresh_token=" + this.Tokens.RefreshToken;

            return await this.TryDownloadTokensAsync(postBody, cancellationToken);
        }

        /// <summary>
        /// Builds the page shown in the browser after the redirect. The settings tell it whether to
        /// include a sign-out link.
        /// </summary>
        protected abstract string GetRedirectResponseBody(ReturnHtmlSettings returnHtmlSettings);

        private async System.Threading.Tasks.Task<OauthResult> TryDownloadTokensAsync(string postBody, CancellationToken cancellationToken)
        {
            // Taken before the request is sent, so both expiry times are slightly earlier than the
            // server's actual issue time.
            var now = DateTime.UtcNow;
            var content = new StringContent(postBody, Encoding.UTF8, "application/x-www-form-urlencoded");
            string responseBody = null;
            HttpStatusCode? httpStatusCode = null;

            using (var httpClient = new HttpClient())
            {
                httpClient.Timeout = this.httpClientTimeout;
                try
                {
                    var message = await httpClient.PostAsync(this.tokenEndpoint, content, cancellationToken);
                    httpStatusCode = message.StatusCode;
                    // The body is read only on 200. For any other status responseBody stays null
                    // and the status check below rejects it.
                    if (httpStatusCode == HttpStatusCode.OK)
                    {
                        responseBody = await message.Content.ReadAsStringAsync();
                    }
                }
                catch (OperationCanceledException ex)
                {
                    Log.Info("OperationCanceledException: {0}", ex);
                }
                catch (HttpRequestException ex)
                {
                    Log.Error("HttpRequestException: {0}", ex);
                    return OauthResult.OtherFailure;
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return OauthResult.Canceled;
            }

            if (httpStatusCode != HttpStatusCode.OK)
            {
                Log.Error("OAuth error at warranty login, http status code: {0}", httpStatusCode);
                return OauthResult.OtherFailure;
            }

            // Newtonsoft.Json honours the DataMember names, so "access_token" maps to AccessToken.
            // A missing expires_in deserializes to 0 and leads to AccessFailure.
            var responseData = JsonConvert.DeserializeObject<TokenResponseData>(responseBody);
            if (responseData.AccessToken != null && responseData.RefreshToken != null && responseData.ExpiresIn > 0)
            {
                // Example: expires_in 3600 sets the access-token expiry to now plus one hour,
                // while the refresh-token expiry is now plus refreshTokenValidTime.
                this.Tokens = new OauthTokens(
                    responseData.AccessToken,
                    now + TimeSpan.FromSeconds(responseData.ExpiresIn),
                    responseData.RefreshToken,
                    now + this.refreshTokenValidTime);
                return OauthResult.Success;
            }

            Log.Error("OAuth access error at warranty login");
            return OauthResult.AccessFailure;
        }

        private static string GenerateCodeVerifier()
        {
            // 32 random bytes encode to 43 base64url characters, which lies within the PKCE
            // verifier length of 43–128.
            var random = GetRandomByteArray(32);
            return Base64UrlEncode(random);
        }

        /// <summary>
        /// Computes the S256 challenge as base64url(SHA-256(ASCII verifier)). The 32-byte hash also
        /// encodes to 43 characters.
        /// </summary>
        private static string GenerateCodeChallenge(string codeVerifier)
        {
            var asciiBytes = Encoding.ASCII.GetBytes(codeVerifier);
            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(asciiBytes);
                return Base64UrlEncode(hash);
            }
        }

        private static byte[] GetRandomByteArray(int size)
        {
            using (RNGCryptoServiceProvider rngCryptoServiceProvider = new RNGCryptoServiceProvider())
            {
                var randomBytes = new byte[size];
                rngCryptoServiceProvider.GetBytes(randomBytes);
                return randomBytes;
            }
        }

        private static string Base64UrlEncode(byte[] arg)
        {
            var s = Convert.ToBase64String(arg);
            // '=' appears only as padding at the end, so keeping the part before the first '='
            // removes all of the padding.
            s = s.Split('=')[0]; // Remove any trailing '='s
            s = s.Replace('+', '-'); // 62nd char of encoding
            s = s.Replace('/', '_'); // 63rd char of encoding
            return s;
        }

        /// <summary>
        /// Only AccessToken, RefreshToken and ExpiresIn are read. The other members are
        /// deserialized but not used.
        /// </summary>
        [DataContract]
        private class TokenResponseData
        {
            [DataMember(Name = "access_token")]
            public string AccessToken { get; set; }

            [DataMember(Name = "token_type")]
            public string TokenType { get; set; }

            [DataMember(Name = "expires_in")]
            public int ExpiresIn { get; set; }

            [DataMember(Name = "scope")]
            public string Scope { get; set; }

            [DataMember(Name = "state")]
            public string State { get; set; }

            [DataMember(Name = "refresh_token")]
            public string RefreshToken { get; set; }

            [DataMember(Name = "error")]
            public string Error { get; set; }
        }

        /// <summary>
        /// Produces a sequence of ports with a time-based start, stepping by 997 and wrapping
        /// within the range. For the default range there are 16384 ports; 997 is odd and 16384 is a
        /// power of two, so every port is visited before any repeats.
        /// </summary>
        private class PortProvider
        {
            private const int PrimeNumberToStep = 997;
            private readonly int minPort;
            private readonly int portCount;

            private int nextPortMinusMinPort;

            public PortProvider(int minPort, int maxPort)
            {
                this.minPort = minPort;
                this.portCount = (maxPort - minPort + 1);
                // Ticks is non-negative, so the start offset lies in 0..portCount-1.
                this.nextPortMinusMinPort = (int)(DateTime.Now.Ticks % this.portCount);
            }

            public int GetNext()
            {
                var port = this.minPort + this.nextPortMinusMinPort;
                // Example: from offset 0 the ports run 49152, 50149, 51146, and the offset wraps
                // modulo portCount.
                this.nextPortMinusMinPort = (this.nextPortMinusMinPort + PrimeNumberToStep) % this.portCount;
                return port;
            }
        }
    }
}
