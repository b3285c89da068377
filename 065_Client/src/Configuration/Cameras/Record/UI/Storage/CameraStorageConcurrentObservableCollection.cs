/*
 * Loads recording-storage data for a batch of cameras and turns it into view models for the base
 * collection. The overrides supply a blank placeholder per camera, copy loaded values onto an
 * existing item, and load a batch. LoadCameraDataAsync makes one aggregate request for the batch.
 * Each result arrives through a callback, which builds a populated view model and passes it to
 * onCameraLoaded. After the results are awaited, each camera with an id that got no result
 * receives a default model, unless the load was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Storage.Management.Data;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CA.Core.Remoting;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using EdgeStorageStatus = WindowsClientApi.Video.Recording.EdgeStorageStatus;

namespace Client.Configuration.Cameras.Record.UI.Storage;

public class CameraStorageConcurrentObservableCollection : CameraConcurrentObservableBaseCollection<CameraRecordingStorageViewModel>
{
    /// <summary>
    /// Source of the per-camera storage aggregates requested in LoadCameraDataAsync.
    /// </summary>
    private readonly ICameraRecordingStorageAggregateService storageAggregateService;
    /// <summary>
    /// Factory for fresh view models; every path that produces a model (placeholder, loaded or
    /// default) starts from its output.
    /// </summary>
    private readonly Func<CameraModel, CameraRecordingStorageViewModel> modelProvider;

    public CameraStorageConcurrentObservableCollection(ICacheService cacheService,
        ICameraCacheService cameraCacheService, ICameraRecordingStorageAggregateService storageAggregateService,
        IServerInformationService serverInformationService, IDispatcherService dispatcherService,
        Func<CameraModel, CameraRecordingStorageViewModel> modelProvider)
        : base(cacheService, cameraCacheService, serverInformationService, dispatcherService)
    {
        this.storageAggregateService = storageAggregateService;
        this.modelProvider = modelProvider;
    }

    /// <summary>
    /// Placeholder state before any data arrives: empty storage, no bitrate or storage info,
    /// unknown edge status, and not ready for configuration. Only this method sets
    /// IsReadyForConfiguration.
    /// </summary>
    protected override CameraRecordingStorageViewModel GetInitialCameraModel(CameraModel camera)
    {
        var model = modelProvider(camera);
        model.IsReadyForConfiguration = false;
        model.RecordingStorage = CameraRecordingStorageModel.Empty;
        model.AverageBitrateValues = null;
        model.CameraStorageInfo = null;
        model.EdgeStorageStatus = EdgeStorageStatus.Unknown;
        model.CanRecordToTelvonexRecorder = false;
        return model;
    }

    /// <summary>
    /// Copies the five loaded storage properties onto the existing item. IsReadyForConfiguration is
    /// not among them, so the existing item keeps its own value.
    /// </summary>
    protected override void UpdateItem(CameraRecordingStorageViewModel oldItem,
        CameraRecordingStorageViewModel newItem)
    {
        oldItem.RecordingStorage = newItem.RecordingStorage;
        oldItem.AverageBitrateValues = newItem.AverageBitrateValues;
        oldItem.CameraStorageInfo = newItem.CameraStorageInfo;
        oldItem.EdgeStorageStatus = newItem.EdgeStorageStatus;
        oldItem.CanRecordToTelvonexRecorder = newItem.CanRecordToTelvonexRecorder;
    }

    /// <summary>
    /// Returns at once for a null or empty batch, or one whose cameras all lack ids. Cameras
    /// without an id are never requested and never receive a default model.
    /// </summary>
    protected override async Task LoadCameraDataAsync(IReadOnlyList<CameraModel> cameras,
        Action<CameraRecordingStorageViewModel> onCameraLoaded, CancellationToken ct)
    {
        if (cameras == null || cameras.Count == 0)
            return;

        // The whole batch is treated as one server: this id is used in the log lines and for every
        // StorageModel built from capacity data.
        var serverId = cameras[0].ServerId;
        Log.Debug("Loading storage data for {0} cameras on server {1}", cameras.Count, serverId);

        var cameraIds = cameras.Where(c => c.Id.HasValue)
            .Select(c => new CameraId(c))
            .ToList();

        if (cameraIds.Count == 0)
        {
            Log.Warn("No valid camera IDs found in batch for server {0}", serverId);
            return;
        }

        // ToDictionary throws if two cameras share an id. That throw happens outside the try
        // below, so it reaches the caller.
        var cameraById = cameras
            .Where(c => c.Id.HasValue)
            .ToDictionary(c => c.Id!.Value);

        // Ids that got a callback. It is read after the results are awaited to find cameras that
        // still need a default model.
        var camerasWithData = new HashSet<int>();

        // Runs once per received aggregate. Each DTO is reduced to lookup tables, and a single
        // view model is built for the camera it names.
        var results = new RemoteResults<CameraRecordingStorageAggregateDto>(dto =>
        {
            // Results arriving after cancellation are dropped without producing any model.
            if (ct.IsCancellationRequested)
            {
                Log.Debug("Ignoring storage callback for camera {0} - operation cancelled", dto.CameraId);
                return;
            }

            try
            {
                if (dto.CameraId <= 0)
                {
                    Log.Warn("Received storage aggregate without valid camera id (dto.CameraId={0})",
                        dto.CameraId);
                    return;
                }

                if (!cameraById.TryGetValue(dto.CameraId, out var camera))
                {
                    Log.Warn("Received storage data for unknown camera {0}", dto.CameraId);
                    return;
                }

                // Recorded before processing, so a camera whose DTO throws below is not given a
                // second default by the post-await pass. The catch already supplied one.
                camerasWithData.Add(dto.CameraId);

                // Bitrate entries are grouped by their own CameraId. A group is later matched by
                // camera id alone, without the server.
                var averageBitrateDictionary = new Dictionary<int, IGrouping<int, AverageBitrateValuesDto>>();
                if (dto.AverageBitrateValues != null)
                {
                    averageBitrateDictionary = dto.AverageBitrateValues
                        .GroupBy(x => x.CameraId)
                        .ToDictionary(g => g.Key);
                }

                // Keyed by camera id and server. A repeated key keeps the last entry, and the same
                // holds for the recorder and edge tables below.
                var storageInfoDictionary = new Dictionary<CameraId, CameraStorageInfoDto>();
                if (dto.CameraStorageInfos != null)
                {
                    foreach (var csid in dto.CameraStorageInfos)
                        storageInfoDictionary[new CameraId(csid.CameraId, csid.ServerId)] = csid;
                }

                var recorderSupportedDictionary = new Dictionary<CameraId, bool>();
                if (dto.TelvonexRecorderSupportedCameras != null)
                {
                    foreach (var csid in dto.TelvonexRecorderSupportedCameras)
                        recorderSupportedDictionary[new CameraId(csid.CameraId.Id, csid.ServerId)] =
                            csid.IsSupportedByTelvonexRecorder;
                }

                var cameraRecordingStorageModels = new List<CameraRecordingStorageModel>();
                if (dto.RecordingStorages != null)
                {
                    // Capacity info is turned into StorageModels first, so each recording-storage
                    // DTO can be converted against the storages it refers to.
                    var storageModels = BuildStorageModels(dto.StorageCapacityInfos, serverId);
                    foreach (var crs in dto.RecordingStorages)
                    {
                        var cameraModel = AcsDtoDOConverter.ToModel(crs, storageModels);
                        cameraRecordingStorageModels.Add(cameraModel);
                    }
                }

                var edgeStorageStatusDictionary = new Dictionary<CameraId, EdgeStorageStatus>();
                if (dto.EdgeStorageResults != null)
                {
                    foreach (var ess in dto.EdgeStorageResults)
                        edgeStorageStatusDictionary[new CameraId(ess.CameraId, ess.ServerId)] = ess.Status;
                }

                var cameraViewModel = CreateCameraViewModel(
                    camera,
                    averageBitrateDictionary,
                    storageInfoDictionary,
                    recorderSupportedDictionary,
                    cameraRecordingStorageModels,
                    edgeStorageStatusDictionary);

                onCameraLoaded(cameraViewModel);
                Log.Trace("Camera {0} storage data loaded successfully", dto.CameraId);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A processing failure still yields a default model for a known camera, so the UI
                // is not left with only the placeholder.
                Log.Error("Failed to process storage data for camera {0}: {1}", dto.CameraId, ex);

                if (cameraById.TryGetValue(dto.CameraId, out var camera))
                {
                    var defaultViewModel = CreateDefaultCameraViewModel(camera);
                    onCameraLoaded(defaultViewModel);
                }
            }
        });

        try
        {
            // The request is issued first. Then the results are awaited, so camerasWithData
            // reflects the received callbacks before the fallback pass runs.
            await storageAggregateService.GetStorageAggregateAsync(cameraIds, results, ct);
            await results.WhenPostedAsync(ct);

            // Deferred query, evaluated when the loop runs after all results have been awaited.
            var camerasWithoutData = cameras.Where(c => c.Id.HasValue && !camerasWithData.Contains(c.Id.Value));
            foreach (var camera in camerasWithoutData)
            {
                if (ct.IsCancellationRequested)
                    break;

                Log.Debug("Camera {0} did not receive storage data - using default model", camera.Id);
                var defaultViewModel = CreateDefaultCameraViewModel(camera);
                onCameraLoaded(defaultViewModel);
            }

            Log.Debug("Completed loading storage data for {0} cameras on server {1}", cameras.Count, serverId);
        }
        catch (OperationCanceledException)
        {
            Log.Debug("Storage data load cancelled for server {0}", serverId);
            // Cancellation is rethrown rather than handled, and no default models are produced for
            // the remaining cameras.
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Any other failure gives a default model to every camera with an id that has no data
            // so far, stopping early if cancellation is requested.
            Log.Error("Failed to load storage data for server {0}: {1}", serverId, ex);

            foreach (var camera in cameras.Where(c => c.Id.HasValue && !camerasWithData.Contains(c.Id.Value)))
            {
                if (ct.IsCancellationRequested)
                    break;

                var defaultViewModel = CreateDefaultCameraViewModel(camera);
                onCameraLoaded(defaultViewModel);
            }
        }
    }

    /// <summary>
    /// Takes a fresh model from the factory and fills it from the per-batch lookup tables.
    /// </summary>
    private CameraRecordingStorageViewModel CreateCameraViewModel(CameraModel camera,
        Dictionary<int, IGrouping<int, AverageBitrateValuesDto>> averageBitrateDictionary,
        Dictionary<CameraId, CameraStorageInfoDto> storageInfoDictionary,
        Dictionary<CameraId, bool> recorderSupportedDictionary,
        IReadOnlyList<CameraRecordingStorageModel> cameraRecordingStorageModels,
        Dictionary<CameraId, EdgeStorageStatus> edgeStorageStatusDictionary)
    {
        var model = modelProvider(camera);
        PopulateCameraViewModel(model, camera, averageBitrateDictionary, storageInfoDictionary,
            recorderSupportedDictionary, cameraRecordingStorageModels, edgeStorageStatusDictionary);
        return model;
    }

    private void PopulateCameraViewModel(
        CameraRecordingStorageViewModel cameraRecordingStorageViewModel,
        CameraModel camera,
        Dictionary<int, IGrouping<int, AverageBitrateValuesDto>> averageBitrateDictionary,
        Dictionary<CameraId, CameraStorageInfoDto> storageInfoDictionary,
        Dictionary<CameraId, bool> recorderSupportedDictionary,
        IReadOnlyList<CameraRecordingStorageModel> cameraRecordingStorageModels,
        Dictionary<CameraId, EdgeStorageStatus> edgeStorageStatusDictionary)
    {
        // Storage is matched on both server and camera id. When no entry matches, only
        // RecordingStorage and EdgeStorageStatus are set, and the rest keep the factory's values.
        var cameraRecordingStorageModel =
            cameraRecordingStorageModels.FirstOrDefault(c =>
                c.ServerId == camera.ServerId && c.CameraId == camera.Id);

        if (cameraRecordingStorageModel != null)
        {
            cameraRecordingStorageViewModel.RecordingStorage = cameraRecordingStorageModel;

            // A camera without an id looks up key -1. Within its group, the first entry with
            // IsEnabled wins. For example, entries [disabled, enabled A, enabled B] give A, and a
            // group with no enabled entry gives null.
            cameraRecordingStorageViewModel.AverageBitrateValues = averageBitrateDictionary
                .TryGetValue(camera.Id ?? -1, out var averageBitrateValuesDto)
                ? averageBitrateValuesDto.FirstOrDefault(averageBitrate => averageBitrate.IsEnabled)
                : null;

            // Storage info is converted only when an entry exists for this camera and server and
            // the matched storage model has a non-null Storage. Otherwise it is null.
            cameraRecordingStorageViewModel.CameraStorageInfo =
                storageInfoDictionary.TryGetValue(new CameraId(camera.Id, camera.ServerId),
                    out var cameraStorageInfoDto)
                    && cameraRecordingStorageModel.Storage != null
                    ? AcsDtoDOConverter.ConvertToCameraStorageInfoModel(cameraStorageInfoDto,
                        cameraRecordingStorageModel)
                    : null;

            if (camera.Id.HasValue)
            {
                // True only when the camera has an entry and that entry says it is supported. A
                // missing entry counts as false.
                cameraRecordingStorageViewModel.CanRecordToTelvonexRecorder =
                    recorderSupportedDictionary.TryGetValue(new CameraId(camera.Id.Value, camera.ServerId),
                        out var canRecordToTelvonexRecorder)
                    && canRecordToTelvonexRecorder;
            }
            else
            {
                cameraRecordingStorageViewModel.CanRecordToTelvonexRecorder = false;
            }
        }
        else
        {
            cameraRecordingStorageViewModel.RecordingStorage = CameraRecordingStorageModel.Empty;
        }

        // Edge status is set in both branches, so a camera with no storage entry can still show an
        // edge status.
        cameraRecordingStorageViewModel.EdgeStorageStatus = GetEdgeStatusFromDict(edgeStorageStatusDictionary, camera);
    }

    /// <summary>
    /// Fallback model with the same empty values as the placeholder, but IsReadyForConfiguration is
    /// left as the factory gives it.
    /// </summary>
    private CameraRecordingStorageViewModel CreateDefaultCameraViewModel(CameraModel camera)
    {
        var model = modelProvider(camera);
        model.RecordingStorage = CameraRecordingStorageModel.Empty;
        model.AverageBitrateValues = null;
        model.CameraStorageInfo = null;
        // Passing null makes the status Unknown.
        model.EdgeStorageStatus = GetEdgeStatusFromDict(null, camera);
        model.CanRecordToTelvonexRecorder = false;
        return model;
    }

    /// <summary>
    /// Returns Unknown when the camera has no id, no table is given, or the table has no entry for
    /// this camera and server.
    /// </summary>
    private static EdgeStorageStatus GetEdgeStatusFromDict(
        Dictionary<CameraId, EdgeStorageStatus>? dict, CameraModel camera)
    {
        if (!camera.Id.HasValue)
            return EdgeStorageStatus.Unknown;
        if (dict == null || !dict.TryGetValue(new CameraId(camera.Id.Value, camera.ServerId), out var status))
            return EdgeStorageStatus.Unknown;
        return status;
    }

    /// <summary>
    /// Builds one StorageModel per capacity DTO, all tagged with the batch's server id. Null or
    /// empty input gives an empty list.
    /// </summary>
    private static IReadOnlyList<StorageModel> BuildStorageModels(
        IReadOnlyList<StorageCapacityDto>? storageCapacityInfos,
        ServerId serverId)
    {
        if (storageCapacityInfos == null || storageCapacityInfos.Count == 0)
            return new List<StorageModel>();

        var models = new List<StorageModel>(storageCapacityInfos.Count);

        foreach (var capacityDto in storageCapacityInfos)
        {
            var storageModel = new StorageModel(capacityDto.StorageId, null, serverId)
            {
                Capacity = capacityDto.TotalCapacity,
                MaxUsePercent = capacityDto.MaxUsePercent,
                StorageName = capacityDto.StorageName,
                IsTelvonexRecorder = capacityDto.IsTelvonexRecorder,
                RecorderFirmwareVersion = capacityDto.RecorderFirmwareVersion,
            };

            models.Add(storageModel);
        }

        return models;
    }
}
