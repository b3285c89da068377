using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Rules.RuleHandling;
using Client.Configuration.Rules.RuleHandling.Data;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Rules;

/// <summary>
/// The cameras of the recording method page, each with its recording rules, media profiles and average bitrate.
/// A camera whose data can't be read keeps an empty row that is not ready for configuration.
/// </summary>
public class CameraRecordConcurrentObservableCollection : CameraConcurrentObservableBaseCollection<CameraRecordModel>
{
    private readonly IRuleFacade ruleFacade;
    private readonly IRuleService ruleService;
    private readonly IMediaProfileFacade mediaProfileFacade;
    private readonly ICameraRecordingStorageAggregateService storageAggregateService;
    private readonly IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade;
    private readonly Func<CameraModel, CameraRecordModel> modelProvider;

    public CameraRecordConcurrentObservableCollection(ICacheService cacheService,
        ICameraCacheService cameraCacheService, IServerInformationService serverInformationService,
        IDispatcherService dispatcherService, IRuleFacade ruleFacade, IRuleService ruleService,
        IMediaProfileFacade mediaProfileFacade, ICameraRecordingStorageAggregateService storageAggregateService,
        IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade,
        Func<CameraModel, CameraRecordModel> modelProvider)
        : base(cacheService, cameraCacheService, serverInformationService, dispatcherService)
    {
        this.ruleFacade = ruleFacade;
        this.ruleService = ruleService;
        this.mediaProfileFacade = mediaProfileFacade;
        this.storageAggregateService = storageAggregateService;
        this.motionDetectionConfigurationFacade = motionDetectionConfigurationFacade;
        this.modelProvider = modelProvider;
    }

    protected override CameraRecordModel GetInitialCameraModel(CameraModel camera)
    {
        var model = modelProvider(camera);
        model.IsReadyForConfiguration = false;
        return model;
    }

    protected override void UpdateItem(CameraRecordModel oldItem, CameraRecordModel newItem)
    {
        oldItem.RecordingInformation = newItem.RecordingInformation;
        oldItem.MediaProfileConfigurationsDto = newItem.MediaProfileConfigurationsDto;
        oldItem.MediaProfileContainer = newItem.MediaProfileContainer;
        oldItem.AverageBitrate = newItem.AverageBitrate;
        oldItem.MotionDetectionType = newItem.MotionDetectionType;
        oldItem.IsReadyForConfiguration = newItem.IsReadyForConfiguration;
    }

    protected override async Task LoadCameraDataAsync(IReadOnlyList<CameraModel> cameras,
        Action<CameraRecordModel> onCameraLoaded, CancellationToken ct)
    {
        var withIds = cameras?.Where(c => c.Id.HasValue).ToList() ?? new List<CameraModel>();
        if (withIds.Count == 0)
        {
            return;
        }

        // A batch belongs to one server.
        var serverId = withIds[0].ServerId;
        IDictionary<int, CameraRecordingSettingsDto> settings = new Dictionary<int, CameraRecordingSettingsDto>();
        IDictionary<int, MediaProfileConfigurationsDto> profiles = new Dictionary<int, MediaProfileConfigurationsDto>();
        IDictionary<int, AverageBitrateValuesDto> averageBitrates = new Dictionary<int, AverageBitrateValuesDto>();
        IDictionary<int, MotionDetectionVersionDto> motionDetectionVersions = new Dictionary<int, MotionDetectionVersionDto>();
        try
        {
            var cameraIds = withIds.Select(c => c.Id!.Value).ToList();
            settings = (await ruleFacade.GetAllCameraRecordingSettingsAsync(serverId, ct))
                .Where(s => s != null)
                .GroupBy(s => s.CameraId)
                .ToDictionary(g => g.Key, g => g.First());
            profiles = (await mediaProfileFacade.GetMediaProfileConfigurationsAsync(serverId, ct, cameraIds))
                .Where(p => p != null)
                .GroupBy(p => p.CameraId)
                .ToDictionary(g => g.Key, g => g.First());
            var aggregates = await storageAggregateService.GetStorageAggregateAsync(withIds.Select(c => new CameraId(c)).ToList(), ct);
            averageBitrates = aggregates
                .Where(a => a?.AverageBitrateValues != null)
                .SelectMany(a => a.AverageBitrateValues)
                .GroupBy(a => a.CameraId)
                .ToDictionary(g => g.Key, g => g.FirstOrDefault(a => a.IsEnabled) ?? g.First());
            motionDetectionVersions = (await motionDetectionConfigurationFacade.GetMotionDetectionVersionAsync(withIds.Select(c => c.ToCameraIdDto()).ToList(), ct))
                .GroupBy(v => v.Item1.CameraId)
                .ToDictionary(g => g.Key, g => g.First().Item2);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // The cameras read so far keep their data; the others get empty rows below.
            Log.Error("Failed to load recording settings for server {0}: {1}", serverId, ex);
        }

        foreach (var camera in withIds)
        {
            if (ct.IsCancellationRequested)
            {
                break;
            }

            var model = modelProvider(camera);
            settings.TryGetValue(camera.Id!.Value, out var setting);
            profiles.TryGetValue(camera.Id.Value, out var profile);
            averageBitrates.TryGetValue(camera.Id.Value, out var averageBitrate);

            model.RecordingInformation = new RecordingInformation
            {
                ContinuousRecordSetting = ruleService.GetPredefinedRuleOrDefault(setting, RecordingMethodType.Continuous),
                ManualRecordSetting = ruleService.GetPredefinedRuleOrDefault(setting, RecordingMethodType.Manual),
                MotionDetectionRecordSetting = ruleService.GetPredefinedRuleOrDefault(setting, RecordingMethodType.Motion),
                ObjectDetectionRecordSetting = ruleService.GetPredefinedRuleOrDefault(setting, RecordingMethodType.ObjectDetection),
                IsConfigurable = setting?.IsCameraConfigurable ?? false,
            };
            model.MediaProfileConfigurationsDto = profile;
            model.MediaProfileContainer = Converter.ConvertToMediaProfileContainer(profile);
            model.AverageBitrate = averageBitrate;
            model.MotionDetectionType = motionDetectionVersions.TryGetValue(camera.Id.Value, out var version) ? version : MotionDetectionVersionDto.None;
            model.IsReadyForConfiguration = setting != null;
            onCameraLoaded(model);
        }
    }
}
