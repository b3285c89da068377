/*
 * Holds the immutable outcome of a finished recording search: the recordings, result counts,
 * criteria, and error and cancel flags, all set once in the constructor.
 */
using System;
using System.Collections.Generic;
using WindowsClientApi.Video.Recording;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    public class SearchFinishedEventArgs : EventArgs
    {
        public SearchFinishedEventArgs(
            IList<RecordingDto> recordings,
            int totalSearchResultCount,
            int maxSearchLimit,
            RecordingSearchCriteria recordingSearchCriteria,
            bool hasError = false,
            bool isCanceled = false)
        {
            // The recordings list is required, but an empty list is accepted.
            if (recordings == null)
            {
                throw new ArgumentNullException("recordings");
            }

            Recordings = recordings;
            TotalSearchResultCount = totalSearchResultCount;
            MaxSearchLimit = maxSearchLimit;
            RecordingSearchCriteria = recordingSearchCriteria;
            HasError = hasError;
            IsCanceled = isCanceled;
        }

        public int TotalSearchResultCount { get; private set; }
        public int MaxSearchLimit { get; private set; }
        public bool HasError { get; private set; }
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// True only when the search neither failed nor was canceled.
        /// </summary>
        public bool IsComplete
        {
            get { return !HasError && !IsCanceled; }
        }

        public IList<RecordingDto> Recordings { get; private set; }

        /// <summary>
        /// These read through to the criteria. The constructor accepts null criteria, in which case
        /// reading these throws a NullReferenceException.
        /// </summary>
        public DateTime SearchStartUtc { get { return this.RecordingSearchCriteria.StartDateTimeUtc; } }
        public DateTime SearchEndUtc { get { return this.RecordingSearchCriteria.EndDateTimeUtc; } }
        public RecordingSearchCriteria RecordingSearchCriteria { get; private set; }
    }
}
