/*
 * Runs the PTZ preset configuration page. It offers a camera list filtered by permission and
 * product type, a live stream of the selected camera, a sorted list of its presets and, for some
 * mechanical PTZ cameras, an embedded PTZ configuration tab. Selecting a camera starts its stream,
 * cancels earlier work through cts and setConfigurationCts, and starts the preset refresh and the
 * configuration load without awaiting either. When Capabilities.HasPtz is true, presets are
 * handled through the mechanical calls of ptzSettingsService; otherwise they are digital presets
 * whose pan, tilt and zoom are read from and written to the stream controller's PtzState. OnLoaded
 * subscribes to joystick events and the camera collection, and OnUnloaded undoes this, cancels
 * pending work and clears the selection.
 */
using WindowsClientApi.Video.Ptz;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Text;
using Client.Application.Hotkey;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Common.UI.Customization;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.VideoSourceHandling.Onvif;
using WindowsClientApi.VideoSourceHandling.Ptz;

namespace Client.Configuration.Cameras.PtzSettings;

/// <summary>
/// Handles the view model for PTZ configuration
/// </summary>
internal partial class PtzConfigurationViewModel : DeviceConfigurationItemBase
{
    private readonly IPtzSettingsService ptzSettingsService;
    private readonly IOnvifPtzService onvifPtzService;
    private readonly IViewService viewService;
    private readonly IJoystickService joystickService;
    private readonly ICustomizationClientSettings customizationClientSettings;
    private readonly IDispatcherService dispatcherService;
    private readonly PtzVideoModule ptzVideoModule;
    private readonly IConfigurationFilterService configurationFilterService;
    /// <summary>
    /// Builds the add-preset dialog; its third argument is the predicate the dialog uses to tell
    /// whether a typed name is already taken.
    /// </summary>
    private readonly Func<IViewService, CameraModel, Func<string, bool>, IAddPtzPresetDialogViewModel>
        addPtzPresetDialogViewModelProvider;

    /// <summary>
    /// Builds the embedded configuration view model from the node made by BuildNode, the camera and
    /// the options returned by the ONVIF service.
    /// </summary>
    private readonly Func<NodeDto, CameraModel, PtzConfigurationWithOptionsDto,
        SetConfigurationViewModel> setConfigurationViewModelProvider;

    /// <summary>
    /// Shared by every PresetViewModel that UpdatePresetList creates, so any row can trigger
    /// GotoPresetAsync, which acts on the single entry in SelectedPresets.
    /// </summary>
    private readonly ICommand gotoPresetCommand;
    /// <summary>
    /// Cancels the preset refresh for the current camera; it is replaced on each camera selection
    /// and each refresh command, and disposed and nulled on unload.
    /// </summary>
    private CancellationTokenSource cts;
    /// <summary>
    /// Kept apart from cts so that refreshing presets does not cancel a pending configuration load;
    /// it is null whenever no load is pending.
    /// </summary>
    private CancellationTokenSource setConfigurationCts;

    public ICommand AddPresetCommand { get; }
    public ICommand RemovePresetsCommand { get; }
    public ICommand RefreshPresetsCommand { get; }

    public ObservableCollection<PresetViewModel> Presets { get; }

    /// <summary>
    /// Typed as object for list binding, but every reader casts the entries to PresetViewModel, so
    /// only those may be added.
    /// </summary>
    public ObservableCollection<object> SelectedPresets { get; }

    public ICameraConcurrentObservableCollection Cameras
    {
        get => Get<ICameraConcurrentObservableCollection>();
        set => Set(value);
    }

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
            // If we deselect the camera, deselect the video player
            if (value == null)
            {
                CancelEmbeddedSetConfigurationLoad();
                EmbeddedSetConfigurationViewModel = null;
                Presets.Clear();
                // Setting NullCamera makes NoCameraSelected true and resets the settings tab
                // through the VideoCamera setter.
                VideoCamera = CameraModel.NullCamera;
                CanManagePresets = false;
                StreamViewModel?.OnNavigatedFrom(false);
                StreamViewModel = null;
                Set((CameraViewModel)null);
                return;
            }

            // Only the outgoing stream is notified here; a new stream is started for every
            // non-null value, even when the same camera is selected again.
            if (IsNavigatedTo)
            {
                StreamViewModel?.OnNavigatedFrom(false);
            }

            StreamViewModel =
                LiveStreamUtility.StartStream(value.Camera, TabId, QualityLevel.HighQuality, ptzVideoModule,
                    IsNavigatedTo);

            // Cancelling the old token makes a late result for the previously selected camera
            // throw in RefreshPresetsAsync rather than overwrite the new list.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            // This must run before the configuration load starts, because that load compares
            // VideoCamera with its own camera after its await to drop stale results.
            VideoCamera = value.Camera;
            CanManagePresets = true;

            // Not awaited; a fault is handled through CrashOnFaulted rather than by this setter.
            LoadEmbeddedSetConfigurationAsync(value.Camera).CrashOnFaulted();

            // Cleared at once so the previous camera's presets do not stay visible while the new
            // list loads.
            Presets.Clear();
            RefreshPresetsAsync(value.Camera, ct).CrashOnFaulted();

            // Stored last; AddPresetCommand and RefreshPresetsCommand become executable only once
            // SelectedCamera is non-null.
            Set(value);
        }
    }

    public SetConfigurationViewModel EmbeddedSetConfigurationViewModel
    {
        get => Get<SetConfigurationViewModel>();
        // ShowEmbeddedSetConfiguration is computed from this property, so its change is raised by
        // hand after each set.
        private set
        {
            Set(value);
            OnPropertyChanged(nameof(ShowEmbeddedSetConfiguration));
        }
    }

    public bool ShowEmbeddedSetConfiguration => EmbeddedSetConfigurationViewModel != null;

    public bool ShowEmbeddedSetConfigurationTab
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public int SelectedSettingsTabIndex
    {
        get => Get<int>();
        set => Set(value);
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
            // Any camera equal to CameraModel.NullCamera counts as no selection.
            NoCameraSelected = value.Equals(CameraModel.NullCamera);
            Set(value);
            // Each camera change hides the embedded tab and returns to the first settings tab;
            // LoadEmbeddedSetConfigurationAsync shows the tab again only after a successful load.
            ShowEmbeddedSetConfigurationTab = false;
            SelectedSettingsTabIndex = 0;
        }
    }

    public bool ShowProgress
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool CanManagePresets { get => Get<bool>(); private set => Set(value); }

    public string FilterText
    {
        get => Get<string>();
        // Also writes the text to the shared filter service; OnLoaded reads it back from there and
        // OnUnloaded writes it again.
        set
        {
            Set(value);
            configurationFilterService.FilterText = value;
        }
    }

    public PtzConfigurationViewModel(
        IPtzSettingsService ptzSettingsService,
        IOnvifPtzService onvifPtzService,
        ICameraConcurrentObservableCollection cameraConcurrentObservableCollection,
        IViewService viewService,
        IJoystickService joystickService,
        ICustomizationClientSettings customizationClientSettings,
        IDispatcherService dispatcherService,
        Func<IViewService, CameraModel, Func<string, bool>, IAddPtzPresetDialogViewModel>
            addPtzPresetDialogViewModelProvider,
        Func<NodeDto, CameraModel, PtzConfigurationWithOptionsDto, SetConfigurationViewModel>
            setConfigurationViewModelProvider,
        PtzVideoModule ptzVideoModule,
        IConfigurationFilterService configurationFilterService) : base(viewService)
    {
        this.ptzSettingsService = ptzSettingsService;
        this.onvifPtzService = onvifPtzService;
        Cameras = cameraConcurrentObservableCollection;
        // The shared camera collection is filtered by both checks: the user's permissions and the
        // device product type.
        Cameras.CheckPermissions = HasAccess;
        Cameras.CheckCamera = HasPtz;

        this.viewService = viewService;
        this.customizationClientSettings = customizationClientSettings;
        this.dispatcherService = dispatcherService;
        this.joystickService = joystickService;
        this.addPtzPresetDialogViewModelProvider = addPtzPresetDialogViewModelProvider;
        this.setConfigurationViewModelProvider = setConfigurationViewModelProvider;
        this.ptzVideoModule = ptzVideoModule;
        this.configurationFilterService = configurationFilterService;
        // Audio is turned off for the live video used on this page.
        ptzVideoModule.LiveVideoFrameConfiguration.AllowAudio = false;

        Presets = [];
        SelectedPresets = [];

        // Can run only while exactly one preset is selected (CanGoToPreset).
        gotoPresetCommand =
            new RelayCommandAsync(GotoPresetAsync, CanGoToPreset);

        AddPresetCommand = new RelayCommandAsync(AddPresetAsync, IsAnyCameraSelected);
        RemovePresetsCommand = new RelayCommandAsync(RemovePresetsAsync, CanRemovePresets);
        // Awaits cancellation of the running refresh, then reloads presets for VideoCamera with a
        // fresh token.
        RefreshPresetsCommand = new RelayCommandAsync(
            async () =>
            {
                await (cts?.CancelAsync() ?? Task.CompletedTask);
                cts?.Dispose();
                cts = new CancellationTokenSource();
                var ct = cts.Token;

                await RefreshPresetsAsync(VideoCamera, ct);
            }, IsAnyCameraSelected);

        return;

        // Excludes only the two listed product types; a null camera or device gives a null product
        // type, which differs from both, so it passes.
        bool HasPtz(CameraModel cameraModel) => cameraModel?.Device?.ProductType != ProductType.UnknownProductType_1025 &&
                                                cameraModel?.Device?.ProductType != ProductType.P8817_2_LVE;
    }

    /// <summary>
    /// The page and the camera list both require CanManageCameras.
    /// </summary>
    public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageCameras;

    public override string HelpTopic => "ptz-presets";
    public override string AutomationId => "ptz_configuration_config_item";

    public override string TelemetryName => UserInteractionTelemetryResources.PtzPresets;

    public override string Title => Client.Properties.Resources.Configuration_Title_PTZConfiguration;

    public override string ToolTip => Client.Properties.Resources.Configuration_PtzPresets_Infotext;

    public override ConfigureItemId NavigationId => ConfigureItemId.PtzPresets;

    public override void OnLoaded()
    {
        base.OnLoaded();

        joystickService.JoystickMoved += JoystickMove;

        // Resets the shown camera on every load, so the page opens with NoCameraSelected true and
        // the first tab active.
        VideoCamera = CameraModel.NullCamera;

        Cameras.Subscribe();
        FilterText = configurationFilterService.FilterText;
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        // Nulled after disposal so later code using cts?. does not touch a disposed source.
        cts?.Cancel();
        cts?.Dispose();
        cts = null;

        CancelEmbeddedSetConfigurationLoad();
        EmbeddedSetConfigurationViewModel = null;

        joystickService.JoystickMoved -= JoystickMove;

        // Runs before SelectedCamera is cleared, so VideoCamera still holds the camera whose
        // movement should be stopped.
        if (customizationClientSettings.SendPtzStop)
        {
            joystickService.StopPtz(VideoCamera);
        }

        // Unsubscribes and empties the shared collection; OnLoaded subscribes it again.
        Cameras.Unsubscribe();
        Cameras.Clear();

        ShowProgress = false;

        // Goes through the deselect branch of SelectedCamera, which stops and releases the stream.
        SelectedCamera = null;
        Presets.Clear();
        configurationFilterService.FilterText = FilterText;
    }

    public override void OnNavigatedTo(bool initial)
    {
        base.OnNavigatedTo(initial);
        // Forwards navigation to the current stream so it follows the page's visibility.
        StreamViewModel?.OnNavigatedTo(initial);
    }

    public override void OnNavigatedFrom(bool initial)
    {
        base.OnNavigatedFrom(initial);
        StreamViewModel?.OnNavigatedFrom(initial);
    }

    private async Task RefreshPresetsAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            ShowProgress = true;
            // Mechanical cameras list presets stored by the camera; other cameras list digital
            // presets.
            IEnumerable<PtzPresetDto> presets = camera.Capabilities.HasPtz
                ? await ptzSettingsService.ListPresetsAsync(camera, ct)
                : await ptzSettingsService.ListDigitalPresetsAsync(camera, ct);
            // A result that arrives after cancellation is dropped here, e.g. when camera A's list
            // returns after camera B was selected, and the catch below swallows it without
            // touching Presets.
            ct.ThrowIfCancellationRequested();
            // A non-null list, even an empty one, counts as success. Null counts as failure:
            // mechanical cameras then lose preset management, digital cameras keep it, and both
            // show an error box.
            switch (presets)
            {
                case not null:
                    CanManagePresets = true;
                    UpdatePresetList(presets);
                    break;
                default:
                {
                    if (camera.Capabilities.HasPtz)
                    {
                        CanManagePresets = false;
                    }

                    // The error box is shown on the UI thread, owned by the application's main
                    // window.
                    await dispatcherService.DispatchOnUIThreadAsync(() =>
                        viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                            Client.Properties.Resources.Ptz_RefreshFailed,
                            Client.Properties.Resources.Ptz_RefreshTitle,
                            MessageBoxButton.OK, MessageBoxImage.Error,
                            UserInteractionTelemetryResources.FailedToGetPtz)
                    );
                    break;
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            // Progress is hidden on success, failure and cancellation alike.
            ShowProgress = false;
        }
    }

    private async Task LoadEmbeddedSetConfigurationAsync(CameraModel camera)
    {
        // The previous load is cancelled and the tab cleared before any check, so a camera that
        // does not qualify never shows the old camera's tab.
        CancelEmbeddedSetConfigurationLoad();

        EmbeddedSetConfigurationViewModel = null;
        ShowEmbeddedSetConfigurationTab = false;
        SelectedSettingsTabIndex = 0;

        if (!CanShowEmbeddedSetConfiguration(camera))
        {
            return;
        }

        // Each load gets its own source, so a later selection or unload can cancel this one
        // through CancelEmbeddedSetConfigurationLoad.
        setConfigurationCts = new CancellationTokenSource();
        var ct = setConfigurationCts.Token;
        var configurationDto = await onvifPtzService.TryGetConfigurationOptionsAsync(camera, ct);
        // BuildNode accepts a null result and then returns null, which IsConfigurationSupported
        // rejects.
        var ptzNode = BuildNode(configurationDto);

        // The result is dropped if the load was cancelled, if another camera is now shown, or if
        // the options lack a usable node.
        if (ct.IsCancellationRequested || VideoCamera != camera || !IsConfigurationSupported(configurationDto, ptzNode))
        {
            return;
        }

        ShowEmbeddedSetConfigurationTab = true;
        // The tab flag is set first and the view model second.
        EmbeddedSetConfigurationViewModel = setConfigurationViewModelProvider(ptzNode, camera, configurationDto);
    }

    private static NodeDto BuildNode(PtzConfigurationWithOptionsDto configurationDto)
    {
        // Returns null when either the options or the node id is missing; otherwise it copies
        // eight pan, tilt and zoom spaces from the options into the node.
        var configurationOptions = configurationDto?.PtzConfigurationOptions;
        var nodeId = configurationDto?.PtzConfiguration?.NodeId;

        if (configurationOptions == null || nodeId == null)
        {
            return null;
        }

        return new NodeDto(nodeId,
            configurationOptions.AbsolutePanTiltPositionSpace,
            configurationOptions.RelativePanTiltTranslationSpace,
            configurationOptions.ContinuousPanTiltVelocitySpace,
            configurationOptions.PanTiltSpeedSpace,
            configurationOptions.AbsoluteZoomPositionSpace,
            configurationOptions.RelativeZoomTranslationSpace,
            configurationOptions.ContinuousZoomVelocitySpace,
            configurationOptions.ZoomSpeedSpace);
    }

    private static bool IsNodeValid(NodeDto ptzNode)
    {
        // A node counts as valid only when its absolute pan-tilt position space has at least one
        // entry; a null node or null space gives false.
        var absolutePanTiltPositionSpace = ptzNode?.AbsolutePanTiltPositionSpace;
        return absolutePanTiltPositionSpace is { Length: > 0 };
    }

    /// <summary>
    /// The embedded tab is shown only when the camera returned its configuration options and a
    /// usable node.
    /// </summary>
    private static bool IsConfigurationSupported(PtzConfigurationWithOptionsDto configurationDto, NodeDto ptzNode)
    {
        return configurationDto?.PtzConfigurationOptions != null && IsNodeValid(ptzNode);
    }

    /// <summary>
    /// The embedded configuration is offered only for cameras with mechanical PTZ running in the
    /// Telvonex API mode.
    /// </summary>
    private static bool CanShowEmbeddedSetConfiguration(CameraModel camera)
    {
        return camera is
        {
            Capabilities.HasPtz: true,
            Device.ApiMode: ApiModeDto.Telvonex
        };
    }

    private void CancelEmbeddedSetConfigurationLoad()
    {
        // Nulled after disposal so repeated calls do nothing and the next load creates a new
        // source.
        setConfigurationCts?.Cancel();
        setConfigurationCts?.Dispose();
        setConfigurationCts = null;
    }

    private void UpdatePresetList(IEnumerable<PtzPresetDto> presets)
    {
        // Sorts by the EncodeFromUnicodeToUtf8 form of the name with the current culture;
        // StringComparer orders null keys before any string. Select is lazy, so each row is built
        // only after the previous increment: for presets "b" and "a", "a" gets position 1 and "b"
        // position 2.
        Presets.Clear();
        var presetPosition = 1;
        foreach (var p in presets
                     .OrderBy(p => p?.Name?.EncodeFromUnicodeToUtf8(), StringComparer.CurrentCulture)
                     .Select(p => new PresetViewModel(p, presetPosition, gotoPresetCommand)))
        {
            Presets.Add(p);
            presetPosition++;
        }
    }

    private void JoystickMove(object sender, JoystickEventArgs e)
    {
        // Passes each joystick state straight to the camera currently shown.
        joystickService.MovePtz(VideoCamera, e.State);
    }

    private Task GotoPresetAsync()
    {
        // For mechanical cameras the service moves to the first selected preset, and CanGoToPreset
        // makes that the only one.
        if (VideoCamera.Capabilities.HasPtz)
        {
            return ptzSettingsService.GotoPresetAsync(VideoCamera, SelectedPresets.Cast<PresetViewModel>()
                .Select(p => p.Preset).FirstOrDefault());
        }

        var stream = StreamViewModel?.SmoothVideoViewModel?.StreamController;
        // Digital presets need a running stream controller and a selected DigitalPtzPresetDto;
        // otherwise nothing happens.
        if (stream is not { } || SelectedPresets.Cast<PresetViewModel>().Select(p => p.Preset).FirstOrDefault() is not
                DigitalPtzPresetDto digitalPtzPreset)
        {
            return Task.CompletedTask;
        }

        // Resets with CenterZoom(1), then replaces the whole PtzState.
        stream.CenterZoom(1);
        // A dewarped stream keeps its field of view and effect level and takes only pan, tilt and
        // zoom from the preset; otherwise pan and tilt become the center offset of a digital
        // state.
        if (stream.PtzState.DewarpPtzState is not null)
        {
            stream.PtzState = new PtzState(new DewarpPtzState(digitalPtzPreset.Pan,
                digitalPtzPreset.Tilt,
                digitalPtzPreset.Zoom,
                stream.PtzState.DewarpPtzState.FieldOfView,
                stream.PtzState.DewarpPtzState.EffectLevel,
                false));
        }
        else
        {
            stream.PtzState = new PtzState(new DigitalPtzState(
                new Point(digitalPtzPreset.Pan, digitalPtzPreset.Tilt), digitalPtzPreset.Zoom));
        }

        return Task.CompletedTask;
    }

    private async Task AddPresetAsync()
    {
        // A name is taken if it matches an existing name either as stored or in its
        // EncodeFromUnicodeToUtf8 form.
        var dialog = addPtzPresetDialogViewModelProvider(viewService, VideoCamera,
            presetName => Presets.Any(p => p?.Preset?.Name == presetName) ||
                          Presets.Any(p => p?.Preset?.Name?.EncodeFromUnicodeToUtf8() == presetName));
        var addCustomPreset = viewService.ShowDialog<AddPtzPresetDialogView>(this, dialog);

        // ShowDialog returns a nullable bool, so both false and null end the command.
        if (addCustomPreset != true)
        {
            return;
        }

        if (VideoCamera.Capabilities.HasPtz)
        {
            // PresetExists is passed along with the name; the returned list, when non-null,
            // replaces the shown presets.
            var previousPresets = await ptzSettingsService.AddPresetAsync(VideoCamera, dialog.PresetName, this,
                dialog.PresetExists);

            if (previousPresets != null)
            {
                CanManagePresets = true;
                UpdatePresetList(previousPresets);
            }
            else
            {
                // A null result turns off preset management for this mechanical camera until a
                // later refresh succeeds.
                if (VideoCamera.Capabilities.HasPtz)
                {
                    CanManagePresets = false;
                }
            }
        }
        else
        {
            var ptzState = StreamViewModel?.SmoothVideoViewModel?.StreamController?.PtzState;

            if (ptzState != null)
            {
                // The current view is captured from the stream, using dewarp values when present
                // and otherwise the digital center offset and zoom level.
                var pan = ptzState.DewarpPtzState?.Pan ?? ptzState.DigitalPtzState.CenterOffset.X;
                var tilt = ptzState.DewarpPtzState?.Tilt ?? ptzState.DigitalPtzState.CenterOffset.Y;
                var zoom = ptzState.DewarpPtzState?.Zoom ?? ptzState.DigitalPtzState.ZoomLevel;

                // Overwriting a digital preset removes the old entry by its Id before adding the
                // new one under the same name.
                if (dialog.PresetExists)
                {
                    var presetToBeRemoved = Presets.First(p => p?.Preset?.Name == dialog.PresetName ||
                                                               p?.Preset?.Name?.EncodeFromUnicodeToUtf8() ==
                                                               dialog.PresetName).Preset;
                    await ptzSettingsService.RemoveDigitalPresetsAsync(VideoCamera,
                        new List<int> { ((DigitalPtzPresetDto)presetToBeRemoved).Id });
                }

                await ptzSettingsService.AddDigitalPresetAsync(VideoCamera, dialog.PresetName, pan, tilt, zoom, this);
            }

            // The list is reloaded even when there was no stream state to save.
            var updatedPresets = await ptzSettingsService.ListDigitalPresetsAsync(VideoCamera, CancellationToken.None);

            if (updatedPresets != null)
            {
                UpdatePresetList(updatedPresets);
            }
        }
    }

    private async Task RemovePresetsAsync()
    {
        var selectedPresets = SelectedPresets.Cast<PresetViewModel>().Select(p => p.Preset).ToList();

        // Also covers a command run with nothing selected.
        if (selectedPresets.Count < 1)
        {
            return;
        }

        // Several presets are confirmed by count, a single preset by its encoded name.
        var messageBoxText = selectedPresets.Count > 1
            ? string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.Ptz_OnRemoveManyPresets,
                SelectedPresets.Count)
            : string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.Ptz_OnRemovePreset,
                selectedPresets.First()?.Name?.EncodeFromUnicodeToUtf8());

        var result = await dispatcherService.DispatchOnUIThreadAsync(() => viewService.ShowMessageBoxWithTelemetry(
            this, messageBoxText, Client.Properties.Resources.Ptz_RemovePresetTitle,
            MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemovePreset));

        // Only an explicit Yes deletes anything.
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        if (VideoCamera.Capabilities.HasPtz)
        {
            // On success the returned list replaces the shown one; on null an error box appears
            // and the list is left as it was.
            var previousPresets = await ptzSettingsService.RemovePresetsAsync(VideoCamera, selectedPresets);

            if (previousPresets != null)
            {
                UpdatePresetList(previousPresets);
            }
            else
            {
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                    viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                        Client.Properties.Resources.Ptz_FailedToRemove,
                        Client.Properties.Resources.Ptz_RemovePresetTitle,
                        MessageBoxButton.OK, MessageBoxImage.Error,
                        UserInteractionTelemetryResources.FailedToRemovePtz));
            }
        }
        else
        {
            // Digital presets are removed by Id, which requires every selected preset to be a
            // DigitalPtzPresetDto, and the list is then read again.
            await ptzSettingsService.RemoveDigitalPresetsAsync(VideoCamera, selectedPresets
                .Select(p => (DigitalPtzPresetDto)p).Select(p => p.Id).ToArray());
            var updatedPresets = await ptzSettingsService.ListDigitalPresetsAsync(VideoCamera, CancellationToken.None);

            if (updatedPresets != null)
            {
                UpdatePresetList(updatedPresets);
            }
        }
    }

    private bool CanGoToPreset()
    {
        return SelectedPresets is { Count: 1 };
    }
    
    private bool IsAnyCameraSelected()
    {
        return SelectedCamera != null;
    }
    
    private bool CanRemovePresets()
    {
        // Home presets can never be removed: a selection that includes one disables the command.
        return SelectedPresets is { } && SelectedPresets.Any() &&
               SelectedPresets.Cast<PresetViewModel>().All(p => !p.Preset.IsHome);
    }
}
