using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// OAuth 1.0 requests signed with HMAC-SHA1, POSTed to the endpoint; the answer is a form-encoded body.
    /// </summary>
    public class OAuthService : IOAuthService
    {
        private static readonly HttpClient Client = new HttpClient();

        public async Task<TemporaryCredentials> AcquireTemporaryCredentialsAsync(Uri endpoint, ClientCredentials clientCredentials, string callbackUrl, CancellationToken ct)
        {
            var answer = await PostAsync(endpoint, clientCredentials, null, null, new Dictionary<string, string> { ["oauth_callback"] = callbackUrl }, ct).ConfigureAwait(false);
            return new TemporaryCredentials(answer["oauth_token"], answer["oauth_token_secret"]);
        }

        public async Task<TokenCredentials> AcquireTokenCredentialsAsync(Uri endpoint, ClientCredentials clientCredentials, TemporaryCredentials temporaryCredentials, string verifier, CancellationToken ct)
        {
            var answer = await PostAsync(endpoint, clientCredentials, temporaryCredentials.Token, temporaryCredentials.Secret, new Dictionary<string, string> { ["oauth_verifier"] = verifier }, ct).ConfigureAwait(false);
            return new TokenCredentials(answer["oauth_token"], answer["oauth_token_secret"], clientCredentials);
        }

        private static async Task<IDictionary<string, string>> PostAsync(Uri endpoint, ClientCredentials client, string token, string tokenSecret, IDictionary<string, string> extra, CancellationToken ct)
        {
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                ["oauth_consumer_key"] = client.Identifier,
                ["oauth_nonce"] = Guid.NewGuid().ToString("N"),
                ["oauth_signature_method"] = "HMAC-SHA1",
                ["oauth_timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString(CultureInfo.InvariantCulture),
                ["oauth_version"] = "1.0",
            };
            if (token != null)
            {
                parameters["oauth_token"] = token;
            }

            foreach (var pair in extra)
            {
                parameters[pair.Key] = pair.Value;
            }

            var normalized = string.Join("&", parameters.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
            var baseString = "POST&" + Encode(endpoint.GetLeftPart(UriPartial.Path)) + "&" + Encode(normalized);
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(client.SharedSecret) + "&" + Encode(tokenSecret ?? string.Empty))))
            {
                parameters["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }

            using (var request = new HttpRequestMessage(HttpMethod.Post, endpoint))
            {
                request.Headers.TryAddWithoutValidation("Authorization", "OAuth " + string.Join(", ", parameters.Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\"")));
                HttpResponseMessage response;
                try
                {
                    response = await Client.SendAsync(request, ct).ConfigureAwait(false);
                }
                catch (HttpRequestException e)
                {
                    throw new NoContactWebException($"{endpoint} can't be reached", e);
                }

                using (response)
                {
                    var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new TelvonexWebException($"{endpoint} answered {(int)response.StatusCode}: {body}");
                    }

                    return body.Split('&')
                        .Select(part => part.Split(new[] { '=' }, 2))
                        .Where(part => part.Length == 2)
                        .ToDictionary(part => Uri.UnescapeDataString(part[0]), part => Uri.UnescapeDataString(part[1]));
                }
            }
        }

        /// <summary>
        /// Percent-encoding of RFC 5849 section 3.6 (unreserved characters stay).
        /// </summary>
        private static string Encode(string value)
        {
            var builder = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(value ?? string.Empty))
            {
                var c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                {
                    builder.Append(c);
                }
                else
                {
                    builder.Append('%').Append(b.ToString("X2", CultureInfo.InvariantCulture));
                }
            }

            return builder.ToString();
        }
    }
}
