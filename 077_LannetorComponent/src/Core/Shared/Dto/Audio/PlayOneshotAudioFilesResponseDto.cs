using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.Shared.Dto.Audio;

/// <summary>
/// Response dto returned by the AAM after a oneshot audio playback request
/// </summary>
public class PlayOneshotAudioFilesResponseDto
{
    /// <summary>
    /// The null! initialisers only silence nullability warnings; required still forces callers to
    /// set these members.
    /// </summary>
    public required string Id { get; set; } = null!;
    public required List<string> Targets { get; set; }
    public required string Prio { get; set; } = null!;

    /// <summary>
    /// Bound to the JSON name "type", not "protocol".
    /// </summary>
    [JsonPropertyName("type")]
    public required string Protocol { get; set; } = null!;
}
