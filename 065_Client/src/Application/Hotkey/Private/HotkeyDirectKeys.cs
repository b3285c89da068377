/*
 * Tells whether a WPF key is in a fixed list of function, navigation, editing, media and launch
 * keys.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Client.Application.Hotkey.Private;

internal static class HotkeyDirectKeys
{
    /// <summary>
    /// F1 is not in the list, while F2 to F24 are. IsDirectKey scans this list linearly.
    /// </summary>
    private static readonly IList<Key> DirectKeys =
        new List<Key>
        {
            Key.F2, Key.F3, Key.F4, Key.F5, Key.F6, Key.F7, Key.F8, Key.F9, Key.F10, Key.F11, Key.F12,
            Key.F13, Key.F14, Key.F15, Key.F16, Key.F17, Key.F18, Key.F19, Key.F20, Key.F21, Key.F22, Key.F23, Key.F24,
            Key.PrintScreen, Key.Snapshot, Key.Home, Key.End, Key.PageDown, Key.PageUp, Key.Insert, Key.Delete,
            Key.Play, Key.Pause, Key.VolumeDown, Key.VolumeUp, Key.VolumeMute, Key.MediaStop, Key.MediaPreviousTrack,
            Key.MediaPlayPause, Key.MediaNextTrack, Key.LaunchApplication1, Key.LaunchApplication2, Key.LaunchMail
        };

    public static bool IsDirectKey(Key key) => DirectKeys.Contains(key);
}
