/*
 * Groups device changes as TargetDto lists, each starting empty; UpdatedZones also sits here, so
 * zone updates travel with device changes.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Devices;

public class DevicesChangedMessage
{
    /// <summary>
    /// Counts as empty only if all four lists, UpdatedZones included, are empty.
    /// </summary>
    public bool IsEmpty() =>
        AddedDevices.IsEmpty() && UpdatedDevices.IsEmpty() && RemovedDevices.IsEmpty() && UpdatedZones.IsEmpty();
    public List<TargetDto> AddedDevices { get; init; } = new();
    public List<TargetDto> UpdatedDevices { get; init; } = new();
    public List<TargetDto> RemovedDevices { get; init; } = new();
    public List<TargetDto> UpdatedZones { get; init; } = new();
}
