using System.Xml.Serialization;

namespace Telvonex.Vehicle.Data.Device.Model;

/// <summary>
/// One "application" element of the camera's applications/list.cgi reply.
/// </summary>
public record Acap
{
    [XmlAttribute("Name")]
    public string? Name { get; set; }

    [XmlAttribute("Version")]
    public string? Version { get; set; }

    [XmlAttribute("Status")]
    public string? Status { get; set; }
}
