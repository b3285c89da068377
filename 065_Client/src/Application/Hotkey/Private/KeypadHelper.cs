/*
 * Converts keypad buttons to and from the "+"-joined text stored in hotkey patterns, and tracks
 * which buttons are currently held. Nineteen buttons have display names; any other button is
 * written as its integer value, which ConvertToKey reads back through Enum.TryParse. The
 * held-button list is static and shared, so every access takes a lock on it. AddPressedKey and
 * RemovePressedKey keep that list current, and IsPressed tests a pattern against it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using TelvonexJoystickModuleLib;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey.Private;

internal static class KeypadHelper
{
    /// <summary>
    /// Lookup is by exact, case-sensitive name in ConvertToKey, so "f1" is not found here and falls
    /// through to enum parsing.
    /// </summary>
    private static readonly Dictionary<KEYPAD_BUTTON, string> KeypadNames = new()
                                                                            {
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_10, "F1" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_11, "F2" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_12, "F3" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_13, "F4" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_14, "F5" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_15, "F6" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_16, "F7" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_17, "F8" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_18, "F9" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_21, "F10" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_5, "A" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_6, "B" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_7, "C" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_8, "D" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_9, "E" },
                                                                                { KEYPAD_BUTTON.jsMODULE_SHIFT, "ALT" },
                                                                                { KEYPAD_BUTTON.jsMODULE_LOGI, "TAB" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_22, "PLUS" },
                                                                                { KEYPAD_BUTTON.jsMODULE_CUSTOM_23, "MINUS" }
                                                                            };

    /// <summary>
    /// The ten buttons named F1 to F10 in the name table.
    /// </summary>
    private static readonly IList<KEYPAD_BUTTON> DirectKeys =
    [
        KEYPAD_BUTTON.jsMODULE_CUSTOM_10,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_11,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_12,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_13,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_14,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_15,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_16,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_17,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_18,
        KEYPAD_BUTTON.jsMODULE_CUSTOM_21
    ];

    /// <summary>
    /// Holds each button at most once; AddPressedKey skips duplicates.
    /// </summary>
    private static readonly IList<KEYPAD_BUTTON> PressedKeys = [];

    public static void AddPressedKey(KEYPAD_BUTTON key)
    {
        lock (PressedKeys)
        {
            if (PressedKeys.Contains(key))
            {
                return;
            }

            PressedKeys.Add(key);
        }
    }

    public static void RemovePressedKey(KEYPAD_BUTTON key)
    {
        lock (PressedKeys)
        {
            PressedKeys.Remove(key);
        }
    }

    /// <summary>
    /// Unnamed buttons become their numeric value in invariant culture, giving the same text on
    /// every locale.
    /// </summary>
    public static string ConvertToString(KEYPAD_BUTTON key)
    {
        return KeypadNames.TryGetValue(key, out var keyName)
            ? keyName
            : ((int)key).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// FirstOrDefault returns a default pair with a null Value when no name matches, hence the
    /// empty check. Enum.TryParse then accepts enum names case-insensitively and numeric text such
    /// as "42". Text that neither step accepts yields the enum's default value.
    /// </summary>
    public static KEYPAD_BUTTON ConvertToKey(string keyPattern)
    {
        var keyValuePair = KeypadNames.FirstOrDefault(n => n.Value == keyPattern);

        if (!string.IsNullOrEmpty(keyValuePair.Value))
        {
            return keyValuePair.Key;
        }

        if (Enum.TryParse(keyPattern, true, out KEYPAD_BUTTON key))
        {
            return key;
        }

        return default;
    }

    /// <summary>
    /// Joins names with "+" in list order; [CUSTOM_10, CUSTOM_5] gives "F1+A", and an empty list
    /// gives an empty string.
    /// </summary>
    public static string ConvertToString(IList<KEYPAD_BUTTON> keys)
    {
        var stringValue = string.Empty;

        foreach (var key in keys)
        {
            stringValue =
                string.IsNullOrEmpty(stringValue)
                    ? ConvertToString(key)
                    : stringValue + "+" + ConvertToString(key);
        }

        return stringValue;
    }

    /// <summary>
    /// Same joining for raw integer codes, each cast to a button before naming.
    /// </summary>
    public static string ConvertToString(IList<int> keys)
    {
        var stringValue = string.Empty;

        foreach (var key in keys)
        {
            stringValue =
                string.IsNullOrEmpty(stringValue)
                    ? ConvertToString((KEYPAD_BUTTON)key)
                    : stringValue + "+" + ConvertToString((KEYPAD_BUTTON)key);
        }

        return stringValue;
    }

    /// <summary>
    /// Empty pieces are skipped, so "F1++A" gives [F1 button, A button]. Unrecognised names are not
    /// dropped; they become the enum default.
    /// </summary>
    public static IList<KEYPAD_BUTTON> ConvertToKeys(string pattern)
    {
        if (string.IsNullOrEmpty(pattern))
        {
            return [];
        }

        var keyNames = pattern.Split('+');
        var keys = new List<KEYPAD_BUTTON>();

        foreach (var keyName in keyNames)
        {
            if (!string.IsNullOrEmpty(keyName))
            {
                keys.Add(ConvertToKey(keyName));
            }
        }

        return keys;
    }

    /// <summary>
    /// An empty or null pattern counts as not pressed, rather than trivially true.
    /// </summary>
    public static bool IsPressed(HotkeyPattern pattern)
    {
        var keys = ConvertToKeys(pattern.Pattern);

        if (!keys.Any())
        {
            return false;
        }

        // Return whether all keys are pressed
        lock (PressedKeys)
        {
            return keys.All(k => PressedKeys.Contains(k));
        }
    }

    public static bool IsDirectKey(KEYPAD_BUTTON key)
    {
        return DirectKeys.Contains(key);
    }

    /// <summary>
    /// Compares joined text ordinally, so button order matters: [F1, A] matches "F1+A" but not
    /// "A+F1". A null pattern never matches.
    /// </summary>
    public static bool IsMatch(IList<KEYPAD_BUTTON> keys, HotkeyPattern pattern)
    {
        return pattern is not null &&
               string.Equals(ConvertToString(keys), pattern.Pattern, StringComparison.Ordinal);
    }
}
