/*
 * Holds one volume controller's settings and implements the three IDtoType operations. CopyFrom
 * overwrites this instance from another of the same type. EqualsTo compares every field. DeepCopy
 * builds a new instance with its own lists. CopyFrom and EqualsTo return false without changing
 * anything when given any other IDtoType.
 */
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.AudioFiles.Dto.AudioFiles;

namespace Lannetor.Component.Core.VolumeControllers.Dto;

public class VolumeControllerDto: IDtoType
{
    public required string NiceName { get; set; }
    public required bool? AllowMute { get; set; }
    public required double VolumeOffset { get; set; }
    /// <summary>
    /// Unlike the other properties this one is not required, so it stays false when an initializer
    /// leaves it out.
    /// </summary>
    public bool Muted { get; set; }
    public required List<string> Targets { get; set; }
    public required List<ContentClassesDto> ContentClasses { get; set; }
    public required int MaxPositiveVolumeOffset { get; set; }
    public required int MaxNegativeVolumeOffset { get; set; }
    public required string Id { get; set; }

    public bool CopyFrom(IDtoType other)
    {
        if (other is VolumeControllerDto o)
        {
            NiceName = o.NiceName;
            AllowMute = o.AllowMute;
            Id = o.Id;
            VolumeOffset = o.VolumeOffset;
            Muted = o.Muted;
            // This takes the other object's list instances, so afterwards both objects share the
            // same Targets and ContentClasses lists; use DeepCopy to get separate lists.
            Targets = o.Targets;
            ContentClasses = o.ContentClasses;
            MaxPositiveVolumeOffset = o.MaxPositiveVolumeOffset;
            MaxNegativeVolumeOffset = o.MaxNegativeVolumeOffset;
            return true;
        }
        return false;
    }

    public bool EqualsTo(IDtoType other)
    {
        if (other is VolumeControllerDto o)
        {
           // SequenceEqual is order-sensitive, so Targets [a, b] compared with [b, a] gives false.
           return NiceName == o.NiceName
                  && AllowMute == o.AllowMute
                  && Id == o.Id
                  && VolumeOffset == o.VolumeOffset
                  && Muted == o.Muted
                  && Targets.SequenceEqual(o.Targets)
                  && ContentClasses.SequenceEqual(o.ContentClasses)
                  && MaxPositiveVolumeOffset == o.MaxPositiveVolumeOffset
                  && MaxNegativeVolumeOffset == o.MaxNegativeVolumeOffset;
        }

        return false;
    }

    public IDtoType DeepCopy()
    {
        // ToList makes new lists, but the ContentClassesDto elements in them are the same objects
        // as in the source.
        return new VolumeControllerDto()
        {
            Id = this.Id,
            NiceName = this.NiceName,
            AllowMute = this.AllowMute,
            VolumeOffset = this.VolumeOffset,
            Muted = this.Muted,
            Targets = this.Targets.ToList(),
            ContentClasses = this.ContentClasses.ToList(),
            MaxPositiveVolumeOffset = this.MaxPositiveVolumeOffset,
            MaxNegativeVolumeOffset = this.MaxNegativeVolumeOffset
        };
    }
}
