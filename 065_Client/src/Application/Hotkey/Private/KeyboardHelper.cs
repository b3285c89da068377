/*
 * Converts between hotkey pattern text and WPF Key and ModifierKeys values, and matches captured
 * keystrokes against stored patterns. Top-row and numpad digits, the two plus keys, the three
 * minus keys and the two period keys count as equal both when comparing keys and when polling the
 * live keyboard. ConvertToString writes plus and comma in bracketed form, and PatternSplit turns
 * the brackets into key names before it splits, so these keys do not clash with separator
 * characters. Text without a special case goes to the framework KeyConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey.Private
{
    internal static class KeyboardHelper
    {
        /// <summary>
        /// One shared converter serves every key that has no case of its own in the two conversion
        /// switches.
        /// </summary>
        private static readonly KeyConverter KeyConverter = new KeyConverter();

        public static ModifierKeys ExtractModifiers(IEnumerable<string> modifiers)
        {
            // Empty input gives None; a name that does not parse is skipped rather than failing
            // the whole set, so "Control", "bogus" gives Control.
            if (!modifiers.Any())
            {
                return ModifierKeys.None;
            }

            ModifierKeys result = ModifierKeys.None;
            
            foreach (string pattern in modifiers.ToList())
            {
                var modifier = ParseModifierKey(pattern);

                if (modifier.HasValue)
                {
                    result |= modifier.Value;
                }
            }

            return result;
        }

        public static string[] PatternSplit(string value, char separator)
        {
            // Brackets are replaced before splitting: "Control+[+]" split on '+' gives "Control"
            // and "Add", while splitting first would give empty parts. Null input returns null.
            value = value?.Replace("[,]", Key.OemComma.ToString(), StringComparison.Ordinal);
            value = value?.Replace("[+]", Key.Add.ToString(), StringComparison.Ordinal);
            return value?.Split(separator);
        }

        public static IList<Key> ExtractKeys(IEnumerable<string> keys)
        {
            var result = new List<Key>();

            // Blank entries are dropped, because ConvertToKey returns null for them.
            foreach (string pattern in keys.ToList())
            {
                var key = ConvertToKey(pattern);

                if (key != null)
                {
                    result.Add(key.Value);
                }
            }

            return result;
        }

        public static bool IsMatch(ModifierKeys modifiers, ICollection<Key> keys, HotkeyPattern pattern, bool allowPartialMatching = false)
        {
            // Modifiers must be equal as a whole, so Control+Shift does not match a pattern that
            // has only Control.
            if (pattern?.Keys == null || !pattern.Keys.Any() || !keys.Any() || pattern.ModifierKeys != modifiers)
            {
                // HotkeyPattern can not be matched if Keys are not defined
                // HotkeyPattern can not be matched if the Captured Keys are empty
                // But HotkeyPattern can still be matched if ModifierKeys are defined
                return false;
            }

            // The copy is consumed from the front, so each pattern key must match the next
            // captured key in order.
            var capturedKeys = keys.ToList();
            
            foreach (Key k in pattern.Keys)
            {
                if (!capturedKeys.Any())
                {
                    // The captured keys ran out before the pattern did, and that prefix counts as
                    // a match only with allowPartialMatching. Example: pattern D1,D2 against
                    // captured NumPad1 gives true only when partial matching is allowed.
                    return allowPartialMatching;
                }

                if (!IsMatch(capturedKeys[0], k))
                {
                    return false;
                }

                capturedKeys.RemoveAt(0);
            }

            // Keys left over mean the input is longer than the pattern, which fails even with
            // partial matching on.
            return !capturedKeys.Any();
        }

        public static string ConvertToString(Key key)
        {
            // Numpad and top-row digits produce the same text, so a stored pattern does not record
            // which of the two was pressed; IsMatch accepts either one back.
            switch (key)
            {
                case Key.D0:
                case Key.NumPad0:
                    return "0";
                case Key.D1:
                case Key.NumPad1:
                    return "1";
                case Key.D2:
                case Key.NumPad2:
                    return "2";
                case Key.D3:
                case Key.NumPad3:
                    return "3";
                case Key.D4:
                case Key.NumPad4:
                    return "4";
                case Key.D5:
                case Key.NumPad5:
                    return "5";
                case Key.D6:
                case Key.NumPad6:
                    return "6";
                case Key.D7:
                case Key.NumPad7:
                    return "7";
                case Key.D8:
                case Key.NumPad8:
                    return "8";
                case Key.D9:
                case Key.NumPad9:
                    return "9";
                case Key.Multiply:
                    return "*";
                case Key.Add:
                case Key.OemPlus:
                    // Bracketed so the text is not read as a separator; PatternSplit turns it back
                    // into Add.
                    return "[+]";
                // All three minus keys write "-", which ConvertToKey reads back as Separator;
                // IsMatch treats the three as equal.
                case Key.Separator:
                case Key.Subtract:
                case Key.OemMinus:
                    return "-";
                case Key.Divide:
                    return "/";
                case Key.OemComma:
                    // Bracketed for the same reason as plus; PatternSplit maps it to OemComma.
                    return "[,]";
                case Key.Decimal:
                case Key.OemPeriod:
                    return ".";
                case Key.OemPipe:
                    return "|";
                case Key.OemQuestion:
                    return "?";
                default:
                    return KeyConverter.ConvertToInvariantString(key);
            }
        }

        public static Key? ConvertToKey(string key)
        {
            // Null or whitespace text gives null, which ExtractKeys skips.
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            // Digit and symbol text maps to one chosen key from each group of equal keys; longer
            // names such as "Add" or "F5" go to KeyConverter.
            switch (key)
            {
                case "0":
                    return Key.D0;
                case "1":
                    return Key.D1;
                case "2":
                    return Key.D2;
                case "3":
                    return Key.D3;
                case "4":
                    return Key.D4;
                case "5":
                    return Key.D5;
                case "6":
                    return Key.D6;
                case "7":
                    return Key.D7;
                case "8":
                    return Key.D8;
                case "9":
                    return Key.D9;
                case "*":
                    return Key.Multiply;
                case "-":
                    return Key.Separator;
                case ".":
                    return Key.Decimal;
                case "/":
                    return Key.Divide;
                case "|":
                    return Key.OemPipe;
                case "?":
                    return Key.OemQuestion;
                default:
                    return (Key?)KeyConverter.ConvertFromInvariantString(key);
            }
        }

        public static bool IsRange(Key number)
        {
            // Relies on each digit group being contiguous in the Key enum.
            return (number >= Key.D0 && number <= Key.D9) || (number >= Key.NumPad0 && number <= Key.NumPad9);
        }

        public static bool IsMatch(Key left, Key right)
        {
            // The equal pairs are listed from both sides, and the minus group of three from each
            // member, so the result does not depend on argument order.
            if (left == right)
            {
                return true;
            }

            switch (left)
            {
                case Key.D0:
                    return right == Key.NumPad0;
                case Key.NumPad0:
                    return right == Key.D0;
                case Key.D1:
                    return right == Key.NumPad1;
                case Key.NumPad1:
                    return right == Key.D1;
                case Key.D2:
                    return right == Key.NumPad2;
                case Key.NumPad2:
                    return right == Key.D2;
                case Key.D3:
                    return right == Key.NumPad3;
                case Key.NumPad3:
                    return right == Key.D3;
                case Key.D4:
                    return right == Key.NumPad4;
                case Key.NumPad4:
                    return right == Key.D4;
                case Key.D5:
                    return right == Key.NumPad5;
                case Key.NumPad5:
                    return right == Key.D5;
                case Key.D6:
                    return right == Key.NumPad6;
                case Key.NumPad6:
                    return right == Key.D6;
                case Key.D7:
                    return right == Key.NumPad7;
                case Key.NumPad7:
                    return right == Key.D7;
                case Key.D8:
                    return right == Key.NumPad8;
                case Key.NumPad8:
                    return right == Key.D8;
                case Key.D9:
                    return right == Key.NumPad9;
                case Key.NumPad9:
                    return right == Key.D9;
                case Key.Add:
                    return right == Key.OemPlus;
                case Key.OemPlus:
                    return right == Key.Add;
                case Key.Separator:
                    return right == Key.OemMinus || right == Key.Subtract;
                case Key.OemMinus:
                    return right == Key.Separator || right == Key.Subtract;
                case Key.Subtract:
                    return right == Key.OemMinus || right == Key.Separator;
                case Key.OemPeriod:
                    return right == Key.Decimal;
                case Key.Decimal:
                    return right == Key.OemPeriod;
                default:
                    return false;
            }
        }

        public static bool IsKeyPressed(Key key)
        {
            // Polls the live keyboard, and when the key itself is up, checks its equal keys
            // instead, so a pattern stored as D5 also counts as held while NumPad5 is down.
            if (Keyboard.IsKeyDown(key))
            {
                return true;
            }

            switch (key)
            {
                case Key.D0:
                    return Keyboard.IsKeyDown(Key.NumPad0);
                case Key.NumPad0:
                    return Keyboard.IsKeyDown(Key.D0);
                case Key.D1:
                    return Keyboard.IsKeyDown(Key.NumPad1);
                case Key.NumPad1:
                    return Keyboard.IsKeyDown(Key.D1);
                case Key.D2:
                    return Keyboard.IsKeyDown(Key.NumPad2);
                case Key.NumPad2:
                    return Keyboard.IsKeyDown(Key.D2);
                case Key.D3:
                    return Keyboard.IsKeyDown(Key.NumPad3);
                case Key.NumPad3:
                    return Keyboard.IsKeyDown(Key.D3);
                case Key.D4:
                    return Keyboard.IsKeyDown(Key.NumPad4);
                case Key.NumPad4:
                    return Keyboard.IsKeyDown(Key.D4);
                case Key.D5:
                    return Keyboard.IsKeyDown(Key.NumPad5);
                case Key.NumPad5:
                    return Keyboard.IsKeyDown(Key.D5);
                case Key.D6:
                    return Keyboard.IsKeyDown(Key.NumPad6);
                case Key.NumPad6:
                    return Keyboard.IsKeyDown(Key.D6);
                case Key.D7:
                    return Keyboard.IsKeyDown(Key.NumPad7);
                case Key.NumPad7:
                    return Keyboard.IsKeyDown(Key.D7);
                case Key.D8:
                    return Keyboard.IsKeyDown(Key.NumPad8);
                case Key.NumPad8:
                    return Keyboard.IsKeyDown(Key.D8);
                case Key.D9:
                    return Keyboard.IsKeyDown(Key.NumPad9);
                case Key.NumPad9:
                    return Keyboard.IsKeyDown(Key.D9);
                case Key.Add:
                    return Keyboard.IsKeyDown(Key.OemPlus);
                case Key.OemPlus:
                    return Keyboard.IsKeyDown(Key.Add);
                case Key.Separator:
                    return Keyboard.IsKeyDown(Key.OemMinus) || Keyboard.IsKeyDown(Key.Subtract);
                case Key.OemMinus:
                    return Keyboard.IsKeyDown(Key.Separator) || Keyboard.IsKeyDown(Key.Subtract);
                case Key.Subtract:
                    return Keyboard.IsKeyDown(Key.OemMinus) || Keyboard.IsKeyDown(Key.Separator);
                case Key.OemPeriod:
                    return Keyboard.IsKeyDown(Key.Decimal);
                case Key.Decimal:
                    return Keyboard.IsKeyDown(Key.OemPeriod);
                default:
                    return false;
            }
        }

        private static int GetRangeValue(Key number)
        {
            // Returns the digit for a numpad or top-row key as its offset from the group's first
            // key, or -1 for any other key; NumPad7 gives 7.
            int value = -1;

            // NumPad 0 .. 9 is 74 .. 83
            if (number >= Key.NumPad0 && number <= Key.NumPad9)
            {
                value = number - Key.NumPad0;
            }
            // Range 0 .. 9 is 34 .. 43
            else if (number >= Key.D0 && number <= Key.D9)
            {
                value = number - Key.D0;
            }

            return value;
        }

        private static ModifierKeys? ParseModifierKey(string k)
        {
            // Parsing ignores case, so "control" and "SHIFT" both parse; failure gives null rather
            // than an exception.
            if (Enum.TryParse(k, true, out ModifierKeys modifier))
            {
                return modifier;
            }

            return null;
        }
    }
}
