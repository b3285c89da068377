/*
 * Immutable value object that carries one event search request: the time range and the free text
 * to match. ToString formats all three values with the invariant culture so that log lines look
 * the same whatever the user's locale.
 */
using System;
using System.Globalization;

namespace Client.Recordings.EventSearch.Private
{
    internal class EventSearchConfiguration
    {
        public EventSearchConfiguration(DateTime start, DateTime end, string searchText)
        {
            Start = start;
            End = end;
            SearchText = searchText;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public string SearchText { get; }

        public override string ToString()
        {
            // Start and End are printed as stored; Search converts them to UTC before building
            // this object, so the log shows UTC times.
            return string.Format(CultureInfo.InvariantCulture, "Start: {0}, End: {1}, Text: {2}", Start, End, SearchText);
        }
    }
}
