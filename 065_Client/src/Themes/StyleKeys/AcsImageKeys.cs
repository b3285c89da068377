/*
 * Image resource keys, each equal to its property name via nameof. Short names like Object, Motion
 * or Settings are the whole key text, so a dictionary entry must use exactly those strings.
 */
using System;

namespace Client.Themes.StyleKeys
{
    public static class AcsImageKeys
    {
        /// <summary>
        /// AcsBookmarkMark keeps its prefix in the key text, unlike the other entries here.
        /// </summary>
        public static string AcsBookmarkMark => nameof(AcsBookmarkMark);

        public static string KeyFrameIcon => nameof(KeyFrameIcon);
        public static string Continuous => nameof(Continuous);
        public static string Motion => nameof(Motion);
        public static string Object => nameof(Object);

        public static string LogOnBackground => nameof(LogOnBackground);
        public static string SearchResult => nameof(SearchResult);

        public static string SelectedKeyFrameIcon => nameof(SelectedKeyFrameIcon);
        public static string Settings => nameof(Settings);

        public static string Blocked => nameof(Blocked);
        public static string Redirected => nameof(Redirected);
        public static string Blurred => nameof(Blurred);
        public static string Underexposed => nameof(Underexposed);
    }
}
