/*
 * Turns server timeline page data into the models the timeline control draws, and merges pages
 * from several servers into one page. ToEventModels maps each event one to one: the rule type goes
 * through ConvertToEventType, and start, end and sequence id are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Video.Timeline;

namespace Client.Common.UI.Controls.TimeLine.Private.Page
{
    internal class Converter
    {
        public static IList<EventModel> ToEventModels(IEnumerable<PageEventDto> events)
        {
            return events.Select(e => new EventModel(ConvertToEventType(e.RuleType), e.Start, e.End, e.SequenceId)).ToList();
        }

        /// <summary>
        /// Merges pages from several servers. Their events are concatenated, NextEvent is the
        /// earliest and PreviousEvent the latest. Null dates are ignored unless every page has
        /// null. Empty input yields null for both.
        /// </summary>
        public static PageDto AggregatePages(IEnumerable<PageDto> serverPages)
        {
            // Min over nullable DateTime skips nulls, so pages with 10:00, null and 09:30 give
            // 09:30. It is null only for empty input or when every value is null.
            DateTime? nextEvent = serverPages.Min(p => p.NextEvent);
            // OrderBy sorts nulls first, so the last page holds the latest non-null PreviousEvent.
            // LastOrDefault gives null on empty input, and the ?. turns that into a null date.
            DateTime? prevEvent = serverPages.OrderBy(p => p.PreviousEvent).LastOrDefault()?.PreviousEvent;
            return new PageDto
            {
                CameraEvents = new System.Collections.ObjectModel.Collection<CameraPageEventsDto>(serverPages.Select(s => s.CameraEvents).Flatten().ToList()),
                NextEvent = nextEvent,
                PreviousEvent = prevEvent
            };
        }

        private static EventType ConvertToEventType(RuleType? ruleType)
        {
            // A missing rule type is drawn as continuous, the same as RuleType.Continuous.
            if (ruleType == null)
            {
                return EventType.Continuous;
            }

            switch (ruleType)
            {
                case RuleType.Event:
                    return EventType.Event;
                case RuleType.Manual:
                    return EventType.Manual;
                case RuleType.Continuous:
                    return EventType.Continuous;
                case RuleType.Motion:
                    return EventType.Motion;
                case RuleType.External:
                    return EventType.External;
                case RuleType.FailOver:
                    return EventType.FailOver;
            }
            // Any RuleType value without a case above reaches this throw, so a new rule type needs
            // its own case.
            throw new ArgumentOutOfRangeException(nameof(ruleType));
        }
    }
}
