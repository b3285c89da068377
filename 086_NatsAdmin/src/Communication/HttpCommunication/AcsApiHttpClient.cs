/*
 * Sends GET or POST requests over HTTPS to an API at a given IP address and port, authenticating
 * with a Basic header built once from the configured API key with an empty user name.
 * SendRequestAsync builds the URL, takes a named client from the factory, applies the header and
 * any timeout, and returns the response body as a string on success. Non-success statuses, HTTP
 * errors and other exceptions are logged and turned into null, with exceptions also reported to
 * telemetry, while cancellation is rethrown to the caller. LongPollingGetAsync is a GET with the
 * timeout switched off.
 */
using System.Net;
using System.Net.Http.Headers;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.Communication.HttpCommunication.Model;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.Communication.HttpCommunication;

public class AcsApiHttpClient(
    IOptions<AcsRegistry> acsRegistry,
    ILogger<AcsApiHttpClient> logger,
    IHttpClientFactory httpClientFactory,
    ITelemetryService telemetryService)
    : IAcsApiHttpClient
{
    private readonly ILogger logger = logger;
    private readonly IHttpClientFactory httpClientFactory = httpClientFactory;
    private readonly ITelemetryService telemetryService = telemetryService;

    // Computing a fixed value once instead of passing on the api key from each method call.
    private readonly AuthenticationHeaderValue authenticationHeaderValue =
        new("Basic", ToBase64($":{acsRegistry.Value.ExternalApiKey}"));

    // HttpCompletionOption.ResponseHeadersRead is used so we don't buffer more than necessary;
    // we want as little memory as possible and we don't care to have the whole response buffered.
    public async Task<string?> SendRequestAsync(IPAddress address, int port, string path, RequestMethod requestMethod,
        CancellationToken ct, HttpContent? httpContent = null, int? timeoutInMilliseconds = null)
    {
        // Built before the try so that every catch block can put the URL in its log entry.
        var requestAddress = BuildRequestAddress(address, port, path);

        try
        {
            // A null timeout keeps the client's configured timeout; LongPollingGetAsync passes -1,
            // and TimeSpan.FromMilliseconds(-1) is the value HttpClient treats as an infinite
            // timeout.
            var client = CreateHttpClient(timeoutInMilliseconds);

            using var request = CreateRequestMessage(requestMethod, requestAddress);
            // The request owns the caller's content from here, so disposing the request at the end
            // of this method also disposes that content.
            request.Content = httpContent;

            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct);

            if (response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync(ct);

                // An empty body still counts as success and is returned as an empty string, only
                // with a warning.
                if (string.IsNullOrEmpty(responseContent))
                {
                    logger.LogWarning(
                        "Empty content in response. Facade: {Url} Status code: {StatusCode}. Reason: {ReasonPhrase}",
                        requestAddress, response.StatusCode, response.ReasonPhrase);

                    // Checked here so that a cancellation requested while the body was read
                    // surfaces as OperationCanceledException, which the catch below rethrows,
                    // instead of an empty result.
                    ct.ThrowIfCancellationRequested();
                }

                return responseContent;
            }

            logger.LogWarning("Facade: {Url} Status code: {StatusCode}. Reason: {ReasonPhrase}", requestAddress,
                response.StatusCode, response.ReasonPhrase);

            // Same cancellation check as above before the non-success status becomes a null
            // result.
            ct.ThrowIfCancellationRequested();
            return null;
        }
        catch (HttpRequestException httpRequestException)
        {
            // Connection failures and a rejected server certificate end up here and give null
            // rather than an exception.
            logger.LogWarning(httpRequestException, "{Url}\n\t{Message}\n\tInner exception: {InnerException}",
                requestAddress, httpRequestException.Message, httpRequestException.InnerException);

            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsAdminAcsApiCommunication,
                httpRequestException);

            return null;
        }
        catch (OperationCanceledException)
        {
            // HttpClient timeouts also arrive as TaskCanceledException, an
            // OperationCanceledException, so timeouts are rethrown here rather than returned as
            // null.
            logger.LogInformation("SendRequestAsync was canceled.");
            throw;
        }
        catch (Exception e)
        {
            // Catches everything else, including the InvalidOperationException from
            // CreateRequestMessage for a method other than Get or Post.
            logger.LogError(e, "{MethodName} failed for {Url}.", "SendRequestAsync", requestAddress);

            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsAdminAcsApiCommunication, e);

            return null;
        }
    }

    // This could be done by ignoring the timeout for the method like
    // GetHttpClient().Timeout = TimeSpan.FromMilliseconds(-1) but this is clearer.
    public async Task<string?> LongPollingGetAsync(IPAddress address, int port, string path,
        CancellationToken ct)
    {
        return await
            SendRequestAsync(address, port, path, RequestMethod.Get, ct, timeoutInMilliseconds: -1);
    }

    private static string BuildRequestAddress(IPAddress address, int port, string path)
    {
        if (path[0] == '/')
            path = path[1..];

        var host = address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? $"[{address}]" : address.ToString();
        return $"https://{host}:{port}/{path}";
    }

    private HttpClient CreateHttpClient(int? timeoutInMilliseconds)
    {
        // Get client via factory so the client handler's certificate validation methods can be called.
        var client = httpClientFactory.CreateClient(StringConstants.HttpClientForAcsApi);

        // The factory hands out a client per call, so the header and timeout are set again on each
        // one.
        client.DefaultRequestHeaders.Authorization = this.authenticationHeaderValue;

        if (timeoutInMilliseconds != null)
            client.Timeout = TimeSpan.FromMilliseconds((double)timeoutInMilliseconds);

        return client;
    }

    private static HttpRequestMessage CreateRequestMessage(RequestMethod requestMethod, string requestAddress)
    {
        // Only Get and Post are mapped; any other value throws, which SendRequestAsync turns into
        // a logged null result.
        return requestMethod switch
        {
            RequestMethod.Get => new HttpRequestMessage(HttpMethod.Get, requestAddress),
            RequestMethod.Post => new HttpRequestMessage(HttpMethod.Post, requestAddress),
            _ => throw new InvalidOperationException($"Unsupported request method '{requestMethod}'.")
        };
    }

    /// <summary>
    /// The input ":key" encodes as Basic credentials with an empty user name and the API key as
    /// password.
    /// </summary>
    private static string ToBase64(string str) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
}
