/*
 * Keeps one web page per target zone, plus one shared free paging page stored under the key
 * "zon_1_freepaging" and built from a copy of the root zone, in step with the zone tree and the
 * announcement files. A full sync reads the zones, creates or updates all zone pages and the free
 * paging page concurrently, then deletes zone pages whose key matches no zone and surplus copies
 * for one zone. Every page carries one "Play audio file on target" feature that lists the
 * announcements. The add, remove and update methods handle only the zones given, and a
 * CoreException from the services is logged and rethrown as WebPageException.
 */
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.WebPageFeature;
using Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
using Lannetor.Component.Core.WebPages.Exceptions;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.BFF.Aam.Target.Enums;

namespace Lannetor.Component.Core.WebPages.Services;

public class ZoneWebPageService : IZoneWebPageService
{
    /// <summary>
    /// The class holds only these readonly references. Concurrent calls therefore share nothing but
    /// what the services themselves hold.
    /// </summary>
    private readonly ITargetService targetService;
    private readonly IZoneService zoneService;
    private readonly IAudioFilesService audioFilesService;
    private readonly IWebPageService webPageService;
    private readonly IWebPageFeatureService webPageFeatureService;
    /// <summary>
    /// Queried for a zone's device health both when building page requests and when deciding
    /// whether the audio feature is enabled.
    /// </summary>
    private readonly IZoneStatusService zoneStatusService;
    private readonly IStringLocalizer localizer;
    private readonly ILogger<ZoneWebPageService> logger;

    /// <summary>
    /// GetFreePagingZone puts this in front of the localized free paging name, so that page's
    /// created name starts with this invisible character.
    /// </summary>
    private const string ZeroWidthSpace = "\u200B";

    public ZoneWebPageService(ITargetService targetService,
        IZoneService zoneService,
        IAudioFilesService audioFilesService,
        IWebPageService webPageService,
        IWebPageFeatureService webPageFeatureService,
        IZoneStatusService zoneStatusService,
        IStringLocalizer localizer,
        ILogger<ZoneWebPageService> logger)
    {
        this.targetService = targetService;
        this.zoneService = zoneService;
        this.audioFilesService = audioFilesService;
        this.webPageService = webPageService;
        this.webPageFeatureService = webPageFeatureService;
        this.zoneStatusService = zoneStatusService;
        this.localizer = localizer;
        this.logger = logger;
    }

    /// <summary>
    /// Expression-bodied, so every read builds a new option. It is the only option when there are
    /// no announcements, which keeps the parameter's option list non-empty.
    /// </summary>
    private static WebPageFeatureParameterOptions EmptyAnnouncementOption => new()
    {
        Id = "Empty",
        Names = new LanguageContainer("NoAudioFilesFoundInAudioManagerPro")
    };

    /// <inheritdoc/>
    public async Task SyncZoneWebPagesAsync(CancellationToken ct)
    {
        try
        {
            // Both creation tasks receive the same zone list and run concurrently. The cleanup in
            // SyncWebPages starts only after both finish.
            List<ZoneTreeNode> zones = this.targetService.GetZones();
            await Task.WhenAll(
                this.CreateOrUpdateWebPagesAsync(zones, ct),
                this.CreateOrUpdateFreePagingWebpageAsync(zones, ct));

            await this.SyncWebPages(zones, ct);
        }
        catch (CoreException e)
        {
            // Only CoreException is wrapped; other exception types pass through unchanged.
            this.logger.LogError(e, "Could not sync zone map features.");
            throw new WebPageException("Could not sync zone map features.", e);
        }
    }

    /// <inheritdoc/>
    public async Task AddZoneWebPagesAsync(List<ZoneTreeNode> newZones, CancellationToken ct)
    {
        try
        {
            // Zones are handled one after another, and the announcement list is read again for
            // each zone rather than once for the batch.
            foreach (ZoneTreeNode zone in newZones)
            {
                List<AudioFileDto> announcements = this.audioFilesService.GetAnnouncementsWithPathAndLength();
                await this.CreateOrUpdateWebPageAsync(zone, announcements, ct);
            }
        }
        catch (CoreException e)
        {
            this.logger.LogError(e, "Failed to add map zone");
            throw new WebPageException("Failed to add map zone", e);
        }
    }

    /// <inheritdoc/>
    public async Task<bool> RemoveZoneWebPagesAsync(List<ZoneDto> removedZones, CancellationToken ct)
    {
        try
        {
            // Starts true and can only flip to false. An empty list returns true, and one failed
            // zone makes the whole result false while the remaining zones are still tried.
            bool removalSuccessful = true;
            foreach (ZoneDto zone in removedZones)
            {
                // An empty WebPageId counts as a failed removal with no service call. The ||
                // short-circuits, so RemoveWebPageAsync runs only for zones that have an id.
                bool hasNoWebsitePage = zone.WebPageId == string.Empty;
                if (hasNoWebsitePage || !await this.webPageService.RemoveWebPageAsync(zone.WebPageId, ct))
                {
                    this.logger.LogWarning("Failed to remove the website of {RemovedZone}", zone.NiceName);
                    removalSuccessful = false;
                }
            }

            return removalSuccessful;
        }
        catch (CoreException e)
        {
            this.logger.LogError(e, "Failed to remove map zone");
            throw new WebPageException("Failed to remove map zone", e);
        }
    }

    /// <inheritdoc/>
    public async Task<bool> UpdateZoneWebPagesAsync(List<ZoneTreeNode> updatedZones, CancellationToken ct)
    {
        try
        {
            // Same pattern as removal: an empty list returns true, and any single failure gives
            // false without stopping the loop.
            bool updatedSuccessful = true;
            foreach (ZoneTreeNode zone in updatedZones)
            {
                // A zone without a linked WebPage fails here with no service call, because
                // UpdateZoneWebPageAsync checks for it first.
                if (!await this.UpdateZoneWebPageAsync(zone, ct))
                {
                    this.logger.LogWarning("Failed to update the website of {UpdatedZone}", zone.NiceName);
                    updatedSuccessful = false;
                }
            }

            // Runs even if some updates failed. It refreshes the announcement feature of every
            // zone from the target, plus the free paging page, not just the zones passed in.
            await this.SyncAnnouncementOptionsAsync(ct);
            return updatedSuccessful;
        }
        catch (CoreException e)
        {
            this.logger.LogError("Failed to update map zones.");
            throw new WebPageException("Failed to update map zones.", e);
        }
    }

    /// <inheritdoc/>
    public async Task SyncAnnouncementOptionsAsync(CancellationToken ct)
    {
        try
        {
            // Announcements are read once and shared by all zones in this pass.
            List<AudioFileDto> announcements = this.audioFilesService.GetAnnouncementsWithPathAndLength();
            foreach (ZoneTreeNode zone in this.targetService.GetZones())
            {
                // The zone with no parent also drives the free paging page's feature. If that page
                // does not exist yet, it is skipped without a warning.
                if (zone.Parent == null)
                {
                    WebPage? freePagingWebpage = this.webPageService.GetWebPageByAamKey("zon_1_freepaging");
                    if (freePagingWebpage != null)
                    {
                        await this.UpdateFreePagingWebPageFeatureAsync(zone, freePagingWebpage, announcements, ct);
                    }
                }

                await this.UpdateZoneWebPageFeatureAsync(zone, announcements, ct);
            }
        }
        catch (CoreException e)
        {
            this.logger.LogError(e, "Failed to update announcement options");
            throw new WebPageException("Failed to update announcement options", e);
        }
    }

    /// <inheritdoc/>
    public async Task<bool> UpdateFreePagingWebPageAsync(ZoneTreeNode rootZone, CancellationToken ct)
    {
        this.logger.LogDebug("Updating webpage for All zones [Free paging]");
        WebPage? freePagingWebpage = this.webPageService.GetWebPageByAamKey("zon_1_freepaging");
        // Both the stored free paging page and the root zone's own WebPage must exist. A root zone
        // not yet linked to its page gives false even when the free paging page exists.
        if (freePagingWebpage == null || rootZone.WebPage == null)
        {
            this.logger.LogWarning("Updating webpage for All zones [Free paging], failed due to not found or webpage was null.");
            return false;
        }

        ZoneStatusModel zoneStatus = this.zoneStatusService.GetZoneDeviceStatus(rootZone);

        // Works on a deep copy, so the root zone's WebPage, name and Id stay untouched. Here the
        // name comes from the stored page, not from the localized text used at creation.
        ZoneTreeNode freepagingZone = rootZone.DeepCopyZone();
        freepagingZone.WebPage = freePagingWebpage;
        freepagingZone.NiceName = freePagingWebpage.Name;
        freepagingZone.Id = "zon_1_freepaging";

        UpdateWebPageRequestWrapperDto request = WebPageHelper.GetUpdateWebPageRequest(freepagingZone, zoneStatus);
        // The third argument is false here, while zone pages pass true. The bool this call returns
        // is not checked, so the method returns true once both calls finish.
        await this.webPageService.UpdateWebPageAsync(request, ct, false);

        List<AudioFileDto> announcements = this.audioFilesService.GetAnnouncementsWithPathAndLength();
        await this.UpdateFreePagingWebPageFeatureAsync(rootZone, freePagingWebpage, announcements, ct);
        return true;
    }

    private async Task UpdateFreePagingWebPageFeatureAsync(ZoneTreeNode rootZone, WebPage freePagingWebPage, List<AudioFileDto> announcements, CancellationToken ct)
    {
        // The copy gets freePagingWebPage as its WebPage, so the features are written to that
        // page's Id.
        ZoneTreeNode freepagingZone = this.GetFreePagingZone(rootZone, freePagingWebPage);

        if (freepagingZone.WebPage == null)
        {
            this.logger.LogWarning("Failed to update webpage features for zone All zones [Free paging], because it has no associated webpage.");
            return;
        }

        // The feature is built from the root zone itself. The root's device health decides
        // IsEnabled, and the parameter Id is the root zone's Id, not the free paging key.
        WebPageFeatureDto features = this.GetFeature(rootZone, announcements);
        await this.webPageFeatureService.UpdateWebPageFeaturesAsync(freepagingZone.WebPage.Id, features, ct);
    }

    private async Task CreateOrUpdateFreePagingWebpageAsync(List<ZoneTreeNode> zones, CancellationToken ct)
    {
        // The first zone with no parent is taken as the root. With none, the free paging page is
        // neither created nor updated, and no exception is raised.
        ZoneTreeNode? freePagingZone = zones.Find(zone => zone.Parent == null);
        if (freePagingZone == null)
        {
            this.logger.LogError("Creating webpage for All zones [Free paging], failed due to there was no root zone.");
            return;
        }

        WebPage? freePagingWebpage = this.webPageService.GetWebPageByAamKey("zon_1_freepaging");
        if (freePagingWebpage != null)
        {
            this.logger.LogInformation("Updating webpage for All zones [Free paging]");
            await this.UpdateFreePagingWebPageAsync(freePagingZone, ct);
        }
        else
        {
            this.logger.LogInformation("Creating webpage for All zones [Free paging]");
            await this.CreateFreePagingWebPageAsync(freePagingZone, ct);
        }
    }

    private async Task CreateFreePagingWebPageAsync(ZoneTreeNode rootZone, CancellationToken ct)
    {
        // As on the update path, the feature and status come from the real root zone. The page is
        // added from the copy, whose Id "zon_1_freepaging" becomes the page key, so the next sync
        // finds it by key and takes the update path.
        List<AudioFileDto> announcements = this.audioFilesService.GetAnnouncementsWithPathAndLength();
        var zoneFeature = this.GetFeature(rootZone, announcements);
        ZoneStatusModel zoneStatus = this.zoneStatusService.GetZoneDeviceStatus(rootZone);
        ZoneTreeNode zone = this.GetFreePagingZone(rootZone);

        WebPage freePagingWebPage = await this.AddFreePagingWebPageAsync(zone, zoneStatus, ct);

        // Features can only be set after the add returns, because they need the new page's Id.
        await this.webPageFeatureService.SetWebPageFeaturesAsync(freePagingWebPage.Id, new List<WebPageFeatureDto>(1) { zoneFeature }, ct);
    }

    private async Task CreateOrUpdateWebPagesAsync(List<ZoneTreeNode> zones, CancellationToken ct)
    {
        // An empty zone list returns before announcements are read.
        if (zones.IsEmpty())
        {
            return;
        }

        // One announcement list is read and shared by all the concurrent per-zone tasks.
        var audio = this.audioFilesService.GetAnnouncementsWithPathAndLength();

        var UpdatingTasks = new List<Task>();
        foreach (ZoneTreeNode zone in zones)
        {
            // Each task starts as it is added, so all zones run concurrently. If any task fails,
            // awaiting WhenAll rethrows after every task has completed.
            UpdatingTasks.Add(this.CreateOrUpdateWebPageAsync(zone, audio, ct));
        }

        await Task.WhenAll(UpdatingTasks);
    }

    private async Task CreateOrUpdateWebPageAsync(ZoneTreeNode zone, List<AudioFileDto> announcements, CancellationToken ct)
    {
        var zoneFeature = this.GetFeature(zone, announcements);

        // The zone's Id is the key its page is stored under, so a zone finds the same page again
        // on every sync.
        WebPage? zoneWebPage = this.webPageService.GetWebPageByAamKey(zone.Id);
        if (zoneWebPage == null)
        {
            this.logger.LogInformation("Adding webpage for {ZoneName}", zone.NiceName);
            zone.WebPage = await this.AddZoneWebPageAsync(zone, ct);
        }
        else
        {
            this.logger.LogInformation("Updating webpage for {ZoneName}", zone.NiceName);
            // The page must be linked before UpdateZoneWebPageAsync, which returns false for a
            // zone without a WebPage. Its result is not checked, so features are set either way.
            zone.WebPage = zoneWebPage;
            await this.UpdateZoneWebPageAsync(zone, ct);
        }

        // zone.WebPage is assigned on both branches, so it is non-null here. The zone is saved
        // afterwards through the zone service, with its page link.
        await this.webPageFeatureService.SetWebPageFeaturesAsync(zone.WebPage.Id, new List<WebPageFeatureDto>(1) { zoneFeature }, ct);
        this.zoneService.Update(zone);
    }

    private async Task<WebPage> AddZoneWebPageAsync(ZoneTreeNode zone, CancellationToken ct)
    {

        // The add request is built from the zone and its current device status. The zone Id is
        // passed as the key that later lookups by key rely on.
        ZoneStatusModel zoneStatus = this.zoneStatusService.GetZoneDeviceStatus(zone);
        AddWebPageRequestWrapperDto request = WebPageHelper.GetAddWebPageRequest(zone, zoneStatus);

        return await this.webPageService.AddWebPageAsync(request, zone.Id, ct);
    }

    private ZoneTreeNode GetFreePagingZone(ZoneTreeNode rootZone, WebPage? freePagingWebpage = null)
    {
        // A deep copy keeps these changes away from the root zone in the tree. Without a page
        // argument, the copy keeps whatever WebPage DeepCopyZone gave it.
        ZoneTreeNode freepagingZone = rootZone.DeepCopyZone();
        freepagingZone.NiceName = $"{ZeroWidthSpace}{localizer["AllZonesFreePaging"]}";
        freepagingZone.Id = "zon_1_freepaging";
        if (freePagingWebpage != null)
        {
            freepagingZone.WebPage = freePagingWebpage;
        }

        return freepagingZone;
    }

    private async Task<WebPage> AddFreePagingWebPageAsync(ZoneTreeNode zone, ZoneStatusModel zoneStatus, CancellationToken ct)
    {
        // Same request building as for zone pages, with the copy's fixed Id as the key.
        AddWebPageRequestWrapperDto request = WebPageHelper.GetAddWebPageRequest(zone, zoneStatus);
        return await this.webPageService.AddWebPageAsync(request, zone.Id, ct);
    }

    private async Task<bool> UpdateZoneWebPageAsync(ZoneTreeNode zone, CancellationToken ct)
    {
        // A zone not yet linked to a page fails with false rather than an exception.
        if (zone.WebPage == null)
        {
            this.logger.LogWarning("Failed to update zone {ZoneId} as it had no webpage associated with it", zone.Id);
            return false;
        }

        ZoneStatusModel zoneStatus = this.zoneStatusService.GetZoneDeviceStatus(zone);
        UpdateWebPageRequestWrapperDto request = WebPageHelper.GetUpdateWebPageRequest(zone, zoneStatus);

        // UpdateZoneWebPagesAsync counts this returned bool as the zone's success.
        return await this.webPageService.UpdateWebPageAsync(request, ct, true);
    }

    /// <summary>
    /// Removes webPages which were perhaps not removed during the Zone removal process.
    /// </summary>
    /// <param name="zones">Current zone list.</param>
    /// <param name="ct">The cancellation token</param>
    /// <returns>Task representing the process.</returns>
    private async Task SyncWebPages(List<ZoneTreeNode> zones, CancellationToken ct)
    {
        // Pages are read fresh, so pages created earlier in the same sync are included. The filter
        // keeps only zone keys and leaves out the free paging page, so neither cleanup pass can
        // delete it.
        List<WebPage> zoneWebPages = this.webPageService.GetAllWebPages();

        // Filter to only actual zones.
        zoneWebPages = zoneWebPages.Where(webPage => webPage.AamKey.StartsWith("zon_") && !webPage.AamKey.Contains("zon_1_freepaging")).ToList();
        // Orphans go first, and the list is not re-read afterwards. The duplicate pass only looks
        // at pages whose key equals a zone Id, which the orphan pass never removes, so the two
        // sets do not overlap.
        await this.RemoveWebPagesWithNoMatchingZone(zones, zoneWebPages, ct);
        await this.RemoveDuplicateZoneWebpages(zones, zoneWebPages, ct);
    }

    private async Task UpdateZoneWebPageFeatureAsync(ZoneTreeNode zone, List<AudioFileDto> announcements, CancellationToken ct)
    {
        if (zone.WebPage == null)
        {
            // Zones without a linked page are skipped with a warning, and
            // SyncAnnouncementOptionsAsync goes on to the next zone.
            this.logger.LogWarning("Failed to update announcement options for zone {Zone} because it has no associated webpage.", zone);
            return;
        }

        WebPageFeatureDto features = this.GetFeature(zone, announcements);
        await this.webPageFeatureService.UpdateWebPageFeaturesAsync(zone.WebPage.Id, features, ct);
    }

    /// <summary>
    /// Remove webpages which were set up with a Zone id, but there is no matching zone.
    /// </summary>
    /// <param name="allZones">Zones from target.</param>
    /// <param name="zoneWebPages">Zone webpages from niagara.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>Task representing the removal operation.</returns>
    private async Task RemoveWebPagesWithNoMatchingZone(List<ZoneTreeNode> allZones, List<WebPage> zoneWebPages, CancellationToken ct)
    {
        // The key is compared to zone Ids with case-sensitive string Equals. For example, a page
        // keyed "zon_7" is removed when no zone has the Id "zon_7". A failed removal is only
        // logged.
        foreach (WebPage webPage in zoneWebPages.Where(webPage => !allZones.Contains(zone => webPage.AamKey.Equals(zone.Id))))
        {
            this.logger.LogInformation("Removing for {WebPageName} for which there is no matching zone", webPage.Name);
            bool webPageRemoved = await this.webPageService.RemoveWebPageAsync(webPage.Id, ct);

            if (!webPageRemoved)
            {
                this.logger.LogWarning("Failed to remove webpage with name {NotRemoved}", webPage.Name);
            }
        }
    }

    /// <summary>
    /// Removes webpages which for some reason there are two for the same zone.
    /// </summary>
    /// <param name="allZones">Zones from target.</param>
    /// <param name="zoneWebPages">Zone webpages for niagara.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>Task representing the removal operation.</returns>
    private async Task RemoveDuplicateZoneWebpages(List<ZoneTreeNode> allZones, List<WebPage> zoneWebPages, CancellationToken ct)
    {
        foreach (ZoneTreeNode zone in allZones)
        {
            // Only pages carrying this zone's exact key are compared. Zero or one such page means
            // there is nothing to clean up.
            List<WebPage> aamKeyMatches = zoneWebPages.Where(webPage => webPage.AamKey.Equals(zone.Id)).ToList();
            if (aamKeyMatches.Count <= 1)
            {
                continue;
            }

            // Example: zone "zon_5" has pages A, B and C. A and B carry the zone's
            // FolderStructureName and C does not, so nameMatches is [A, B]. The loop below removes
            // A and keeps B, then C is removed as a non-name match, leaving only B.
            this.logger.LogInformation("Found {DuplicateCount} webpages for zone {ZoneName}.", aamKeyMatches.Count, zone.NiceName);
            // Name matches are taken only from the pages with this zone's key, so a page of another
            // zone is never counted here.
            List<WebPage> nameMatches = aamKeyMatches.Where(webPage => HaveSameName(zone, webPage)).ToList();

            // two webpages for the same zone but neither with the correct name.
            if (nameMatches.Count == 0)
            {
                // With no correctly named page, every copy is kept and the zone is skipped.
                this.logger.LogWarning("Multiple copies of zone {ZoneName}, and not single match for correct name.", zone.NiceName);
                continue;
            }

            // there are multiple copies with the correct name. remove all but one
            if (nameMatches.Count > 1)
            {
                this.logger.LogWarning("{NumberOfCopies} copies of zone {ZoneName} with the same name", nameMatches.Count, zone.NiceName);

                // keep the last one.
                for (int i = 0; i < nameMatches.Count - 1; i++)
                {
                    // Removes every name match except the last in list order. A failure is logged
                    // and the loop continues.
                    bool removed = await this.webPageService.RemoveWebPageAsync(nameMatches[i].Id, ct);
                    if (!removed)
                    {
                        this.logger.LogError("Failed to remove duplicate webpage for zone {ZoneName} with name {WebPageName}.", zone.NiceName, nameMatches[i].Name);
                    }
                }
            }

            // there is one or more with a name match but also another one or more which also has the aamkey. remove all the non name matches.
            IEnumerable<WebPage> webpagesForRemoval = aamKeyMatches.Where(webPage => !HaveSameName(zone, webPage));
            // Also runs when exactly one page has the right name: that page survives and every
            // other copy under the key is removed. The lazy query reads aamKeyMatches, which the
            // removals do not change.
            foreach (var webPage in webpagesForRemoval)
            {
                this.logger.LogInformation("Removing duplicate zone webpage {WebPageName}.", webPage.Name);
                bool removed = await this.webPageService.RemoveWebPageAsync(webPage.Id, ct);
                if (!removed)
                {
                    this.logger.LogError("Failed to remove duplicate webpage for zone {ZoneName} with name {WebPageName}.", zone.NiceName, webPage.Name);
                }
            }
        }
    }

    private static bool HaveSameName(ZoneTreeNode zone, WebPage webPage)
    {
        // Compares with FolderStructureName, not NiceName, using exact string equality.
        return webPage.Name == zone.FolderStructureName;
    }

    private WebPageFeatureDto GetFeature(ZoneTreeNode zone, List<AudioFileDto> announcements)
    {
        // One option per announcement, in the order of the announcement list.
        var options = CreateAnnouncementOptions(announcements);

        // Device health is fetched on each call, so the feature reflects the zone's status at that
        // moment.
        var zoneDeviceStatus = this.zoneStatusService.GetZoneDeviceStatus(zone).ZoneDeviceHealth;
        // Example: with three announcements and health Offline, IsEnabled is false and the name
        // gets the NoDevicesOnlineInZone suffix. With no announcements, the feature is disabled
        // whatever the health, and its only option is the Empty placeholder.
        bool hasAnnouncements = options.Count > 0;
        bool noDevicesOnline = zoneDeviceStatus is ZoneDeviceHealth.NoMembers or ZoneDeviceHealth.Offline;
        return new WebPageFeatureDto
        {
            Id = "Play audio file on target",
            Names = this.GetAnnouncementMapFeatureName(zoneDeviceStatus, !hasAnnouncements),
            IsEnabled = !noDevicesOnline && hasAnnouncements,
            Parameters = new List<WebPageFeatureParameters>(1)
            {
                new()
                {
                    // The parameter Id is the Id of the zone passed in. For the free paging page,
                    // that is the root zone's Id.
                    Id = zone.Id,
                    Names = new LanguageContainer("PlayAudioFile"),
                    Options = options.Count > 0 ? options : new List<WebPageFeatureParameterOptions>(1) { EmptyAnnouncementOption}
                }
            }
        };
    }

    private LanguageContainer GetAnnouncementMapFeatureName(ZoneDeviceHealth zoneDeviceStatus, bool noAnnouncements)
    {
        var audioFileNameLang = new LanguageContainer("PlayAudioFile");

        // Missing announcements take precedence over device health, so a zone that is both empty
        // and offline shows NoAudioFilesFound. A healthy zone with announcements gets an empty
        // container appended.
        var errLang = noAnnouncements
            ? new LanguageContainer("NoAudioFilesFound").Prepend(" [").Append("]")
            : zoneDeviceStatus is ZoneDeviceHealth.NoMembers or ZoneDeviceHealth.Offline
                ? new LanguageContainer("NoDevicesOnlineInZone").Prepend(" [").Append("]")
                : new LanguageContainer(string.Empty);

        return audioFileNameLang.Append(errLang);
    }

    /// <summary>
    /// Creates options for multiple choice validation.
    /// </summary>
    /// <param name="announcements">List of announcements.</param>
    /// <returns>List of web page feature parameter options.</returns>
    private static List<WebPageFeatureParameterOptions> CreateAnnouncementOptions(List<AudioFileDto> announcements)
    {
        // An empty announcement list gives an empty list, which GetFeature replaces with the Empty
        // placeholder option.
        return
            announcements.Select(announcement => new WebPageFeatureParameterOptions
            {
                Id = announcement.Id,
                Names = new LanguageContainer(announcement.Name)
            }).ToList();
    }
}
