/*
 * Sends GET and POST requests under Configuration.ACSServerBaseUrl and returns the response body
 * as a string, or null after logging on any non-success status or exception. Each call creates a
 * short-lived HttpClient over one shared handler. The handler's certificate callback defers to
 * ICertificateService.ValidateCertificate, and the client's Authorization header carries the API
 * key as Basic credentials. LongPollingGetAsync waits with no client timeout and sets
 * Configuration.SessionId to Guid.Empty on some failures.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lpr.Plugin.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Lpr.Plugin.Connections
{
    /// <summary>
    /// Http Client to communicate with the ACS server
    /// </summary>
    public class HttpClientFactory : IHttpClientFactory
    {
        private readonly ICertificateService certificateService;
        private readonly Configuration.Configuration configuration;

        /// <summary>
        /// Shared by every HttpClient built here. Clients are created with disposeHandler false, so
        /// disposing each client leaves this handler usable for the next call.
        /// </summary>
        private readonly HttpClientHandler clientHandler;
        private readonly ILogger logger;

        public HttpClientFactory(ICertificateService certificateService, Configuration.Configuration configuration, ILogger<HttpClientFactory> logger)
        {
            this.certificateService = certificateService;
            this.configuration = configuration;
            this.logger = logger;
            // UseDefaultCredentials lets the handler send the current user's credentials when the
            // server asks for them.
            this.clientHandler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = ((sender, cert, chain, sslPolicyErrors) =>
                    this.certificateService.ValidateCertificate(sender, 
                        cert, 
                        chain,
                        sslPolicyErrors)
                ),

                UseDefaultCredentials = true
            };
        }

        /// <summary>
        /// Posts httpContent to the base URL plus url, so url must fit directly after /Acs/Api/.
        /// Returns the body on a 2xx status and null otherwise; a cancellation falls into the
        /// general catch and is logged as an error.
        /// </summary>
        public async Task<string> PostAsync(string url, HttpContent httpContent, CancellationToken ct)
        {
            try
            {
                using (var httpClient = CreateHttpClient())
                using (var response = await httpClient.PostAsync(configuration.ACSServerBaseUrl + url, httpContent, ct))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }

                    logger.LogWarning($"Facade: {url} Status code: {response.StatusCode}. Reason: {response.ReasonPhrase}");
                    return null;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                logger.LogInformation(configuration.ToString());
                logger.LogWarning($"{url}\n\t{httpRequestException.Message}");

                return null;
            }
            catch (Exception e)
            {
                logger.LogInformation(configuration.ToString());
                logger.LogError(e, $"PostAsync failed for url: {url}.");
                return null;
            }
        }
        /// <summary>
        /// Same contract as PostAsync, but for a GET; its request-failure warning also includes the
        /// inner exception.
        /// </summary>
        public async Task<string> GetAsync(string url, CancellationToken ct)
        {
            try
            {
                using (var httpClient = CreateHttpClient())
                using (var response = await httpClient.GetAsync(configuration.ACSServerBaseUrl + url, ct))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }

                    logger.LogWarning($"Facade: {url} Status code: {response.StatusCode}. Reason: {response.ReasonPhrase}");
                    return null;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                logger.LogInformation(configuration.ToString());
                logger.LogWarning($"{url}\n\t{httpRequestException.Message}\n\tInner exception: {httpRequestException.InnerException}");

                return null;
            }
            catch (Exception e)
            {
                logger.LogInformation(configuration.ToString());
                logger.LogError(e, $"GetAsync failed for {url}.");
                return null;
            }
        }

        /// <summary>
        /// GET for the event long-poll. The client timeout is removed so the server decides when to
        /// answer, and only ct ends the wait early. Returns the body on 2xx and null otherwise. A
        /// 400 with reason ConcurrencyException, or any HttpRequestException, sets SessionId to
        /// Guid.Empty.
        /// </summary>
        public async Task<string> LongPollingGetAsync(string url, CancellationToken ct)
        {
            try
            {
                using (var httpClient = CreateHttpClient())
                {
                    // -1 ms equals Timeout.InfiniteTimeSpan; without it, the default 100-second
                    // HttpClient timeout would cut off a poll that the server holds longer.
                    httpClient.Timeout = TimeSpan.FromMilliseconds(-1); // Set to -1 to support infinity timeout

                    var hrm = new HttpRequestMessage(HttpMethod.Get, configuration.ACSServerBaseUrl + url);

                    // ResponseHeadersRead completes once the headers arrive; the body is read
                    // afterwards by ReadAsStringAsync, which is not given the token.
                    using (var response = await httpClient.SendAsync(hrm, HttpCompletionOption.ResponseHeadersRead, ct))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return await response.Content.ReadAsStringAsync();
                        }

                        // The reason phrase is compared exactly, so a 400 with any other wording
                        // leaves SessionId unchanged.
                        if (response.StatusCode == HttpStatusCode.BadRequest && response.ReasonPhrase == "ConcurrencyException")
                        {
                            configuration.SessionId = Guid.Empty;
                        }

                        logger.LogWarning($"Facade: {url} Status code: {response.StatusCode}. Reason: {response.ReasonPhrase}");
                        return null;
                    }
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                logger.LogInformation(configuration.ToString());
                configuration.SessionId = Guid.Empty;
                logger.LogWarning($"{url}\n\t{httpRequestException.Message}");
                return null;
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation($"LongPollingGetAsync was cancelled.");
                return null;
            }
            catch (Exception e)
            {
                logger.LogInformation(configuration.ToString());
                logger.LogError(e, $"LongPollingGetAsync failed for url: {url}.");
                return null;
            }
        }

        /// <summary>
        /// Serializes obj with Json.NET into a UTF-8 application/json body for PostAsync.
        /// </summary>
        public StringContent GetStringContentData<T>(T obj)
        {
            return new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Create an HTTP client that uses basic authentication
        /// </summary>
        /// <returns>HTTP client with basic authentication</returns>
        private HttpClient CreateHttpClient() =>
            new HttpClient(clientHandler, false)
            {
                DefaultRequestHeaders =
                {
                    Authorization =
                        new AuthenticationHeaderValue("Basic",
                            ToBase64string($":{configuration.ExternalApiKey}"))
                }
            };
        /// <summary>
        /// Encodes str as UTF-8 and then Base64. CreateHttpClient passes ":" plus the API key,
        /// which gives an empty user name with the key as password: a Guid key makes a 37-character
        /// input, and a null key makes just ":".
        /// </summary>
        private static string ToBase64string(string str) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
    }
}
