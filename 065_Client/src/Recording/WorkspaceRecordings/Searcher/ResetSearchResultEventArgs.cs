/*
 * Carries no data; raising the event is itself the whole signal.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    public class ResetSearchResultEventArgs : EventArgs
    {
        public ResetSearchResultEventArgs()
        {
        }
    }
}
