/*
 * Message carrying the list of zones whose status has changed.
 */
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Zone.Messages;

public record ZoneStatusChangedMessage
{
    public required List<ZoneDto> Zones { get; set; }
}
