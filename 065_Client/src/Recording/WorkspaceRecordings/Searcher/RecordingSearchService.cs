/*
 * Runs recording searches against the recording servers, one at a time, and keeps the last search
 * criteria for each selected server. Each public search goes through the same steps. It checks
 * permissions, then calls HandleOnGoingSearchCancellationAsync, which installs a new task
 * completion source and cancellation source under SyncRoot, cancels the previous search and waits
 * for it. It then queries the recording facade, completes its own completion source and raises
 * SearchStarted, SearchProgress, SearchFinished and, for criteria searches, AfterSearchFinished.
 * The camera and date helpers derive new criteria from LastRecordingSearchCriteria and run a
 * criteria search. Server selection changes and camera deletions start new searches on their own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CA.Core.Remoting;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Configuration.Server.UserPermission;
using Client.Recording.WorkspaceRecordings.Searcher.Private;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    [SingleInstance]
    public class RecordingSearchService : IRecordingSearchService
    {
        /// <summary>
        /// Only passed into progress, finished and after-finished event args; nothing in this class
        /// limits the request or the result by this value.
        /// </summary>
        public const int MaxSearchLimit = 10000;

        /// <summary>
        /// Static, so every instance shares the lock. It guards the paired swap of
        /// recordingSearchTask and cts, so readers never see a task from one search with the token
        /// source of another.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private readonly IServerSelectionService serverSelectionService;
        private readonly ISelectedCamerasService selectedCamerasService;
        private readonly IRecordingFacade recordingFacade;
        private readonly IUserPermissionService userPermissionService;
        private readonly ICacheService cacheService;
        private readonly IRemoteServerConnectionService serverConnectionService;

        /// <summary>
        /// Task of the newest search, taken from that search's local TaskCompletionSource. It is
        /// null until the first search and is completed by TrySetResult on success, cancel or
        /// error.
        /// </summary>
        private Task<RecordingSearchResult> recordingSearchTask;
        /// <summary>
        /// Token source paired with recordingSearchTask. A later search or CancelSearchAsync
        /// cancels it.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Camera cache of the currently selected server, held only to subscribe to CameraDeleted;
        /// OnServerSelectionChangedAsync moves the subscription to the new server's cache.
        /// </summary>
        private ICameraCache cameraCache;

        /// <summary>
        /// Keyed by the selected server id at the time of access, not by the servers of the cameras
        /// in the criteria.
        /// </summary>
        private readonly Dictionary<ServerId, RecordingSearchCriteria> lastRecordingSearchCriteriaDictionary =
            new Dictionary<ServerId, RecordingSearchCriteria>();

        public RecordingSearchService(
            IServerSelectionService serverSelectionService, 
            ISelectedCamerasService selectedCamerasService,
            IRecordingFacade recordingFacade, 
            IUserPermissionService userPermissionService, 
            ICacheService cacheService,
            IRemoteServerConnectionService serverConnectionService)
        {
            this.serverSelectionService = serverSelectionService;
            this.selectedCamerasService = selectedCamerasService;
            this.recordingFacade = recordingFacade;
            this.userPermissionService = userPermissionService;
            this.cacheService = cacheService;
            this.serverConnectionService = serverConnectionService;

            // Empty handlers keep every event non-null, so the On... raisers invoke them without a
            // null check.
            SearchStarted += (a, b) => { };
            SearchProgress += (a, b) => { };
            SearchFinished += (a, b) => { };
            AfterSearchFinished += (a, b) => { };
            ResetSearchResult += (a, b) => { };

            serverSelectionService.SystemSelectedServerChanged += OnServerSelectionChanged;

            // With no server selected yet, the CameraDeleted subscription is only made by the
            // first selection change.
            if (serverSelectionService.SelectedServerId != ServerId.Empty)
            {
                cameraCache = cacheService.GetCache<ICameraCache>(serverSelectionService.SelectedServerId);
                cameraCache.CameraDeleted += OnCameraDeleted;
            }
        }

        public event EventHandler<SearchStartedEventArgs> SearchStarted;

        public event EventHandler<SearchProgressEventArgs> SearchProgress;

        public event EventHandler<SearchFinishedEventArgs> SearchFinished;

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1713:EventsShouldNotHaveBeforeOrAfterPrefix",
            Justification = "Event should happen after other event to get correct execution order")]
        public event EventHandler<AfterSearchFinishedEventArgs> AfterSearchFinished;

        public event EventHandler<ResetSearchResultEventArgs> ResetSearchResult;

        /// <summary>
        /// Gets a value indicating whether is search in progress. If search was canceled it can still be in progress (waiting for the old search to be cancelled).
        /// </summary>
        public bool IsSearchInProgress
        {
            get
            {
                // lock because recordingSearchTask changes on a background thread
                lock (SyncRoot)
                {
                    // False before the first search, because the task is still null.
                    return this.recordingSearchTask != null && !this.recordingSearchTask.IsCompleted;
                }
            }
        }

        public RecordingSearchCriteria LastRecordingSearchCriteria
        {
            get {
                var serverId = serverSelectionService.SelectedServerId;
                // Reading has a side effect: a missing entry is created from the current camera
                // selection and today's local day, then stored.
                if (!lastRecordingSearchCriteriaDictionary.ContainsKey(serverId))
                {
                    lastRecordingSearchCriteriaDictionary[serverId] = CreateDefaultRecordingSearchCriteria();
                }

                return lastRecordingSearchCriteriaDictionary[serverId]; 
            }
            // Storing criteria also pushes their camera ids into the selected cameras service for
            // the selected server. Every search therefore changes the visible camera selection.
            private set
            {
                var selectedServerId = serverSelectionService.SelectedServerId;
                lastRecordingSearchCriteriaDictionary[selectedServerId] = value;
                selectedCamerasService.UpdateSelection(value.CameraIds, selectedServerId);
            }
        }

        /// <summary>
        /// Searches recordings asynchronously with specified recording primary keys (RecordingId).
        /// </summary>
        /// <param name="serverId">Server id.</param>
        /// <param name="recordingIds">List of primary keys.</param>
        /// <param name="requestClockPosition">Optional clock position</param>
        public async Task SearchAsync(
            ServerId serverId,
            IEnumerable<int> recordingIds,
            DateTime? requestClockPosition = null)
        {
            // Only the given server is checked here; the criteria overload checks every server
            // that its cameras belong to.
            var userIsAllowedToSearch = await userPermissionService.CanAccessRecordedVideoAsync(serverId);
            if (!userIsAllowedToSearch)
            {
                Log.Info("User not allowed to view recordings.");
                return;
            }

            // Returns before any cancellation or event, so an empty id list leaves a running
            // search untouched.
            if (!recordingIds.Any())
            {
                return;
            }

            // Placeholder criteria with no cameras and the last interval.
            // HandleOnGoingSearchCancellationAsync stores them as the last criteria, so the camera
            // selection is empty until real criteria replace them after the fetch.
            var recordingSearchCriteria = new RecordingSearchCriteria(
                new List<CameraId>(),
                startDateTimeUtc: LastRecordingSearchCriteria.StartDateTimeUtc,
                endDateTimeUtc: LastRecordingSearchCriteria.EndDateTimeUtc,
                requestedClockPositionUtc: requestClockPosition);

            var hasError = false;
            var isCancelled = false;
            var localTcs = new TaskCompletionSource<RecordingSearchResult>();
            var localCts = new CancellationTokenSource();
            // True means a newer search superseded this one while it waited for the previous
            // search; no events are raised then.
            var searchCanceled = await HandleOnGoingSearchCancellationAsync(recordingSearchCriteria, localTcs, localCts);

            if (searchCanceled)
            {
                // Search canceled before new search is initialized
                return;
            }

            var recordingSearchResult = new RecordingSearchResult(recordingSearchCriteria);
            OnSearchStarted(new SearchStartedEventArgs(recordingSearchCriteria));
            try
            {
                // No cancellation token is passed to this fetch. The OperationCanceledException
                // branch only runs if the facade throws it itself.
                var rs = await recordingFacade.GetRecordingsAsync((ServerIdDto)serverId, recordingIds.ToList());
                var recordings = rs.ToList();

                // An empty fetch ends as an error through HandleNoRecordingsFoundAsync, and the
                // placeholder criteria stay as the last criteria.
                if (!recordings.Any())
                {
                    await HandleNoRecordingsFoundAsync(localTcs, recordingSearchResult);
                    return;
                }

                var cameraIds = GetCameraIds(recordings);

                // Midnight of the local day of the earliest start, converted back to UTC. Example
                // at UTC+2: a start at 01:30 local on day D gives 00:00 local on D, which is 22:00
                // UTC on D-1.
                var firstStartTimeOfDay = recordings.Min(r => r.StartTime.ToLocalTime().Date).ToUniversalTime();

                // need to cheat and add an entire day for the interval end time to include all recordings
                var lastEndTimeOfDayPlusDay = recordings.Max(r =>
                {
                    // Moves the stop time to the midnight that ends its local day. A stop at 15:10
                    // local on D+1 becomes 00:00 local on D+2, so whole days are covered.
                    var endTime = r.StopTime.ToLocalTime().Date;
                    endTime = endTime.AddDays(1);
                    return endTime;
                }).ToUniversalTime();

                // The exact earliest start and latest stop become the display interval, while the
                // search interval is widened to whole local days.
                var firstActualStartTime = recordings.Min(r => r.StartTime);
                var lastActualStopTime = recordings.Max(r => r.StopTime);

                recordingSearchCriteria = new RecordingSearchCriteria(
                    cameraIds,
                    firstStartTimeOfDay,
                    lastEndTimeOfDayPlusDay,
                    requestClockPosition,
                    firstActualStartTime,
                    lastActualStopTime);

                // Stores the final criteria for the selected server and selects the recordings'
                // cameras.
                LastRecordingSearchCriteria = recordingSearchCriteria;

                // Rebuilt so that the result carries the final criteria rather than the
                // placeholder.
                recordingSearchResult = new RecordingSearchResult(recordingSearchCriteria);
                recordingSearchResult.AddPartialResult(recordings);

                localTcs.TrySetResult(recordingSearchResult);
            }
            catch (OperationCanceledException ex)
            {
                Log.Debug($"Recording search canceled: {ex.Message}");
                // Completes with the placeholder result so that a newer search waiting on this
                // task can continue.
                localTcs.TrySetResult(recordingSearchResult);
                isCancelled = true;
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Failed to search for recordings: {ex.Message}");
                localTcs.TrySetResult(recordingSearchResult);
                hasError = true;
            }

            // The source has already been completed on every path that reaches here, so this await
            // finishes without waiting on new work.
            await localTcs.Task;

            // This overload raises no AfterSearchFinished, unlike the criteria overload.
            OnSearchFinished(recordingSearchResult, hasError, isCancelled);
        }

        public async Task SearchAsync(RecordingSearchCriteria recordingSearchCriteria)
        {
            Log.Info(
                    "Start new search from cameras '{0}' in interval {1}-{2}",
                    string.Join(", ", recordingSearchCriteria.CameraIds),
                    recordingSearchCriteria.StartDateTimeUtc,
                    recordingSearchCriteria.EndDateTimeUtc);

            // One access flag per distinct server of the cameras. An empty camera list gives an
            // empty array and passes the check.
            var serverAccessList = await GetServerAccessListAsync(recordingSearchCriteria);
            // A single denied server stops the whole search before any cancellation or event.
            if (serverAccessList.Any(access => !access))
            {
                Log.Info("User not allowed to all recordings.");
                return;
            }

            var localTcs = new TaskCompletionSource<RecordingSearchResult>();
            var localCts = new CancellationTokenSource();
            // Also stores these criteria as the last criteria for the selected server, even if the
            // search is later superseded.
            var searchCanceled = await HandleOnGoingSearchCancellationAsync(recordingSearchCriteria, localTcs, localCts);
            if (searchCanceled)
            {
                // Search canceled before new search is initialized
                return;
            }

            OnSearchStarted(new SearchStartedEventArgs(recordingSearchCriteria));

            var searchProgress = new Telvonex.Core.Threading.Progress<SearchProgressEventArgs>(OnSearchProgress);
            var recordingSearchResult = new RecordingSearchResult(recordingSearchCriteria);
            // Called once per partial result. It adds the recordings, replaces the total with the
            // server's latest count and reports progress with the number found so far.
            var remoteResults = new RemoteResults<RecordingSearchResultDto>(
                partialResult =>
                {
                    recordingSearchResult.AddPartialResult(partialResult.Recordings);
                    recordingSearchResult.TotalSearchResultCount = partialResult.TotalSearchCount;

                    var searchProgressEventArgs = CreateSearchProgress(recordingSearchResult, partialResult);
                    searchProgress.Report(searchProgressEventArgs);
                });

            var hasError = false;
            var isCancelled = false;
            // Cameras on servers that are not active are dropped without notice, so the result may
            // cover fewer cameras than the criteria.
            var criterias = ToRecordingSearchCriteriaDtos(recordingSearchCriteria);
            try
            {
                // When there is nothing to query, the search still raises started and finished
                // events, with an empty result.
                if (!criterias.Any())
                {
                    localTcs.TrySetResult(recordingSearchResult);
                }
                else
                {
                    Log.Debug("Searching with {0} criterias", criterias.Count);

                    // localCts reaches the facade, so when a newer search or CancelSearchAsync
                    // cancels it, this call can end in the OperationCanceledException branch.
                    await recordingFacade.SearchRecordingsAsync(criterias, remoteResults, localCts.Token);
                    localTcs.TrySetResult(recordingSearchResult);
                }
            }
            catch (OperationCanceledException ex)
            {
                Log.Debug($"Recording search canceled: {ex.Message}");
                localTcs.TrySetResult(recordingSearchResult);
                isCancelled = true;
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Failed to search for recordings: {ex.Message}");
                localTcs.TrySetResult(recordingSearchResult);
                hasError = true;
            }

            await localTcs.Task;

            OnSearchFinished(recordingSearchResult, hasError, isCancelled);

            // Raised after SearchFinished so that its handlers run after every finished handler.
            OnAfterSearchFinished(recordingSearchResult);
        }

        public async Task CancelSearchAsync()
        {
            Task<RecordingSearchResult> tmpTask;
            CancellationTokenSource tmpCts;
            // Takes the task and token source under the lock so that they belong to the same
            // search.
            lock (SyncRoot)
            {
                tmpTask = this.recordingSearchTask;
                tmpCts = this.cts;
            }

            // Does nothing when no search runs. Otherwise it cancels and waits until that search
            // has completed its task.
            if (tmpTask != null && !tmpTask.IsCompleted)
            {
                tmpCts.Cancel();
                await this.recordingSearchTask;
            }
        }

        public async Task SearchAsync(DateTime dateTimeUtc)
        {
            var newRecordingSearchCriteria = LastRecordingSearchCriteria.NewDate(dateTimeUtc);
            await SearchAsync(newRecordingSearchCriteria);
        }

        public async Task SearchAsync(IEnumerable<CameraId> cameras)
        {
            var newRecordingSearchCriteria = LastRecordingSearchCriteria.NewCameras(cameras);
            // Sets the display interval equal to the search interval of the derived criteria.
            newRecordingSearchCriteria = newRecordingSearchCriteria.NewDisplayDateTimeInterval(newRecordingSearchCriteria.StartDateTimeUtc, newRecordingSearchCriteria.EndDateTimeUtc);
            await SearchAsync(newRecordingSearchCriteria);
        }

        public async Task SearchAsync(IEnumerable<CameraId> cameras, ServerId serverId)
        {
            // Keeps the last interval and clock position, and uses the search interval as the
            // display interval too.
            var newRecordingSearchCriteria = new RecordingSearchCriteria(cameras, LastRecordingSearchCriteria.StartDateTimeUtc, LastRecordingSearchCriteria.EndDateTimeUtc, LastRecordingSearchCriteria.RequestedClockPositionUtc, LastRecordingSearchCriteria.StartDateTimeUtc, LastRecordingSearchCriteria.EndDateTimeUtc);
            await SearchAsync(newRecordingSearchCriteria);
        }

        public async Task PreviousDateAsync()
        {
            var recordingSearchCriteria = LastRecordingSearchCriteria.PreviousDay();
            await SearchAsync(recordingSearchCriteria);
        }

        public async Task NextDateAsync()
        {
            var recordingSearchCriteria = LastRecordingSearchCriteria.NextDay();
            await SearchAsync(recordingSearchCriteria);
        }

        public async Task AddCameraAsync(CameraId cameraId)
        {
            var recordingSearchCriteria = LastRecordingSearchCriteria.AddCamera(cameraId);
            await SearchAsync(recordingSearchCriteria);
        }

        public async Task AddCamerasAsync(IEnumerable<CameraId> cameraIds)
        {
            // Applies AddCamera once per id, each time to the previous result, then runs a single
            // search.
            var recordingSearchCriteria = LastRecordingSearchCriteria;
            foreach (var id in cameraIds)
            {
                recordingSearchCriteria = recordingSearchCriteria.AddCamera(id);
            }
            await SearchAsync(recordingSearchCriteria);
        }

        public async Task ReplaceCameraAsync(CameraId oldCameraId, CameraId newCameraId)
        {
            var recordingSearchCriteria = LastRecordingSearchCriteria.ReplaceCamera(newCameraId, oldCameraId);
            await SearchAsync(recordingSearchCriteria);
        }

        public async Task RemoveCameraAsync(CameraId cameraId)
        {
            var recordingSearchCriteria = LastRecordingSearchCriteria.RemoveCamera(cameraId);
            await SearchAsync(recordingSearchCriteria);
        }

        public async Task SwapCamerasAsync(CameraId cameraId1, CameraId cameraId2)
        {
            var recordingSearchCriteria = LastRecordingSearchCriteria.SwapCameras(cameraId1, cameraId2);
            await SearchAsync(recordingSearchCriteria);
        }

        private static IEnumerable<CameraId> GetCameraIds(IEnumerable<RecordingDto> recordings)
        {
            // Groups recordings by camera id, with a null id counted as 0, and by server id, then
            // drops null or non-positive ids. Example: two recordings from camera 5 on server A
            // plus one with no camera id give one CameraId(5, A).
            return recordings.Distinct((r1, r2) => r1.Camera.Id.GetValueOrDefault() == r2.Camera.Id.GetValueOrDefault() && r1.Camera.ServerId == r2.Camera.ServerId).Where(r => r.Camera.Id.HasValue && r.Camera.Id.Value > 0).Select(r => new CameraId(r.Camera.Id.Value, new ServerId(r.Camera.ServerId)));
        }

        private async Task<bool[]> GetServerAccessListAsync(RecordingSearchCriteria recordingSearchCriteria)
        {
            var serverIds = recordingSearchCriteria.CameraIds.Select(cameraId => cameraId.ServerId).Distinct();

            // The permission checks for all servers run concurrently, and WhenAll returns them in
            // server order.
            var accessListTasks = serverIds.Select(serverId => userPermissionService.CanAccessRecordedVideoAsync(serverId));
            return await Task.WhenAll(accessListTasks);
        }

        private IReadOnlyList<RecordingSearchCriteriaDto> ToRecordingSearchCriteriaDtos(
            RecordingSearchCriteria recordingSearchCriteria)
        {
            var connectedServers = serverConnectionService.GetActiveServers().ToList();

            DateTime startTime = recordingSearchCriteria.StartDateTimeUtc;
            DateTime endTime = recordingSearchCriteria.EndDateTimeUtc;
            // One request DTO per camera on a connected server, each with the same search interval
            // and the camera's database id.
            var q = from id in recordingSearchCriteria.CameraIds
                    where connectedServers.Contains(id.ServerId)
                    select new RecordingSearchCriteriaDto(
                        (Guid)id.ServerId,
                        startTime,
                        endTime,
                        id.DatabaseId);

            return q.ToList();
        }

        /// <summary>
        /// This method cancels an ongoing search if there is any and creates a new search task.
        /// </summary>
        /// <returns>
        /// Returns true if the new search has been canceled while waiting for the ongoing search to cancel
        /// </returns>
        /// <remarks>
        /// This method is thread safe.
        /// </remarks>
        private async Task<bool> HandleOnGoingSearchCancellationAsync(
            RecordingSearchCriteria recordingSearchCriteria,
            TaskCompletionSource<RecordingSearchResult> localTcs,
            CancellationTokenSource localCts)
        {
            Task<RecordingSearchResult> tmpTask;
            CancellationTokenSource tmpCts;

            // guarantee thread safety by locking this critical section
            lock (SyncRoot)
            {
                // Swapping in the new task and token source and storing the criteria under one
                // lock makes the newest caller the current search straight away.
                tmpTask = this.recordingSearchTask;
                tmpCts = this.cts;

                this.recordingSearchTask = localTcs.Task;
                this.cts = localCts;

                this.LastRecordingSearchCriteria = recordingSearchCriteria;
            }

            // Cancels the previous search and waits until it completes its own task, so two
            // searches never report results at the same time.
            if (tmpTask != null && !tmpTask.IsCompleted && tmpCts != null)
            {
                tmpCts.Cancel();
                await tmpTask;
            }

            // A newer search cancelled this one while it waited. Example: A runs, B waits on A,
            // then C cancels B's source and waits on B. When A ends, B sees the cancel, completes
            // its own task empty and returns true, and C continues.
            if (localCts.IsCancellationRequested)
            {
                localTcs.TrySetResult(new RecordingSearchResult(recordingSearchCriteria));
                await localTcs.Task;
                return true;
            }

            return false;
        }

        // Used to create default recording for a server in case the search duration for the server does not exist.
        private RecordingSearchCriteria CreateDefaultRecordingSearchCriteria()
        {
            var selectedServerId = serverSelectionService.SelectedServerId;
            var selectedCameras = selectedCamerasService.GetSelectedCameraIds(selectedServerId);
            // The default interval is the current local day, from midnight to the next midnight,
            // expressed in UTC.
            return new RecordingSearchCriteria(selectedCameras, DateTime.Now.Date.ToUniversalTime(), DateTime.Now.Date.ToUniversalTime().AddDays(1));
        }

        private static SearchProgressEventArgs CreateSearchProgress(RecordingSearchResult recordingSearchResult, RecordingSearchResultDto partialResult)
        {
            // Note that RecordingSearchResult will have the full list by now if method is used in combination with standard remote search
            var currentlyReturnedCount = recordingSearchResult.FoundRecordings.Count();
            return new SearchProgressEventArgs(currentlyReturnedCount, partialResult.TotalSearchCount, MaxSearchLimit);
        }

        private void OnSearchStarted(SearchStartedEventArgs e)
        {
            this.SearchStarted(this, e);
        }

        private void OnSearchProgress(SearchProgressEventArgs e)
        {
            // Progress that arrives when no search is running is dropped.
            if (this.IsSearchInProgress)
            {
                this.SearchProgress(this, e);
            }
        }

        private void OnSearchFinished(RecordingSearchResult result, bool hasError, bool isCancelled)
        {
            // Hands handlers a copy of the found recordings rather than the result's own
            // collection.
            var searchFinishedEventArgs = new SearchFinishedEventArgs(
                new List<RecordingDto>(result.FoundRecordings),
                result.TotalSearchResultCount,
                MaxSearchLimit,
                result.RecordingSearchCriteria,
                hasError,
                isCancelled);

            this.SearchFinished(this, searchFinishedEventArgs);
        }

        private void OnAfterSearchFinished(RecordingSearchResult result)
        {
            var args = new AfterSearchFinishedEventArgs(MaxSearchLimit, result.TotalSearchResultCount);
            this.AfterSearchFinished(this, args);
        }

        private void OnServerSelectionChanged(object sender, SelectedServerChangedEventArgs e)
        {
            OnServerSelectionChangedAsync(e).FailOnFaulted();
        }

        private async Task OnServerSelectionChangedAsync(SelectedServerChangedEventArgs e)
        {
            // Searches again only when switching from one real server to another, not when a
            // server is first selected or deselected.
            if (e.NewServerId != ServerId.Empty && e.OldServerId != ServerId.Empty)
            {
                await this.SearchAsync(LastRecordingSearchCriteria);
            }

            // The cache subscription is only moved after that re-search has finished.
            if (cameraCache != null)
            {
                cameraCache.CameraDeleted -= OnCameraDeleted;
                cameraCache = null;
            }

            if (e.NewServerId != ServerId.Empty)
            {
                cameraCache = cacheService.GetCache<ICameraCache>(e.NewServerId);
                cameraCache.CameraDeleted += OnCameraDeleted;
            }
        }

        private async Task HandleNoRecordingsFoundAsync(
            TaskCompletionSource<RecordingSearchResult> localTcs,
            RecordingSearchResult recordingSearchResult)
        {
            // A search that finds nothing is reported as an error, with hasError set to true.
            Log.Warn("Did not found any recordings.");
            localTcs.TrySetResult(recordingSearchResult);

            await localTcs.Task;
            OnSearchFinished(recordingSearchResult, true, false);
        }

        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs camerasDeletedEventArgs)
        {
            var recordingSearchCriteria = LastRecordingSearchCriteria;
            // Deleted cameras without an id are ignored, because they cannot match any camera id
            // in the criteria.
            var deletedCameraIds = camerasDeletedEventArgs.Cameras.Where(camera => camera.Id.HasValue).Select(camera => new CameraId(camera)).ToList();

            if (deletedCameraIds.Any(cameraId => recordingSearchCriteria.ContainsCameraId(cameraId)))
            {
                // One or more of the searched cameras have been removed, perform a new search without these cameras
                Log.Info("Cameras in the recording search were deleted. Perform a new search.");
                // Keeps the interval, the clock position and the display interval, and removes
                // only the deleted cameras.
                var newRecordingSearchCriteria = new RecordingSearchCriteria(
                    recordingSearchCriteria.CameraIds.Except(deletedCameraIds),
                    recordingSearchCriteria.StartDateTimeUtc,
                    recordingSearchCriteria.EndDateTimeUtc,
                    recordingSearchCriteria.RequestedClockPositionUtc,
                    recordingSearchCriteria.StartDisplayDateTimeUtc,
                    recordingSearchCriteria.EndDisplayDateTimeUtc);
                // Started without waiting from the event handler; it cancels any running search
                // like any other search.
                SearchAsync(newRecordingSearchCriteria).FailOnFaulted();
            }
        }
    }
}
