/*
 * Maps zero-based joystick button indexes to the one-based text stored in hotkey patterns and
 * compares the two. The comparison is ordinal and exact, so index 0 matches only the pattern text
 * "Button 1".
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey.Private
{
    internal static class JoystickHelper
    {
        private const string ButtonPrefix = "Button {0}";
        
        public static string ConvertToString(int buttonIndex)
        {
            // TelvonexJoystickStat.ButtonIndex when pressed for 1. button is 0. To conver this directly to string the result must plus 1.
            return string.Format(CultureInfo.InvariantCulture, ButtonPrefix, buttonIndex + 1);
        }

        [SuppressMessage("Design", "CA1062", Justification = "False positive.")]
        public static bool IsMatch(int buttonIndex, HotkeyPattern pattern)
        {
            // A null pattern, as FirstOrDefault gives for a hotkey with no joystick pattern, never
            // matches.
            return pattern != null && string.Equals(ConvertToString(buttonIndex), pattern.Pattern, System.StringComparison.Ordinal);
        }
    }
}
