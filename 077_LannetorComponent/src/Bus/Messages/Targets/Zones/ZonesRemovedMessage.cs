/*
 * Adds RemovedZones to the inherited before and after ZoneDto lists, and all three are required.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Zones;

public class ZonesRemovedMessage : DtoTypeChangeMessage<ZoneDto>
{
    public required List<ZoneDto> RemovedZones { get; init; }
}
