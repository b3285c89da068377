/*
 * Holds the start, end and current time of a smart search, fixed at construction and unchecked, so
 * start may follow end; Converter copies all three into a SearchIntervalDto.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    public class SearchInterval
    {
        public SearchInterval(DateTime startTime, DateTime endTime, DateTime currentTime)
        {
            StartTime = startTime;
            EndTime = endTime;
            CurrentTime = currentTime;
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public DateTime CurrentTime { get; private set; }
    }
}
