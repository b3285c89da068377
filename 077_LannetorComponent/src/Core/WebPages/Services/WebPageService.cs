/*
 * Keeps web pages registered with a remote ACS, reached through the web page client, in step with
 * local records held in the repository. Add, update and remove call the client and then write the
 * matching change to the repository, while the lookups read only the repository. At startup
 * SyncWebPagesAsync loads the ACS pages for this plugin and deletes ACS pages that have no
 * database row. It then deletes database rows that have no ACS page, leaving the two default pages
 * alone, and finally rewrites stored URIs whose port differs from the component API port. The
 * stored Id is the id the ACS assigned, and both sides are matched on it.
 */
using System.Text.RegularExpressions;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Core.Data.WebPages.Repository;
using Lannetor.Component.Core.WebPages.Clients;
using Lannetor.Component.Core.WebPages.Dto;
using Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.WebPageResponse;
using Lannetor.Component.Shared;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.WebPages.Services;

/// <summary>
/// The service containing the actual logic for this feature of the component
/// </summary>
public partial class WebPageService : IWebPageService
{
    private readonly ILogger<WebPageService> _logger;
    private readonly IWebPageRepository _webPageRepository;
    private readonly ITelemetryService _telemetryService;
    private readonly IWebPageClient _webPageClient;


    /// <summary>
    /// Initializes the class using DI and a set of configured settings.
    /// </summary>
    /// <param name="webPageClient">Client for accessing settings in Telvonex device.</param>
    /// <param name="logger"></param>
    /// <param name="webPageRepository"></param>
    /// <param name="telemetryService"></param>
    public WebPageService(IWebPageClient webPageClient, ILogger<WebPageService> logger, IWebPageRepository webPageRepository, ITelemetryService telemetryService)
    {
        _webPageClient = webPageClient;
        _logger = logger;
        _webPageRepository = webPageRepository;
        _telemetryService = telemetryService;
    }

    /// <summary>
    /// Adds a new web page.
    /// </summary>
    /// <param name="webPageRequest">The configuration of the new web page</param>
    /// <param name="aamKey">The aam target key</param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<WebPage> AddWebPageAsync(AddWebPageRequestWrapperDto webPageRequest, string aamKey, CancellationToken ct)
    {
        // The duplicate check looks up the English name, not the aam key, so a second request with
        // the same English name returns the stored page unchanged and never reaches the client.
        WebPage? existingWebPage = _webPageRepository.GetWebPage(webPageRequest.AddWebPageRequest.Names.En);
        _logger.LogInformation("Adding new WebPage with key {aamKey}", aamKey);

        if (existingWebPage != null)
        {
            _logger.LogWarning("Webpage with key {aamKey} already exists with Name {WebPageName}", aamKey, existingWebPage.Name);
            return existingWebPage;
        }

        // The remote page is created first because the database record needs the id that the ACS
        // returns.
        AddWebPageResponseDto addWebPageResponse = await _webPageClient.AddWebPageAsync(webPageRequest, ct);

        WebPage webPage = new ()
        {
            Id = addWebPageResponse.WebPageId.Id,
            Name = webPageRequest.AddWebPageRequest.Names.En,
            Key = webPageRequest.AddWebPageRequest.Key,
            AamKey = aamKey,
            Uri = webPageRequest.AddWebPageRequest.Uri
        };

        await _webPageRepository.AddWebPageAsync(webPage);

        return webPage;
    }

    /// <summary>
    /// Removes a web page.
    /// </summary>
    /// <param name="webPageId">The id of the web page to be removed</param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<bool> RemoveWebPageAsync(string webPageId, CancellationToken ct)
    {
        // Only pages known to the database can be removed, so an id that exists only in the ACS
        // gives false without any remote call.
        WebPage? webPage = _webPageRepository.GetWebPageById(webPageId);

        if (webPage == null)
        {
            return false;
        }

        bool wasRemoved = await _webPageClient.RemoveWebPage(new Dto.RemoveWebPageRequest.RemoveWebPageRequestWrapperDto()
        {
            RemoveWebPageRequest = new Dto.RemoveWebPageRequest.RemoveWebPageRequestDataDto()
            {
                WebPageId = new WebPageIdDto
                {
                    Id = webPage.Id
                }
            }
        }, ct);

        // The database row is deleted whatever the remote call returned, and the result is true
        // only when both deletions reported success.
        bool wasRemovedFromDatabase = await _webPageRepository.RemoveWebPageAsync(webPage.Id);

        return wasRemovedFromDatabase && wasRemoved;
    }

    /// <inheritdoc />
    public WebPage? GetWebPageByAamKey(string webPageAamKey)
    {
        return _webPageRepository.GetWebPageByAamKey(webPageAamKey);
    }

    /// <inheritdoc />
    public List<WebPage> GetAllWebPages()
    {
        return _webPageRepository.GetWebPages();
    }

    /// <inheritdoc />
    public WebPage? GetWebPageByName(string webPageName)
    {
        return _webPageRepository.GetWebPage(webPageName);
    }

    /// <summary>
    /// When the Component Service starts it needs to remove webpages which it was unable to dispose of when closing last time.
    /// </summary>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task SyncWebPagesAsync(CancellationToken ct)
    {
        // This database snapshot is taken once and used by both cleanup steps, so rows deleted by
        // the first step are not re-read before the second.
        List<WebPage> dbPages = _webPageRepository.GetWebPages();
        WebPagesResponseDto acsPages = await _webPageClient.GetWebPagesAsync(ct);

        // Returning here also skips the port sync. Without this guard, an empty ACS list would
        // make every non-default database row look stale, and the second cleanup step would delete
        // them all.
        if (acsPages.WebPages.IsEmpty())
        {
            _logger.LogWarning("Cannot clean webpages, no webpages received from ACS");
            return;
        }

        // Only pages whose plugin id matches this exact string take part in the cleanup, so pages
        // owned by other plugins are never removed.
        var pluginWebPages = acsPages.WebPages.Where(page => page.PluginId.Equals("telvonex_lannetor")).ToList();

        await RemoveOldAcsWebPages(pluginWebPages, dbPages, ct);
        await RemoveOldDatabaseWebPagesAsync(pluginWebPages, dbPages);
        await SyncAcsPortAsync(ct);
    }

    /// <inheritdoc />
    public async Task<bool> UpdateWebPageAsync(UpdateWebPageRequestWrapperDto webPage, CancellationToken ct, bool saveToDatabase = true)
    {
        WebPage? existingWebPage = _webPageRepository.GetWebPageById(webPage.UpdateWebPageRequest.WebPageId.Id);

        if (existingWebPage == null)
        {
            _logger.LogError("Failed to find webpage {WebPage} that should be updated.", webPage.UpdateWebPageRequest.Names.En);
            return false;
        }
        // The database is written only when the client reports success and the caller has not
        // passed saveToDatabase as false.
        bool success = await _webPageClient.UpdateWebPageAsync(webPage, ct);

        if (success && saveToDatabase)
        {
            // Only the name comes from the request. Key, AamKey and Uri are copied from the stored
            // row, so this call cannot change them in the database.
            await _webPageRepository.UpdateWebPageAsync(new WebPage()
            {
                Id = webPage.UpdateWebPageRequest.WebPageId.Id,
                Key = existingWebPage.Key,
                Name = webPage.UpdateWebPageRequest.Names.En,
                AamKey = existingWebPage.AamKey,
                Uri = existingWebPage.Uri
            });
        }

        return success;
    }

    /// <summary>
    /// Sync the webpage port with the component port
    /// </summary>
    /// <param name="ct"></param>
    private async Task SyncAcsPortAsync(CancellationToken ct)
    {
        // Get every database webpage, and check that the webpage uri has the same port as currently running. If not, synchronize.
        List<WebPage> dbWebPages = _webPageRepository.GetWebPages();
        // This is built before the loop, so a malformed base URL throws here and stops the whole
        // sync, unlike a bad page URI, which only skips that page.
        Uri componentApiUri = new(ComponentConfiguration.ComponentApiBaseUrl);

        foreach (WebPage webPage in dbWebPages)
        {
            UriBuilder webPageUri;
            try
            {
                webPageUri = new UriBuilder(webPage.Uri);
            }
            catch (UriFormatException e)
            {
                _logger.LogWarning("Webpage {WebPageName} has invalid URI {WebPageUri}.", webPage.Name, webPage.Uri);
                _telemetryService.SendException(TelemetryCategory.External, e, new Dictionary<string, string>
                {
                	["WebPageUri"] = webPage.Uri
                });
                // A page whose stored URI cannot be parsed is logged and reported to telemetry,
                // then left as it is while the loop goes on.
                continue;
            }
            
            if (webPageUri.Port != componentApiUri.Port)
            {
                webPageUri.Port = componentApiUri.Port;

                await _webPageClient.UpdateWebPageAsync(new UpdateWebPageUriRequestWrapperDto()
                {
                    UpdateWebPageRequest = new UpdateWebPageUriRequestData()
                    {
                        WebPageId = new WebPageIdDto
                        {
                            Id = webPage.Id
                        },
                        Uri = webPageUri.ToString()
                    }
                }, ct);

                // The entity is updated after the client call and saved even if that call failed,
                // because its result is not checked.
                webPage.Uri = webPageUri.ToString();

                await _webPageRepository.UpdateWebPageAsync(webPage);
            }
        }
    }

    private static string ExtractAamKey(string uri)
    {
        Match match = TargetInUri().Match(uri);

        if (!match.Success || match.Groups.Count < 2)
        {
            return "";
        }

        return match.Groups[1].Value;
    }

    /// <summary>
    /// Group 1 captures the whole key, such as "sit_7", and group 2 only the prefix. The $ anchor
    /// rejects any text after the digits.
    /// </summary>
    [GeneratedRegex(@"\?targets=((zon|dev|sit)_\d+)$")]
    private static partial Regex TargetInUri();

    /// <summary>
    /// Remove old webpages in ACS which are not in database.
    /// </summary>
    /// <param name="acsWebPages"></param>
    /// <param name="dbWebPages"></param>
    /// <param name="ct"></param>
    private async Task RemoveOldAcsWebPages(List<WebPageDataDto> acsWebPages, List<WebPage> dbWebPages, CancellationToken ct)
    {
        // A page is kept as stale when it is not one of the two default pages and its ACS id
        // matches the id of no database row.
        List<WebPageDataDto> oldWebPages = acsWebPages
            .Where(page => !IsSettingsOrComponentPage(page.Names.En))
            .Where(page =>
                !dbWebPages.Contains(dbPage => dbPage.Id.Equals(page.WebPageId.Id))).ToList();

        foreach (WebPageDataDto oldPage in oldWebPages)
        {
            var removed = await _webPageClient.RemoveWebPage(new Dto.RemoveWebPageRequest.RemoveWebPageRequestWrapperDto
            {
                RemoveWebPageRequest = new Dto.RemoveWebPageRequest.RemoveWebPageRequestDataDto
                {
                    WebPageId = oldPage.WebPageId
                }
            }, ct);

            // A failed remote removal is only logged, so the remaining stale pages are still
            // tried.
            if (!removed)
            {
                _logger.LogWarning("Failed to remove webpage with ID {WebPageId}", oldPage.WebPageId.Id);
            }
        }
    }

    /// <summary>
    /// Remove old webpages in database which are not in ACS.
    /// </summary>
    /// <param name="acsWebPages"></param>
    /// <param name="dbWebPages"></param>
    /// <returns></returns>
    private async Task RemoveOldDatabaseWebPagesAsync(List<WebPageDataDto> acsWebPages, List<WebPage> dbWebPages)
    {
        // A row is treated as stale when no ACS page has its id and its name is not one of the two
        // default names.
        List<WebPage> oldWebPages = dbWebPages
            .Where(page => !acsWebPages.Contains(acsPage => acsPage.WebPageId.Id.Equals(page.Id)))
            .Where(page => !IsSettingsOrComponentPage(page.Name))
            .ToList();

        foreach (WebPage oldPage in oldWebPages)
        {
            var wasRemoved = await _webPageRepository.RemoveWebPageAsync(oldPage.Id);

            if (!wasRemoved)
            {
                // The whole entity is passed as the name argument, so the logged value is whatever
                // its string form is.
                _logger.LogWarning("Failed to remove old webpage {WebPageName} from database", oldPage);
            }
        }
    }

    /// <summary>
    /// The match is exact and case-sensitive, so "settings" or "EmbeddedAAM" count as ordinary
    /// pages and can be removed.
    /// </summary>
    private static bool IsSettingsOrComponentPage(string webPageName)
    {
        // When the ComponentService is started the first time, it will always create these two items
        return webPageName.Equals("embeddedAAM") || webPageName.Equals("Settings");
    }
}
