using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.Data.AudioSessions.Entities;

/// <summary>
/// An audio session as the legacy SQLite database kept it.
/// </summary>
public class LegacyAudioSession
{
    [Key]
    public required string Id { get; set; }

    public string? CustomActionId { get; set; }

    public static implicit operator AudioSession(LegacyAudioSession legacyAudioSession) =>
        new()
        {
            Id = legacyAudioSession.Id,
            CustomActionId = legacyAudioSession.CustomActionId
        };
}
