/*
 * Groups added, updated and removed zones as TargetDto lists, each starting empty; IsEmpty is true
 * only when all three are empty.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Zones;

public class ZonesChangedMessage
{
    public bool IsEmpty() => AddedZones.IsEmpty() && UpdatedZones.IsEmpty() && RemovedZones.IsEmpty();
    public List<TargetDto> AddedZones { get; init; } = new();
    public List<TargetDto> UpdatedZones { get; init; } = new();
    public List<TargetDto> RemovedZones { get; init; } = new();
}
