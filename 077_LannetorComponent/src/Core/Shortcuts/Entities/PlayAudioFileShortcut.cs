/*
 * Shortcut of kind PlayAudioFile that names one audio file and a list of target ids.
 */
using Lannetor.Component.Core.Shortcuts.Enums;

namespace Lannetor.Component.Core.Shortcuts.Entities;

public class PlayAudioFileShortcut : BaseShortcut
{
    public PlayAudioFileShortcut()
        : base(ShortcutType.PlayAudioFile)
    {
        
    }
    
    public required List<string> TargetIds { get; set; }
    
    public required string AudioFileId { get; set; }
}
