using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.VolumeControllers.Dto;

public class VolumeControllerOffsetDto
{
    /// <summary>
    /// The VC volume offset
    /// </summary>
    [JsonPropertyName("volumeOffset")]
    public required string VolumeOffset { get; set; }
}
