/*
 * Carries a single smart search result as event data, set once in the constructor.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    public class SmartSearchEventArgs : EventArgs
    {
        public SmartSearchEventArgs(SmartSearchResult smartSearchResult)
        {
            SmartSearchResult = smartSearchResult;
        }

        public SmartSearchResult SmartSearchResult { get; private set; }
    }
}
