namespace Client.Configuration.Rules.Scheduling.UI
{
    /// <summary>
    /// Provides static read only access to the calendars resource colors.
    /// </summary>
    public static class CalendarColorStyleKeys
    {
        /// <summary> Gets the name of the styleKey. </summary>
        public static string CalendarBackgroundColorBrush => "CalendarBackgroundColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string CalendarForegroundColorKey => "CalendarForegroundColorKey";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string CalendarDisabledTextColorKey => "CalendarDisabledTextColorKey";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string CalendarActualDateColorKey => "CalendarActualDateColorKey";
    }
}
