/*
 * Reports search progress as three counts fixed at construction: recordings received so far, the
 * total result count and the search limit. No relation between them is checked.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    public class SearchProgressEventArgs : EventArgs
    {
        public SearchProgressEventArgs(int receivedRecordingCount, int totalSearchResultCount, int maxSearchLimit)
        {
            ReceivedRecordingCount = receivedRecordingCount;
            TotalSearchResultCount = totalSearchResultCount;
            MaxSearchLimit = maxSearchLimit;
        }

        public int ReceivedRecordingCount { get; private set; }
        public int TotalSearchResultCount { get; private set; }
        public int MaxSearchLimit { get; private set; }      
    }
}
