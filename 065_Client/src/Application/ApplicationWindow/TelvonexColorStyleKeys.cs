/*
 * Exposes fixed string keys as static read-only properties. Each getter returns the same literal
 * on every call, and all but two of them return text equal to their own property name.
 */
namespace Client.Application.ApplicationWindow
{
    public static class TelvonexColorStyleKeys
    {
        public static string MainTextColorBrush => "MainTextColorBrush";
        public static string MainDisableForegroundBrush => "MainDisableForegroundBrush";
        /// <summary>
        /// The returned key differs from the property name. Renaming this property leaves the key
        /// unchanged, and a lookup that uses the property name's text would not find this key.
        /// </summary>
        public static string MainAlternativeImageColorBrush => "MainAlternativeForegroundBrush";
        public static string IndicationBorderBrush => "IndicationBorderBrush";
        /// <summary>
        /// This is the second key whose text differs from its property name, so the same caution
        /// about renaming and lookups by name applies here.
        /// </summary>
        public static string NavigationBorderBrush => "NormalBorderBrush";
        public static string BasicNavigationBackgroundBrush => "BasicNavigationBackgroundBrush";
        public static string BasicNavigationBorderBrush => "BasicNavigationBorderBrush";
        /// <summary>
        /// This name ends in Thickness rather than Brush, but the getter still returns only a
        /// string key like the others.
        /// </summary>
        public static string BasicNavigationBorderThickness => "BasicNavigationBorderThickness";
        public static string DisabledTextBrush => "DisabledTextBrush";
        public static string IconColorBrush => "IconColorBrush";
        public static string WarningBorderBrush => "WarningBorderBrush";
        public static string ListBoxItemSeparatorBrush => "ListBoxItemSeparatorBrush";
        
        public static string MainBackgroundBrush => "MainBackgroundBrush";
        public static string SidePanelBackgroundBrush => "SidePanelBackgroundBrush";
        public static string PlaybackBackgroundBrush => "PlaybackBackgroundBrush";
        public static string PlaybackForegroundBrush => "PlaybackForegroundBrush";
        public static string DeviceHyperlinkBrush => "DeviceHyperlinkBrush";
        public static string RemoteAccessUsageBrush => "RemoteAccessUsageBrush";
        public static string PopupBackgroundBrush => "PopupBackgroundBrush"; 
        public static string ColorPickerForegroundBrush => "ColorPickerForegroundBrush"; 

        public static string ScheduleBackgroundBrush => "ScheduleBackgroundBrush";
        public static string ScheduleBorderBrush => "ScheduleBorderBrush";
        public static string PopupForegroundBrush => "PopupForegroundBrush";
        public static string LogSearchBackgroundBrush => "LogSearchBackgroundBrush";
        public static string LogSearchForegroundBrush => "LogSearchForegroundBrush";
    }
}
