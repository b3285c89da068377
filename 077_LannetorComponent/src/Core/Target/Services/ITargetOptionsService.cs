/*
 * Builds target option lists from a configuration and formats device, zone, site and destination
 * names as LanguageContainer values.
 */
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Target.Options;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.Target.Services;

public interface ITargetOptionsService
{
    /// <summary>
    /// The anyDevice flag is optional and defaults to false.
    /// </summary>
    List<TargetOptionDto> GetTargetsOptions(TargetOptionsConfiguration optionsConfiguration, bool anyDevice = false);

    LanguageContainer FormatDeviceName(DeviceDto device);

    LanguageContainer FormatZoneName(ZoneTreeNode zone);

    LanguageContainer FormatSiteName(SiteDto site);

    LanguageContainer FormatDestinationName(DestinationDto destination);
}
