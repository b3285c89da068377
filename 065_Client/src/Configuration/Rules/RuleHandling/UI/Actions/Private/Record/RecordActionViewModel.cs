/*
 * Edits a record action. InitializeInternalAsync loads the stream configurations of the server's
 * cached cameras, checks them, lists the non-virtual cameras that have at least one configuration
 * and picks one. Setting SelectedCamera rebuilds StreamProfiles with one entry per quality level
 * and picks a profile, which copies camera and quality into RecordActionModel. The same setter
 * also starts a throttled, cancellable reload of the event categories. TryGetAndValidateAsync
 * cancels a pending reload and copies the chosen event category into the model.
 * allCameraStreamConfigurations must be loaded before a camera is selected, because
 * UpdateStreamProfiles filters it.
 */
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Rules.Controls.EventCategorySetting;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Streaming.MediaStreaming;
using ActionType = WindowsClientApi.Services.RuleHandling.Actions.ActionType;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Record;

internal class RecordActionViewModel : StandardSelectableActionViewModelBase
{
    private readonly IViewService viewService;
    private readonly ICameraCacheService cameraCacheService;
    private readonly IConfigureLiveViewService configureLiveViewService;
    private readonly ICameraRecordingStorageService cameraRecordingStorageService;
    /// <summary>
    /// Runs the event-category loads started by the SelectedCamera setter; it is created with a
    /// limit of 1.
    /// </summary>
    private readonly TaskThrottler setEventCategoriesThrottler = new(1);

    /// <summary>
    /// Filled once per initialization and filtered per camera by UpdateStreamProfiles.
    /// </summary>
    private IReadOnlyList<StreamConfigurationModel> allCameraStreamConfigurations;
    /// <summary>
    /// Belongs to the latest event-category load. It is replaced on every camera change so that
    /// older loads see cancellation, and it is null after TryGetAndValidateAsync.
    /// </summary>
    private CancellationTokenSource? setEventCategoriesCts;

    public RecordActionViewModel(
        IViewService viewService,
        ICameraCacheService cameraCacheService,
        IConfigureLiveViewService configureLiveViewService,
        ICameraRecordingStorageService cameraRecordingStorageService,
        Func<EventCategorySettingViewModel> eventCategoryViewModelProvider)
        : base(
            Resources.SelectActionsDialog_Record,
            Resources.SelectActionsDialog_Record,
            Resources.SelectActionsDialog_RecordActionDescription,
            ActionType.Record,
            "record",
            UserInteractionTelemetryResources.Record,
            "create-record-actions")
    {
        this.viewService = viewService;
        this.cameraCacheService = cameraCacheService;
        this.configureLiveViewService = configureLiveViewService;
        this.cameraRecordingStorageService = cameraRecordingStorageService;

        // The provider is called once, so this view model holds its own settings instance.
        EventCategorySettingViewModel = eventCategoryViewModelProvider();
    }

    public IConcurrentObservableCollection<CameraModel> Cameras { get; } = new ConcurrentObservableCollection<CameraModel>();

    public IConcurrentObservableCollection<StreamConfigurationModel> StreamProfiles { get; } = new ConcurrentObservableCollection<StreamConfigurationModel>();

    public RecordActionModel RecordActionModel
    {
        get => Get<RecordActionModel>();
        set => Set(value);
    }

    public CameraModel SelectedCamera
    {
        get => Get<CameraModel>();
        set
        {
            // Stored first so that UpdateStreamProfiles and the comparison in
            // SetMatchingEventCategoriesAsync see the new camera.
            base.Set(value);
            UpdateStreamProfiles();

            // The previous load is cancelled and its source disposed before a fresh token is made
            // for this camera.
            this.setEventCategoriesCts?.Cancel();
            this.setEventCategoriesCts?.Dispose();
            this.setEventCategoriesCts = new CancellationTokenSource();
            var ct = this.setEventCategoriesCts.Token;

            // The task is passed to CrashOnFaulted rather than awaited, so the setter returns
            // before the categories are loaded.
            this.setEventCategoriesThrottler.Run(
                    () => SetMatchingEventCategoriesAsync(value, ct))
                .CrashOnFaulted();
        }
    }

    public StreamConfigurationModel SelectedProfile
    {
        get => Get<StreamConfigurationModel>();
        set
        {
            // Null is ignored, so the previous profile and the values already copied into
            // RecordActionModel stay; the null set by UpdateStreamProfiles therefore changes
            // nothing.
            if (value is null)
            {
                return;
            }

            Set(value);

            if (RecordActionModel is not null)
            {
                // Camera, name and quality are taken from the profile, and the stored quality is
                // what UpdateStreamProfiles later uses to preselect.
                RecordActionModel.CameraId = value.CameraId;
                RecordActionModel.CameraName = value.CameraName;
                RecordActionModel.QualityLevel = value.QualityLevel;
            }
        }
    }

    public EventCategorySettingViewModel EventCategorySettingViewModel
    {
        get => Get<EventCategorySettingViewModel>();
        set => Set(value);
    }

    public override async Task<(bool IsValid, ActionModel? ActionModel)> TryGetAndValidateAsync(
        AggregatedRuleModel parentRule,
        IEnumerable<DeviceActionCapabilitiesDto> capabilities)
    {
        if (!Validate())
        {
            // On failure the model is returned unchanged, without the event category copied in.
            return (false, RecordActionModel);
        }

        if (this.setEventCategoriesCts is not null)
        {
            // A load still in flight is cancelled so it cannot change the categories after the
            // selection is read, and the source is dropped so a second call skips this step.
            await this.setEventCategoriesCts.CancelAsync();
            this.setEventCategoriesCts.Dispose();
            this.setEventCategoriesCts = null;
        }

        // If no category is selected, the stored id becomes null.
        RecordActionModel.EventCategoryId = EventCategorySettingViewModel.SelectedEventCategory?.EventCategoryId;

        return (true, RecordActionModel);
    }

    protected override bool OnValidate()
    {
        // Requires a non-empty camera list plus a selected camera and profile.
        return Cameras.Any()
            && SelectedCamera is not null
            && SelectedProfile is not null;
    }

    protected override async Task InitializeInternalAsync(
        AggregatedRuleModel parentRule,
        ActionModel? modelToEdit,
        IEnumerable<DeviceActionCapabilitiesDto> capabilities,
        int? defaultSelectedCameraId)
    {
        LoadingMessage = Resources.VideoSettings_Get;

        // New models start at Medium quality, which UpdateStreamProfiles then uses to preselect a
        // matching profile.
        RecordActionModel =
            modelToEdit as RecordActionModel
                ?? new RecordActionModel(null, null, ServerId)
                {
                    QualityLevel = QualityLevel.Medium
                };

        try
        {
            // Passed CancellationToken.None, so this fetch is not cancelled from here.
            this.allCameraStreamConfigurations = await this.configureLiveViewService
                .GetMediaProfilesForCachedCamerasAsync(ServerId, CancellationToken.None);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // The error text is set for display, then the exception is rethrown so the caller
            // still sees the failure.
            ErrorMessage = Resources.VideoSettings_Get_failed;
            throw;
        }

        if (!ValidateConfigurationsConsistent(this.allCameraStreamConfigurations))
        {
            // Leaves Cameras as it was; on a first initialization it is empty, so OnValidate
            // returns false.
            return;
        }

        Cameras.Clear();
        Cameras.AddRange(GetCamerasWithProfiles(this.allCameraStreamConfigurations));
        // Order of choice: stored camera, then default camera, then the first listed. A stored id
        // missing from Cameras, for example a virtual camera, gives null with no fallback.
        if (RecordActionModel.CameraId is not null)
        {
            SelectedCamera = Cameras.FirstOrDefault(c => c.Id == RecordActionModel.CameraId);
        }
        else if (defaultSelectedCameraId is not null)
        {
            SelectedCamera = Cameras.FirstOrDefault(c => c.Id == defaultSelectedCameraId);
        }
        else
        {
            SelectedCamera = Cameras.FirstOrDefault();
        }
    }

    private void UpdateStreamProfiles()
    {
        StreamProfiles.Clear();
        if (SelectedCamera is not null)
        {
            var profiles = this.allCameraStreamConfigurations
                .Where(c => c.CameraId == SelectedCamera.Id)
                .ToList();

            // Keeps one profile per quality level; for example, profiles High, High and Low become
            // High and Low.
            StreamProfiles.AddRange(profiles.Distinct((x, y) => x.QualityLevel == y.QualityLevel));

            // Prefers the model's quality; for example, Medium with profiles High and Low picks
            // High, which the setter then writes into the model.
            SelectedProfile = StreamProfiles.FirstOrDefault(p => p.QualityLevel == RecordActionModel.QualityLevel)
                              ?? StreamProfiles.FirstOrDefault();
        }
        else
        {
            SelectedProfile = null;
        }
    }

    private bool ValidateConfigurationsConsistent(IEnumerable<StreamConfigurationModel> streamConfigurations)
    {
        // A null or empty result blocks initialization and shows an error text.
        if (streamConfigurations == null || !streamConfigurations.Any())
        {
            ErrorMessage = Resources.RecordAction_NoProfilesFound;
            return false;
        }

        // Missing profiles only raise a warning box and still return true; GetCamerasWithProfiles
        // later leaves those cameras out.
        if (!AllCamerasHaveProfiles(streamConfigurations))
        {
            viewService.ShowMessageBoxWithTelemetry(
                this,
                Resources.RecordAction_VideoProfilesMissing,
                Name,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                UserInteractionTelemetryResources.MissingVideoProfiles);
        }

        return true;
    }

    private bool AllCamerasHaveProfiles(IEnumerable<StreamConfigurationModel> streamConfigurations)
    {
        // All of the server's cameras are checked, virtual ones included; a camera with a null Id
        // counts as missing.
        return this.cameraCacheService.CameraList
            .Where(c => c.ServerId == ServerId)
            .All(camera => streamConfigurations.Contains(config =>
                camera.Id is not null && config.CameraId == camera.Id.Value));
    }

    private List<CameraModel> GetCamerasWithProfiles(IEnumerable<StreamConfigurationModel> streamConfigurations)
    {
        // Skips virtual cameras and cameras without an Id.
        return streamConfigurations == null
            ? []
            : this.cameraCacheService.CameraList
                .Where(camera => camera.ServerId == ServerId && camera.Id is not null && camera.IsVirtualCamera == false && streamConfigurations.Any(config => config.CameraId == camera.Id.Value))
                .ToList();
    }

    /// <summary>
    /// Sets up the event categories for the selected camera and restores the previous selection. The setting is hidden if the event recordings are stored in an Telvonex Recorder.
    /// </summary>
    private async Task SetMatchingEventCategoriesAsync(CameraModel? cameraModel, CancellationToken ct)
    {
        // Handle default fallback

        EventCategorySettingViewModel.SetConfiguration([]);
        // Cleared and hidden before any check, so a null camera, recorder storage, cancellation or
        // an error all leave the setting hidden.
        EventCategorySettingViewModel.EventCategorySettingVisible = false;

        try
        {
            if (cameraModel is null)
            {
                return;
            }

            var telvonexRecorderKind = await cameraRecordingStorageService.TryGetTelvonexRecorderAsync(cameraModel.ToCameraIdDto(), ct);
            if (telvonexRecorderKind is not null)
            {
                // I.E. no edge storage and therefore no event categories to find

                return;
            }

            // Checked after the await so that a load for an older camera does not overwrite the
            // setup for a newer one.
            ct.ThrowIfCancellationRequested();

            EventCategorySettingViewModel.SetConfiguration([ServerId]);
            EventCategorySettingViewModel.EventCategorySettingVisible = true;

            // Restoring previous selection is only relevant when changing the camera to the same as before.
            if (RecordActionModel?.CameraId is not null && RecordActionModel.CameraId == cameraModel.Id)
            {
                EventCategorySettingViewModel.SelectCommonEventCategory([RecordActionModel]);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            // Errors are logged and not rethrown, and cancellation is swallowed silently, so the
            // fire-and-forget task from the setter ends normally in both cases.
            Log.Error(
                "Failed to set matching event categories: ",
                exception);
        }
    }
}
