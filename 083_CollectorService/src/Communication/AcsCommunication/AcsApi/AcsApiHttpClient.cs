/*
 * Sends HTTPS GET or POST requests to an ACS API endpoint given by IP address, port and path, with
 * a Basic authorization header built once from the configured API key. SendRequestAsync builds the
 * URL, takes a named client from the factory, sets the header and an optional timeout, and returns
 * the body as a string. Transport errors, non-success statuses and cancellation all end as a null
 * result, so callers treat null as failure.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CollectorService.AppConfiguration.Model;
using CollectorService.Common;
using CollectorService.Communication.AcsCommunication.AcsApi.Model;
using CollectorService.Telemetry;
using CollectorService.Telemetry.Model;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.Communication.AcsCommunication.AcsApi;

public class AcsApiHttpClient : IAcsApiHttpClient
{
    private readonly ILogger logger;
    private readonly IHttpClientFactory httpClientFactory;
    private readonly ITelemetryService telemetryService;

    private readonly AuthenticationHeaderValue authenticationHeaderValue;

    public AcsApiHttpClient(IOptions<AcsRegistry> acsRegistry, ILogger<AcsApiHttpClient> logger, IHttpClientFactory httpClientFactory, ITelemetryService telemetryService)
    {
        this.logger = logger;
        this.httpClientFactory = httpClientFactory;
        this.telemetryService = telemetryService;

        // Basic credentials are user:password in Base64. Here the user name is empty and the API
        // key serves as the password.
        this.authenticationHeaderValue = new AuthenticationHeaderValue("Basic", ToBase64($":{acsRegistry.Value.ExternalApiKey}"));
    }

    // Note: timeout should be ignored if set to -1
    public async Task<string> SendRequestAsync(IPAddress address, int port, string path, RequestMethod requestMethod, CancellationToken ct, HttpContent httpContent = null, int? timeoutInMilliseconds = null)
    {
        // This runs before the try block, so an empty path throws IndexOutOfRangeException from
        // path[0] straight to the caller instead of returning null.
        var requestAddress = BuildRequestAddress(address, port, path);
        try
        {
            var httpClient = this.CreateHttpClient(timeoutInMilliseconds);
            using var request = CreateRequestMessage(requestMethod, requestAddress);
            // Disposing the request at the end of this method also disposes this content, so
            // callers can't reuse it.
            request.Content = httpContent;

            using var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct);

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync(ct);
            }

            logger.LogWarning("Facade: {Url} Status code: {StatusCode}. Reason: {ReasonPhrase}", requestAddress, response.StatusCode, response.ReasonPhrase);
            return null;
        }
        catch (HttpRequestException httpRequestException)
        {
            this.logger.LogWarning(httpRequestException, "{Url}\n\t{Message}\n\tInner exception: {InnerException}", requestAddress, httpRequestException.Message, httpRequestException.InnerException);
            this.telemetryService.AddErrorToTelemetry(TelemetryCategory.AcsApiCommunication, httpRequestException);
            return null;
        }
        catch (OperationCanceledException)
        {
            // HttpClient reports its own timeout as TaskCanceledException, which derives from this
            // type. An elapsed timeout therefore lands here too: it is logged as information and
            // kept out of telemetry.
            this.logger.LogInformation("{SendRequestAsync} was canceled.", nameof(this.SendRequestAsync));
            return null;
        }
        catch (Exception e)
        {
            // This also catches the InvalidOperationException that CreateRequestMessage throws for
            // an unsupported method.
            this.logger.LogError(e, "{MethodName} failed for {Url}.", nameof(this.SendRequestAsync), requestAddress);
            this.telemetryService.AddErrorToTelemetry(TelemetryCategory.AcsApiCommunication, e);
            return null;
        }
    }

    public async Task<string> LongPollingGetAsync(IPAddress address, int port, string path, CancellationToken ct)
    {
        // -1 ms becomes Timeout.InfiniteTimeSpan, which HttpClient accepts as no timeout, so only
        // ct or the server ends the wait.
        return await this.SendRequestAsync(address, port, path, RequestMethod.Get, ct, timeoutInMilliseconds: -1);
    }

    private static string BuildRequestAddress(IPAddress address, int port, string path)
    {
        path = path[0] == '/' ? path[1..] : path;
        var host = address.AddressFamily == AddressFamily.InterNetworkV6 ? $"[{address}]" : address.ToString();
        return $"https://{host}:{port}/{path}";
    }

    private HttpClient CreateHttpClient(int? timeoutInMilliseconds)
    {
        var httpClient = this.httpClientFactory.CreateClient(StringConstants.HttpClientForAcsApi);
        httpClient.DefaultRequestHeaders.Authorization = this.authenticationHeaderValue;

        if (timeoutInMilliseconds is not null)
        {
            httpClient.Timeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds.Value);
        }

        return httpClient;
    }

    private static HttpRequestMessage CreateRequestMessage(RequestMethod requestMethod, string requestAddress)
    {
        return requestMethod switch
        {
            RequestMethod.Get => new HttpRequestMessage(HttpMethod.Get, requestAddress),
            RequestMethod.Post => new HttpRequestMessage(HttpMethod.Post, requestAddress),
            _ => throw new InvalidOperationException($"Unsupported request method '{requestMethod}'."),
        };
    }

    private static string ToBase64(string str) => Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
}
