/*
 * Builds the request payloads that add or update a web page entry for one audio zone. Both
 * requests carry the zone name, a paging URL targeting the zone id, a tooltip and an icon, and
 * both derive the tooltip and icon from the zone's device health. The update request also carries
 * the existing page id. The three icon SVGs are read once, when the class is first used, and are
 * shared by every request.
 */
using Lannetor.Component.BFF.Aam.Target.Enums;
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.Shared.Utils;
using Lannetor.Component.Core.WebPages.Dto;
using AddWebPageRequest = Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using RemoveWebPageRequest = Lannetor.Component.Core.WebPages.Dto.RemoveWebPageRequest;
using UpdateWebPageRequest = Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Shared;

namespace Lannetor.Component.Core.WebPages;



public static class WebPageHelper
{
    private const string ViewItem = "ViewItem";

    /// <summary>
    /// The zone id is appended as a query string, so zone 7 yields this base plus "?targets=7".
    /// </summary>
    private static readonly string PagingUrl = ComponentConfiguration.ComponentApiBaseUrl + "/paging";
    
    private static readonly string ZoneOnlineIconSvg = SvgWrapper.ReadSvg("ZoneIcon");

    private static readonly string ZonePartiallyOnlineIconSvg = SvgWrapper.ReadSvg("ZonePartiallyOnlineIcon");

    private static readonly string ZoneOfflineIconSvg = SvgWrapper.ReadSvg("ZoneOfflineIcon");

    /// <summary>
    /// Reads zone.WebPage.Id, so the zone must already have a web page set.
    /// </summary>
    public static UpdateWebPageRequest.UpdateWebPageRequestWrapperDto GetUpdateWebPageRequest(
        ZoneTreeNode zone, 
        ZoneStatusModel zoneStatus)
    {
        return new UpdateWebPageRequest.UpdateWebPageRequestWrapperDto()
        {
            UpdateWebPageRequest = new UpdateWebPageRequest.UpdateWebPageRequestData
            {
                WebPageId = new WebPageIdDto {Id = zone.WebPage.Id},
                Names = zone.LocalizedOrDefaultZoneName(),
                Uri = PagingUrl + $"?targets={zone.Id}",
                ToolTips = GetZoneTooltip(zone, zoneStatus),
                Type = ViewItem,
                GroupNames = new LanguageContainer("AudioZones"),
                UserPermission = "BasePermission",
                Icon = new Icon {SvgData = GetIconBasedOnDeviceHealth(zoneStatus.ZoneDeviceHealth)},
                HelpTopicId = "paging-interface"
            }
        };
    }
    
    /// <summary>
    /// Sets the same fields as the update request except the page id, so a change to one request's
    /// content likely belongs in the other too.
    /// </summary>
    public static AddWebPageRequest.AddWebPageRequestWrapperDto GetAddWebPageRequest(
        ZoneTreeNode zone, 
        ZoneStatusModel zoneStatus)
    {
        return new AddWebPageRequest.AddWebPageRequestWrapperDto()
        {
            AddWebPageRequest = new AddWebPageRequest.AddWebPageRequestData
            {
                Names = zone.LocalizedOrDefaultZoneName(),
                Uri = PagingUrl + $"?targets={zone.Id}",
                ToolTips = GetZoneTooltip(zone, zoneStatus),
                Type = ViewItem,
                GroupNames = new LanguageContainer("AudioZones"),
                UserPermission = "BasePermission",
                Icon = new Icon {SvgData = GetIconBasedOnDeviceHealth(zoneStatus.ZoneDeviceHealth)},
                HelpTopicId = "paging-interface"
            }
        };
    }

    /// <summary>
    /// Online and Partial zones get the name followed by online and offline counts on separate
    /// lines, for example the name, then DevicesOnline: 3, then DevicesOffline: 1. An empty zone
    /// shows its folder structure above the NoDevicesInZone text rather than its name. Any other
    /// health shows only the name.
    /// </summary>
    public static LanguageContainer GetZoneTooltip(ZoneTreeNode zone, ZoneStatusModel zoneStatus)
    {
        var folderStructure = zone.FolderStructureName;
        return zoneStatus.ZoneDeviceHealth switch
        {
            ZoneDeviceHealth.Online or ZoneDeviceHealth.Partial =>
                zone.LocalizedOrDefaultZoneName()
                    .Append("\n")
                    .Append(new LanguageContainer("DevicesOnline"))
                    .Append($": {zoneStatus.DevicesOnline}\n")
                    .Append(new LanguageContainer("DevicesOffline"))
                    .Append($": {zoneStatus.DevicesOffline}"),
            ZoneDeviceHealth.Empty => new LanguageContainer("NoDevicesInZone").Prepend(folderStructure + "\n"),
            _ => zone.LocalizedOrDefaultZoneName()
        };
    }

    private static string GetIconBasedOnDeviceHealth(ZoneDeviceHealth zoneDeviceStatus)
    {
        // An empty zone reuses the offline icon. Any health value beyond these four throws, which
        // makes both request builders fail even though the tooltip would still be built.
        return zoneDeviceStatus switch
        {
            ZoneDeviceHealth.Online => ZoneOnlineIconSvg,
            ZoneDeviceHealth.Partial => ZonePartiallyOnlineIconSvg,
            ZoneDeviceHealth.Offline => ZoneOfflineIconSvg,
            ZoneDeviceHealth.Empty => ZoneOfflineIconSvg,
            _ => throw new Exceptions.WebPageException($"Unknown Zone device status {zoneDeviceStatus}", null)
        };
    }
}
