/*
 * Builds and compares jog button pattern strings: index 3 becomes "Jog 3" in invariant culture.
 * IsMatch compares that text ordinally and returns false for a null pattern.
 */
using System;
using System.Globalization;

namespace Client.Application.Hotkey.Private;

internal static class JogHelper
{
    private const string ButtonPrefix = "Jog {0}";

    public static string ConvertToString(int index)
    {
        return string.Format(CultureInfo.InvariantCulture, ButtonPrefix, index);
    }

    public static bool IsMatch(int keyIndex, Settings.HotkeyPattern pattern)
    {
        return pattern is not null && string.Equals(JogHelper.ConvertToString(keyIndex), pattern.Pattern, StringComparison.Ordinal);
    }
}
