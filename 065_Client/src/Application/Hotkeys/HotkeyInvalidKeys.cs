namespace Client.Application.Hotkeys
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// This class keeps a list of the invalid keys to use for a hotkey.
    /// </summary>
    public static class HotkeyInvalidKeys
    {
        /// <summary>
        /// Keys that shouldn't be used as hotkeys.
        /// </summary>
        private static IList<Key> invalidKeys = new List<Key> { //// Conflicting with standard Windows shortcuts.
            Key.LWin, Key.RWin,

            //// Conflicting with vital functionality in dialog boxes.
            Key.Return, Key.Escape
        };
        
        /// <summary>
        /// Returns if the given key is one of the invalid keys.
        /// </summary>
        /// <param name="keyEventArgs">The key to check.</param>
        /// <returns>True if given key is an invalid key.</returns>
        public static bool IsInvalidKey(KeyEventArgs keyEventArgs)
        {
            // Any Alt combination other than plain left Alt arrives as Key.System and is rejected;
            // left Alt alone is allowed.
            if (keyEventArgs.Key == Key.System && keyEventArgs.SystemKey != Key.LeftAlt)
            {
                return true;
            }

            // Checks the real key against the Windows and dialog keys listed above.
            return invalidKeys.Contains(keyEventArgs.Key);
        }
    }
}
