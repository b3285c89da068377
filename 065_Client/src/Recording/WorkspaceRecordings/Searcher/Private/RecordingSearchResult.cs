using System.Collections.Generic;
using WindowsClientApi.Video.Recording;

namespace Client.Recording.WorkspaceRecordings.Searcher.Private
{
    /// <summary>
    /// Collects recordings arriving in batches from a search that may add results on another thread
    /// than the one reading them.
    /// </summary>
    public class RecordingSearchResult
    {
        private readonly List<RecordingDto> searchResult = new List<RecordingDto>();
        private readonly object syncRoot = new object();

        public RecordingSearchResult(RecordingSearchCriteria recordingSearchCriteria)
        {
            this.RecordingSearchCriteria = recordingSearchCriteria;
        }

        public IEnumerable<RecordingDto> FoundRecordings
        {
            get
            {
                // The read-only wrapper is a live view of the list, not a copy, so enumerating it
                // while a batch is added can still fail.
                lock (syncRoot)
                {
                    return searchResult.AsReadOnly();
                }
            }
        }        

        public RecordingSearchCriteria RecordingSearchCriteria { get; private set; }
        public int TotalSearchResultCount { get; set; }

        public void AddPartialResult(IEnumerable<RecordingDto> recordings)
        {
            lock (syncRoot)
            {
                searchResult.AddRange(recordings);
            }
        }
    }
}
