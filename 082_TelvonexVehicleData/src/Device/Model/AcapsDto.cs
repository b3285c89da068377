using System.Xml.Serialization;

namespace Telvonex.Vehicle.Data.Device.Model;

#pragma warning disable CS8618, CS9264
// ReSharper disable UnassignedField.Global once MemberCanBePrivate.Global
// ReSharper disable ClassNeverInstantiated.Global
// ReSharper disable ClassWithVirtualMembersNeverInstantiated.Global

/// <summary>
/// The Acaps DTO
/// </summary>
[XmlRoot("reply")]
public record AcapsDto
{
    /// <summary>
    /// Gets the status of the reply
    /// </summary>
    [XmlAttribute("result")]
    public string Result { get; set; }
    
    /// <summary>
    /// Gets or sets the camera Acaps
    /// </summary>
    [XmlElement("application")]
    public List<Acap> Acaps { get; set; } = new();
}
