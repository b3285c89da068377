using System.Net;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using Lannetor.Component.Config;
using Lannetor.Component.Core.Settings.Services;
using NotificationWebSocket;

namespace Lannetor.Component.WebSockets;

/// <summary>
/// A WebSocket upgrade can't answer a Digest challenge by itself, so the Authorization header is
/// made beforehand: the endpoint is asked once without credentials, and the audio server's Digest
/// challenge (RFC 7616, MD5, qop=auth) is answered with the stored user and password.
/// </summary>
public class LanneTorConnectHeaderScopedProvider(ISettingsService settingsService, CertificateService certificateService)
    : ILanneTorConnectHeaderScopedProvider, IConnectionHeaderProvider
{
    public async Task<string> GetAuthorizationHeadersAsync(string endpoint, string method, CancellationToken cancellationToken)
    {
        if (!settingsService.TryGetAamSettings(out var settings))
        {
            throw new InvalidOperationException("No TELVONEX Audio Manager Pro server is configured");
        }

        var uri = new Uri(new Uri(settings.Url.TrimEnd('/') + "/"), endpoint);
        using var handler = new SocketsHttpHandler
        {
            SslOptions = new SslClientAuthenticationOptions
            {
                EnabledSslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13,
                RemoteCertificateValidationCallback = certificateService.ValidateAamCertificateOrThrowThumbprint
            }
        };
        using var client = new HttpClient(handler);
        using var challengeResponse = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), uri), cancellationToken);
        var challenge = challengeResponse.Headers.WwwAuthenticate.FirstOrDefault(header => header.Scheme.Equals("Digest", StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException($"{uri} did not ask for Digest authentication ({(int)challengeResponse.StatusCode})");

        return CreateDigestHeader(challenge, method, uri.PathAndQuery, settings.Username, settings.Password, RandomNumberGenerator.GetHexString(16, lowercase: true));
    }

    /// <summary>
    /// The value of an Authorization header answering one Digest challenge (nc 00000001).
    /// </summary>
    public static string CreateDigestHeader(AuthenticationHeaderValue challenge, string method, string path, string username, string password, string clientNonce)
    {
        var parameters = ParseParameters(challenge.Parameter ?? string.Empty);
        parameters.TryGetValue("realm", out var realm);
        parameters.TryGetValue("nonce", out var nonce);
        parameters.TryGetValue("opaque", out var opaque);
        var qopAuth = parameters.TryGetValue("qop", out var qop) && qop.Split(',').Any(value => value.Trim() == "auth");
        const string nonceCount = "00000001";

        var ha1 = Md5($"{username}:{realm}:{password}");
        var ha2 = Md5($"{method}:{path}");
        var response = qopAuth ? Md5($"{ha1}:{nonce}:{nonceCount}:{clientNonce}:auth:{ha2}") : Md5($"{ha1}:{nonce}:{ha2}");

        var header = new StringBuilder($"Digest username=\"{username}\", realm=\"{realm}\", nonce=\"{nonce}\", uri=\"{path}\", response=\"{response}\", algorithm=MD5");
        if (qopAuth)
        {
            header.Append($", qop=auth, nc={nonceCount}, cnonce=\"{clientNonce}\"");
        }

        if (opaque is not null)
        {
            header.Append($", opaque=\"{opaque}\"");
        }

        return header.ToString();
    }

    public static Dictionary<string, string> ParseParameters(string parameter)
    {
        var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var position = 0;
        while (position < parameter.Length)
        {
            var equals = parameter.IndexOf('=', position);
            if (equals < 0)
            {
                break;
            }

            var name = parameter[position..equals].Trim(' ', ',');
            string value;
            if (equals + 1 < parameter.Length && parameter[equals + 1] == '"')
            {
                var close = parameter.IndexOf('"', equals + 2);
                close = close < 0 ? parameter.Length : close;
                value = parameter[(equals + 2)..close];
                position = close + 1;
            }
            else
            {
                var comma = parameter.IndexOf(',', equals);
                comma = comma < 0 ? parameter.Length : comma;
                value = parameter[(equals + 1)..comma].Trim();
                position = comma;
            }

            result[name] = value;
            position = parameter.IndexOf(',', Math.Min(position, parameter.Length)) is var next && next >= 0 ? next + 1 : parameter.Length;
        }

        return result;
    }

    private static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
}
