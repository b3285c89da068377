/*
 * Shortcut as sent to the frontend, built by BffShortcutService.ToShortcutModel. Which optional
 * fields are filled depends on Type: audio fields for audio-file shortcuts, TargetIds for audio
 * and speak, and DeviceId for calls.
 */
using System.ComponentModel.DataAnnotations;
using Lannetor.Component.Core.Shortcuts.Enums;

namespace Lannetor.Component.BFF.Aam.Shortcut.Models;

public class ShortcutModel
{
    [Required]
    [Length(1, 255)]
    public required string Id { get; set; }

    [Required]
    [Length(1, 2047)]
    public required string NiceName { get; set; }

    [Required]
    public required ShortcutType Type { get; set; }

    [Required]
    public required string Description { get; set; }

    [Length(1, 255)]
    public List<string>? TargetIds { get; set; }

    [Length(1, 255)]
    public string? AudioFileId { get; set; }
    
    /// <summary>
    /// Copied from the audio file's Length.
    /// </summary>
    public double? AudioFileDuration { get; set; }
    
    [Length(1, 255)]
    public string? AudioFileName { get; set; }
    
    [Length(1, 255)]
    public string? DeviceId { get; set; }
}
