/*
 * Adds and removes the component's embedded web pages through the web page service, and pairs each
 * added page with a user permission linked to it by the page's key. AddEmbeddedWebpageAsync makes
 * sure the main tab page exists under a fixed key, and replaces a page of the same name whose key
 * differs. AddSettingsWebPageAsync adds the settings page only when none is found under its lookup
 * key. RemoveNonSettingsWebPagesAsync removes every page whose name is not exactly "Settings",
 * together with its linked permission. Both add paths build their request through
 * BuildWebpageRequest, which roots each page's URI at the component's API base URL.
 */
using Lannetor.Component.Core.Data.UserPermissions.Entities;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.UserPermissions.Services;
using Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using Lannetor.Component.Shared;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.WebPages.Services;

public class ComponentWebPageService : IComponentWebPageService
{
    private readonly IWebPageService webPageService;
    private readonly IUserPermissionsService userPermissionsService;
    private readonly ILogger<ComponentWebPageService> logger;

    public ComponentWebPageService(IWebPageService webPageService, IUserPermissionsService userPermissionsService,
        ILogger<ComponentWebPageService> logger)
    {
        this.webPageService = webPageService;
        this.userPermissionsService = userPermissionsService;
        this.logger = logger;
    }

    public async Task AddEmbeddedWebpageAsync(CancellationToken ct)
    {
        logger.LogInformation("Configuring embedded TELVONEX Audio Manager Pro web page");

        // The page is looked up by display name, but the key decides whether it is replaced: a
        // page with this name and another key is removed and added again, while a page with the
        // matching key is left alone.
        WebPage? existingWebpage = webPageService.GetWebPageByName("TELVONEX Audio Manager Pro");
        if (existingWebpage == null)
        {
            logger.LogInformation("TELVONEX Audio Manager Pro does not have an embedded web page in ACS. Trying to embed it...");
            await AddAamWebPageAsync(ct);
        }
        else if (existingWebpage.Key != "049bf907-e863-4f73-a6ce-45a9aead5061")
        {
            // Removal comes first so the new page does not sit beside the stale one under the same
            // name; the removal result is not checked on this path.
            await webPageService.RemoveWebPageAsync(existingWebpage.Id, ct);
            await AddAamWebPageAsync(ct);
        }

        logger.LogInformation("Done configuring embedded TELVONEX Audio Manager Pro web page.");
    }

    public async Task RemoveNonSettingsWebPagesAsync(CancellationToken ct)
    {
        logger.LogInformation("Removing all web pages except settings page from ACS");

        // Permissions are fetched once before the loop and matched to each page by
        // LinkedWebPageKey.
        List<WebPage> allWebPages = webPageService.GetAllWebPages();
        List<UserPermission> userPermissions = userPermissionsService.GetAllUserPermissions();

        // The name comparison is ordinal and case-sensitive, so a page named "settings" in lower
        // case is removed too.
        foreach (WebPage webPage in allWebPages.Where(webPage => !webPage.Name.Equals("Settings")))
        {
            // A failed removal is only logged; the loop goes on and still removes the permission
            // linked to that page.
            bool isSuccess = await webPageService.RemoveWebPageAsync(webPage.Id, ct);
            if (!isSuccess)
            {
                logger.LogWarning("Failed to remove webpage {WebPageId}, {WebPageName} from ACS", webPage.Id,
                    webPage.Name);
            }
            // Only the first permission linked to the page key is removed; when no permission
            // links to it, an empty name is passed.
            await userPermissionsService.RemoveUserPermissionAsync(userPermissions.Find(u => u.LinkedWebPageKey == webPage.Key)?.NiceName ?? string.Empty);
        }
        await userPermissionsService.AddOrUpdateUserPermissions([], ct);
        logger.LogInformation("Done removing all non settings web pages");
    }

    public async Task AddSettingsWebPageAsync(CancellationToken ct)
    {
        // The settings page is found by the lookup key given to AddWebPageAsync, not by its name,
        // so an existing page is kept even if its other fields differ.
        WebPage? existingWebpage = webPageService.GetWebPageByAamKey("AamSettings");
        if (existingWebpage == null)
        {
            logger.LogInformation("TELVONEX Audio Manager Pro does not have an embedded settings page in ACS. Trying to embed it...");

            // The unnamed "Release" argument fills the productionStatus parameter by its position.
            AddWebPageRequestWrapperDto settingsPage = BuildWebpageRequest(
                webpageName: "Settings",
                uriPath: "settings",
                tooltips: "Settings",
                type: "ConfigurationItem",
                groupName: "TELVONEXAudioManagerPro",
                userPermission: "ManageSystem",
                "Release",
                helpTopicId: "audio-manager-pro-settings");

            // The key is set after building because BuildWebpageRequest takes none; the permission
            // below reuses it as LinkedWebPageKey.
            settingsPage.AddWebPageRequest.Key = "23da9770-0668-4410-a292-e17da85b8a91";

            await webPageService.AddWebPageAsync(settingsPage, "AamSettings", ct);
            // The permission is added only after the page, and only when the page was missing;
            // operators do not hold it by default.
            await userPermissionsService.AddOrUpdateUserPermissions(new List<UserPermission>
            {
                new()
                {
                    NiceName = "AccessToTELVONEXAudioManagerProComponentSettings",
                    DefaultOperatorPermission = false,
                    LinkedWebPageKey = settingsPage.AddWebPageRequest.Key
                }
            }, ct);
        }
    }

    /// <summary>
    /// Builds the main tab page under its fixed key, adds it with the "Aam Link" string as the
    /// lookup key, then adds a permission linked to that key that viewers do not hold by default.
    /// </summary>
    private async Task AddAamWebPageAsync(CancellationToken ct)
    {
        AddWebPageRequestWrapperDto webPage = BuildWebpageRequest(
            webpageName: "TELVONEX Audio Manager Pro",
            uriPath: "embeddedAAM",
            tooltips: "TELVONEX Audio Manager Pro",
            type: "Tab",
            groupName: "TELVONEX Audio Manager Pro",
            userPermission: "EditViews",
            productionStatus: "Release",
            helpTopicId: "telvonex-audio-manager-pro");

        webPage.AddWebPageRequest.Key = "049bf907-e863-4f73-a6ce-45a9aead5061";

        await webPageService.AddWebPageAsync(webPage, "Aam Link", ct);
        await userPermissionsService.AddOrUpdateUserPermissions(new List<UserPermission>
        {
            new()
            {
                NiceName = "AccessToTELVONEXAudioManagerProInterface",
                DefaultViewerPermission = false,
                LinkedWebPageKey = webPage.AddWebPageRequest.Key
            }
        }, ct);
    }

    /// <summary>
    /// Wraps each display string in a LanguageContainer and joins the URI from base URL, slash and
    /// path; for example, the settings page gets ComponentApiBaseUrl + "/settings".
    /// </summary>
    private static AddWebPageRequestWrapperDto BuildWebpageRequest(string webpageName, string uriPath, string tooltips,
        string type, string groupName, string userPermission, string productionStatus, string helpTopicId)
    {
        return new AddWebPageRequestWrapperDto
        {
            AddWebPageRequest = new AddWebPageRequestData
            {
                Names = new LanguageContainer(webpageName),
                Uri = ComponentConfiguration.ComponentApiBaseUrl + "/" + uriPath,
                ToolTips = new LanguageContainer(tooltips),
                Type = type,
                GroupNames = new LanguageContainer(groupName),
                UserPermission = userPermission,
                ProductionStatus = productionStatus,
                HelpTopicId = helpTopicId
            }
        };
    }
}
