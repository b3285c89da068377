using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.BFF.Aam.Announcements.Models;

/// <summary>
/// Audio files to play on targets, with the audio server's priority and repeat count.
/// </summary>
public class PlayAnnouncementsModel
{
    [Required]
    public required List<string> FileIds { get; set; }

    [Required]
    public required List<string> Targets { get; set; }

    public string Prio { get; set; } = "normal";

    public int Repeat { get; set; }
}
