/*
 * Rejects key events for the Windows keys, Enter, Escape and any system key other than left Alt.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Client.Application.Hotkey.Private;

public static class HotkeyInvalidKeys
{
    private static readonly IList<Key> InvalidKeys =
        new List<Key>
        {
            Key.LWin, Key.RWin, Key.Enter, Key.Escape,
        };

    public static bool IsInvalidKey(KeyEventArgs keyEventArgs)
    {
        // For Alt combinations WPF reports Key.System and puts the real key in SystemKey.
        if (keyEventArgs.Key == Key.System && keyEventArgs.SystemKey != Key.LeftAlt)
        {
            return true;
        }

        return InvalidKeys.Contains(keyEventArgs.Key);
    }
}
