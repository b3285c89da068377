/*
 * Carries the criteria of a search that has begun. The criteria are set once in the constructor
 * and are not checked for null.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    public class SearchStartedEventArgs : EventArgs
    {
        public SearchStartedEventArgs(RecordingSearchCriteria recordingSearchCriteria)
        {
            this.RecordingSearchCriteria = recordingSearchCriteria;            
        }
        
        public RecordingSearchCriteria RecordingSearchCriteria { get; private set; }    
    }
}
