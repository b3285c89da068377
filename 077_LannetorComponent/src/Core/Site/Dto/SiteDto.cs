/*
 * Represents a site target as a small mutable record that can be compared with, overwritten from
 * and cloned into other instances through the IDtoType members.
 */
using System.ComponentModel.DataAnnotations;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Core.Site.Dto;

public class SiteDto : ITargetDto
{
    /// <summary>
    /// Constant tag that EqualsTo, CopyFrom and DeepCopy ignore; it only shows up in ToString.
    /// </summary>
    public readonly string Type = "site";

    ///<summary>Only used for zone creation property</summary>
    public string NiceName { get; set; }

    ///<summary>zone description, needed to create a site</summary>>
    public required string Child { get; set; }

    ///<summary>Format: sit_{siteAreaId}</summary>
    [RegularExpression(@"^(sit)_(\d+)$")]
    public required string Id { get; set; }

    public required bool Enabled { get; set; }

    public bool EqualsTo(IDtoType other)
    {
        if (other is not SiteDto otherSite)
            return false;
        // Compares all four settable properties, including NiceName, which the summary limits to
        // zone creation.
        return Id == otherSite.Id && NiceName == otherSite.NiceName && Enabled == otherSite.Enabled && Child == otherSite.Child;
    }

    public bool CopyFrom(IDtoType other)
    {
        // Leaves this instance untouched and returns false when the other object is not a SiteDto.
        if (other is not SiteDto otherSite)
            return false;

        Id = otherSite.Id;
        NiceName = otherSite.NiceName;
        Enabled = otherSite.Enabled;
        Child = otherSite.Child;

        return true;
    }

    public IDtoType DeepCopy()
    {
        return new SiteDto
        {
            Id = Id,
            NiceName = NiceName,
            Enabled = Enabled,
            Child = Child
        };
    }

    public override string ToString()
    {
        return $"{Type} {NiceName} ({Id}), Enabled: {Enabled}, Children: {Child}";
    }
}
