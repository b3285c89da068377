/*
 * Gives the fixed colors used to draw timeline events: one per EventType for duration events and a
 * single color for categorized events. Each call parses its hex string again through
 * ColorConverter rather than reusing a stored Color.
 */
using System.Windows.Media;

namespace Client.Common.UI.Controls.TimeLine.Private
{
    internal static class TimelineTypeHelper
    {
        public static Color GetDurationEventColor(EventType eventType)
        {
            switch (eventType)
            {
                case EventType.Continuous:
                    return (Color)ColorConverter.ConvertFromString("#009DDC");

                case EventType.External:
                    return (Color)ColorConverter.ConvertFromString("#812990");

                case EventType.FailOver:
                    return (Color)ColorConverter.ConvertFromString("#7A7A7A");

                case EventType.Event:
                    return (Color)ColorConverter.ConvertFromString("#ED1A3B");

                case EventType.Motion:
                    // Same value as Event, so the two types look the same on the timeline.
                    return (Color)ColorConverter.ConvertFromString("#ED1A3B");

                case EventType.Manual:
                    return (Color)ColorConverter.ConvertFromString("#FFCC33");

                default:
                    // Any EventType value not listed above gets this color.
                    return Colors.HotPink;
            }
        }

        public static Color GetCategorizedEventColor()
        {
            return (Color)ColorConverter.ConvertFromString("#FF8C00");
        }
    }
}
