/*
 * Probes a configured server over HTTPS with a new HttpClient on each call. Each client is limited
 * to TLS 1.2 and 1.3 and has a ten-second connect timeout. ProbeCertificate sends a plain GET to
 * the configured URL, so an optional callback can inspect the server certificate. ProbeSettings
 * adds Digest credentials and requests serverInfo under /api/. Each client is disposed when its
 * method returns.
 */
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using Lannetor.Component.Core.Settings.Dto;

namespace Lannetor.Component.Clients.Aam;

public class SingleUseDigestClient : ISingleUseDigestClient
{
    public async Task<HttpResponseMessage> ProbeCertificate(AamSettingsDto settings, CancellationToken ct, RemoteCertificateValidationCallback? validationCallback = null)
    {
        var sslOptions = new SslClientAuthenticationOptions
        {
            EnabledSslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13
        };
        var baseUri = new Uri(settings.Url ?? "");
        // Without a callback, the handler applies default certificate validation.
        if (validationCallback != null)
        {
            sslOptions.RemoteCertificateValidationCallback = validationCallback;
        }

        using var client = new HttpClient(
            new SocketsHttpHandler()
            {
                PooledConnectionLifetime = TimeSpan.FromSeconds(20),
                ConnectTimeout = TimeSpan.FromSeconds(10),
                SslOptions = sslOptions
            }
        );
        client.BaseAddress = baseUri;

        return await client.SendAsync(new HttpRequestMessage(HttpMethod.Get, ""), ct);
    }
    public async Task<HttpResponseMessage> ProbeSettings(AamSettingsDto settings, CancellationToken ct, RemoteCertificateValidationCallback? validationCallback = null)
    {
        var sslOptions = new SslClientAuthenticationOptions
        {
            EnabledSslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13
        };
        if (!settings.Url.StartsWith("https://"))
            settings.Url = "https://" + settings.Url;
        var baseUri = new Uri($"{settings.Url}/api/");
        var credential = new CredentialCache();
        // The credentials are registered for the /api/ base URI under the Digest scheme only.
        credential.Add(
            baseUri,
            "Digest",
            new NetworkCredential(settings.Username, settings.Password));
        if (validationCallback != null)
        {
            sslOptions.RemoteCertificateValidationCallback = validationCallback;
        }

        using var client = new HttpClient(
            new SocketsHttpHandler()
            {
                Credentials = credential,
                PooledConnectionLifetime = TimeSpan.FromSeconds(20),
                ConnectTimeout = TimeSpan.FromSeconds(10),
                SslOptions = sslOptions
            }
        );
        client.BaseAddress = baseUri;

        return await client.SendAsync(new HttpRequestMessage(HttpMethod.Get, $"serverInfo"), ct);
    }
}
