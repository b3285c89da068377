/*
 * Keeps one web page per zone, plus an extra "All zones" free-paging page, in step with the zone
 * list, and keeps each page's "play audio file" feature in step with the current announcements and
 * the zone's device health. SyncZoneMapFeaturesAsync runs the full pass: it tags pages with keys,
 * creates or updates each zone page and the free-paging page, cleans pages, then renames drifted
 * pages and deletes zone pages that have no zone or are duplicates. The other public methods
 * handle added, removed and updated zones and announcement changes one step at a time. A page
 * belongs to a zone when its AAM key equals the zone Id, and it counts as correctly named when its
 * name equals the zone's FolderStructureName. A CoreException from the public methods, except
 * UpdateFreePagingWebPageAsync, is logged and rethrown as a MapException.
 */
using Lannetor.Component.BFF.Aam.Target.Enums;
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Core.Map.Exceptions;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.Shared.Dto;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.WebPages.Dto.WebPageFeature;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Core.WebPages.Services;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Lannetor.Component.Core.Adapters.GatewayAdapter.Conversions;

namespace Lannetor.Component.Core.Map.Services;

public class MapService : IMapService
{
    private readonly ITargetService _targetService;
    private readonly IZoneService _zoneService;
    private readonly IAudioFilesService _audioFilesService;
    private readonly IWebPageService _webPageService;
    private readonly IWebPageFeatureService _webPageFeatureService;
    private readonly IZoneStatusService _zoneStatusService;
    private readonly IStringLocalizer _localizer;
    private readonly ILogger<MapService> _logger;
    /// <summary>
    /// The free-paging zone copy built by GetFreePagingZone gets a display name that starts with
    /// this character, ahead of the localized text.
    /// </summary>
    private const string ZeroWidthSpace = "\u200B";

    public MapService(ITargetService targetService,
        IZoneService zoneService,
        IAudioFilesService audioFilesService,
        IWebPageService webPageService,
        IWebPageFeatureService webPageFeatureService,
        IZoneStatusService zoneStatusService,
        IStringLocalizer localizer,
        ILogger<MapService> logger)
    {
        _targetService = targetService;
        _zoneService = zoneService;
        _audioFilesService = audioFilesService;
        _webPageService = webPageService;
        _webPageFeatureService = webPageFeatureService;
        _zoneStatusService = zoneStatusService;
        _localizer = localizer;
        _logger = logger;
    }

    /// <summary>
    /// An expression-bodied property, so each read builds a new option instance. GetFeature uses it
    /// as the only option when there are no announcements, so the parameter's option list is never
    /// empty.
    /// </summary>
    private static WebPageFeatureParameterOptions EmptyAnnouncementOption => new()
    {
        Id = "Empty",
        Names = new LanguageContainer("NoAudioFilesFoundInAudioManagerPro"),
    };

    public async Task SyncZoneMapFeaturesAsync(CancellationToken ct)
    {
        try
        {
            var allZones = _targetService.GetZones();

            await _webPageService.AddAamKeyToWebpages(ct);
            // Order matters: the create-or-update steps look pages up by AAM key, and
            // SyncWebPages, run last on this same list, relies on CreateOrUpdateWebPageAsync
            // having set zone.WebPage on these zone objects.
            await CreateOrUpdateWebPagesAsync(allZones, ct);
            await CreateOrUpdateFreePagingWebpageAsync(allZones, ct);
            await _webPageService.CleanWebPages(ct);
            await SyncWebPages(allZones, ct);
        }
        catch (CoreException ex)
        {
            _logger.LogError(ex, "Could not sync zone map features.");
            throw new MapException("Could not sync zone map features.", ex);
        }
    }

    /// <summary>
    /// Creates or updates the page and its feature for each new zone. The announcements are read
    /// again for every zone, and an empty list does nothing.
    /// </summary>
    public async Task AddMapZonesAsync(List<ZoneTreeNode> newZones, CancellationToken ct)
    {
        try
        {
            foreach (var zone in newZones)
            {
                var announcements = _audioFilesService.GetAnnouncementsWithPathAndLength();
                await CreateOrUpdateWebPageAsync(zone, announcements, ct);
            }
        }
        catch (CoreException ex)
        {
            _logger.LogError(ex, "Failed to add map zone");
            throw new MapException("Failed to add map zone", ex);
        }
    }

    /// <summary>
    /// Every zone is tried even after a failure. The result is false if any zone had an empty page
    /// id or its removal reported failure, and true for an empty list. Example: for three zones
    /// where the second has WebPageId "", the other two are still removed and false is returned.
    /// </summary>
    public async Task<bool> RemoveMapZonesAsync(List<ZoneDto> removedZones, CancellationToken ct)
    {
        try
        {
            var removalSuccessful = true;
            foreach (var zone in removedZones)
            {
                var zoneHasNotAnyWebPage = zone.WebPageId == "";
                // The short-circuit means RemoveWebPageAsync is not called for a zone with no page
                // id.
                if (zoneHasNotAnyWebPage || !await _webPageService.RemoveWebPageAsync(zone.WebPageId, ct))
                {
                    _logger.LogWarning("Failed to remove the website of {RemovedZone}", zone.NiceName);
                    removalSuccessful = false;
                }
            }

            return removalSuccessful;
        }
        catch (CoreException ex)
        {
            _logger.LogError(ex, "Failed to remove map zone");
            throw new MapException("Failed to remove map zone", ex);
        }
    }

    /// <summary>
    /// Uses the WebPage already set on each zone, so a zone without one counts as a failure.
    /// Announcement options are then refreshed for all zones from the target service, not only the
    /// updated ones, whatever the per-zone result.
    /// </summary>
    public async Task<bool> UpdateMapZonesAsync(List<ZoneTreeNode> updatedZones, CancellationToken ct)
    {
        try
        {
            var updatedSuccessful = true;
            foreach (var zone in updatedZones)
            {
                if (!await UpdateZoneWebPageAsync(zone, ct))
                {
                    _logger.LogWarning("Failed to update the website of {UpdatedZone}", zone.NiceName);
                    updatedSuccessful = false;
                }
            }

            await SyncAnnouncementOptionsAsync(ct);

            return updatedSuccessful;
        }
        catch (CoreException ex)
        {
            _logger.LogError("Failed to update map zones.");
            throw new MapException("Failed to update map zones.", ex);
        }
    }

    /// <summary>
    /// Announcements are read once and shared by all zones. A zone without a web page is skipped
    /// with a warning, and the rest continue.
    /// </summary>
    public async Task SyncAnnouncementOptionsAsync(CancellationToken ct)
    {
        try
        {
            var announcements = _audioFilesService.GetAnnouncementsWithPathAndLength();
            var allZones = _targetService.GetZones();
            foreach (var zone in allZones)
            {
                await UpdateZoneWebPageFeatureAsync(zone, announcements, ct);
            }
        }
        catch (CoreException ex)
        {
            _logger.LogError(ex, "Failed to update announcement options");
            throw new MapException("Failed to update announcement options", ex);
        }
    }

    /// <summary>
    /// Returns false without any update when no page has the free-paging key or the root zone has
    /// no page. Otherwise the page is updated from a copy of the root carrying the free-paging
    /// page, its stored name and the fixed key, using the root's device status. Then its feature is
    /// refreshed, and true is returned.
    /// </summary>
    public async Task<bool> UpdateFreePagingWebPageAsync(ZoneTreeNode rootZone, CancellationToken ct)
    {
        const string freePageAamKey = "zon_1_freepaging";
        _logger.LogDebug("Updating webpage for All zones [Free paging]");
        
        var freePagingWebpage = _webPageService.GetWebPageByAamKey(freePageAamKey);
        if(freePagingWebpage == null || rootZone.WebPage == null)  
        {
            _logger.LogWarning("Updating webpage for All zones [Free paging], failed due to not found or webpage was null.");
            return false;
        }
        
        var status = _zoneStatusService.GetZoneDeviceStatus(rootZone);
        // Working on a deep copy keeps the assignments below from changing the root zone held in
        // the caller's zone list.
        var zone = rootZone.DeepCopyZone();
        zone.WebPage = freePagingWebpage;
        zone.NiceName = freePagingWebpage.Name;
        zone.Id = freePageAamKey;
        
        var request = WebPageHelper.GetUpdateWebPageRequest(zone, status);
        await _webPageService.UpdateFreePagingWebPageAsync(request, ct);
        
        // If webpage needs to updated/refreshed, feature also needs to be updated.
        var announcements = _audioFilesService.GetAnnouncementsWithPathAndLength();
        await UpdateFreePagingWebPageFeatureAsync(rootZone, freePagingWebpage, announcements, ct);
        
        return true;
    }
    
    /// <summary>
    /// The feature is built from rootZone, not from the copy, so its parameter Id is the root
    /// zone's Id, while the page id comes from freePagingWebPage.
    /// </summary>
    private async Task UpdateFreePagingWebPageFeatureAsync(ZoneTreeNode rootZone, WebPage freePagingWebPage,
        List<AudioFileDto> announcements, CancellationToken ct)
    {
        var zone = GetFreePagingZone(rootZone, freePagingWebPage);
        if (zone.WebPage == null)
        {
            _logger.LogWarning("Failed to update webpage features for zone All zones [Free paging], because it has no associated webpage.");
            return;
        }

        var zoneFeature = GetFeature(rootZone, announcements);
        await _webPageFeatureService.UpdateWebPageFeaturesAsync(zone.WebPage.Id, zoneFeature, ct);
    }

    /// <summary>
    /// The root is the first zone with no parent. Without one, nothing is created or updated.
    /// Whether a page with the fixed key already exists decides between the update and create
    /// paths.
    /// </summary>
    private async Task CreateOrUpdateFreePagingWebpageAsync(List<ZoneTreeNode> zones, CancellationToken ct)
    {
        // Checks if root zone is correctly set in db. (Should just always be correct.)
        var rootZone = zones.Find(zone => zone.Parent == null); 
        if (rootZone == null)
        {
            _logger.LogError("Creating webpage for All zones [Free paging], failed due to there was no root zone.");
            return;
        }
        const string freePageAamKey = "zon_1_freepaging";

        var freePagingWebpage = _webPageService.GetWebPageByAamKey(freePageAamKey);
        if (freePagingWebpage != null)
        {
            _logger.LogInformation("Updating webpage for All zones [Free paging]");
            await UpdateFreePagingWebPageAsync(rootZone, ct);
            return;
        }

        _logger.LogInformation("Creating webpage for All zones [Free paging]");
        await CreateFreePagingWebPageAsync(rootZone, ct);
    }

    /// <summary>
    /// Create path: adds the page from a copy named with the localized "AllZonesFreePaging" text,
    /// then sets its feature list to the single feature built from the root zone.
    /// </summary>
    private async Task CreateFreePagingWebPageAsync(ZoneTreeNode rootZone, CancellationToken ct)
    {
        var announcements = _audioFilesService.GetAnnouncementsWithPathAndLength();
        var zoneFeature = GetFeature(rootZone, announcements);
        var zoneStatus = _zoneStatusService.GetZoneDeviceStatus(rootZone);
        var freePagingZone = GetFreePagingZone(rootZone);
        
        var webPage = await AddFreePagingWebPageAsync(freePagingZone, zoneStatus, ct);
        
        await _webPageFeatureService.SetWebPageFeaturesAsync(webPage.Id, new List<WebPageFeatureDto>{zoneFeature}, ct);
    }

    private async Task CreateOrUpdateWebPagesAsync(List<ZoneTreeNode> zones, CancellationToken ct)
    {
        // With no zones, returns before announcements are read; otherwise they are read once for
        // all zones.
        if (zones.IsEmpty())
            return;

        var announcements = _audioFilesService.GetAnnouncementsWithPathAndLength();

        foreach (var zone in zones)
        {
            await CreateOrUpdateWebPageAsync(zone, announcements, ct);
        }
    }

    /// <summary>
    /// Looks the page up by using the zone Id as the AAM key. A found page is attached to the zone
    /// and updated, and the update result is not checked; otherwise a new page is added and
    /// attached. Set, not Update, replaces the page's features with this one feature, and the zone,
    /// now carrying its page, is saved through the zone service.
    /// </summary>
    private async Task CreateOrUpdateWebPageAsync(ZoneTreeNode zone, List<AudioFileDto> announcements, CancellationToken ct)
    {
        var zoneFeature = GetFeature(zone, announcements);
        var webPage = _webPageService.GetWebPageByAamKey(zone.Id);
        
        if (webPage != null)
        {
            _logger.LogInformation("Updating webpage for {ZoneName}", zone.NiceName);
            zone.WebPage = webPage;
            await UpdateZoneWebPageAsync(zone, ct);
        }
        else
        {
            _logger.LogInformation("Adding webpage for {ZoneName}", zone.NiceName);
            zone.WebPage = await AddZoneWebPageAsync(zone, ct);
        }
        
        // zone.WebPage is non-null here only if AddWebPageAsync returned a page in the add branch.
        await _webPageFeatureService.SetWebPageFeaturesAsync(zone.WebPage.Id, new List<WebPageFeatureDto>{zoneFeature}, ct);
        _zoneService.Update(zone);
    }

    private async Task<WebPage> AddZoneWebPageAsync(ZoneTreeNode zone, CancellationToken ct)
    {
        var zoneStatus = _zoneStatusService.GetZoneDeviceStatus(zone);
        var request = WebPageHelper.GetAddWebPageRequest(zone, zoneStatus);

        var webPage = await _webPageService.AddWebPageAsync(request, zone.Id, ct);
        return webPage;
    }

    /// <summary>
    /// When freePagingWebpage is null, the copy keeps whatever WebPage DeepCopyZone gave it. The
    /// key is always the fixed free-paging key.
    /// </summary>
    private ZoneTreeNode GetFreePagingZone(ZoneTreeNode rootZone, WebPage freePagingWebpage = null)
    {
        var zone = rootZone.DeepCopyZone();
        zone.NiceName = $"{ZeroWidthSpace}{_localizer["AllZonesFreePaging"]}";
        zone.Id = "zon_1_freepaging";
        if (freePagingWebpage != null)
        {
            zone.WebPage = freePagingWebpage;
        }

        return zone;
    }
    
    private async Task<WebPage> AddFreePagingWebPageAsync(ZoneTreeNode zone, ZoneStatusModel zoneStatus, CancellationToken ct)
    {
        var request = WebPageHelper.GetAddWebPageRequest(zone, zoneStatus);
        var webPage = await _webPageService.AddWebPageAsync(request, zone.Id, ct);
        return webPage;
    }

    /// <summary>
    /// Returns false without any call when the zone has no page; otherwise returns the result
    /// reported by UpdateWebPageAsync.
    /// </summary>
    private async Task<bool> UpdateZoneWebPageAsync(ZoneTreeNode zone, CancellationToken ct)
    {
        if (zone.WebPage == null)
        {
            _logger.LogWarning("Failed to update zone {ZoneId} as it had no webpage associated with it", zone.Id);
            return false;
        }

        var status = _zoneStatusService.GetZoneDeviceStatus(zone);
        var request = WebPageHelper.GetUpdateWebPageRequest(zone, status);
        return await _webPageService.UpdateWebPageAsync(request, ct);
    }

    /// <summary>
    /// Only keys starting with "zon_" are kept, minus any containing the free-paging key, so the
    /// two removal steps below never touch the free-paging page. Example: "zon_5" is kept, while
    /// "zon_1_freepaging" and a key without the prefix are dropped. The list is read before any
    /// rename.
    /// </summary>
    private async Task SyncWebPages(List<ZoneTreeNode> zones, CancellationToken ct)
    {
        var zoneWebPages = _webPageService.GetAllWebPages(ct);
        zoneWebPages = zoneWebPages.Where(webPage => webPage.AamKey.StartsWith("zon_") && !webPage.AamKey.Contains("zon_1_freepaging")).ToList();

        await UpdateZoneWebPages(zones, ct);
        await RemoveWebPagesWithNoMatchingZone(zones, zoneWebPages, ct);
        await RemoveDuplicateZoneWebpages(zones, zoneWebPages, ct);
    }

    /// <summary>
    /// Only pages whose name differs from FolderStructureName are updated. Zones without a page and
    /// failed updates are logged, and the loop goes on.
    /// </summary>
    private async Task UpdateZoneWebPages(List<ZoneTreeNode> allZones, CancellationToken ct)
    {
        foreach (var zone in allZones)
        {
            if (zone.WebPage == null)
            {
                _logger.LogWarning("Missing webpage for zone {ZoneName}", zone.NiceName);
                continue;
            }

            if (!HaveSameName(zone, zone.WebPage))
            {
                if (!await UpdateZoneWebPageAsync(zone, ct))
                {
                    _logger.LogWarning("Failed to update the website of {UpdatedZone}", zone.NiceName);
                }
            }
        }
    }

    private async Task UpdateZoneWebPageFeatureAsync(ZoneTreeNode zone, List<AudioFileDto> announcements, CancellationToken ct)
    {
        if (zone.WebPage == null)
        {
            _logger.LogWarning("Failed to update announcement options for zone {Zone} because it has no associated webpage.", zone);
            return;
        }

        var zoneFeature = GetFeature(zone, announcements);
        await _webPageFeatureService.UpdateWebPageFeaturesAsync(zone.WebPage.Id, zoneFeature, ct);
    }

    /// <summary>
    /// A page is removed when no zone Id equals its AAM key exactly; string Equals is ordinal and
    /// case-sensitive. A failed removal is logged and the rest continue.
    /// </summary>
    private async Task RemoveWebPagesWithNoMatchingZone(List<ZoneTreeNode> allZones, List<WebPage> zoneWebPages, CancellationToken ct)
    {
        foreach (var webPage in zoneWebPages.Where(webPage =>
                     !allZones.Contains(zone => webPage.AamKey.Equals(zone.Id))))
        {
            _logger.LogInformation("Removing for {WebPageName} for which there is no matching zone", webPage.Name);
            if (!await _webPageService.RemoveWebPageAsync(webPage.Id, ct))
            {
                _logger.LogWarning("Failed to remove webpage with name {NotRemoved}", webPage.Name);
            }
        }
    }
    
    /// <summary>
    /// For each zone with more than one page under its key: if none is correctly named, all are
    /// kept; otherwise surplus correctly named pages and all wrongly named ones are removed.
    /// Example: four pages keyed "zon_3", two correctly named and two not, leaves only the second
    /// correctly named page.
    /// </summary>
    private async Task RemoveDuplicateZoneWebpages(List<ZoneTreeNode> allZones, List<WebPage> zoneWebPages, CancellationToken ct)
    {
        foreach (var zone in allZones)
        {
            var aamKeyMatches = zoneWebPages
                .Where(webPage => webPage.AamKey.Equals(zone.Id))
                .ToList();

            if (aamKeyMatches.Count <= 1)
            {
                continue;
            }

            _logger.LogInformation("Found {DuplicateCount} webpages for zone {ZoneName}.", aamKeyMatches.Count, zone.NiceName);
            var nameMatches = aamKeyMatches
                .Where(webPage => HaveSameName(zone, webPage))
                .ToList();

            if (nameMatches.Count == 0)
            {
                _logger.LogWarning("Multiple copies of zone {ZoneName}, and not single match for correct name.", zone.NiceName);
                // Leave them there for now at least. Until the app can handle multiple zone webpages.
            }
            else
            {
                if (nameMatches.Count > 1)
                {

                    _logger.LogWarning("{NumberOfCopies} copies of zone {ZoneName} with the same name", nameMatches.Count,
                        zone.NiceName);
                    // Stopping at Count - 1 keeps the last correctly named page.
                    for (var i = 0; i < nameMatches.Count - 1; i++)
                    {
                        if (!await _webPageService.RemoveWebPageAsync(nameMatches[i].Id, ct))
                        {
                            _logger.LogError("Failed to remove duplicate webpage for zone {ZoneName} with name {WebPageName}.", 
                                zone.NiceName, nameMatches[i].Name);
                        }
                    }
                }

                // Evaluated lazily from aamKeyMatches, a list built earlier, so the removals above
                // do not change which pages are picked here.
                var broken = aamKeyMatches.Where(webPage => !HaveSameName(zone, webPage));
                foreach (var webPage in broken)
                {
                    _logger.LogInformation("Removing duplicate zone webpage {WebPageName}.", webPage.Name);
                    if (!await _webPageService.RemoveWebPageAsync(webPage.Id, ct))
                    {
                        _logger.LogError("Failed to remove duplicate webpage for zone {ZoneName} with name {WebPageName}.", 
                            zone.NiceName, webPage.Name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares the page name with the zone's FolderStructureName, not its NiceName, using ordinal,
    /// case-sensitive equality.
    /// </summary>
    private static bool HaveSameName(ZoneTreeNode zone, WebPage webPage)
    {
        return webPage.Name == zone.FolderStructureName;
    }

    /// <summary>
    /// The feature is enabled only when there is at least one announcement and the zone's health is
    /// neither NoneOnline nor None. Example: three announcements and health NoneOnline give
    /// IsEnabled false, three options, and a name with the "NoDevicesOnlineInZone" suffix.
    /// </summary>
    private WebPageFeatureDto GetFeature(ZoneTreeNode zone, List<AudioFileDto> announcements)
    {

        var announcementOptions = CreateAnnouncementOptions(announcements);
        var deviceState = _zoneStatusService.GetZoneDeviceStatus(zone).ZoneDeviceHealth;
        var enabled = announcementOptions.Count > 0;
        var isOnline = !(deviceState == ZoneDeviceHealth.NoneOnline
                         || deviceState == ZoneDeviceHealth.None);

        return new WebPageFeatureDto
        {
            Id = "Play audio file on target",
            Names = GetAnnouncementMapFeatureName(deviceState, !enabled),
            IsEnabled = isOnline && enabled,
            Parameters = new List<WebPageFeatureParameters>
            {
                new()
                {
                    // The parameter Id is the zone Id, which ties the chosen option to that zone.
                    Id = zone.Id,
                    Names = new LanguageContainer("PlayAudioFile"),
                    Options = announcementOptions.Count > 0 ? announcementOptions : new List<WebPageFeatureParameterOptions>{EmptyAnnouncementOption},
                }
            }
        };
    }

    /// <summary>
    /// With no announcements, the suffix is "NoAudioFilesFound" whatever the device health; only
    /// when announcements exist does health pick the "NoDevicesOnlineInZone" suffix or an empty
    /// container.
    /// </summary>
    private LanguageContainer GetAnnouncementMapFeatureName(ZoneDeviceHealth zoneDeviceStatus, bool noAnnouncements)
    {
        const string announcementText = "PlayAudioFile";

        var finalText = new LanguageContainer(announcementText);

        LanguageContainer extraText;
        if (noAnnouncements)
        {
            extraText = new LanguageContainer("NoAudioFilesFound").Prepend(" [").Append("]");
        }
        else
        {
            var noneOnline =
                zoneDeviceStatus == ZoneDeviceHealth.NoneOnline
                || zoneDeviceStatus == ZoneDeviceHealth.None;
            
            extraText = noneOnline
                ? new LanguageContainer("NoDevicesOnlineInZone").Prepend(" [").Append("]")
                : new LanguageContainer(string.Empty); // No extra text
        }

        return finalText.Append(extraText);
    }

    /// <summary>
    /// One option per announcement, taking its Id and name, in input order. Empty input gives an
    /// empty list, which GetFeature replaces with EmptyAnnouncementOption.
    /// </summary>
    private static List<WebPageFeatureParameterOptions> CreateAnnouncementOptions(List<AudioFileDto> announcements)
    {
        return announcements.Select(announcement => new WebPageFeatureParameterOptions
        {
            Id = announcement.Id,
            Names = new LanguageContainer(announcement.Name),
        }).ToList();
    }
}
