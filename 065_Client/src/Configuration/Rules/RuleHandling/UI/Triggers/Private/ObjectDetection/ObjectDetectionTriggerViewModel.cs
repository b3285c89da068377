/*
 * Lets the user pick a camera for an object detection trigger and open that camera's object
 * detection settings dialog. Initialization loads the edited trigger or a new one. It keeps cached
 * cameras on the trigger's server that the user can access and that aren't virtual. It then probes
 * each through the analytics facade and keeps those that return a settings sub-path. Selecting a
 * camera writes its ids into the trigger and starts a cancellable re-check that enables or
 * disables the edit command. Validation only requires a selected camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.AoaSettings;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Triggers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.ObjectDetection;

internal class ObjectDetectionTriggerViewModel : StandardSelectableTriggerViewModelBase
{
    private readonly ICameraCacheService _cameraCacheService;
    private readonly IAnalyticscgFacade _analyticscgFacade;
    private readonly AoaSettingsWebViewModelFactoryHandler _aoaSettingsWebViewModelFactory;
    private readonly IViewService _viewService;

    /// <summary>
    /// Cancellation source for the latest edit-availability check; it is replaced on each camera
    /// selection so an older, slower probe cannot overwrite a newer result.
    /// </summary>
    private CancellationTokenSource? _cts;

    public IConcurrentObservableCollection<CameraModel> Cameras { get; } = new ConcurrentObservableCollection<CameraModel>();

    public ObjectDetectionTriggerViewModel(
        ICameraCacheService cameraCacheService,
        IAnalyticscgFacade analyticscgFacade,
        AoaSettingsWebViewModelFactoryHandler aoaSettingsWebViewModelFactory,
        IViewService viewService)
        : base(Resources.ObjectDetection, Resources.ObjectDetection, Resources.AddTriggerDialog_ObjectDetectionTriggerDescription,
            TriggerType.ObjectDetection, "object_detection", UserInteractionTelemetryResources.ObjectDetection,
            "create-object-detection-triggers")
    {
        _cameraCacheService = cameraCacheService;
        _analyticscgFacade = analyticscgFacade;
        _aoaSettingsWebViewModelFactory = aoaSettingsWebViewModelFactory;
        _viewService = viewService;

        // The command's CanExecute reads CanEditObjectDetectionSettings, whose setter asks WPF to
        // re-query commands.
        EditObjectDetectionCommand = new RelayCommandAsync(EditObjectDetectionSettingsAsync, () => CanEditObjectDetectionSettings);
    }

    public ICommand EditObjectDetectionCommand { get; }

    public CameraModel? SelectedCamera
    {
        get => Get<CameraModel?>(nameof(SelectedCamera));
        set
        {
            Set(value, nameof(SelectedCamera));
            // Relies on Trigger already being set, which InitializeInternalAsync does before
            // selecting; a null selection clears both the camera and device ids.
            Trigger.Camera = value?.Id;
            Trigger.Device = value?.Device?.Id;

            // The previous check is cancelled before a new one starts, so its post-await
            // cancellation check exits quietly instead of setting a stale flag.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = new CancellationTokenSource();
            var ct = _cts.Token;
            // Not awaited: the setter returns at once and the flag updates when the probe
            // completes.
            UpdateCanEditObjectDetectionSettingsAsync(value, ct).CrashOnFaulted();
        }
    }

    public ObjectDetectionTriggerModel Trigger
    {
        get => Get<ObjectDetectionTriggerModel>();
        set => Set(value);
    }

    public TimeSpan Hysteresis
    {
        // Reads as zero while no trigger is loaded; the setter likewise ignores writes in that
        // state.
        get => Trigger?.Hysteresis ?? TimeSpan.Zero;
        set
        {
            if (Trigger == null)
            {
                return;
            }

            Trigger.Hysteresis = value;
            OnPropertyChanged(nameof(Hysteresis));
        }
    }

    public bool CanEditObjectDetectionSettings
    {
        get => Get<bool>();
        private set
        {
            Set(value);
            // Without this, WPF would not re-run the edit command's CanExecute when the flag
            // changes after an await.
            CommandManager.InvalidateRequerySuggested();
        }
    }

    /// <summary>
    /// Validity comes from OnValidate, and the current Trigger is returned even when invalid; the
    /// capability arguments are not consulted.
    /// </summary>
    public override Task<(bool IsValid, TriggerModel Trigger)> TryGetAndValidateAsync(AggregatedRuleModel parentRule,
        IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities) =>
        Task.FromResult((OnValidate(), (TriggerModel)Trigger));

    protected override async Task InitializeInternalAsync(
        AggregatedRuleModel parentRule,
        TriggerModel? modelToEdit,
        IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
        IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        // The passed model is reused only if it is an object detection trigger; otherwise a new
        // one is built for this ServerId.
        Trigger = (modelToEdit as ObjectDetectionTriggerModel) ?? new ObjectDetectionTriggerModel(null, null, ServerId);

        var allCameras = _cameraCacheService.CameraList
            .Where(c => c.ServerId == ServerId && c.UserPrivileges.HasAccess && !c.IsVirtualCamera)
            .ToList();

        var camerasWithObjectDetection = await GetCamerasWithObjectDetectionSupportAsync(allCameras);

        // Cleared after the probing await, so the list is emptied even when no camera qualifies
        // and the error path returns.
        Cameras.Clear();

        if (!camerasWithObjectDetection.Any())
        {
            ErrorMessage = Resources.ObjectDetectionTrigger_NoCamerasWithObjectDetection;
            return;
        }

        Cameras.AddRange(camerasWithObjectDetection);

        if (Trigger.Camera.HasValue)
        {
            // If the saved camera is no longer supported, this sets SelectedCamera to null, which
            // also clears the trigger's camera and device ids.
            SelectedCamera = Cameras.FirstOrDefault(c => c.Id == Trigger.Camera);
        }
    }

    protected override bool OnValidate()
    {
        return SelectedCamera != null;
    }

    private async Task EditObjectDetectionSettingsAsync()
    {
        // Repeats the availability lookup at click time, without cancellation; a null sub-path
        // means there is nothing to open.
        if (SelectedCamera?.Id == null)
        {
            return;
        }

        try
        {
            Log.Info("ControlEvent - Execute edit object detection settings");
            var cameraId = new CameraIdDto((Guid)SelectedCamera.ServerId, SelectedCamera.Id.Value);
            var uri = await _analyticscgFacade.GetObjectDetectionSettingsUriSubPathAsync(cameraId, CancellationToken.None);
            if (uri == null)
            {
                return;
            }

            var createTitle = string.Format(CultureInfo.InvariantCulture, Resources.ObjectDetectionSettingsDialog_Title, SelectedCamera.Name);
            var createParameters = new List<AoaSettingsWebParameters>
            {
                new AoaSettingsWebParameters(SelectedCamera, uri, createTitle)
            };
            var viewModel = _aoaSettingsWebViewModelFactory(createParameters);
            _viewService.ShowDialog<AoaSettingsWebDialog>(this, viewModel);
        }
        catch (Exception ex)
        {
            // Failures are only logged, so the dialog simply doesn't open.
            Log.Error($"Failed to open object detection settings dialog: {ex}");
        }
    }

    private async Task UpdateCanEditObjectDetectionSettingsAsync(CameraModel? camera, CancellationToken ct)
    {
        // Disabled up front so the command stays off while the probe runs or when no camera is
        // selected.
        CanEditObjectDetectionSettings = false;
        if (camera?.Id == null)
        {
            return;
        }

        try
        {
            var cameraId = new CameraIdDto((Guid)camera.ServerId, camera.Id.Value);
            var uri = await _analyticscgFacade.GetObjectDetectionSettingsUriSubPathAsync(cameraId, ct);
            // Drops the result if a newer selection cancelled this check while the request was
            // running.
            ct.ThrowIfCancellationRequested();
            CanEditObjectDetectionSettings = uri != null;
        }
        catch (OperationCanceledException)
        {
            // Not interested
        }
        catch (CommunicationException ex)
        {
            // A communication failure leaves the flag false without faulting the task.
            Log.Warn(ex);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Other non-fatal errors are logged and rethrown, faulting the task passed to
            // CrashOnFaulted.
            Log.Warn(ex);
            throw;
        }
    }

    private async Task<IReadOnlyList<CameraModel>> GetCamerasWithObjectDetectionSupportAsync(IReadOnlyList<CameraModel> cameras)
    {
        // Caps concurrent lookups at four; for example, ten cameras run as at most four requests
        // at a time. Each request frees its slot in finally.
        using var semaphore = new SemaphoreSlim(4);
        var results = await Task.WhenAll(cameras.Select(async camera =>
        {
            await semaphore.WaitAsync();
            try
            {
                if (!camera.Id.HasValue)
                {
                    // A camera without an id can't be looked up and counts as unsupported.
                    return (Camera: camera, HasSupport: false);
                }

                var cameraId = new CameraIdDto((Guid)camera.ServerId, camera.Id.Value);
                var uri = await _analyticscgFacade.GetObjectDetectionSettingsUriSubPathAsync(cameraId, CancellationToken.None);
                return (Camera: camera, HasSupport: uri != null);
            }
            catch (CommunicationException ex)
            {
                // A communication failure excludes only this camera; other exceptions propagate
                // through WhenAll and fail initialization.
                Log.Warn(ex);
                return (Camera: camera, HasSupport: false);
            }
            finally
            {
                semaphore.Release();
            }
        }));

        // Task.WhenAll keeps input order, so supported cameras stay in the order they had in the
        // filtered list.
        return results.Where(r => r.HasSupport).Select(r => r.Camera).ToList();
    }
}
