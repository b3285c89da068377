/*
 * Carries the added zones as a required list of ZoneDto items.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Zones;

public class ZonesAddedMessage
{
    public required List<ZoneDto> AddedZones { get; init; }
}
