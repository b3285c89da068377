/*
 * Cached form of a destination, holding its name, enabled flag and the zone and device objects it
 * contains, plus the comparison and copy operations the DTO cache uses.
 */
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Destination.Dto;

public class DestinationDto : ITargetDto, IDtoType
{
    public required string NiceName { get; set; }
    public required List<ZoneTreeNode> Zones { get; set; }
    public required List<DeviceDto> Devices { get; set; }
    
    // ITargetDto values
    public required string Id { get; set; }
    public required bool Enabled { get; set; }
    
    // IDtoType methods
    public bool EqualsTo(IDtoType other)
    {
        // Zones and Devices are compared with == on List, which is reference equality, so two DTOs
        // holding separately built but identical lists are unequal.
        return other is DestinationDto obj
               && Id == obj.Id
               && NiceName == obj.NiceName
               && Enabled == obj.Enabled
               && Zones == obj.Zones
               && Devices == obj.Devices;
    }

    public bool CopyFrom(IDtoType other)
    {
        if (other is DestinationDto obj)
        {
            Id = obj.Id;
            NiceName = obj.NiceName;
            Enabled = obj.Enabled;
            Zones = obj.Zones;
            Devices = obj.Devices;
            
            return true;
        }

        return false;
    }

    public IDtoType DeepCopy()
    {
        // The copy shares the same Zones and Devices list instances with this object; only the
        // other properties are separate values.
        return new DestinationDto
        {
            Id = Id,
            Devices = Devices,
            Enabled = Enabled,
            NiceName = NiceName,
            Zones = Zones
        };
    }
}
