/*
 * Request body for creating a shortcut. The attributes limit string lengths, and on TargetIds they
 * limit the list itself to 1 to 255 entries; they do not limit each string in the list.
 */
using System.ComponentModel.DataAnnotations;
using Lannetor.Component.Core.Shortcuts.Enums;

namespace Lannetor.Component.BFF.Aam.Shortcut.Models;

public class AddShortcutModel
{
    [Required]
    [Length(1, 255)]
    public required string Id { get; set; }

    [Required]
    [Length(1, 2047)]
    public required string NiceName { get; set; }

    [Required]
    public required ShortcutType Type { get; set; }

    [Length(1, 255)]
    public List<string>? TargetIds { get; set; }

    [Length(1, 255)]
    public string? AudioFileId { get; set; }
    
    [Length(1, 255)]
    public string? DeviceId { get; set; }
}
