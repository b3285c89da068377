/*
 * Builds the list of selectable targets for a configuration, asking ITargetService for each kind
 * the configuration switches on and mapping every entity to a TargetOptionDto whose Id is the
 * entity id and whose Names is a localizable label. Entries are appended in a fixed order: site,
 * destinations, zones, the optional any-device entry, then devices. The Format*Name methods build
 * each label from a LanguageContainer key for the kind, bracketed, followed by the entity name
 * and, for zones and devices, a parent path. When nothing gets added, a single placeholder option
 * is returned, so the result is never empty.
 */
using Lannetor.Component.Clients.Exceptions;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Target.Options;
using Lannetor.Component.Core.Zone.Dto;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Target.Services;

public class TargetOptionsService : ITargetOptionsService
{
    /// <summary>
    /// Synthetic ids for the placeholder and any-device entries; they sit in the Id field where the
    /// other options carry entity ids.
    /// </summary>
    public const string NoTargetsOptionId = "Empty";
    public const string AnyDeviceOptionId = "AnyDeviceTarget";
    private readonly ITargetService _targetService;

    private readonly ILogger<TargetOptionsService> _logger;

    public TargetOptionsService(ITargetService targetService, ILogger<TargetOptionsService> logger)
    {
        _targetService = targetService;
        _logger = logger;
    }

    public List<TargetOptionDto> GetTargetsOptions(TargetOptionsConfiguration optionsConfiguration, bool anyDevice = false)
    {
        var options = new List<TargetOptionDto>();

        // A missing site throws instead of being skipped, so any configuration that includes the
        // site fails as a whole.
        if (optionsConfiguration.IncludeSite)
        {
            var site = _targetService.GetSite();

            if (site == null)
            {
                _logger.LogError("Missing site, should always exist in AAM.");
                throw new TargetsException("Missing site");
            }

            options.Add(ConstructSiteOption(site));
        }

        if (optionsConfiguration.IncludeDestinations)
        {
            var destinations = _targetService.GetAllDestinations();

            options.AddRange(ConstructDestinationOptions(destinations));
        }

        if (optionsConfiguration.IncludeZones)
        {
            var zones = _targetService.GetZones();

            if (!optionsConfiguration.IncludeRootZone)
            {
                // The root is the first zone with no parent; if none is found this throws, which
                // also happens when GetZones returns an empty list.
                var rootZone = zones.Find(zone => zone.Parent == null);

                if (rootZone == null)
                {
                    _logger.LogError("Missing root zone, should always exist in AAM.");
                    throw new TargetsException("Missing root zone");
                }

                // Removal happens on the list returned by GetZones before it is mapped, so the
                // root never reaches ConstructZoneOptions.
                zones.Remove(rootZone);
            }

            options.AddRange(ConstructZoneOptions(zones));
        }

        if (optionsConfiguration.IncludeDevices)
        {
            var devices = _targetService.GetAllDevices();

            if (!devices.IsEmpty())
            {
                // The any-device entry is added only when at least one device exists, and it
                // always precedes the individual device entries.
                if (anyDevice)
                {
                    options.Add(new TargetOptionDto
                    {
                        Id = AnyDeviceOptionId,
                        Names = new LanguageContainer( "AnyDevice")
                    });
                }
                options.AddRange(ConstructDeviceOptions(devices));
            }

        }

        // Reached only when every included kind contributed nothing, for example all flags off or
        // only devices included with none present.
        if (options.IsEmpty())
        {
            // Use a dummy option if no targets are configured.
            options.Add(new TargetOptionDto
            {
                Id = NoTargetsOptionId,
                Names = new LanguageContainer("NoTargetsInTELVONEXAudioManagerPro")
            });
        }

        return options;
    }

    public LanguageContainer FormatDeviceName(DeviceDto device)
    {
        // E.g. a device "Mic 1" whose parent zone is not the root gives "[" + Device key + "] Mic
        // 1 (" + parent FolderStructureName + ")".
        return new LanguageContainer("Device")
            .Prepend("[")
            .Append("] " + device.NiceName + FormatStructurePath(device.Parent));
    }

    public LanguageContainer FormatZoneName(ZoneTreeNode zone)
    {
        return new LanguageContainer("Zone")
            .Prepend("[")
            .Append("] " + zone.NiceName + FormatStructurePath(zone.Parent));
    }

    /// <summary>
    /// The site's own fields are not used; every site gets the same label, the Site key followed by
    /// the AllTargets key.
    /// </summary>
    public LanguageContainer FormatSiteName(SiteDto site)
    {
        return new LanguageContainer("Site")
            .Prepend("[")
            .Append("] ")
            .Append(new LanguageContainer("AllTargets"));
    }

    public LanguageContainer FormatDestinationName(DestinationDto destination)
    {
        return new LanguageContainer("Destination")
            .Prepend("[")
            .Append("] " + destination.NiceName);
    }


    /// <summary>
    /// Returns no path when there is no parent or the parent is the root zone (its own Parent is
    /// null), so items directly under the root show only their name.
    /// </summary>
    private static string FormatStructurePath(ZoneTreeNode? parent)
    {
        if (parent?.Parent == null) return "";

        return " (" + parent.FolderStructureName + ")";
    }

    /// <summary>
    /// Select is lazy, so FormatDestinationName runs only when AddRange enumerates the result.
    /// </summary>
    private IEnumerable<TargetOptionDto> ConstructDestinationOptions(IEnumerable<DestinationDto> destinations)
    {
        return destinations.Select(destination => new TargetOptionDto
        {
            Id = destination.Id,
            Names = FormatDestinationName(destination)
        });
    }

    private IEnumerable<TargetOptionDto> ConstructZoneOptions(IEnumerable<ZoneTreeNode> zones)
    {
        return zones.Select(zone => new TargetOptionDto
        {
            Id = zone.Id,
            Names = FormatZoneName(zone)
        });
    }

    private IEnumerable<TargetOptionDto> ConstructDeviceOptions(IEnumerable<DeviceDto> devices)
    {
        return devices.Select(device => new TargetOptionDto
        {
            Id = device.Id,
            Names = FormatDeviceName(device)
        });
    }

    private TargetOptionDto ConstructSiteOption(SiteDto site)
    {
        return new TargetOptionDto
        {
            Id = site.Id,
            Names = FormatSiteName(site)
        };
    }
}
