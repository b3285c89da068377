/*
 * Groups added, updated and removed destinations as TargetDto lists, each starting empty so a
 * sender fills only what changed.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Destinations;

public class DestinationsChangedMessage
{
    /// <summary>
    /// True only when IsEmpty holds for all three lists, so one updated entry makes it false.
    /// </summary>
    public bool IsEmpty() =>
        AddedDestinations.IsEmpty() && UpdatedDestinations.IsEmpty() && RemovedDestinations.IsEmpty();
    public List<TargetDto> AddedDestinations { get; set; } = new();
    public List<TargetDto> UpdatedDestinations { get; set; } = new();
    public List<TargetDto> RemovedDestinations { get; set; } = new();
}
