/*
 * Holds the fixed set of keys that count as able to start a function directly, and answers whether
 * a given WPF key belongs to it. The set covers the function keys F2 to F24, print screen, the
 * navigation and editing keys, and the media, volume and launch keys. F1, letters, digits and
 * modifier keys are not in it. The list is built once, when the class is first used, and no code
 * here changes it afterwards.
 */
namespace Client.Application.Hotkeys
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// Defines all keys which can be added as hotkeys as they will start functions directly.
    /// </summary>
    public static class HotkeyDirectKeys
    {
        #region Public Methods and Operators

        /// <summary>
        /// Runs a linear Contains over the list, which costs little for a few dozen entries. It
        /// returns false for any key that is not listed, such as Ctrl, Shift or a letter key.
        /// </summary>
        public static bool IsDirectKey(Key key)
        {
            return DirectKeys.Contains(key);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Key.Next and Key.Prior are the WPF names for PageDown and PageUp, and KeyNameHelper
        /// shows them under those names. The field is read-only and private, and nothing here adds
        /// to or removes from the list, so IsDirectKey gives the same answer for a key for the life
        /// of the process.
        /// </summary>
        private static readonly IList<Key> DirectKeys = new List<Key>
                                                            {
                                                                Key.F2,
                                                                Key.F3,
                                                                Key.F4,
                                                                Key.F5,
                                                                Key.F6,
                                                                Key.F7,
                                                                Key.F8,
                                                                Key.F9,
                                                                Key.F10,
                                                                Key.F11,
                                                                Key.F12,
                                                                Key.F13,
                                                                Key.F14,
                                                                Key.F15,
                                                                Key.F16,
                                                                Key.F17,
                                                                Key.F18,
                                                                Key.F19,
                                                                Key.F20,
                                                                Key.F21,
                                                                Key.F22,
                                                                Key.F23,
                                                                Key.F24,
                                                                Key.Snapshot,
                                                                Key.Snapshot,
                                                                Key.Home,
                                                                Key.End,
                                                                Key.Next,
                                                                Key.Prior,
                                                                Key.Insert,
                                                                Key.Delete,
                                                                Key.Play,
                                                                Key.Pause,
                                                                Key.VolumeDown,
                                                                Key.VolumeUp,
                                                                Key.VolumeMute,
                                                                Key.MediaStop,
                                                                Key.MediaPreviousTrack,
                                                                Key.MediaPlayPause,
                                                                Key.MediaNextTrack,
                                                                Key.LaunchApplication1,
                                                                Key.LaunchApplication2,
                                                                Key.LaunchMail
                                                            };

        #endregion
    }
}
