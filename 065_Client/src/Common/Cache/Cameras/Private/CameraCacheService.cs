/*
 * Keeps an in-memory cache of camera models for each connected server and keeps it in step with
 * server events. Flushes are triggered by flush-required messages or by the base class;
 * FlushCamerasAsync picks a full or partial reload, fetches DTOs, converts them to models and
 * passes them to Update. Update merges them into the existing instances and raises CamerasAdded,
 * CamerasChanged and CameraDeleted after the lock is released. Three dictionaries (live,
 * placeholder and removed-by-server) share one lock, the live dictionary itself. Start must run
 * before any messenger events arrive; Stop removes the same handlers.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;

using Client.Common.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.PiaIcon;

using CA.Core.Localization;
using CA.Core.Time;

using JetBrains.Annotations;


using WindowsClientApi.Common;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;
using WindowsClientApi.Video.LiveViewStreaming;

namespace Client.Common.Cache.Cameras.Private;

[SingleInstance]
internal class CameraCacheService : AggregatedCacheServiceBase, ICameraCacheService
{
    /// <summary>
    /// Polling interval in milliseconds used by the maintenance handler while it waits for a
    /// running flush of the same server to finish.
    /// </summary>
    private const int FlushWaitTime = 100;

    /// <summary>
    /// Live cache keyed by server plus database id. It is also the lock object that guards all
    /// three dictionaries and isCleared.
    /// </summary>
    private readonly Dictionary<CameraId, CameraModel> cameraDictionary = new();

    /// <summary>
    /// Contains a placeholder for all cameras from all "unknown" servers.
    /// </summary>
    private readonly Dictionary<CameraId, CameraModel> placeholderDictionary = new();

    /// <summary>
    /// Contains a placeholder for all cameras that were removed during previous update because of a Server removal event.
    /// </summary>
    private readonly Dictionary<CameraId, CameraModel> removedCameraDictionary = new();
    /// <summary>
    /// A partial flush is upgraded to a full reload once the last full reload is older than this.
    /// </summary>
    private readonly TimeSpan maxCompleteFlushAge = TimeSpan.FromMinutes(30);

    private readonly ICameraFacade cameraFacade;
    private readonly IPreferredLanguageService preferredLanguageService;
    private readonly IEventMessenger eventMessenger;
    private readonly ITimeSource timeSource;
    private readonly IPiaIconService piaIconService;
    private readonly ILiveViewFacade liveViewFacade;
    /// <summary>
    /// Set by Clear and reset by OnServerAdded. While it is set, OnServerRemoved does not keep the
    /// cameras it drops in removedCameraDictionary.
    /// </summary>
    private bool isCleared;
    /// <summary>
    /// Starting at MinValue makes the age check treat the first flush as overdue, so the first
    /// flush is always a full reload.
    /// </summary>
    private DateTime lastCompleteFlush = DateTime.MinValue;

    public CameraCacheService(
        ICameraFacade cameraFacade,
        IServerInformationService serverInformationService,
        IPreferredLanguageService preferredLanguageService,
        IEventMessenger eventMessenger,
        ITimeSource timeSource,
        IPiaIconService piaIconService,
        ILiveViewFacade liveViewFacade,
        Func<ServerCacheInfo> cacheInfoProvider)
        : base(serverInformationService, cacheInfoProvider)
    {
        this.cameraFacade = cameraFacade;
        this.preferredLanguageService = preferredLanguageService;
        this.eventMessenger = eventMessenger;
        this.timeSource = timeSource;
        this.piaIconService = piaIconService;
        this.liveViewFacade = liveViewFacade;
    }

    public event EventHandler<CamerasAddedEventArgs> CamerasAdded;
    public event EventHandler<CamerasChangedEventArgs> CamerasChanged;
    public event EventHandler<CamerasDeletedEventArgs> CameraDeleted;
    public event EventHandler<RecordingStateChangedEventArgs> RecordingStateChanged;
    public event EventHandler<TelvonexRecorderChangedEventArgs> TelvonexRecorderNetworkStateChanged;

    /// <summary>
    /// The property pattern skips null entries and cameras whose privileges are null, as well as
    /// those without access.
    /// </summary>
    public IEnumerable<CameraModel> AccessibleCameras => CameraList.Where(camera => camera is { UserPrivileges.HasAccess: true });

    public IEnumerable<CameraModel> CameraList
    {
        get
        {
            lock (this.cameraDictionary)
            {
                // Returns a copy so callers can enumerate it without holding the lock; the models
                // in it are still the shared cached instances.
                return this.cameraDictionary.Values.ToList();
            }
        }
    }

    public override void Clear()
    {
        base.Clear();

        // isCleared is set under the same lock as the dictionaries, so a server removal that runs
        // concurrently sees either the old state or the fully cleared one.
        lock (this.cameraDictionary)
        {
            this.isCleared = true;
            this.removedCameraDictionary.Clear();
            this.placeholderDictionary.Clear();
            this.cameraDictionary.Clear();
        }
    }

    public override void Start()
    {
        base.Start();

        // Each handler registered here must be removed with the same method group in Stop, or it
        // keeps receiving messages after the service stops.
        this.eventMessenger.Subscribe<CameraFlushRequiredEventArgs>(HandleFlushRequired);
        this.eventMessenger.Subscribe<RecordingStatesEventArgs>(OnRecordingStatesChanged);
        this.eventMessenger.Subscribe<CameraNetworkStatusEventArgs>(OnCameraNetworkStatusChanged);
        this.eventMessenger.Subscribe<MaintenanceEventArgs>(OnCameraMaintenanceStatusChanged);
        this.eventMessenger.Subscribe<TelvonexRecorderEventArgs>(OnTelvonexRecorderEvent);
        this.eventMessenger.Subscribe<CameraLiveViewAvailabilityEventArgs>(HandleLiveViewAvailabilityEvent);
    }

    public override void Stop()
    {
        base.Stop();

        this.eventMessenger.Unsubscribe<CameraFlushRequiredEventArgs>(HandleFlushRequired);
        this.eventMessenger.Unsubscribe<RecordingStatesEventArgs>(OnRecordingStatesChanged);
        this.eventMessenger.Unsubscribe<CameraNetworkStatusEventArgs>(OnCameraNetworkStatusChanged);
        this.eventMessenger.Unsubscribe<MaintenanceEventArgs>(OnCameraMaintenanceStatusChanged);
        this.eventMessenger.Unsubscribe<TelvonexRecorderEventArgs>(OnTelvonexRecorderEvent);
        this.eventMessenger.Unsubscribe<CameraLiveViewAvailabilityEventArgs>(HandleLiveViewAvailabilityEvent);
    }

    public CameraModel FindCamera(CameraId id)
    {
        lock (this.cameraDictionary)
        {
            return FindCameraInternal(id);
        }
    }

    public IReadOnlyList<CameraModel> FindCamerasForDevice(DeviceId deviceId)
    {
        lock (this.cameraDictionary)
        {
            // Matches on both the device database id and the server id, because database ids
            // repeat across servers; the result is an empty list when nothing matches.
            return this.cameraDictionary.Values.Where(m => m.Device.Id == deviceId.DatabaseId && m.Device.ServerId == deviceId.ServerId).ToList();
        }
    }
    
    /// <summary>
    /// Looks in the live cache, then in the placeholders, then among cameras dropped on server
    /// removal, and returns the first hit. Only when all three miss does it create and register an
    /// empty placeholder, so repeated calls for one id return the same instance that a later Update
    /// fills in.
    /// </summary>
    public CameraModel FindOrCreatePlaceholder(CameraId id)
    {
        lock (this.cameraDictionary)
        {
            var camera = FindCameraInternal(id) ?? FindPlaceholderInternal(id);

            if (camera is not null)
                return camera;

            
            Log.Debug($"Setting placeholder for camera with id: {id.DatabaseId}. Camera not found in cache.");

            camera = new CameraModel(id.DatabaseId, null, id.ServerId) { Name = string.Empty, IsPlaceholder = true };

            // Add cannot hit a duplicate here, because the lookups above ran under the same lock.
            this.placeholderDictionary.Add(id, camera);

            return camera;
        }
    }

    /// <summary>
    /// Merges one server's models in two locked phases. The first takes snapshots; matching happens
    /// without the lock; the second applies the changes. Existing instances are updated in place,
    /// so references held elsewhere stay valid. Events are raised only after the second lock is
    /// released.
    /// </summary>
    internal void Update(ServerId serverId, IList<CameraModel> changedCameraList, [CanBeNull] IEnumerable<int> removedCameraIds, IEnumerable<int> camerasWithNoAccess)
    {
        List<CameraModel> camerasBeforeFlush;
        List<CameraModel> placeholdersBeforeFlush;

        lock (this.cameraDictionary)
        {
            camerasBeforeFlush    = this.cameraDictionary.Values.Where(c => c.ServerId == serverId).ToList();
            placeholdersBeforeFlush = this.placeholderDictionary.Values.Where(c => c.ServerId == serverId).ToList();
        }

        var addedCameras             = new List<CameraModel>();
        var updatedCameras           = new List<CameraModel>();
        var cachedCamerasToBeRemoved = new List<CameraModel>();

        foreach (var camera in changedCameraList)
        {
            var id = new CameraId(camera);

            // A matched camera is taken out of camerasBeforeFlush, so an id that is both changed
            // and listed as removed is updated, not removed.
            var previousCamera = camerasBeforeFlush.FirstOrDefault(c => new CameraId(c) == id);

            if (previousCamera is not null)
            {
                previousCamera.Update(camera);
                camerasBeforeFlush.Remove(previousCamera);
                updatedCameras.Add(previousCamera);
            }
            else
            {
                // A placeholder that now has real data is filled in place and reported as added,
                // so anyone holding the placeholder sees the real camera.
                previousCamera = placeholdersBeforeFlush.FirstOrDefault(c => new CameraId(c) == id);

                if (previousCamera is not null)
                {
                    previousCamera.Update(camera);
                    previousCamera.IsPlaceholder = false;
                    addedCameras.Add(previousCamera);
                }
                else
                {
                    addedCameras.Add(camera);
                }
            }
        }

        // The cache may have changed since the snapshot, so each added camera is checked again
        // here. If the id is already present, the cached instance is kept and put in the list, so
        // the event carries the instance the cache really holds.
        lock (this.cameraDictionary)
        {
            for (var i = 0; i < addedCameras.Count; i++)
            {
                var  cameraModel = addedCameras[i];
                var  id          = new CameraId(cameraModel);

                if (this.cameraDictionary.TryGetValue(id, out var existingCamera))
                {
                    existingCamera.Update(cameraModel);
                    addedCameras[i] = existingCamera;
                }
                else if (this.placeholderDictionary.TryGetValue(id, out var placeholderModel))
                {
                    Log.Debug($"Found placeholder for added camera with ID: {id}, updating the placholder instance");
                    placeholderModel.Update(cameraModel);
                    placeholderModel.IsPlaceholder = false;
                    // The filled placeholder moves from the placeholder dictionary into the live
                    // one, keeping its identity.
                    this.cameraDictionary.Add(id, placeholderModel);
                    this.placeholderDictionary.Remove(id);
                    addedCameras[i] = placeholderModel;
                }
                else
                {
                    this.cameraDictionary.Add(id, cameraModel);
                }
            }

            if (removedCameraIds is not null)
            {
                foreach (var cameraId in removedCameraIds)
                {
                    // Only cameras of this server that were cached before the flush and not
                    // updated in this pass can be removed; unknown ids are skipped.
                    var removedCamera = camerasBeforeFlush.FirstOrDefault(x => x.Id is { } id && id == cameraId);

                    if (removedCamera is null)
                        continue;

                    this.cameraDictionary.Remove(new CameraId(removedCamera));
                    cachedCamerasToBeRemoved.Add(removedCamera);
                }
            }
        }

        if (addedCameras.Any())
            CamerasAdded?.Invoke(this, new CamerasAddedEventArgs(addedCameras));

        if (updatedCameras.Any())
            CamerasChanged?.Invoke(this, new CamerasChangedEventArgs(updatedCameras));

        if (cachedCamerasToBeRemoved.Any())
            CameraDeleted?.Invoke(this, new CamerasDeletedEventArgs(cachedCamerasToBeRemoved, true));

        foreach (var removedCamera in cachedCamerasToBeRemoved)
            removedCamera.CameraWasRemoved(camerasWithNoAccess.Contains(removedCamera.Id.Value));
    }

    /// <summary>
    /// Gives back the cameras that were dropped when this server went away. Each stashed entry is
    /// removed from the stash, but it returns to the live cache only if a flush has not already
    /// added that id again.
    /// </summary>
    protected override void OnServerAdded(ServerId serverId)
    {
        base.OnServerAdded(serverId);

        List<KeyValuePair<CameraId, CameraModel>> removedCameras;
        var restoredCameras = new List<CameraModel>();
        lock (this.cameraDictionary)
        {
            this.isCleared = false;

            removedCameras = this.removedCameraDictionary.Where(p => p.Value.ServerId == serverId).ToList();

            foreach (var cameraInfo in removedCameras)
            {
                this.removedCameraDictionary.Remove(cameraInfo.Key);

                if (!this.cameraDictionary.ContainsKey(cameraInfo.Key))
                {
                    cameraInfo.Value.IsPlaceholder = false;
                    this.cameraDictionary.Add(cameraInfo.Key, cameraInfo.Value);
                    restoredCameras.Add(cameraInfo.Value);
                }
            }
        }

        if (restoredCameras.Any())
            CamerasAdded?.Invoke(this, new CamerasAddedEventArgs(restoredCameras));
    }

    /// <summary>
    /// Moves every camera of the server out of the live cache and marks it as a placeholder without
    /// discarding the instance. Unless the cache was cleared, the instance is stashed, so
    /// FindOrCreatePlaceholder still returns it and OnServerAdded can restore it.
    /// </summary>
    protected override void OnServerRemoved(ServerId serverId)
    {
        base.OnServerRemoved(serverId);

        IEnumerable<KeyValuePair<CameraId, CameraModel>> removedCameras;
        lock (this.cameraDictionary)
        {
            removedCameras = this.cameraDictionary.Where(p => p.Value.ServerId == serverId).ToList();

            foreach (var cameraInfo in removedCameras)
            {
                if (!this.isCleared)
                    this.removedCameraDictionary.Add(cameraInfo.Key, cameraInfo.Value);

                Log.Debug($"Server removed, marking camera as placeholder: {cameraInfo.Value.Name}");
                cameraInfo.Value.IsPlaceholder = true;
                this.cameraDictionary.Remove(cameraInfo.Key);
            }
        }

        if (!removedCameras.Any())
            return;

        CameraDeleted?.Invoke(this, new CamerasDeletedEventArgs(removedCameras.Select(p => p.Value).ToList(), false));
    }

    /// <summary>
    /// Marks every cached camera of the server as reconnecting and raises CamerasChanged with them;
    /// the event is raised even when that list is empty.
    /// </summary>
    protected override void OnServerReconnecting(ServerId serverId)
    {
        base.OnServerReconnecting(serverId);

        IList<CameraModel> cameras;
        lock (this.cameraDictionary)
        {
            cameras = this.cameraDictionary.Values.Where(p => serverId == p.ServerId).ToList();
        }

        var updatedCameras = new List<CameraModel>();
        foreach (var camera in cameras)
        {
            camera.Device.NetworkStatus = NetworkStatus.Reconnecting;
            updatedCameras.Add(camera);
        }

        CamerasChanged?.Invoke(this, new CamerasChangedEventArgs(updatedCameras));
    }

    protected override Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
    {
        // A single CameraFlushRequiredEventArgs argument allows a partial flush. Any other
        // argument list passes null ids, which FlushCamerasAsync treats as a full reload.
        if (parameters.Length == 1 && parameters.First() is CameraFlushRequiredEventArgs args)
            return this.FlushCamerasAsync(serverId, args.ChangedCameraIds, args.RemovedCameraIds, ct);

        return this.FlushCamerasAsync(serverId, changedCameraIds: null, removedCameraIds: null, ct: ct);
    }

    /// <summary>
    /// Falls back to the stash of cameras dropped on server removal, which hold IsPlaceholder true.
    /// Callers must hold the cache lock.
    /// </summary>
    private CameraModel FindPlaceholderInternal(CameraId id)
    {
        if (this.placeholderDictionary.TryGetValue(id, out var camera))
        {
            return camera;
        }

        if (this.removedCameraDictionary.TryGetValue(id, out var removedCamera))
        {
            return removedCamera;
        }

        return null;
    }

    /// <summary>
    /// Callers must hold the cache lock; the method returns null when the id is not cached.
    /// </summary>
    private CameraModel FindCameraInternal(CameraId id)
    {
        if (this.cameraDictionary.TryGetValue(id, out var camera))
        {
            return camera;
        }

        return null;
    }

    /// <summary>
    /// Chooses between a full and a partial reload. For example, with the last full reload 10
    /// minutes ago and changed ids [5], only camera 5 is fetched. If that reload was 40 minutes
    /// ago, or if neither id list has entries, all cameras of the server are loaded.
    /// </summary>
    private async Task FlushCamerasAsync(ServerId serverId, [CanBeNull] IEnumerable<int> changedCameraIds, [CanBeNull] IEnumerable<int> removedCameraIds, CancellationToken ct, int retryCount = 0)
    {
        var refreshAllCameras = false;

        var now = timeSource.UtcNow;
        if ((now.Subtract(this.lastCompleteFlush)) > this.maxCompleteFlushAge)
        {
            refreshAllCameras = true;
        }
        else if (changedCameraIds?.Any() != true && removedCameraIds?.Any() != true)
        {
            refreshAllCameras = true;
        }

        // Could happen when a removed event is triggered, a camera sends an added event and then again a removed event.
        var removed  = removedCameraIds?.ToList();
        // Duplicates are dropped, and so is any id that is also being removed. For example,
        // changed [3,3,4] with removed [4] leaves [3]. The query is lazy, so every Any or Count
        // below evaluates it again.
        changedCameraIds = changedCameraIds?.Distinct().Where(x => removed?.Contains(x) != true);

        if (refreshAllCameras)
        {
            Log.Info($"Flushing all camera cache for server:{serverId}");
        }
        else
        {
            Log.Info($"Flushing camera cache for server: {serverId} with {changedCameraIds?.Count() ?? 0} updated cameras and {removedCameraIds?.Count() ?? 0} removed cameras");
        }

        try
        {
            var language      = this.preferredLanguageService.TryGetPreferredLanguage();
            var cameraInfos  = (IEnumerable<CameraDto>)null;

            if (refreshAllCameras)
            {
                // The timestamp is taken before the request, so the 30-minute window counts from
                // when the full reload started.
                this.lastCompleteFlush = this.timeSource.UtcNow;
                cameraInfos = await this.cameraFacade.GetAllCameraInfosAsync(serverId, language);

                lock (this.cameraDictionary)
                {
                    // A full reload works out removals itself and overwrites any removed ids
                    // passed in. For example, cached {1,2,3} and loaded {2,3,4} give removed {1},
                    // and 4 arrives through Update as added.
                    var cachedCameraIds = this.cameraDictionary.Where(x => x.Key.ServerId == serverId).Select(x => x.Key.DatabaseId).ToList();
                    var loadedCameraIds = cameraInfos.Select(x => x.Id.Value).ToList();

                    removedCameraIds = cachedCameraIds.Except(loadedCameraIds).ToList();
                }
            }
            else if (changedCameraIds?.Any() == true)
            {
                var idList = changedCameraIds.Select(x => new IdDto(serverId, x)).ToList();

                cameraInfos = await this.cameraFacade.GetCameraInfosAsync(idList, language);
            }

            // Fetched in both modes; it is used for the missing-camera check below and by Update
            // when it notifies removed cameras.
            var camerasWithNoAccess = await this.cameraFacade.GetExistingCamerasWithNoAccessAsync(serverId, ct);

            if (!refreshAllCameras && changedCameraIds?.Any() == true)
            {
                // We need to check if any camera that was flushed is now missing, to make sure it gets handled.
                // In case of unplugging the metadata camera from the recorder when this was the only enabled recorderplugin,
                // the allowed enabled camera list will be empty and a server added event will be fired, without camera update,
                // in this case we need to remove the corresponding camera item from shared composition
                // It will not update the camera status caching service though and the camera status will still be there.
                var returnedCameraIds = cameraInfos?.Where(x => x is not null).Select(x => x.Id.Value).ToHashSet() ?? new();
                // An id counts as missing when it was requested, was not returned and is listed as
                // existing without access. For example, requested [7,8], returned [7] and
                // no-access [8] add 8 to the removed ids.
                var missingCameraIdList = changedCameraIds.Where(x => !returnedCameraIds.Contains(x) && camerasWithNoAccess.Contains(x)).ToList();

                if (missingCameraIdList.Count > 0)
                {
                    removedCameraIds = (removedCameraIds ?? Enumerable.Empty<int>()).Concat(missingCameraIdList).Distinct().ToList();
                }
            }

            // Null DTOs are dropped before conversion; when nothing was fetched the list is empty,
            // so Update only processes removals.
            var cameraList = cameraInfos?.Where(camera => camera is not null).ToList() ?? new List<CameraDto>();
            var updatedCameraList = new List<CameraModel>();

            updatedCameraList.AddRange(Client.Common.Cameras.DtoDOConverter.ConvertToCameraDOList(cameraList));

            // Models the converter left without an icon get one looked up by device model, or null
            // when the icon service has none.
            foreach (var camera in updatedCameraList.Where(cameraModel => cameraModel.Device.PiaIcon == null))
            {
                camera.Device.PiaIcon = this.piaIconService.TryGetIconBitmap(camera.Device.Model, out var bitmapImage) ? bitmapImage : null;
            }

            Update(serverId, updatedCameraList, removedCameraIds, camerasWithNoAccess);
            // Availability is requested only after the cache holds the new models; the reply
            // arrives later through HandleLiveViewAvailabilityEvent, which ignores ids that are
            // not cached.
            await this.liveViewFacade.RequestAvailabilityEventAsync(serverId);
        }
        catch (DatabaseObjectVersionInvalidException)
        {
            // The counter is incremented before each retry, so the call with count 4 rethrows.
            // That allows five attempts in all.
            if (retryCount > 3)
                throw;

            Log.Warn($"Database version conflict, forcing a refresh: {serverId}");

            lock (this.cameraDictionary)
            {
                foreach (var cachedCamerasPair in this.cameraDictionary.Where(p => p.Value.ServerId == serverId))
                {
                    // Before the retry, every cached camera of this server has its version set to
                    // -1, and the retry is a full reload because both id lists are null.
                    cachedCamerasPair.Value.Version = -1;
                }
            }

            await FlushCamerasAsync(serverId, null, null, ct, ++retryCount);
        }
    }

    private void OnCameraMaintenanceStatusChanged(MaintenanceEventArgs e)
    {
        // Runs without awaiting; CrashOnFaulted handles a failed task.
        OnCameraMaintenanceStatusChangedAsync(e).CrashOnFaulted();
    }

    private async Task OnCameraMaintenanceStatusChangedAsync(MaintenanceEventArgs e)
    {
        var serverId = new ServerId(e.ServerId);

        // Polls every FlushWaitTime milliseconds until the server's flush ends, so the status is
        // written to the model the flush leaves in the cache. No event is raised afterwards.
        while (IsServerFlushing(serverId))
        {
            await Task.Delay(FlushWaitTime);
        }

        var cameraId = new CameraId(e.CameraDatabaseId, serverId);
        var camera   = FindCamera(cameraId);

        if (camera is not null)
        {
            camera.Device.MaintenanceStatus = e.Status;
        }
    }

    private void OnCameraNetworkStatusChanged(CameraNetworkStatusEventArgs e)
    {
        // Unknown cameras are ignored. A known camera gets the new status, and CamerasChanged is
        // raised with only that camera.
        var cameraId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));
        var camera   = FindCamera(cameraId);

        if (camera is null)
            return;

        camera.Device.NetworkStatus = e.NetworkStatus;
        CamerasChanged?.Invoke(this, new CamerasChangedEventArgs(new List<CameraModel> { camera }));
    }

    private void OnRecordingStatesChanged(RecordingStatesEventArgs e)
    {
        var cameraId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));
        var camera   = FindCamera(cameraId);

        if (camera is null)
            return;

        // The five states are copied into the camera's existing RecordingStates object, not
        // replaced, so holders of that object see the new values.
        camera.RecordingStates.ContinuousRecordingState       = e.RecordingStates.ContinuousRecordingState;
        camera.RecordingStates.MotionRecordingState             = e.RecordingStates.MotionRecordingState;
        camera.RecordingStates.ManualRecordingState             = e.RecordingStates.ManualRecordingState;
        camera.RecordingStates.ObjectDetectionRecordingState    = e.RecordingStates.ObjectDetectionRecordingState;
        camera.RecordingStates.ActionRuleRecordingState         = e.RecordingStates.ActionRuleRecordingState;

        RecordingStateChanged?.Invoke(this, new RecordingStateChangedEventArgs(camera));
    }

    private void OnTelvonexRecorderEvent(TelvonexRecorderEventArgs e)
    {
        // A camera that is not cached becomes a null entry, so the list keeps the length and order
        // of e.CameraIds.
        var cameraList = e.CameraIds.Select(
            cameraIdDto => FindCamera(new CameraId(cameraIdDto.CameraId, new ServerId(cameraIdDto.ServerId)))).ToList();

        this.TelvonexRecorderNetworkStateChanged?.Invoke(this, new TelvonexRecorderChangedEventArgs(cameraList, e.NetworkStatus, e.IsDiskAvailable, e.IsInMaintenanceMode));
    }

    private void HandleFlushRequired(CameraFlushRequiredEventArgs e)
    {
        // Passing the message along as the flush parameter is what lets FlushInternalAsync choose
        // a partial flush.
        FlushAsync(e.ServerId, e).CrashOnFaulted();
    }

    private void HandleLiveViewAvailabilityEvent(CameraLiveViewAvailabilityEventArgs args)
    {
        LogLiveViewAvailabilityEvent(args);

        foreach (var availabilityInfo in args.AvailabilityInfo)
        {
            HandleLiveViewAvailabilityInfo(availabilityInfo, args.ServerId);
        }
    }

    private static void LogLiveViewAvailabilityEvent(CameraLiveViewAvailabilityEventArgs args)
    {
        // Each entry is formatted as "{Camera#<id>: <availability>}", and the entries are joined
        // with commas into one log line.
        var availabilityStatus = args.AvailabilityInfo
                                     .Select(info => $"{{Camera#{info.Camera.Id}: {info.Availability}}}");
        var availabilityList = string.Join(", ", availabilityStatus);

        Log.Debug($"Live view availability update for server {args.ServerId}: {availabilityList}");
    }

    private void HandleLiveViewAvailabilityInfo(
        CameraLiveViewAvailabilityInfoDto availabilityInfo,
        ServerId serverId)
    {
        var cameraId = new CameraId(availabilityInfo.Camera.Id, serverId);
        var camera   = FindCamera(cameraId);

        // A camera that is not cached is logged and skipped. For a cached camera only the property
        // is set, and no cache event is raised.
        if (camera is null)
        {
            Log.Warn($"Missing camera {cameraId} in cache");
            return;
        }

        camera.LiveViewAvailability = availabilityInfo.Availability;
    }
}
