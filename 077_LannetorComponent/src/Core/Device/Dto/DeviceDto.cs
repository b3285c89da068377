/*
 * Cached form of a device, holding name, status, content type, optional parent zone and audio
 * sources, plus the comparison and copy operations the DTO cache uses.
 */
using System.ComponentModel.DataAnnotations;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.Core.Device.Dto;

public class DeviceDto : ITargetDto, IDtoType

{
    public required string NiceName { get; set; }
    public required DeviceStatus Status { get; set; }
    /// <summary>
    /// The attribute takes effect only where data-annotation validation runs on this object;
    /// nothing in this class checks it.
    /// </summary>
    [RegularExpression("^(announcement|music|paging)")]
    public string? ContentType { get; set; }
    public ZoneTreeNode? Parent { get; set; }
    public List<AudioSource>? Sources { get; set; }
    
    // ITargetDto values
    public required string Id { get; set; }
    public bool Enabled { get; set; }
    
    // IDtoType methods
    public bool EqualsTo(IDtoType other)
    {
        // ContentType takes no part in this comparison or in CopyFrom and DeepCopy; Sources is
        // compared as a list reference, not item by item.
        if (other is not DeviceDto obj) return false;

        return Id == obj.Id
               && NiceName == obj.NiceName
               && Enabled == obj.Enabled
               && Status == obj.Status
               && Parent == obj.Parent
               && Sources == obj.Sources;
    }
    
    public bool CopyFrom(IDtoType other)
    {
        if (other is not DeviceDto obj) return false;

        Id = obj.Id;
        NiceName = obj.NiceName;
        Enabled = obj.Enabled;
        Status = obj.Status;
        Parent = obj.Parent;
        Sources = obj.Sources;

        return true;
    }

    public IDtoType DeepCopy()
    {
        // Parent and Sources are shared with the copy, not duplicated.
        return new DeviceDto()
        {
            Id = Id,
            NiceName = NiceName,
            Enabled = Enabled,
            Status = Status,
            Parent = Parent,
            Sources = Sources
        };
    }

    /// <summary>
    /// Shows "Parent=None" when no parent zone is set.
    /// </summary>
    public override string ToString() =>
        $"Devices {NiceName} ({Id}), Enabled: {Enabled}, Status:{Status}, " +
        $"Parent={Parent?.NiceName ?? "None"}";
}
