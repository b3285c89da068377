using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.VolumeControllers.Dto;

public class VolumeControllerMuteDto
{
    /// <summary>
    /// Is the VC muted ?
    /// </summary>
    [JsonPropertyName("muted")]
    public bool Muted { get; set; }
}
