namespace Client.Common.UI.Controls.TimeLine.TimelineFilter
{
    // Types of filters that the timeline can use.
    public enum FilterType
    {
        /// <summary>
        /// Icon is pinned to zero; the members after it follow in declaration order.
        /// </summary>
        Icon = 0,
        EventType,
        EventCategory,

        // The filter kinds the timeline filter list and the export page show (FilterTypeExtensions).
        SmartSearch,
        Bookmarks,
        External,
        FailOver,
        Event,
        Motion,
        Manual,
        Continuous,
    }
}
