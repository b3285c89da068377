/*
 * Registers and removes two web pages, group configuration and list management, with a remote
 * service over HTTP POST, and keeps their returned ids in the shared Configuration object. Adding
 * fetches the existing page list once, reuses the id of any page whose key already matches, and
 * posts a new page otherwise. Removal posts one remove request per matching page. Response parsing
 * errors are logged and recorded in TelemetryData instead of being thrown. GetWebPageId only reads
 * the ids that the add path stored, so it returns null until those ids have been set.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.WebPage.Model;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.WebPage
{
    public class WebPageService : IWebPageService
    {
        private readonly ITelvonexHttpClientFactory httpClientFactory;
        private readonly ILogger logger;
        private readonly TelemetryData telemetryData;
        /// <summary>
        /// Shared state that AddLicensePlateWebPagesAsync writes and GetWebPageId reads.
        /// </summary>
        private readonly Configuration configuration;

        public WebPageService(ITelvonexHttpClientFactory httpClientFactory,
            ILogger<WebPageService> logger,
            TelemetryData telemetryData,
            Configuration configuration)
        {
            this.httpClientFactory = httpClientFactory;
            this.logger = logger;
            this.telemetryData = telemetryData;
            this.configuration = configuration;
        }

        /// <summary>
        /// Both pages are checked against the same fetched list. If the fetch or parse yields
        /// nothing, the list is empty and both pages are posted as new. Each stored id is
        /// overwritten, with null when that add fails.
        /// </summary>
        public async Task AddLicensePlateWebPagesAsync(CancellationToken ct)
        {
            // Check if web pages already exist
            var webPages = await GetExistingWebPagesOrEmptyAsync(ct);

            // Add pages if they don't exist
            configuration.GroupConfigurationWebPageId = await AddWebPageIfItDoesNotExist(webPages, PageType.GroupConfiguration, ct);

            // Runs only after the group configuration add has completed, so the two requests never
            // overlap.
            configuration.ListManagementWebPageId = await AddWebPageIfItDoesNotExist(webPages, PageType.ListManagement, ct);
        }

        public string? GetWebPageId(PageType pageType)
        {
            // Any page type other than the two known ones gives null.
            return pageType switch
            {
                PageType.GroupConfiguration => configuration.GroupConfigurationWebPageId,
                PageType.ListManagement => configuration.ListManagementWebPageId,
                _ => null
            };
        }

        public async Task RemoveLicensePlateWebPagesAsync(CancellationToken ct)
        {
            // Get existing webpages and remove both group configuration and list management webpages.
            var webPages = await GetExistingWebPagesOrEmptyAsync(ct);
            // Keys are compared exactly. Every page carrying either key is selected, so if several
            // pages share one key, each of them is removed.
            var keys = webPages.Where(w => string.Equals(w.Key, StringConstants.GroupConfigurationPageKey.ToString(), StringComparison.InvariantCulture) ||
                                           string.Equals(w.Key, StringConstants.ListManagementPageKey.ToString(), StringComparison.InvariantCulture));
            foreach (var geoData in keys)
            {
                // Requests are awaited one at a time, in list order.
                await RemoveLicensePlateWebPageAsync(geoData.WebPageId.Id, ct);
            }
        }

        private async Task<IImmutableList<GetWebPageData>> GetExistingWebPagesOrEmptyAsync(CancellationToken ct)
        {
            // The list is requested by POST, with a default-constructed Range as the body.
            var webPagesResponse =
                await httpClientFactory.PostAsync(StringConstants.GetWebPageListFacadeUrl, httpClientFactory.GetStringContentData(new ExternalData.Model.Range()), ct);
            var webPages = webPagesResponse.FromJson<WebPages>(HandleParsingError);

            // A null parse result or a null page collection both become an empty list, so callers
            // never receive null.
            return webPages?.GetWebPageData?.ToImmutableList() ?? ImmutableList.Create<GetWebPageData>();
        }

        private async Task<string?> AddWebPageIfItDoesNotExist(IImmutableList<GetWebPageData> webPages, PageType pageType, CancellationToken ct)
        {
            // Any type other than GroupConfiguration maps to the list management key.
            var pageKey = pageType == PageType.GroupConfiguration ? StringConstants.GroupConfigurationPageKey.ToString() : StringConstants.ListManagementPageKey.ToString();
            var webPageData = webPages.FirstOrDefault(w => string.Equals(w.Key, pageKey, StringComparison.InvariantCulture));

            if (webPageData != null)
            {
                logger.LogInformation($"{nameof(AddWebPageIfItDoesNotExist)} page: \"{pageType}\" already exists in ACS");
                // When the matching page has no WebPageId, this returns null and no new page is
                // added.
                return webPageData.WebPageId?.Id;
            }

            return await AddLicensePlateWebPageAsync(pageType, ct);
        }

        private async Task<string?> AddLicensePlateWebPageAsync(PageType pageType, CancellationToken ct)
        {
            var addWebPageRequest = GetAddWebPageRequest(pageType);

            using var stringContentData = httpClientFactory.GetStringContentData(addWebPageRequest);
            var addWebPageResult = await httpClientFactory.PostAsync(StringConstants.AddWebPageFacadeUrl, stringContentData, ct);

            // A parse error runs this callback, which logs the error and records it in telemetry.
            // A null result then reaches the failure log below.
            var webPage = addWebPageResult.FromJson<AddWebPageResponse>((s, e) =>
            {
                logger.LogError($"{nameof(AddLicensePlateWebPageAsync)}-{s}");
                telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
            });

            if (webPage != null)
            {
                logger.LogInformation($"{nameof(AddLicensePlateWebPageAsync)} added page: \"{pageType}\" to ACS");
                // A parsed response without a WebPageId still logs success but returns null.
                return webPage.WebPageId?.Id;
            }

            logger.LogError($"{nameof(AddLicensePlateWebPageAsync)} failed to add page: \"{pageType}\" to ACS");
            return null;
        }

        private async Task RemoveLicensePlateWebPageAsync(string id, CancellationToken ct)
        {
            var removeWebPageRequest = new RemoveWebPageRequest(new RemoveWebPageData(new WebPageId { Id = id }));
            using var stringContentData = httpClientFactory.GetStringContentData(removeWebPageRequest);
            var removeWebPageResult = await httpClientFactory.PostAsync(StringConstants.RemoveWebPageFacadeUrl, stringContentData, ct);

            // Only a null result counts as failure; the response body is not inspected.
            if (removeWebPageResult != null)
            {
                logger.LogInformation($"{nameof(RemoveLicensePlateWebPageAsync)} removed a page from ACS");
            }
            else
            {
                logger.LogError($"{nameof(RemoveLicensePlateWebPageAsync)} failed to remove page from ACS");
            }
        }

        /// <summary>
        /// The default arm means any type other than ListManagement builds the group configuration
        /// request. In each request, the page URL is LocalWebIp, then "/", then the page name. The
        /// two arms differ in key, URL, help topic, page type, permission and icon.
        /// </summary>
        private static AddWebPageRequest GetAddWebPageRequest(PageType pageType)
        {
            return pageType switch
            {
                PageType.ListManagement => new AddWebPageRequest(new AddWebPageData(LanguageConstants.GetTranslationListManagementPage, StringConstants.ListManagementPageKey.ToString(),
                    StringConstants.LocalWebIp + "/" + StringConstants.ListManagementPageName, StringConstants.ComponentId, StringConstants.ListManagementHelpTopicId,
                    LanguageConstants.GetTranslationListManagementPageToolTips, StringConstants.TabPageType, LanguageConstants.GroupMenuTranslated,
                    StringConstants.BasePermission, StringConstants.ProductionStatus, new Icon(StringConstants.ListManagementIcon, "Black"))),
                _ => new AddWebPageRequest(new AddWebPageData(LanguageConstants.GetTranslationGroupConfigurationPage, StringConstants.GroupConfigurationPageKey.ToString(),
                    StringConstants.LocalWebIp + "/" + StringConstants.GroupConfigurationPageName, StringConstants.ComponentId, StringConstants.ConfigurationHelpTopicId,
                    LanguageConstants.GetTranslationGroupConfigurationPageToolTips, StringConstants.ConfigurationPageType,
                    LanguageConstants.GroupMenuTranslated, StringConstants.ConfigurationPermission, StringConstants.ProductionStatus,
                    new Icon(StringConstants.AnalyticsIcon, "Black")))
            };
        }
        
        /// <summary>
        /// Serves as the parse error callback for the page list fetch, which is why the log prefix
        /// names GetExistingWebPagesOrEmptyAsync.
        /// </summary>
        private void HandleParsingError(string message, Exception e)
        {
            logger.LogError($"{nameof(GetExistingWebPagesOrEmptyAsync)}-{message}");
            telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
        }
    }
}
