/*
 * Pack URI of the filled icon font that is embedded in a component assembly.
 */
namespace Client.Themes.Glyphs
{
    public static class FontPaths
    {
        public static string FluentFilled => "pack://application:,,,/Telvonex.UI.Components;component/Fonts/FluentSystemIcons-Filled.ttf";
    }
}
