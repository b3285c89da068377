/*
 * Uses only the inherited before and after ZoneDto lists.
 */
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Zones;

public class ZonesUpdatedMessage : DtoTypeChangeMessage<ZoneDto>
{
}
