/*
 * Kinds of shortcut, each member with an explicit numeric value.
 */
namespace Lannetor.Component.Core.Shortcuts.Enums;

public enum ShortcutType
{
    PlayAudioFile = 0,
    Speak = 1,
    Call = 2
}
