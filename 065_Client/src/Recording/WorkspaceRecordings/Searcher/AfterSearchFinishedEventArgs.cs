/*
 * Event data holding two integers, a maximum search limit and a search count, both fixed at
 * construction and exposed through get-only properties.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    public class AfterSearchFinishedEventArgs : EventArgs
    {
        public AfterSearchFinishedEventArgs(int maxSearchLimit, int searchCount)
        {
            MaxSearchLimit = maxSearchLimit;
            SearchCount = searchCount;
        }

        public int MaxSearchLimit { get; }
        public int SearchCount { get; }
    }
}
