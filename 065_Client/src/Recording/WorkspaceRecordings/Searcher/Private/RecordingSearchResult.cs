/*
 * Accumulates the recordings for one search as batches arrive. A lock guards the list so that adds
 * and reads can come from different threads, and readers receive a snapshot copy.
 */
using System.Collections.Generic;
using WindowsClientApi.Video.Recording;

namespace Client.Recording.WorkspaceRecordings.Searcher.Private
{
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
                // The read-only wrapper is over a copy taken under the lock, so enumerating it
                // while a batch is added is safe.
                lock (syncRoot)
                {
                    return new List<RecordingDto>(searchResult).AsReadOnly();
                }
            }
        }        

        public RecordingSearchCriteria RecordingSearchCriteria { get; private set; }
        /// <summary>
        /// Set from outside and not under the lock; it is independent of how many recordings are
        /// stored.
        /// </summary>
        public int TotalSearchResultCount { get; set; }

        public void AddPartialResult(IEnumerable<RecordingDto> recordings)
        {
            lock (syncRoot)
            {
                // The incoming sequence is enumerated while the lock is held.
                searchResult.AddRange(recordings);
            }
        }
    }
}
