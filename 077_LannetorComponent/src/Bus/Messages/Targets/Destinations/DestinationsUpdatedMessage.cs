/*
 * Carries destination lists as they were before and after an update, both required.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Destination.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Destinations;

public class DestinationsUpdatedMessage
{
    public required List<DestinationDto> BeforeUpdate { get; init; }
    public required List<DestinationDto> AfterUpdate { get; init; }
}
