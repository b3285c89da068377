/*
 * Describes a display adapter that can be stored as XML. Two adapters are equal when both DeviceId
 * and DeviceIndex match. The hash uses only DeviceId, so adapters that are equal always hash
 * alike.
 */
namespace Client.Views.Settings;

using System;
using System.Xml.Serialization;

[Serializable]
public class DisplayAdapter : IEquatable<DisplayAdapter>
{
    [XmlElement("Description")]
    public string? Description { get; set; }

    [XmlElement("DeviceId")]
    public uint DeviceId { get; set; }

    [XmlElement("DeviceIndex")]
    public uint DeviceIndex { get; set; }

    public bool Equals(DisplayAdapter? other)
        => other is not null && this.DeviceId == other.DeviceId && this.DeviceIndex == other.DeviceIndex;

    public override bool Equals(object? obj) => this.Equals(obj as DisplayAdapter);

    public override int GetHashCode() => (int)this.DeviceId;
}
