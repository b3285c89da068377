/*
 * Destination cache built from targets plus the full zone and device lists. Add and update take
 * those lists again, remove takes only the target, and each returns the resulting DestinationDto.
 */
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Destination;

public interface IDestinationService
{
    List<DestinationDto> GetAllDestinations();

    /// <summary>
    /// The out parameter has no NotNullWhen, so callers still see it as nullable after a true
    /// result.
    /// </summary>
    bool TryGetDestination(string destinationId, out DestinationDto? destination);

    void Initialize(List<TargetDto> allDestinations, List<ZoneTreeNode> allZones, List<DeviceDto> allDevices);

    DestinationDto AddDestination(TargetDto destination, List<ZoneTreeNode> allZones, List<DeviceDto> allDevices);

    DestinationDto RemoveDestination(TargetDto target);

    DestinationDto UpdateDestination(TargetDto updatedDestinationTarget, List<ZoneTreeNode> allZones, List<DeviceDto> allDevices);

    void ClearCache();
}
