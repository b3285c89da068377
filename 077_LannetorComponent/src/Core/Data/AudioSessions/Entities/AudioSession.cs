using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lannetor.Component.Core.Data.AudioSessions.Entities;

/// <summary>
/// An audio session this component started for an ACS action, kept so a later stop action finds it.
/// </summary>
[Table("audio_session")]
public class AudioSession
{
    [Key]
    [Column("id")]
    public required string Id { get; set; }

    [Column("custom_action_id")]
    public string? CustomActionId { get; set; }
}
