/*
 * Turns keys and keypad button numbers into the short names shown to users and written into
 * pattern text. Each overload looks its argument up in a fixed table and, when there is no entry,
 * falls back to the enum name or to the number as text. The tables merge keys that look alike:
 * top-row and numeric-pad digits share names, as do left and right Ctrl, Alt, Shift and Win, so a
 * pattern does not record which key of a pair was pressed. Plus and minus are shown in quotes,
 * which keeps them apart from the "+" that KeyPatternDO uses as its separator.
 */
namespace Client.Application.Hotkeys
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Input;

    /// <summary>
    /// Defines all key names which are shown to the users.
    /// </summary>
    public static class KeyNameHelper
    {
        #region Methods

        /// <summary>
        /// Key.D5 gives "5" from the table. Key.F2 has no entry, so it gives its enum name, "F2".
        /// </summary>
        public static string GetKeyName(Key key)
        {
            string keyName;
            return KeyNames.TryGetValue(key, out keyName) ? keyName : key.ToString();
        }

        /// <summary>
        /// A button number with an entry gives its name, so 12 gives "A". Any other number gives
        /// its digits, formatted for the current culture, so 7 gives "7". Passing an int literal
        /// chooses this overload rather than the Key one.
        /// </summary>
        public static string GetKeyName(int button)
        {
            string keyName;
            return KeypadNames.TryGetValue(button, out keyName) ? keyName : button.ToString(CultureInfo.CurrentCulture);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Only the numbers 12 to 21 have names; every other button number shows as a plain number.
        /// </summary>
        private static readonly Dictionary<int, string> KeypadNames = new Dictionary<int, string>
                                                                          {
                                                                              { 17, "f1" },
                                                                              { 18, "f2" },
                                                                              { 19, "f3" },
                                                                              { 20, "f4" },
                                                                              { 21, "f5" },
                                                                              { 12, "A" },
                                                                              { 13, "B" },
                                                                              { 14, "C" },
                                                                              { 15, "D" },
                                                                              { 16, "E" }
                                                                          };

        /// <summary>
        /// PageUp and PageDown replace the WPF names Prior and Next. Add, Subtract and the Oem plus
        /// and minus keys all share the quoted forms, so each pair shows the same text.
        /// </summary>
        private static readonly Dictionary<Key, string> KeyNames = new Dictionary<Key, string>
                                                                       {
                                                                           { Key.D0, "0" },
                                                                           { Key.D1, "1" },
                                                                           { Key.D2, "2" },
                                                                           { Key.D3, "3" },
                                                                           { Key.D4, "4" },
                                                                           { Key.D5, "5" },
                                                                           { Key.D6, "6" },
                                                                           { Key.D7, "7" },
                                                                           { Key.D8, "8" },
                                                                           { Key.D9, "9" },
                                                                           { Key.NumPad0, "0" },
                                                                           { Key.NumPad1, "1" },
                                                                           { Key.NumPad2, "2" },
                                                                           { Key.NumPad3, "3" },
                                                                           { Key.NumPad4, "4" },
                                                                           { Key.NumPad5, "5" },
                                                                           { Key.NumPad6, "6" },
                                                                           { Key.NumPad7, "7" },
                                                                           { Key.NumPad8, "8" },
                                                                           { Key.NumPad9, "9" },
                                                                           { Key.LeftCtrl, "Ctrl" },
                                                                           { Key.RightCtrl, "Ctrl" },
                                                                           { Key.LeftAlt, "Alt" },
                                                                           { Key.RightAlt, "Alt" },
                                                                           { Key.LeftShift, "Shift" },
                                                                           { Key.RightShift, "Shift" },
                                                                           { Key.Prior, "PageUp" },
                                                                           { Key.Next, "PageDown" },
                                                                           { Key.Add, "'+'" },
                                                                           { Key.Divide, "'/'" },
                                                                           { Key.Subtract, "'-'" },
                                                                           { Key.Multiply, "'*'" },
                                                                           { Key.OemPeriod, "." },
                                                                           { Key.OemComma, "," },
                                                                           { Key.OemPlus, "'+'" },
                                                                           { Key.OemMinus, "'-'" },
                                                                           { Key.Delete, "Del" },
                                                                           { Key.Insert, "Ins" },
                                                                           { Key.Oem5, "|" },
                                                                           { Key.Oem2, "?" },
                                                                           { Key.RWin, "Win" },
                                                                           { Key.LWin, "Win" },
                                                                           { Key.Snapshot, "PrtScr" }
                                                                       };

        #endregion
    }
}
