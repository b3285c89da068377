/*
 * Immutable search settings for external events: a time window and a search text.
 */
using System;
using System.Globalization;

namespace Client.Recordings.ExternalEvents.Private
{
  internal class ExternalEventsConfiguration
  {
    public ExternalEventsConfiguration(DateTime start, DateTime end, string searchText)
    {
      Start = start;
      End = end;
      SearchText = searchText;
    }

    public DateTime Start { get; }

    public DateTime End { get; }

    public string SearchText { get; }

    /// <summary>
    /// Uses the invariant culture so dates format the same regardless of the user's locale.
    /// </summary>
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Start: {0}, End: {1}, Text: {2}", Start, End, SearchText);
  }
}
