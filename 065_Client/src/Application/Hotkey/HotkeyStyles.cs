/*
 * Returns fixed style name strings for the hotkey text box and its border.
 */
namespace Client.Application.Hotkey
{
    public static class HotkeyStyles
    {
        public static string HotkeyTextBoxStyle
        {
            get { return @"HotkeyTextBoxStyle"; }
        }

        public static string HotkeyTextBoxBorderStyle
        {
            get { return @"HotkeyTextBoxBorderStyle"; }
        }
    }
}
