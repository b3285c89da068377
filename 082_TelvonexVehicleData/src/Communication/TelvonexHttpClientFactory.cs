using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.ComponentConfiguration;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;

namespace Telvonex.Vehicle.Data.Communication;

/// <summary>
/// Calls the ACS server's external API (AcsServerBaseUrl) with the API key as Basic credentials,
/// and reaches a camera through the server's proxy port (ProxyPortNumber) with the device id in the
/// Acs-Device-Id header. The server's certificate is checked by ICertificateService. A failed call
/// is logged and answered with null.
/// </summary>
public class TelvonexHttpClientFactory : ITelvonexHttpClientFactory, IDisposable
{
    private readonly Configuration configuration;
    private readonly ILogger<TelvonexHttpClientFactory> logger;
    private readonly HttpClient httpClient;

    public TelvonexHttpClientFactory(Configuration configuration, ICertificateService certificateService, ILogger<TelvonexHttpClientFactory> logger)
    {
        this.configuration = configuration;
        this.logger = logger;
        var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) => certificate != null && certificateService.ValidateCertificate(request, certificate, chain!, errors) };
        httpClient = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
    }

    public Task<string> PostAsync(string endpointUrl, HttpContent httpContent, CancellationToken ct) =>
        SendAsync(HttpMethod.Post, new Uri(new Uri(configuration.AcsServerBaseUrl), endpointUrl), httpContent, null, DefaultTimeout, ct);

    public Task<string> GetAsync(string endpointUrl, CancellationToken ct) =>
        SendAsync(HttpMethod.Get, new Uri(new Uri(configuration.AcsServerBaseUrl), endpointUrl), null, null, DefaultTimeout, ct);

    public Task<string> LongPollingGetAsync(string endpointUrl, CancellationToken ct)
    {
        var timeout = int.TryParse(configuration.LongPollingTimeOut, out var seconds) ? TimeSpan.FromSeconds(seconds) + DefaultTimeout : Timeout.InfiniteTimeSpan;
        return SendAsync(HttpMethod.Get, new Uri(new Uri(configuration.AcsServerBaseUrl), endpointUrl), null, null, timeout, ct);
    }

    public Task<string> SendProxyRequestAsync(string urlPath, RequestMethod requestMethod, string deviceId, CancellationToken ct, HttpContent content = null)
    {
        var uri = new Uri($"https://{configuration.ExternalIPAddress}:{configuration.ProxyPortNumber}/{urlPath}");
        return SendAsync(requestMethod == RequestMethod.Post ? HttpMethod.Post : HttpMethod.Get, uri, content, deviceId, DefaultTimeout, ct);
    }

    public StringContent GetStringContentData<T>(T obj) => new(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

    public void Dispose() => httpClient.Dispose();

    private static TimeSpan DefaultTimeout => TimeSpan.FromSeconds(30);

    private async Task<string> SendAsync(HttpMethod method, Uri uri, HttpContent? content, string? deviceId, TimeSpan timeout, CancellationToken ct)
    {
        using var request = new HttpRequestMessage(method, uri) { Content = content };
        request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(":" + configuration.ExternalApiKey)));
        if (deviceId != null)
        {
            request.Headers.Add(StringConstants.AcsDeviceIdHeader, deviceId);
        }

        using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        timeoutCts.CancelAfter(timeout);
        try
        {
            using var response = await httpClient.SendAsync(request, timeoutCts.Token);
            var body = await response.Content.ReadAsStringAsync(timeoutCts.Token);
            if (!response.IsSuccessStatusCode)
            {
                logger.LogWarning("{Method} {Uri} answered {StatusCode}: {Body}", method, uri, (int)response.StatusCode, body);
                return null!;
            }

            return body;
        }
        catch (Exception ex) when (ex is HttpRequestException || (ex is OperationCanceledException && !ct.IsCancellationRequested))
        {
            logger.LogWarning(ex, "{Method} {Uri} failed.", method, uri);
            return null!;
        }
    }
}
