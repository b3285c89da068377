/*
 * Character codes for icons in a symbol font. DefaultGlyph is a char, and the other glyphs are
 * one-character strings.
 */
namespace Client.Themes.Glyphs
{
    public static class FontGlyphs
    {
        public static char DefaultGlyph => '\u01DF';

        public static string TimelineBookmark => "\uF1F5";

        public static string TimelineBodyWornMetadataInfo => "\uF794";

        public static string TimelineSearchResult => "\uF69A";

        public static string TimelineKeyFrame => "\u03A2";

        public static string MagnifyingGlassZoomOut => "\u0104";

        public static string MagnifyingGlassZoomIn => "\u0103";
    }
}
