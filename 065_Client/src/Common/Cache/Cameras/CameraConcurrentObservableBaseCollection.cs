using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Configuration.Server.UserPermission;
using System.ComponentModel;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.Cache.Cameras;

/// <summary>
/// Base collection for camera view models that provides placeholders, caching, permission filtering,
/// batched updates, and server reconnection handling.
/// </summary>
/// <typeparam name="T">The camera view model type.</typeparam>
public abstract class CameraConcurrentObservableBaseCollection<T> : ConcurrentObservableCollection<T>, IDisposable
    where T : CameraViewModel
{
    private readonly ICacheService cacheService;
    private readonly ICameraCacheService cameraCacheService;
    private readonly IServerInformationService serverInformationService;
    private readonly IDispatcherService dispatcherService;

    private readonly CameraUpdateScheduler scheduler;
    private readonly CameraLoadCoordinator<T> loadCoordinator;
    private readonly CameraCollectionManager<T> collectionManager;

    private CancellationTokenSource? subscriptionCts;
    private bool isSubscribed;
    private bool isInitialLoadComplete;
    private bool isLoading;
    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="CameraConcurrentObservableBaseCollection{T}"/> class.
    /// </summary>
    /// <param name="cacheService">Service for accessing cache instances.</param>
    /// <param name="cameraCacheService">Service for accessing camera cache.</param>
    /// <param name="serverInformationService">Service for accessing server connection state.</param>
    /// <param name="dispatcherService">Service for UI thread operations.</param>
    protected CameraConcurrentObservableBaseCollection(ICacheService cacheService,
        ICameraCacheService cameraCacheService,
        IServerInformationService serverInformationService,
        IDispatcherService dispatcherService)
    {
        this.cacheService = cacheService;
        this.cameraCacheService = cameraCacheService;
        this.serverInformationService = serverInformationService;
        this.dispatcherService = dispatcherService;

        this.scheduler = new CameraUpdateScheduler();
        this.loadCoordinator = new CameraLoadCoordinator<T>(cameraCacheService, this.LoadCameraDataAsync, 4);
        this.collectionManager = new CameraCollectionManager<T>(this, this.UpdateItem, dispatcherService);

        // Scheduled batches reach the load coordinator only through OnBatchReady, which drops them
        // once unsubscribed.
        this.scheduler.BatchReady += this.OnBatchReady;
        // Handlers run in subscription order, so the collection manager applies a loaded model
        // before OnCameraLoaded sees it.
        this.loadCoordinator.CameraLoaded += this.collectionManager.OnCameraLoaded;
        this.loadCoordinator.CameraLoaded += this.OnCameraLoaded;
        this.loadCoordinator.CameraLoadFailed += this.OnCameraLoadFailed;
        this.loadCoordinator.LoadingStateChanged += this.OnLoadingStateChanged;
    }

    /// <summary>
    /// Event raised when the collection has completed initial loading.
    /// </summary>
    public event EventHandler<EventArgs>? Loaded;

    /// <summary>
    /// Event raised when a camera model has been updated.
    /// </summary>
    public event EventHandler<CameraUpdatedEventArgs>? CameraUpdated
    {
        // Handlers are stored on the collection manager, which raises this event.
        add => this.collectionManager.CameraUpdated += value;
        remove => this.collectionManager.CameraUpdated -= value;
    }

    /// <summary>
    /// Gets a value indicating whether the collection is currently loading.
    /// </summary>
    public bool IsLoading
    {
        get => this.isLoading;
        private set
        {
            if (this.isLoading != value)
            {
                this.isLoading = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsLoading)));
                // IsLoadingInitial is derived from IsLoading, so both must be announced whenever
                // IsLoading changes.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsLoadingInitial)));
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the collection is loading for the first time.
    /// </summary>
    public bool IsLoadingInitial => !this.isInitialLoadComplete && this.IsLoading;

    /// <summary>
    /// Gets or sets an optional function to check required privileges for a camera.
    /// </summary>
    public Func<TotalUserPermissionsDto, bool>? CheckPermissions { get; set; }

    /// <summary>
    /// Gets or sets an optional function to check whether a camera should be included.
    /// </summary>
    public Func<CameraModel, bool>? CheckCamera { get; set; }

    /// <summary>
    /// Gets a placeholder model for a camera before actual data is loaded.
    /// </summary>
    /// <param name="camera">The camera model.</param>
    /// <returns>The initial camera model placeholder.</returns>
    protected abstract T GetInitialCameraModel(CameraModel camera);

    /// <summary>
    /// Loads the data for a list of cameras from the cache.
    /// </summary>
    /// <param name="cameras">The cameras to load.</param>
    /// <param name="onCameraLoaded">Callback to invoke for each loaded camera model.</param>
    /// <param name="ct">A token to cancel the operation.</param>
    /// <returns>An <see cref="Task"/> representing the asynchronous load operation.</returns>
    protected abstract Task LoadCameraDataAsync(IReadOnlyList<CameraModel> cameras, Action<T> onCameraLoaded, CancellationToken ct);

    /// <summary>
    /// Updates an existing item in the collection with new loaded data.
    /// </summary>
    /// <param name="oldItem">The old item currently in the collection.</param>
    /// <param name="newItem">The new item to replace it with.</param>
    protected abstract void UpdateItem(T oldItem, T newItem);

    /// <summary>
    /// Subscribes to camera cache events and begins processing camera updates.
    /// </summary>
    public void Subscribe()
    {
        // Repeated calls are ignored, so event handlers are never attached twice.
        if (this.isSubscribed)
        {
            return;
        }

        this.isSubscribed = true;
        // Reset so that Loaded is raised again after an Unsubscribe and Subscribe cycle.
        this.isInitialLoadComplete = false;
        // A fresh token per subscription; Unsubscribe cancels it to stop loads started under this
        // subscription.
        this.subscriptionCts = new CancellationTokenSource();

        this.cameraCacheService.CamerasAdded += this.OnCamerasAdded;
        this.cameraCacheService.CameraDeleted += this.OnCameraDeleted;
        this.cameraCacheService.CamerasChanged += this.OnCamerasChanged;
        this.serverInformationService.ServerConnectionStateChanged += this.OnServerConnectionStateChanged;

        // The filter delegates are read now; setting CheckCamera or CheckPermissions later does
        // not re-filter items already added.
        var allCameras = this.cameraCacheService.AccessibleCameras.Where(this.IsAccessible).ToList();

        if (allCameras.Any())
        {
            // Placeholders go in before loading is scheduled, so loaded data updates existing
            // items instead of appearing all at once.
            this.CreatePlaceholders(allCameras);

            var cameraIds = allCameras.Select(c => new CameraId(c)).ToList();
            scheduler.ScheduleImmediate(cameraIds);
        }
        else
        {
            // With no cameras no load runs, and OnLoadingStateChanged needs at least one item, so
            // Loaded must be raised here.
            this.isInitialLoadComplete = true;
            this.Loaded?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Unsubscribes from camera cache events and stops processing.
    /// </summary>
    public void Unsubscribe()
    {
        if (!this.isSubscribed)
        {
            return;
        }

        this.isSubscribed = false;

        this.cameraCacheService.CamerasAdded -= this.OnCamerasAdded;
        this.cameraCacheService.CameraDeleted -= this.OnCameraDeleted;
        this.cameraCacheService.CamerasChanged -= this.OnCamerasChanged;
        this.serverInformationService.ServerConnectionStateChanged -= this.OnServerConnectionStateChanged;

        // Nulling the source makes UpdateAsync and OnBatchReady return early from now on.
        this.subscriptionCts?.Cancel();
        this.subscriptionCts?.Dispose();
        this.subscriptionCts = null;

        this.collectionManager.Clear();
        this.isInitialLoadComplete = false;
    }

    /// <summary>
    /// Suppresses external camera updates until the returned disposable is disposed.
    /// Used during load operations to prevent cascading events.
    /// </summary>
    /// <returns>An <see cref="IDisposable"/> that resumes updates when disposed.</returns>
    public IDisposable SuppressExternalUpdates()
    {
        return this.scheduler.BeginSuppress();
    }

    /// <summary>
    /// Updates the view models for the specified cameras.
    /// Creates placeholders if they don't exist, replaces them when data arrives.
    /// </summary>
    /// <param name="cameraIds">The camera identifiers to add or update.</param>
    /// <param name="includeOnHold">Whether to include cameras that are on hold.</param>
    /// <param name="ct">A token to cancel the operation.</param>
    /// <returns>An <see cref="Task"/> representing the asynchronous update operation.</returns>
    public async Task UpdateAsync(
        IEnumerable<CameraId> cameraIds,
        bool includeOnHold = false,
        CancellationToken ct = default)
    {
        if (!this.isSubscribed || this.subscriptionCts == null)
        {
            return;
        }

        // The linked token is cancelled either by the caller or by Unsubscribe.
        var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(this.subscriptionCts.Token, ct);
        try
        {
            // Items are marked not ready before loading, so they stay unconfigurable until fresh
            // data replaces them.
            this.collectionManager.MarkNotReady(cameraIds);
            await loadCoordinator.LoadAsync(cameraIds, combinedCts.Token);
        }
        finally
        {
            combinedCts?.Dispose();
        }
    }

    /// <summary>
    /// Releases all resources used by the camera collection.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases resources used by the camera collection.
    /// </summary>
    /// <param name="disposing">True if disposing managed resources.</param>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        if (disposing)
        {
            // Unsubscribe comes first so that no cache or server event can schedule work on a
            // scheduler or coordinator that is already disposed.
            this.Unsubscribe();
            this.scheduler?.Dispose();
            this.loadCoordinator?.Dispose();
        }

        this.disposed = true;
    }

    private void CreatePlaceholders(IReadOnlyList<CameraModel> cameras)
    {
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            foreach (var camera in cameras)
            {
                // Cameras are matched by CameraId, so an existing view model is kept and never
                // duplicated. The check scans the whole collection for each camera.
                if (this.FirstOrDefault(vm => new CameraId(vm.Camera) == new CameraId(camera)) == null)
                {
                    var placeholder = this.GetInitialCameraModel(camera);
                    placeholder.IsReadyForConfiguration = false;
                    this.Add(placeholder);
                }
            }
        });
    }

    private bool IsAccessible(CameraModel camera)
    {
        // Comparing with false lets a null CheckCamera count as a pass.
        if (CheckCamera?.Invoke(camera) == false)
        {
            return false;
        }

        if (CheckPermissions == null)
        {
            return true;
        }

        try
        {
            var userPermissionCache = this.cacheService.GetCache<IUserPermissionCache>(camera.ServerId);
            var totalPermissions = userPermissionCache?.Permissions;

            // A missing cache, null permissions or NoPermissions excludes the camera without
            // calling CheckPermissions.
            return totalPermissions != null
                && totalPermissions != TotalUserPermissionsDto.NoPermissions
                && CheckPermissions.Invoke(totalPermissions);
        }
        catch (CacheNotFoundException ex)
        {
            // A server without a permission cache is logged and its cameras excluded, so the
            // exception never escapes the event handlers.
            Log.Warn(ex);
            return false;
        }
    }

    private static bool IsEnabled(CameraModel c)
    {
        // A camera counts only when its device is network-active and the camera itself is enabled.
        return c.Device.NetworkStatus == NetworkStatus.Active && c.IsEnabled;
    }

    private void OnCamerasAdded(object? _, CamerasAddedEventArgs e)
    {
        if (!this.isSubscribed)
        {
            return;
        }

        // Cameras already present are skipped, so a repeated add event creates no second
        // placeholder.
        var newCameras = e.Cameras
            .Where(c => c.UserPrivileges.HasAccess && this.IsAccessible(c) && !this.Any(vm => new CameraId(vm.Camera) == new CameraId(c)))
            .ToList();

        if (newCameras.Any())
        {
            this.CreatePlaceholders(newCameras);

            var cameraIds = newCameras.Select(c => new CameraId(c)).ToList();
            this.scheduler.ScheduleImmediate(cameraIds);
        }
    }

    private void OnCamerasChanged(object? _, CamerasChangedEventArgs e)
    {
        if (!this.isSubscribed)
        {
            return;
        }

        // Changes are followed only for accessible cameras that are enabled. They use Schedule
        // rather than the ScheduleImmediate used for additions and reconnects.
        var cameraIds = e.Cameras
            .Where(c => c.UserPrivileges.HasAccess && this.IsAccessible(c) && IsEnabled(c))
            .Select(c => new CameraId(c))
            .ToList();

        if (cameraIds.Any())
        {
            this.scheduler.Schedule(cameraIds);
        }
    }

    private void OnCameraDeleted(object? _, CamerasDeletedEventArgs e)
    {
        if (!this.isSubscribed)
        {
            return;
        }

        foreach (var camera in e.Cameras)
        {
            this.collectionManager.OnCameraDeleted(camera);
        }
    }

    private void OnServerConnectionStateChanged(object? _, ServerConnectionStateChangedEventArgs e)
    {
        if (!this.isSubscribed)
        {
            return;
        }

        // Reload cameras when server reconnects
        if (e.NewConnectionState == ServerConnectionState.Connected
            && e.PreviousConnectionState == ServerConnectionState.Reconnecting)
        {
            // Only cameras of the reconnected server are reloaded, and only on a Reconnecting to
            // Connected transition.
            var serverCameras = this.cameraCacheService.AccessibleCameras
                .Where(c => c.ServerId == e.ServerId && this.IsAccessible(c))
                .Select(c => new CameraId(c))
                .ToList();

            if (serverCameras.Any())
            {
                Log.Info("Server {0} reconnected, reloading {1} cameras", e.ServerId, serverCameras.Count);

                // Mark cameras as not ready during reconnection
                this.collectionManager.MarkNotReady(serverCameras);

                // Force immediate update
                this.scheduler.ScheduleImmediate(serverCameras);
            }
        }
    }

    private void OnBatchReady(IReadOnlyCollection<CameraId> cameraIds)
    {
        if (!this.isSubscribed || this.subscriptionCts == null)
        {
            return;
        }

        // The load is not awaited; any fault is handed to CrashOnFaulted.
        this.loadCoordinator.LoadAsync(cameraIds, this.subscriptionCts.Token).CrashOnFaulted();
    }

    private void OnCameraLoaded(CameraId cameraId, T model)
    {
    }

    private void OnCameraLoadFailed(CameraId cameraId, Exception ex)
    {
        Log.Error("Failed to load camera {0}: {1}", cameraId, ex);
    }

    private void OnLoadingStateChanged(bool isLoading)
    {
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            // Set on the UI thread because it raises property change notifications.
            this.IsLoading = isLoading;

            // Loaded is raised once per subscription, on the first switch to not loading while the
            // collection holds at least one item.
            if (!this.isInitialLoadComplete && !isLoading && this.Count() > 0)
            {
                this.isInitialLoadComplete = true;
                this.Loaded?.Invoke(this, EventArgs.Empty);
            }
        });
    }
}
