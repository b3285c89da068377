/*
 * Shortcut of kind Call that refers to exactly one device by its id.
 */
using Lannetor.Component.Core.Shortcuts.Enums;

namespace Lannetor.Component.Core.Shortcuts.Entities;

public class CallShortcut : BaseShortcut
{
    public CallShortcut()
        : base(ShortcutType.Call)
    {
        
    }
    
    public required string DeviceId{ get; set; }
}
