using Telvonex.ClientCommunication.Servers;
using Client.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    /// <summary>
    /// Service that handles recording searches in recordings workspace.
    /// </summary>
    public interface IRecordingSearchService
    {
        /// <summary>
        /// Raised when a search begins, before any progress is reported.
        /// </summary>
        event EventHandler<SearchStartedEventArgs> SearchStarted;

        event EventHandler<SearchProgressEventArgs> SearchProgress;

        event EventHandler<SearchFinishedEventArgs> SearchFinished;

        /// <summary>
        /// AfterSearchFinished is raised after SearchFinished so that handlers see the state
        /// SearchFinished handlers left behind.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1713:EventsShouldNotHaveBeforeOrAfterPrefix", Justification = "Event should happen after other event to get correct execution order")]
        event EventHandler<AfterSearchFinishedEventArgs> AfterSearchFinished;

        /// <summary>
        /// Raised when the current results should be cleared.
        /// </summary>
        event EventHandler<ResetSearchResultEventArgs> ResetSearchResult;

        /// <summary>
        /// Criteria of the most recent search, used again when cameras or dates change.
        /// </summary>
        RecordingSearchCriteria LastRecordingSearchCriteria { get; }

        bool IsSearchInProgress { get; }

        /// <summary>
        /// Overloads narrow the search by criteria, cameras, cameras on one server, or a single UTC
        /// time.
        /// </summary>
        Task SearchAsync(RecordingSearchCriteria recordingSearchCriteria);
        Task SearchAsync(IEnumerable<CameraId> cameras);
        Task SearchAsync(IEnumerable<CameraId> cameras, ServerId serverId);
        /// <summary>
        /// Starts an internal search for specified recordingIds on the given server. 
        /// Server must be selected/visible on the timeline workspace
        /// </summary>
        /// <param name="serverId">Id of the server to perform the search on. Must be visible</param>
        /// <param name="recordingIds">recordings to search</param>
        /// <param name="requestClockPosition">suggested starting point of the search</param>
        Task SearchAsync(ServerId serverId, IEnumerable<int> recordingIds, DateTime? requestClockPosition = null);
        /// <summary>
        /// The argument is in UTC.
        /// </summary>
        Task SearchAsync(DateTime dateTimeUtc);
        /// <summary>
        /// Cancels the running search.
        /// </summary>
        Task CancelSearchAsync();

        /// <summary>
        /// Moves the search to the next or the previous date.
        /// </summary>
        Task NextDateAsync();
        Task PreviousDateAsync();

        /// <summary>
        /// These change the set of searched cameras; swapping exchanges the positions of two
        /// cameras.
        /// </summary>
        Task AddCameraAsync(CameraId cameraId);
        Task AddCamerasAsync(IEnumerable<CameraId> cameraIds);
        Task ReplaceCameraAsync(CameraId oldCameraId, CameraId newCameraId);
        Task RemoveCameraAsync(CameraId cameraId);
        Task SwapCamerasAsync(CameraId cameraId1, CameraId cameraId2);
    }
}
