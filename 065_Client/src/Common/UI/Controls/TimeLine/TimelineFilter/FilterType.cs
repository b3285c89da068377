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
    }
}
