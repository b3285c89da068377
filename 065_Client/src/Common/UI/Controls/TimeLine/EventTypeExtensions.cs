/*
 * Turns a timeline event type into a localized display name from the resource strings, or into the
 * timeline filter value of the same name. Both methods switch over the same six event types. Any
 * other value throws ArgumentOutOfRangeException instead of falling back to a default.
 */
using System;
using Client.Properties;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;

namespace Client.Common.UI.Controls.TimeLine
{
    public static class EventTypeExtensions
    {
        /// <summary>
        /// Returns the resource text for the event type. FilterTypeExtensions uses the same
        /// resource keys for the matching filters, so an event type and its filter show the same
        /// label.
        /// </summary>
        public static string GetEventTypeName(this EventType type)
        {
            switch (type)
            {
                case EventType.External:
                    return Resources.EventModel_EventType_External;
                case EventType.FailOver:
                    return Resources.EventModel_EventType_FailOver;
                case EventType.Event:
                    return Resources.EventModel_EventType_Event;
                case EventType.Motion:
                    return Resources.EventModel_EventType_Motion;
                case EventType.Manual:
                    return Resources.EventModel_EventType_Manual;
                case EventType.Continuous:
                    return Resources.EventModel_EventType_Continuous;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// Each case returns the filter member of the same name, so this never produces SmartSearch
        /// or Bookmarks, which have no event type counterpart.
        /// </summary>
        public static FilterType ToFilterType(this EventType type)
        {
            switch (type)
            {
                case EventType.External:
                    return FilterType.External;
                case EventType.FailOver:
                    return FilterType.FailOver;
                case EventType.Event:
                    return FilterType.Event;
                case EventType.Motion:
                    return FilterType.Motion;
                case EventType.Manual:
                    return FilterType.Manual;
                case EventType.Continuous:
                    return FilterType.Continuous;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
