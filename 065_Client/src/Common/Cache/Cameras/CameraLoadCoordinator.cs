namespace Client.Common.Cache.Cameras
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.UI;

    /// <summary>
    /// Coordinates per-camera loading with per-camera generation counters and server-grouped
    /// parallelism.
    /// </summary>
    /// <typeparam name="T">The view model type that the camera loads into.</typeparam>
    internal sealed class CameraLoadCoordinator<T> : IDisposable
        where T : CameraViewModel
    {
        private readonly ConcurrentDictionary<CameraId, long> cameraGenerations = new ConcurrentDictionary<CameraId, long>();
        private readonly ICameraCacheService cameraCacheService;
        private readonly SemaphoreSlim serverLoadSemaphore;
        private readonly Func<IReadOnlyList<CameraModel>, Action<T>, CancellationToken, Task> loadFunc;
        private long globalGeneration;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraLoadCoordinator{T}"/> class.
        /// </summary>
        /// <param name="cameraCacheService">The camera cache service for resolving server grouping.</param>
        /// <param name="loadFunc">The function to load cameras on a given server; called with the camera list, a callback for each loaded camera, and a cancellation token.</param>
        /// <param name="maxConcurrentServerLoads">Maximum number of servers to load concurrently.</param>
        public CameraLoadCoordinator(
            ICameraCacheService cameraCacheService,
            Func<IReadOnlyList<CameraModel>, Action<T>, CancellationToken, Task> loadFunc,
            int maxConcurrentServerLoads = 4)
        {
            this.cameraCacheService = cameraCacheService;
            this.loadFunc = loadFunc;
            this.serverLoadSemaphore = new SemaphoreSlim(maxConcurrentServerLoads);
        }

        /// <summary>
        /// Fired after a camera model has been successfully loaded and is current.
        /// Parameters: camera identifier, loaded model.
        /// </summary>
        public event Action<CameraId, T> CameraLoaded;

        /// <summary>
        /// Fired when a camera load fails with a non-cancellation exception.
        /// Parameters: camera identifier, exception.
        /// </summary>
        public event Action<CameraId, Exception> CameraLoadFailed;

        /// <summary>
        /// Fired when the loading state of any camera changes.
        /// true = loading started, false = all loading complete.
        /// </summary>
        public event Action<bool> LoadingStateChanged;

        /// <summary>
        /// Gets a value indicating whether any camera is currently loading.
        /// </summary>
        public bool IsAnyLoading => !this.cameraGenerations.IsEmpty;

        /// <summary>
        /// Loads the specified cameras grouped by server, with parallelism across servers.
        /// </summary>
        /// <param name="cameraIds">The camera identifiers to load.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>A task that completes when all cameras have been loaded or cancelled.</returns>
        public async Task LoadAsync(IEnumerable<CameraId> cameraIds, CancellationToken ct)
        {
            var wasLoading = this.IsAnyLoading;

            // Assign a unique generation to each camera to guard against
            // stale results from concurrent or superseded load requests.
            var idsWithGenerations = new List<(CameraId Id, long Generation)>();
            foreach (var id in cameraIds)
            {
                // Each camera gets a fresh, strictly increasing number, even within one call;
                // loading the same camera again overwrites its entry, so the older load's results
                // no longer match.
                var gen = Interlocked.Increment(ref this.globalGeneration);
                this.cameraGenerations[id] = gen;
                idsWithGenerations.Add((id, gen));
            }

            // The started event fires only on the transition from idle to loading; an empty id
            // list or a call while already loading raises nothing.
            if (!wasLoading && this.IsAnyLoading)
            {
                this.LoadingStateChanged?.Invoke(true);
            }

            try
            {
                // Create lookup for fast generation checking
                var idSet = new HashSet<CameraId>(idsWithGenerations.Select(x => x.Id));

                // Group cameras by server, then load servers in parallel
                var groupedByServer = cameraCacheService.AccessibleCameras
                                          .Where(c => idSet.Contains(new CameraId(c)))
                                          .GroupBy(c => c.ServerId)
                                          .ToList();

                var serverTasks = groupedByServer.Select(group =>
                    this.LoadServerGroupAsync(group.ToList(), idsWithGenerations, ct)).ToList();

                await Task.WhenAll(serverTasks);
            }
            finally
            {
                foreach (var (id, gen) in idsWithGenerations)
                {
                    this.RemoveIfCurrent(id, gen);
                }

                // Fires when loading has ended after this call took part in it; a per-camera
                // callback may already have reported the same transition.
                if ((wasLoading || idsWithGenerations.Count > 0) && !this.IsAnyLoading)
                {
                    this.LoadingStateChanged?.Invoke(false);
                }
            }
        }

        /// <summary>
        /// Releases all resources held by this coordinator.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            this.serverLoadSemaphore?.Dispose();
            this.cameraGenerations.Clear();
        }

        /// <summary>
        /// Determines whether the specified camera identifier is currently loading.
        /// </summary>
        /// <param name="id">The camera identifier to check.</param>
        /// <returns><c>true</c> if the camera is currently being loaded; otherwise, <c>false</c>.</returns>
        public bool IsLoading(CameraId id) => this.cameraGenerations.ContainsKey(id);

        private async Task LoadServerGroupAsync(
            IReadOnlyList<CameraModel> cameras,
            List<(CameraId Id, long Generation)> generations,
            CancellationToken ct)
        {
            // Waiting is cancellable; a cancelled wait throws before the try, so Release is not
            // called for a slot never taken.
            try
            {
                await this.serverLoadSemaphore.WaitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            try
            {
                await this.loadFunc(cameras, loadedModel =>
                {
                    var cameraId = new CameraId(loadedModel.Camera);
                    // If the camera is missing from this call's list, the default tuple gives
                    // generation zero, which never equals an assigned generation.
                    var callbackGeneration = generations.FirstOrDefault(x => x.Id == cameraId).Generation;

                    {
                        // A missing entry counts as stale, so a result arriving after its
                        // entry was removed is discarded.
                        if (!this.cameraGenerations.TryGetValue(cameraId, out var currentGeneration) || currentGeneration != callbackGeneration)
                        {
                            Log.Debug(
                          "Discarding stale result for camera {0} (expected gen {1}, current gen {2})",
                          cameraId, callbackGeneration, currentGeneration);
                            return;
                        }
                    }

                    var wasLoading = this.IsAnyLoading;
                    // Removing before raising CameraLoaded means listeners already see this camera
                    // as no longer loading.
                    var removed = this.cameraGenerations.TryRemove(cameraId, out _);
                    var isLoadingOtherCameras = this.IsAnyLoading;

                    this.CameraLoaded?.Invoke(cameraId, loadedModel);

                    // Reported here per callback, so the false transition can come from a worker
                    // thread and before LoadAsync returns.
                    if (wasLoading && !isLoadingOtherCameras)
                    {
                        this.LoadingStateChanged?.Invoke(false);
                    }
                }, ct);
            }
            catch (OperationCanceledException)
            {
                // Expected during rapid updates; don't propagate
                foreach (var camera in cameras)
                {
                    var cameraId = new CameraId(camera);
                    this.RemoveIfCurrent(cameraId, generations.FirstOrDefault(x => x.Id == cameraId).Generation);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A single failure in the load function is reported once for every camera in the
                // server group, including ones already loaded.
                foreach (var camera in cameras)
                {
                    var cameraId = new CameraId(camera);
                    this.RemoveIfCurrent(cameraId, generations.FirstOrDefault(x => x.Id == cameraId).Generation);
                    this.CameraLoadFailed?.Invoke(cameraId, ex);
                }
            }
            finally
            {
                this.serverLoadSemaphore.Release();
            }
        }

        private bool RemoveIfCurrent(CameraId id, long generation)
        {
            return ((ICollection<KeyValuePair<CameraId, long>>)this.cameraGenerations)
                .Remove(new KeyValuePair<CameraId, long>(id, generation));
        }
    }
}
