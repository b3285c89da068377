using System.IO;
using System.Reflection;

namespace Client.Common.UI.Controls.TimeLine.Private
{
    /// <summary>
    /// Timeline Glyphs.  Defines constant character values for the glyphs used in the Timeline.
    /// </summary>
    public static class TimelineGlyphIcons
    {
        /// <summary>
        /// Gets the path to the glyph fonts
        /// </summary>
        public static string FilledTypefacePath
            => Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, "fonts/FluentSystemIcons-Filled.ttf");

        /// <summary>
        /// Gets default glyph character that is represented when no type is specified.
        /// </summary>
        public static char Default => 'ǟ';

        /// <summary>
        /// Bookmark Glyph
        /// </summary>
        public static char Bookmark => '\uF1F5';


        /// <summary>
        /// BodyWornMetadata Glyph
        /// </summary>
        public static char BodyWornMetadataInfo => '\uF794';

        /// <summary>
        /// Search result Glyph
        /// </summary>
        public static char SearchResult => '\uF69A';

        /// <summary>
        /// Key frame Glyph
        /// </summary>
        public static char KeyFrame => '\u03A2';

        /// <summary>
        /// Gets the glyph for a specified event type.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <returns>The character value for the Timeline glyph</returns>
        public static char GetEventTypeGlyph(string eventType)
        {
            // Matching is exact and case-sensitive. A null or unknown event type falls to the
            // default case, whichever position that case has.
            switch (eventType)
                   {
                default: return Default;
                case "Bookmarks":
                    return Bookmark;
                case "BodyWornMetadata":
                    return BodyWornMetadataInfo;
                // Both event types share the search result glyph.
                case "SmartSearch":
                case "ExternalData":
                    return SearchResult;
                case "Keyframe":
                    return KeyFrame;
                   }
        }
    }
}
