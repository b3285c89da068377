/*
 * Carries the removed destinations as a required list of DestinationDto items.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Destination.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Destinations;

public class DestinationsRemovedMessage
{
    public required List<DestinationDto> RemovedDestinations { get; init; }
}
