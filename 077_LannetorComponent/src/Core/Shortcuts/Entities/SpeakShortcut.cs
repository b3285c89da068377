/*
 * Shortcut of kind Speak that holds only a list of target ids.
 */
using Lannetor.Component.Core.Shortcuts.Enums;

namespace Lannetor.Component.Core.Shortcuts.Entities;

public class SpeakShortcut : BaseShortcut
{
    public SpeakShortcut() 
        : base(ShortcutType.Speak)
    {
        
    }

    public required List<string> TargetIds { get; set; }
}
