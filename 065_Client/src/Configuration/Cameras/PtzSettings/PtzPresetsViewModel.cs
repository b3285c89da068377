/*
 * Drives the PTZ preset configuration page. Picking a camera from a permission-filtered camera
 * list starts a live stream for it and loads its presets into Presets, sorted by name. Cameras
 * whose Capabilities.HasPtz is set read, add, remove and go to presets through the PTZ settings
 * service. Other cameras use digital presets, whose pan, tilt and zoom are read from and written
 * to the stream controller's PtzState. A camera switch or a refresh cancels the running preset
 * load and replaces the one shared CancellationTokenSource. OnLoaded subscribes to joystick moves
 * and camera-list updates, and OnUnloaded undoes both and clears the selection.
 */
using WindowsClientApi.Video.Ptz;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Streaming;
using Client.Application.Hotkey;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Common.UI.Customization;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.VideoSourceHandling.Ptz;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Text;


namespace Client.Configuration.Cameras.PtzSettings;

/// <summary>
/// The view binds to the commands here. SelectedPresets holds the view's multi-selection as plain
/// objects, and every use casts them to PresetViewModel.
/// </summary>
internal class PtzPresetsViewModel : DeviceConfigurationItemBase
{
    private readonly IPtzSettingsService ptzSettingsService;
    private readonly IViewService viewService;
    private readonly IJoystickService joystickService;
    private readonly ICustomizationClientSettings customizationClientSettings;
    private readonly IDispatcherService dispatcherService;
    private readonly PtzVideoModule ptzVideoModule;
    private readonly IConfigurationFilterService configurationFilterService;
    /// <summary>
    /// Builds the add-preset dialog. Its third argument is the name check that lets the dialog know
    /// whether a typed name already exists.
    /// </summary>
    private readonly Func<IViewService, CameraModel, Func<string, bool>, IAddPtzPresetDialogViewModel> addPtzPresetDialogViewModelProvider;
    private readonly ICommand gotoPresetCommand;
    /// <summary>
    /// Token source for the preset load currently running. It is replaced on every camera change or
    /// refresh command and set to null on unload.
    /// </summary>
    private CancellationTokenSource cts;

    public PtzPresetsViewModel(
        IPtzSettingsService ptzSettingsService,
        ICameraConcurrentObservableCollection cameraConcurrentObservableCollection,
        IViewService viewService,
        IJoystickService joystickService,
        ICustomizationClientSettings customizationClientSettings,
        IDispatcherService dispatcherService,
        Func<IViewService, CameraModel, Func<string, bool>, IAddPtzPresetDialogViewModel>
            addPtzPresetDialogViewModelProvider,
        PtzVideoModule ptzVideoModule,
        IConfigurationFilterService configurationFilterService)
        : base(viewService)
    {
        this.ptzSettingsService = ptzSettingsService;
        this.viewService = viewService;
        Cameras = cameraConcurrentObservableCollection;
        // Only users with camera-management permission see cameras, matching HasAccess below.
        Cameras.CheckPermissions = HasAccess;
        // IO modules are left out of the list. A null camera or device passes, because a null
        // ProductType is not equal to IoModule.
        Cameras.CheckCamera = cameraModel => cameraModel?.Device?.ProductType != ProductType.IoModule;

        this.viewService = viewService;
        this.customizationClientSettings = customizationClientSettings;
        this.dispatcherService = dispatcherService;
        this.joystickService = joystickService;
        this.addPtzPresetDialogViewModelProvider = addPtzPresetDialogViewModelProvider;
        this.ptzVideoModule = ptzVideoModule;
        this.configurationFilterService = configurationFilterService;
        // The preview stream on this page plays no audio.
        ptzVideoModule.LiveVideoFrameConfiguration.AllowAudio = false;
        Presets = [];
        SelectedPresets = [];
        // The go-to command is not exposed as a property. Each PresetViewModel receives it, so a
        // preset row triggers it.
        gotoPresetCommand =
            new RelayCommandAsync(GotoPresetAsync, CanGoToPreset);
        AddPresetCommand =
            new RelayCommandAsync(AddPresetAsync, IsAnyCameraSelected);
        RemovePresetsCommand =
            new RelayCommandAsync(RemovePresetsAsync, CanRemovePresets);
        RefreshPresetsCommand =
            new RelayCommandAsync(async () =>
                {
                    // The running load's cancellation is awaited before its source is disposed and
                    // replaced. The new token is then used to reload the presets for VideoCamera.
                    await (cts?.CancelAsync() ?? Task.CompletedTask);
                    cts?.Dispose();
                    cts = new CancellationTokenSource();
                    var cancellationToken = cts.Token;
                    await RefreshPresetsAsync(VideoCamera, cancellationToken);
                }, IsAnyCameraSelected);
    }

    public override string HelpTopic => "ptz-presets";

    public override string AutomationId => "ptz_presets_config_item";
    public override string TelemetryName => UserInteractionTelemetryResources.PtzPresets;

    public override string Title => Resources.Configuration_Title_PTZConfiguration;

    public override string ToolTip => Resources.Configuration_PtzPresets_Infotext;

    public override ConfigureItemId NavigationId => ConfigureItemId.PtzPresets;

    public ICommand AddPresetCommand { get; }
    public ICommand RemovePresetsCommand { get; }
    public ICommand RefreshPresetsCommand { get; }

    public ObservableCollection<PresetViewModel> Presets { get; }

    public ICameraConcurrentObservableCollection Cameras
    {
        get => Get<ICameraConcurrentObservableCollection>();
        set => Set(value);
    }

    public ObservableCollection<object> SelectedPresets { get; }

    public ICameraStreamViewModel StreamViewModel
    {
        get => Get<ICameraStreamViewModel>();
        set => Set(value);
    }

    public CameraViewModel SelectedCamera
    {
        get => Get<CameraViewModel>();
        set
        {
            // Clearing the selection empties the list, resets VideoCamera to NullCamera (so
            // NoCameraSelected becomes true) and releases the stream.
            if (value == null)
            {
                Presets.Clear();
                VideoCamera = CameraModel.NullCamera;
                StreamViewModel?.OnNavigatedFrom();
                StreamViewModel = null;
                Set(value);
                return;
            }

            // The old stream is only told it was navigated away from while the page is shown. The
            // new stream starts with the same IsNavigatedTo flag.
            if (IsNavigatedTo)
            {
                StreamViewModel?.OnNavigatedFrom();
            }

            StreamViewModel = LiveStreamUtility.StartStream(value.Camera, TabId, QualityLevel.High, ptzVideoModule, IsNavigatedTo);

            // cancel any of the previous ptz refreshes
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var cancellationToken = cts.Token;
            // VideoCamera is set and the list emptied before loading, so the previous camera's
            // presets are never shown against the new one.
            VideoCamera = value.Camera;
            Presets.Clear();
            // The load is not awaited, so the setter returns at once. Cancellation from a later
            // switch is swallowed inside RefreshPresetsAsync.
            _ = RefreshPresetsAsync(value.Camera, cancellationToken).CrashOnFaulted();
            Set(value);
        }
    }

    public bool NoCameraSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public CameraModel VideoCamera
    {
        get => Get<CameraModel>();
        set
        {
            // NoCameraSelected is derived here, so any assignment of NullCamera flips it to true.
            NoCameraSelected = value.Equals(CameraModel.NullCamera);
            Set(value);
        }
    }

    public bool ShowProgress
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string FilterText
    {
        get => Get<string>();
        set
        {
            Set(value);
            // Mirrors the text into the shared filter service. OnLoaded reads it back, so the
            // filter survives reloading the page.
            configurationFilterService.FilterText = value;
        }
    }

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
        return permissions.CanManageCameras;
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        joystickService.JoystickMoved += JoystickMove;
        // Starts with no camera, so NoCameraSelected is true until the user picks one.
        VideoCamera = CameraModel.NullCamera;
        Cameras.Subscribe();
        FilterText = configurationFilterService.FilterText;
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        cts?.Cancel();
        cts?.Dispose();
        cts = null;

        joystickService.JoystickMoved -= JoystickMove;
        // StopPtz targets VideoCamera before SelectedCamera is cleared below, because that resets
        // VideoCamera to NullCamera.
        if (customizationClientSettings.SendPtzStop)
        {
            joystickService.StopPtz(VideoCamera);
        }

        Cameras.Unsubscribe();
        Cameras.Clear();
        ShowProgress = false;
        // Goes through the setter's null branch, which also releases the stream.
        SelectedCamera = null;
        Presets.Clear();
        configurationFilterService.FilterText = FilterText;
    }

    public override void OnNavigatedTo(bool initial)
    {
        base.OnNavigatedTo(initial);
        // Forwards navigation to the stream so its playback follows page visibility.
        StreamViewModel?.OnNavigatedTo(initial);
    }

    public override void OnNavigatedFrom(bool initial)
    {
        base.OnNavigatedFrom(initial);
        StreamViewModel?.OnNavigatedFrom(initial);
    }

    /// <summary>
    /// Shows progress while loading and always hides it in finally, including after cancellation. A
    /// null list from the service counts as a failure and brings up an error box on the UI thread.
    /// </summary>
    private async Task RefreshPresetsAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            ShowProgress = true;
            var presets = Enumerable.Empty<PtzPresetDto>();

            // Mechanical PTZ cameras list stored presets, and all others list digital presets.
            if (camera.Capabilities.HasPtz)
            {
                presets = await ptzSettingsService.ListPresetsAsync(camera, ct);    
            }
            else
            {
                presets = await ptzSettingsService.ListDigitalPresetsAsync(camera, ct);    
            }
            
            // Drops a result that arrived after the camera changed or a newer refresh started. The
            // exception is caught silently below.
            ct.ThrowIfCancellationRequested();

            if (presets != null)
            {
                UpdatePresetList(presets);
                return;
            }
            
            dispatcherService.DispatchOnUIThread(() =>
            {
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.Ptz_RefreshFailed, Resources.Ptz_RefreshTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToGetPtz);
            });
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            ShowProgress = false;
        }
    }

    /// <summary>
    /// Rebuilds Presets from scratch. Names are sorted in their encoded form using current-culture
    /// comparison, and a null name sorts first.
    /// </summary>
    private void UpdatePresetList(IEnumerable<PtzPresetDto> presets)
    {
        Presets.Clear();
        var presetPosition = 1;

        // Select is evaluated lazily, so each item reads presetPosition after the previous
        // increment. For names "b" and "a", "a" gets position 1 and "b" gets 2.
        foreach (var preset in presets.OrderBy(p => p?.Name != null ? Format.EncodeFromUnicodeToUtf8(p.Name) : null, StringComparer.CurrentCulture).Select(p => new PresetViewModel(p, presetPosition, gotoPresetCommand)))
        {
            Presets.Add(preset);
            presetPosition++;
        }
    }

    private void JoystickMove(object sender, JoystickEventArgs e)
    {
        // Joystick input moves whatever camera is in VideoCamera, including NullCamera.
        joystickService.MovePtz(VideoCamera, e.State);
    }

    private Task GotoPresetAsync()
    {
        // For mechanical PTZ, the single selected preset (guaranteed by CanGoToPreset) is sent to
        // the service.
        if (VideoCamera.Capabilities.HasPtz)
        {
            var preset = SelectedPresets.Cast<PresetViewModel>().Select(p => p.Preset).FirstOrDefault();
            return ptzSettingsService.GotoPresetAsync(VideoCamera, preset);
        }
        
        var streamController = StreamViewModel?.SmoothVideoViewModel?.StreamController;
        // Presets for cameras without mechanical PTZ come from ListDigitalPresetsAsync, so they
        // are cast to DigitalPtzPresetDto to reach pan, tilt and zoom.
        var presetDigital = (DigitalPtzPresetDto)SelectedPresets.Cast<PresetViewModel>().Select(p => p.Preset).FirstOrDefault();
        
        if (streamController == null || presetDigital == null)
        {
            return Task.CompletedTask;
        }

        streamController.CenterZoom(1);

        // A dewarped stream keeps its current FieldOfView and EffectLevel and takes only pan, tilt
        // and zoom from the preset. A plain digital stream gets pan and tilt as its center-offset
        // point.
        if (streamController.PtzState.DewarpPtzState != null)
        {
            streamController.PtzState = new PtzState(new DewarpPtzState(presetDigital.Pan, presetDigital.Tilt, presetDigital.Zoom, streamController.PtzState.DewarpPtzState.FieldOfView, streamController.PtzState.DewarpPtzState.EffectLevel, false));
        }
        else
        {
            streamController.PtzState = new PtzState(new DigitalPtzState(new Point(presetDigital.Pan, presetDigital.Tilt), presetDigital.Zoom));
        }

        return Task.CompletedTask;
    }

    private async Task AddPresetAsync()
    {
        // Matches either the raw name or its encoded form, so a name typed as shown in the list is
        // recognized.
        bool PresetNameExists(string presetName) =>
            Presets.Any(p => p?.Preset?.Name == presetName) ||
            Presets.Any(p => p?.Preset?.Name != null && Format.EncodeFromUnicodeToUtf8(p.Preset.Name) == presetName);

        var dialog = addPtzPresetDialogViewModelProvider(viewService, VideoCamera, PresetNameExists);
        // Only an explicit true result continues; false or null cancels.
        if (viewService.ShowDialog<AddPtzPresetDialogView>(this, dialog) is true)
        {
            if (VideoCamera.Capabilities.HasPtz)
            {
                // The dialog's PresetExists flag is passed on to the service. A null result leaves
                // the list as it is.
                var presets = await ptzSettingsService.AddPresetAsync(VideoCamera, dialog.PresetName, this,
                    dialog.PresetExists);
                if (presets != null)
                {
                    UpdatePresetList(presets);
                }
            }
            else
            {
                // The current digital view is saved. If there is no stream controller, nothing is
                // added, but the list is still reloaded.
                var currentView = StreamViewModel?.SmoothVideoViewModel?.StreamController?.PtzState;
                if (currentView != null)
                {
                    // Dewarped views supply pan, tilt and zoom directly. Digital views supply the
                    // center offset X and Y and the zoom level.
                    var pan = currentView.DewarpPtzState != null
                        ? currentView.DewarpPtzState.Pan
                        : currentView.DigitalPtzState.CenterOffset.X;
                    var tilt = currentView.DewarpPtzState != null
                        ? currentView.DewarpPtzState.Tilt
                        : currentView.DigitalPtzState.CenterOffset.Y;
                    var zoom = currentView.DewarpPtzState != null
                        ? currentView.DewarpPtzState.Zoom
                        : currentView.DigitalPtzState.ZoomLevel;

                    // Overwriting a name removes the existing digital preset by Id before adding
                    // the new one. The lookup uses the same raw-or-encoded match as
                    // PresetNameExists.
                    if (dialog.PresetExists)
                    {
                        var presetToRemove = Presets.First(p => p?.Preset?.Name == dialog.PresetName ||
                            (p?.Preset?.Name != null && Format.EncodeFromUnicodeToUtf8(p.Preset.Name) == dialog.PresetName)).Preset;
                        var list = new List<int>()
                        {
                            ((DigitalPtzPresetDto)presetToRemove).Id,
                        };

                        await ptzSettingsService.RemoveDigitalPresetsAsync(VideoCamera, list);
                    }
                    
                    await ptzSettingsService.AddDigitalPresetAsync(VideoCamera, dialog.PresetName, pan,tilt, zoom, this);
                }
                
                // Digital additions are reflected by listing again from the service.
                var digitalPresets = await ptzSettingsService.ListDigitalPresetsAsync(VideoCamera, CancellationToken.None);
                if (digitalPresets != null)
                {
                    UpdatePresetList(digitalPresets);
                }
            }
        }
    }

    private async Task RemovePresetsAsync()
    {
        // An empty selection does nothing.
        var presets = SelectedPresets.Cast<PresetViewModel>().Select(p => p.Preset).ToList();
        if (presets.Count < 1)
        {
            return;
        }

        string messageBoxText;
        // Several presets are described by their count, while a single one is shown by its encoded
        // name.
        if (presets.Count > 1)
        {
            messageBoxText = string.Format(CultureInfo.CurrentCulture, Resources.Ptz_OnRemoveManyPresets, SelectedPresets.Count);
        }
        else
        {
            messageBoxText = string.Format(CultureInfo.CurrentCulture, Resources.Ptz_OnRemovePreset, presets.First()?.Name != null ? Format.EncodeFromUnicodeToUtf8(presets.First().Name) : null);
        }

        // Starts as Yes and is overwritten with the user's answer by the dispatched message box.
        // Any answer other than Yes stops the removal.
        MessageBoxResult result = MessageBoxResult.Yes;
        dispatcherService.DispatchOnUIThread(() =>
        {
            result = viewService.ShowMessageBoxWithTelemetry(this, messageBoxText, Resources.Ptz_RemovePresetTitle,
                MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemovePreset);
        });
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        // Mechanical removal returns the updated list. A null list means failure and brings up an
        // error box.
        if (VideoCamera.Capabilities.HasPtz)
        {
            var resultPresets = await ptzSettingsService.RemovePresetsAsync(VideoCamera, presets);
            if (resultPresets != null)
            {
                UpdatePresetList(resultPresets);
                return;
            }
            
            dispatcherService.DispatchOnUIThread(() =>
            {
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.Ptz_FailedToRemove, Resources.Ptz_RemovePresetTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToRemovePtz);
        
            });
        }
        else
        {
            // Digital presets are removed by Id, then listed again to refresh the view.
            await ptzSettingsService.RemoveDigitalPresetsAsync(VideoCamera, presets.Select(p => ((DigitalPtzPresetDto)p).Id).ToArray());
            
            var digitalPresets = await ptzSettingsService.ListDigitalPresetsAsync(VideoCamera, CancellationToken.None);
            if (digitalPresets != null)
            {
                UpdatePresetList(digitalPresets);
            }
        }
    }

    private bool CanGoToPreset()
    {
        // Going to a preset needs exactly one selected preset.
        return SelectedPresets != null && SelectedPresets.Count == 1;
    }

    private bool IsAnyCameraSelected()
    {
        return SelectedCamera != null;
    }

    private bool CanRemovePresets()
    {
        // Removal is disabled when the selection is empty or includes any home preset.
        return SelectedPresets != null && SelectedPresets.Any() && SelectedPresets.Cast<PresetViewModel>().All(p => !p.Preset.IsHome);
    }
}
