/*
 * Sends web page commands and queries to the ACS WebPageFacade endpoints as POST requests through
 * the injected IAcsClient, and logs the outcome of updates and adds. Each method wraps any
 * exception raised while sending, logging or deserializing in a WebPageException that keeps the
 * original as its inner exception, so callers handle one exception type. The methods report
 * failure in different ways: update and remove return the success flag, add returns a response
 * with an empty id, and the list query throws.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.Shared.Dto;
using Lannetor.Component.Core.WebPages.Dto;
using AddWebPageRequest = Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using RemoveWebPageRequest = Lannetor.Component.Core.WebPages.Dto.RemoveWebPageRequest;
using UpdateWebPageRequest = Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.WebPageResponse;
using Lannetor.Component.Core.WebPages.Exceptions;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.WebPages.Clients
{
    public class WebPageClient : IWebPageClient
    {
        /// <summary>
        /// This is the shared transport for every call, and the class holds no state besides it and
        /// the logger, so the methods can be called in any order.
        /// </summary>
        private readonly IAcsClient _client;
        private readonly ILogger<WebPageClient> _logger;

        public WebPageClient(IAcsClient client, ILogger<WebPageClient> logger)
        {
            _client = client;
            _logger = logger;
        }

        /// <summary>
        /// Posts the wrapper to the update endpoint and returns true only for a success status. A
        /// non-success reply is logged with its reason phrase and returns false instead of
        /// throwing.
        /// </summary>
        public async Task<bool> UpdateWebPageAsync(UpdateWebPageRequest.UpdateWebPageRequestWrapperDto webPage, CancellationToken ct)
        {
            try
            {
                var response = await _client.SendRequestAsync(
                    httpMethod: HttpMethod.Post,
                    requestUri: "WebPageFacade/UpdateWebPage",
                    ct: ct,
                    content: webPage);

                if (response.IsSuccessStatusCode)
                {
                    _logger.LogInformation($"Web page with id {webPage.UpdateWebPageRequest.WebPageId.Id} has been updated.", TelemetryCategory.WebGui, "Web page updated");
                }
                else
                {
                    _logger.LogError($"Web page with id {webPage.UpdateWebPageRequest.WebPageId.Id} failed to be updated due to {response.ReasonPhrase}", TelemetryCategory.WebGui, "Web page updated");
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                // Cancellation through ct is caught here too, so an OperationCanceledException
                // reaches callers wrapped in a WebPageException.
                throw new WebPageException("Could not update web page in ACS", ex);
            }
        }

        /// <summary>
        /// Uses the same endpoint, logging and result rules as the other overload; only the wrapper
        /// type sent as the body differs.
        /// </summary>
        public async Task<bool> UpdateWebPageAsync(UpdateWebPageRequest.UpdateWebPageUriRequestWrapperDto webPage, CancellationToken ct)
        {
            try
            {
                var response = await _client.SendRequestAsync(
                    httpMethod: HttpMethod.Post,
                    requestUri: "WebPageFacade/UpdateWebPage",
                    ct: ct,
                    content: webPage);

                if (response.IsSuccessStatusCode)
                {
                    _logger.LogInformation($"Web page with id {webPage.UpdateWebPageRequest.WebPageId.Id} has been updated.", TelemetryCategory.WebGui, "Web page updated");
                }
                else
                {
                    _logger.LogError($"Web page with id {webPage.UpdateWebPageRequest.WebPageId.Id} failed to be updated due to {response.ReasonPhrase}", TelemetryCategory.WebGui, "Web page updated");
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                throw new WebPageException("Could not update web page in ACS", ex);
            }
        }

        /// <summary>
        /// On success the body is deserialized into the returned DTO. On failure the reason is
        /// logged and a DTO with an empty id is returned, so callers detect failure by checking the
        /// id rather than by catching.
        /// </summary>
        public async Task<AddWebPageResponseDto> AddWebPageAsync(AddWebPageRequest.AddWebPageRequestWrapperDto webPage, CancellationToken ct)
        {
            try
            {
                var response = await _client.SendRequestAsync(
                    httpMethod: HttpMethod.Post,
                    requestUri: "WebPageFacade/AddWebPage",
                    ct: ct,
                    content: webPage);

                if (response.IsSuccessStatusCode)
                {
                    // A null key or type becomes an empty string because the property dictionary
                    // holds non-null string values.
                    _logger.LogInformation(
                        $"{webPage.AddWebPageRequest.Key} has been added as a {webPage.AddWebPageRequest.Type} page",
                        TelemetryCategory.WebGui,
                        "Web page added",
                        new Dictionary<string, string>
                        {
                            { "WebPageKey", webPage.AddWebPageRequest.Key ?? "" },
                            { "WebPageType", webPage.AddWebPageRequest.Type ?? "" }
                        });

                    return await _client.DeserializeResponseAsync<AddWebPageResponseDto>(response, ct);
                }

                _logger.LogError(
                    $"{webPage.AddWebPageRequest.Key} could not be added as a {webPage.AddWebPageRequest.Type} page. Reason: {response.ReasonPhrase}",
                    TelemetryCategory.WebGui,
                    "Could not add web page",
                    new Dictionary<string, string>
                    {
                        { "WebPageKey", webPage.AddWebPageRequest.Key ?? "" },
                        { "WebPageType", webPage.AddWebPageRequest.Type ?? "" },
                        { "Reason", response.ReasonPhrase ?? "" }
                    });

                // For example, a 409 reply logs its reason phrase and yields a WebPageId whose Id
                // is "".
                return new AddWebPageResponseDto { WebPageId = new WebPageIdDto { Id = string.Empty } };
            }
            catch (Exception ex)
            {
                throw new WebPageException("Could not add web page to ACS", ex);
            }
        }

        public async Task<WebPagesResponseDto> GetWebPagesAsync(CancellationToken ct)
        {
            try
            {
                // Sent as the body with its default values, since no fields are set here.
                var rangeWrapper = new RangeWrapperDto();

                var response = await _client.SendRequestAsync(
                    httpMethod: HttpMethod.Post,
                    requestUri: "WebPageFacade/GetWebPageList",
                    ct: ct,
                    content: rangeWrapper);

                // Unlike the other methods, this one throws HttpRequestException on a non-success
                // status. The catch below turns it into a WebPageException, so a failed call never
                // returns an empty or partial list.
                response.EnsureSuccessStatusCode();

                return await _client.DeserializeResponseAsync<WebPagesResponseDto>(response, ct);
            }
            catch (Exception ex)
            {
                throw new WebPageException("Could not get web pages from ACS", ex);
            }
        }


        public async Task<bool> RemoveWebPage(RemoveWebPageRequest.RemoveWebPageRequestWrapperDto webPage, CancellationToken ct)
        {
            try
            {
                var response = await _client.SendRequestAsync(
                    httpMethod: HttpMethod.Post,
                    requestUri: "WebPageFacade/RemoveWebPage",
                    ct: ct,
                    content: webPage);

                // Nothing is logged here; the result is only whether the status code indicated
                // success.
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                throw new WebPageException("Could not remove web page from ACS", ex);
            }
        }
    }
}
