/*
 * Coordinates the video shown in one camera tile. It keeps a set of stream modules, of which one
 * at a time is active, and copies its own view state (selection, activity, play state, quality,
 * overlays, surface size, navigation) into that module and into the snapshot view model. Modules
 * ask for stream starts, closes, snapshots, speed changes and module switches through events, and
 * the view model turns these into calls on the stream service. OnLoaded attaches every event
 * handler and registers the smooth video view model with the stream service; OnUnloaded undoes
 * this, so the two must be called in pairs. Live modules (LiveModuleBase) use the frame's live
 * volume and mute settings; every other module uses the recording volume and mute settings.
 */
#nullable enable
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Application.LogOn;
using Client.Application.LogOn.Services;
using Client.Common.Cameras.Data;
using Client.Common.LicenseHandling;
using Client.Common.LicenseHandlingNew;
using Client.Common.MediaStreaming;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.Configuration.Cameras.ViewSettings;
using Client.Properties;
using Client.Views.Data;
using Client.Views.OnScreenControl;
using Client.Views.OnScreenControl.UI;
using CA.Core.FeatureToggling;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Client.Views.Cameras;
using WindowsClientApi.Video.LiveViewStreaming;
using BindableSize = Client.Common.UI.BindableSize;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private;

/// <summary>
/// Most state setters below first forward the value to ActiveModule, if there is one, and then
/// store it. ChangeModule copies the same stored values into a newly activated module, so nothing
/// set while no module is active is lost.
/// </summary>
internal class CameraStreamViewModel : ViewModelBase, ICameraStreamViewModel
{
  private readonly IDispatcherService dispatcherService;
  private readonly ILicenseInformationService licenseInformationService;
  private readonly ILicenseSubscriptionService licenseSubscriptionService;
  private readonly IStreamService streamService;
  private readonly IHotkeyService hotkeyService;
  private readonly Guid tabId;
  private readonly IServerStatusService serverStatusService;
  private readonly IOnScreenControlMenuItemService onScreenControlMenuItemService;
  private readonly ILog log = Log.Create();
  private readonly ILiveViewFacade liveViewFacade;

  /// <summary>
  /// Quality chosen by the last StartStreamInternalAsync run. When the smooth video view model
  /// later reports a new StreamController, this value is copied into the information overlay as the
  /// requested quality.
  /// </summary>
  private QualityLevel streamQuality;
  /// <summary>
  /// A start request that arrives before the render surface is initialized is parked here.
  /// SmoothVideoViewModelOnPropertyChanged replays it once IsInitialized becomes true.
  /// </summary>
  private StartStreamEventArgs? storedStartStreamEventArgs;
  private bool waitingForStartStream;

  /// <summary>
  ///   Initializes a new instance of the <see cref="CameraStreamViewModel" /> class.
  /// </summary>
  /// <param name="dispatcherService">The application dispatcher.</param>
  /// <param name="licenseInformationService">The license information service.</param>
  /// <param name="licenseSubscriptionService">The License subscription service.</param>
  /// <param name="customizationClientSettings">The client settings.</param>
  /// <param name="snapshotViewModel">The poster frame view model.</param>
  /// <param name="informationOverlayModel">The information overlay view model.</param>
  /// <param name="streamService">The stream service.</param>
  /// <param name="smoothVideoViewModel">The smooth video control view model.</param>
  /// <param name="hotkeyService">The hotkey service.</param>
  /// <param name="cameraViewFrame">The camera view frame.</param>
  /// <param name="tabId">The id of the tab.</param>
  /// <param name="serverStatusService">The server status service</param>
  /// <param name="onScreenControlMenuItemService">The camera ptz menu item service.</param>
  /// <param name="onScreenControlWindowViewModel">The camera ptz window view model.</param>
  public CameraStreamViewModel(
    IDispatcherService dispatcherService,
    ILicenseInformationService licenseInformationService,
    ILicenseSubscriptionService licenseSubscriptionService,
    ICustomizationClientSettings customizationClientSettings,
    ISnapshotViewModel snapshotViewModel,
    IInformationOverlayModel informationOverlayModel,
    IStreamService streamService,
    ISmoothVideoViewModel smoothVideoViewModel,
    IHotkeyService hotkeyService,
    CameraViewFrame? cameraViewFrame,
    Guid tabId,
    IServerStatusService serverStatusService,
    IOnScreenControlMenuItemService onScreenControlMenuItemService,
    OnScreenControlWindowViewModel onScreenControlWindowViewModel,
    ILiveViewFacade liveViewFacade
  )
  {
    SmoothVideoViewModel = smoothVideoViewModel;
    InformationOverlayModel = informationOverlayModel;
    InformationOverlayModel.IsEnabled = true;

    SnapshotViewModel = snapshotViewModel;
    CameraViewFrame = cameraViewFrame;

    OnScreenControlWindowViewModel = onScreenControlWindowViewModel;

    this.dispatcherService = dispatcherService;
    this.licenseInformationService = licenseInformationService;
    this.licenseSubscriptionService = licenseSubscriptionService;
    this.streamService = streamService;
    this.hotkeyService = hotkeyService;
    this.tabId = tabId;
    this.serverStatusService = serverStatusService;
    this.onScreenControlMenuItemService = onScreenControlMenuItemService;
    this.liveViewFacade = liveViewFacade;

    StatusText = string.Empty;

    // The frame parameter is nullable, so the snapshot only gets a camera when a frame exists. The
    // tab id is always passed on.
    if (cameraViewFrame != null)
    {
      SnapshotViewModel.Camera = cameraViewFrame.Camera;
    }

    SnapshotViewModel.TabId = tabId;

    // Starts as a 0 x 0 surface. It is replaced once the smooth video or the snapshot reports a
    // size.
    VideoSurfaceSize = (BindableSize)new System.Windows.Size(0d, 0d);
    // Filled only by RegisterModule; ChangeModule can activate only modules found in this
    // collection.
    Modules = new ConcurrentObservableCollection<ICameraStreamModule>();

    IsVideoShowing = false;
    IsContextMenuOpen = false;
    CustomizationClientSettings = customizationClientSettings;

    StartLiveStreamCommand = new RelayCommandAsync(StartLiveStreamAsync);
  }

  /// <summary>
  ///   Occurs when a hotkey is triggered.
  /// </summary>
  public event EventHandler<HotkeyEventArgs>? HotkeyTriggered;

  /// <summary>
  ///   Gets the camera view frame.
  /// </summary>
  public CameraViewFrame? CameraViewFrame { get; }

  /// <summary>
  ///   The ptz model.
  /// </summary>
  public OnScreenControlWindowViewModel OnScreenControlWindowViewModel { get; }

  /// <summary>
  ///   Gets or sets the visibility of the stream view.
  /// </summary>
  /// <value>The visibility.</value>
  public Visibility Visibility
  {
    get => Get<Visibility>();
    set => Set(value);
  }

  public bool IsContextMenuOpen
  {
    get => Get<bool>();
    // The value reaches the module before Set raises the change. On opening, the menu service is
    // pointed at this camera, and the window view model gets the current stream controller.
    // Feature states are then refreshed on a thread-pool task that has CrashOnFaulted attached.
    set
    {
      if (ActiveModule != null)
      {
        ActiveModule.IsContextMenuOpen = value;
      }

      Set(value);
      if (value)
      {
        onScreenControlMenuItemService.Camera = CameraViewFrame.Camera;
        OnScreenControlWindowViewModel.StreamController = SmoothVideoViewModel.StreamController;
        Task.Run(() => onScreenControlMenuItemService.UpdateFeatureStatesAsync()).CrashOnFaulted();
      }
    }
  }

  /// <summary>
  ///   Gets or sets a value indicating whether stream is showing or not.
  /// </summary>
  public bool IsVideoShowing
  {
    get => Get<bool>();
    // When the video becomes visible, the smooth video surface size is copied into
    // VideoSurfaceSize before the change is raised. That setter also pushes the size to the active
    // module. The size is null only when SmoothVideoViewModel itself is null.
    private set
    {
      if (ActiveModule != null)
      {
        ActiveModule.IsVideoShowing = value;
      }

      if (value)
      {
        var videoSize = SmoothVideoViewModel?.VideoSurfaceSize;
        VideoSurfaceSize = videoSize != null ? (BindableSize)videoSize.Value : null;
      }

      Set(value);
    }
  }

  /// <summary>
  ///   Gets or sets a value indicating whether interaction with smooth viewing is currently disabled.
  /// </summary>
  public bool IsInteractionDisabled
  {
    get => Get<bool>();
    set
    {
      if (ActiveModule != null)
      {
        ActiveModule.IsInteractionDisabled = value;
      }

      Set(value);
    }
  }

  public bool IsPlaybackMode
  {
    get => Get<bool>();
    set
    {
      // Setting the same value again is ignored, so the snapshot and stream service are not told
      // twice. StartLiveStreamVisibility depends on this flag, so its change is raised as well.
      if (IsPlaybackMode == value)
      {
        return;
      }

      SnapshotViewModel.IsPlaybackMode = value;
      streamService.IsPlaybackMode = value;
      Set(value);
      OnPropertyChanged(nameof(StartLiveStreamVisibility));
    }
  }

  public bool IsBuffering
  {
    get => Get<bool>();
    private set => Set(value);
  }

  public bool IsExpanded
  {
    get => Get<bool>();
    // Forwarded only to the snapshot view model, not to the active module.
    set
    {
      Set(value);
      SnapshotViewModel.IsExpanded = value;
    }
  }

  /// <summary>
  ///   Gets a value indicating whether this instance is active.
  /// </summary>
  public bool IsActive
  {
    get => Get<bool>();
    set
    {
      if (ActiveModule != null)
      {
        ActiveModule.IsActive = value;
      }

      SnapshotViewModel.IsActive = value;

      Set(value);
    }
  }

  /// <summary>
  ///   Gets or sets a value indicating whether the camera system name is shown or not.
  /// </summary>
  public bool HideCameraNames
  {
    get => Get<bool>();
    set
    {
      if (ActiveModule != null)
      {
        ActiveModule.HideCameraName = value;
      }

      Set(value);
    }
  }

  /// <summary>
  ///   Gets or sets a value indicating whether view frame is selected or not.
  /// </summary>
  public bool IsSelected
  {
    get => Get<bool>();
    set
    {
      if (ActiveModule != null)
      {
        ActiveModule.IsSelected = value;
      }

      SnapshotViewModel.IsSelected = value;
      Set(value);
    }
  }

  /// <summary>
  ///   Gets or sets a value indicating whether view frame is navigated to or not.
  /// </summary>
  /// <value><c>true</c> if view frame is navigated to, <c>false</c> otherwise</value>
  public bool IsNavigatedTo
  {
    get => Get<bool>();
    private set => Set(value);
  }

  /// <summary>
  ///   Gets or sets the state of the play for the frame view.
  /// </summary>
  /// <value>The state of the play.</value>
  public ViewFramePlayState PlayState
  {
    // Setting the current state again is a no-op, which stops a stream from being closed or paused
    // twice. Paused pauses the current controller. Stopped, Snapshot and CausingError close the
    // stream, which also hides the video. Playing starts nothing here: in this class a stream
    // starts only through a module's StartStreamRequested event or the initialization retry. The
    // module receives the new state before it is stored.
    get => Get<ViewFramePlayState>();
    set
    {
      if (value == PlayState)
      {
        return;
      }

      switch (value)
      {
        case ViewFramePlayState.Paused:
          SmoothVideoViewModel.StreamController?.Pause(false);
          break;

        case ViewFramePlayState.Stopped:
        case ViewFramePlayState.Snapshot:
        case ViewFramePlayState.CausingError:
          CloseStream();
          break;

        case ViewFramePlayState.Playing:
          break;

        default:
          Asserter.FailException("Unknown value: {0}", value);
          break;
      }

      if (ActiveModule != null)
      {
        ActiveModule.PlayState = value;
      }

      Set(value);
    }
  }

  /// <summary>
  ///   Gets the client settings.
  /// </summary>
  public ICustomizationClientSettings CustomizationClientSettings { get; }

  public DigitalPreset DigitalPtzPreset
  {
    get => Get<DigitalPreset>();
    // The value is always stored, because StartStreamInternalAsync reads it for the next session.
    // A preset with a non-empty name applies its pan, tilt and zoom to the active module. A null
    // or unnamed preset resets the module's digital PTZ state.
    set
    {
      Set(value);
      if (IsPresetConfigured(value))
      {
        ActiveModule?.SetDigitalPtzState(value.Pan, value.Tilt, value.Zoom);
      }
      else
      {
        ActiveModule?.ResetDigitalPtzState();
      }
    }
  }

  /// <summary>
  ///   Gets or sets the quality level.
  /// </summary>
  /// <value>The quality level.</value>
  public QualityLevel QualityLevel
  {
    get => Get<QualityLevel>();
    set
    {
      if (ActiveModule != null)
      {
        ActiveModule.QualityLevel = value;
      }

      Set(value);
    }
  }

  public bool ShowOverlays
  {
    get => Get<bool>();
    set
    {
      if (ActiveModule != null)
      {
        ActiveModule.ShowOverlays = value;
      }

      SnapshotViewModel.ShowOverlays = value;
      Set(value);
    }
  }

  public Telvonex.MediaEngine.Streaming.Data.FillMode FillMode
  {
    get => Get<Telvonex.MediaEngine.Streaming.Data.FillMode>();
    // Also pushed to the live controller when one exists. The next stream session is built with
    // this FillMode too.
    set
    {
      Set(value);
      SnapshotViewModel.FillMode = value;
      if (SmoothVideoViewModel.StreamController != null)
      {
        SmoothVideoViewModel.StreamController.FillMode = value;
      }
    }
  }

  public IConcurrentObservableCollection<ICameraStreamModule> Modules
  {
    get => Get<IConcurrentObservableCollection<ICameraStreamModule>>();
    private set => Set(value);
  }

  public ICameraStreamModule? ActiveModule
  {
    get => Get<ICameraStreamModule?>();
    private set => Set(value);
  }

  public IInformationOverlayModel InformationOverlayModel
  {
    get => Get<IInformationOverlayModel>();
    private set => Set(value);
  }

  public ISnapshotViewModel SnapshotViewModel
  {
    get => Get<ISnapshotViewModel>();
    private set => Set(value);
  }

  public ISmoothVideoViewModel SmoothVideoViewModel
  {
    get => Get<ISmoothVideoViewModel>();
    private set => Set(value);
  }

  /// <summary>
  /// Recomputed on every read. It looks up the server status whose ServerId equals the camera's
  /// ServerId and returns that server's name. It falls back to the unknown-server resource when the
  /// service returns no statuses, when the frame, camera or id is missing, or when no status
  /// matches. Modules receive the value in RegisterModule and UpdateIsConnectedToMultipleServers.
  /// </summary>
  public string ServerName =>
    serverStatusService?.GetAllServerStatuses()?.Values is { } serverStatuses &&
    CameraViewFrame?.Camera?.ServerId is { } cameraServerId
      ? serverStatuses.FirstOrDefault(s => s?.ServerData?.ServerId is { } serverId && serverId == cameraServerId) is { } serverStatus
        ? serverStatus.ServerData.Name
        : Resources.CameraStreamViewModel_UnknownServer
      : Resources.CameraStreamViewModel_UnknownServer;

  public string StatusText
  {
    // The setter only stores the text. The getter shows it only while no scrubbing state overrides
    // it (see GetScrubbingStatusText).
    get => GetScrubbingStatusText();
    private set => Set(value);
  }

  public bool IsDimming
  {
    get => Get<bool>();
    private set => Set(value);
  }

  public BindableSize VideoSurfaceSize
  {
    get => Get<BindableSize>();
    private set
    {
      Set(value);
      if (ActiveModule == null)
      {
        return;
      }

      ActiveModule.VideoSurfaceSize = value;
    }
  }

  public ICommand StartLiveStreamCommand { get; }

  /// <summary>
  /// Visible only outside playback mode and only while the camera reports its live view as
  /// Available. The change is raised from IsPlaybackMode, OnLoaded and CameraOnPropertyChanged.
  /// </summary>
  public Visibility StartLiveStreamVisibility =>
    !IsPlaybackMode && CameraViewFrame?.Camera?.LiveViewAvailability == CameraLiveViewAvailabilityDto.Available
      ? Visibility.Visible
      : Visibility.Collapsed;

  /// <summary>
  /// Set by StartLiveStreamAsync. Cleared by OnStreamOpened or by a failed activation.
  /// </summary>
  public bool IsStartingLiveStream
  {
    get => Get<bool>();
    private set => Set(value);
  }

  private bool IsLicensed
  {
    // Used by ChangeModule to decide whether a module can be enabled and which status text to
    // show.
    get
    {
      // Without a device there is nothing to check, so the camera counts as unlicensed.
      if (CameraViewFrame?.Camera?.Device == null)
      {
        return false;
      }

      // When DevelopmentFeatures.ACSP is true, the check uses the device's ApiMode. Otherwise the
      // subscription service checks by MAC address. Both checks are scoped to the camera's server.
      if (DevelopmentFeatures.ACSP)
      {
        return licenseInformationService.IsDeviceLicensed(
          CameraViewFrame.Camera.Device.ApiMode,
          CameraViewFrame.Camera.ServerId);
      }

      return licenseSubscriptionService.IsDeviceLicensed(
        CameraViewFrame.Camera.Device.MacAddress,
        CameraViewFrame.Camera.ServerId);
    }
  }

  /// <summary>
  ///   Called when [loaded].
  /// </summary>
  public override void OnLoaded()
  {
    base.OnLoaded();

    // This is to force invalidation of the states
    IsBuffering = true;
    IsBuffering = false;

    // Force VideoSurfaceSize property changed trigger
    IsVideoShowing = true;
    IsVideoShowing = false;

    serverStatusService.ServerStatusRemoved += OnServerStatusRemoved;

    serverStatusService.ServerStatusChanged += OnServerStatusChanged;

    // Run once here so modules have the server name and the multi-server flag before any server
    // event arrives.
    UpdateIsConnectedToMultipleServers();

    // Only modules already in Modules at this point get these handlers. OnUnloaded removes them
    // again.
    foreach (var mod in Modules)
    {
      mod.ChangeSpeedRatioRequested += OnChangeSpeedRateRequested;
      mod.SnapshotRequested += OnSnapshotRequested;
      mod.ChangeModuleRequested += OnChangeModule;
      mod.StartStreamRequested += OnStartStreamRequested;
      mod.CloseStreamRequested += OnCloseStreamRequested;
    }

    // Called before the PropertyChanged subscription below, so any change they raise synchronously
    // does not reach ViewFrameOnPropertyChanged.
    CameraViewFrame.UpdatePtzMode();
    CameraViewFrame.UpdateCameraVolumeSetting();

    CameraViewFrame.PropertyChanged += ViewFrameOnPropertyChanged;
    SmoothVideoViewModel.PropertyChanged += SmoothVideoViewModelOnPropertyChanged;
    SnapshotViewModel.PropertyChanged += SnapshotViewModelOnPropertyChanged;
    streamService.MessageChanged += OnMessageChanged;
    streamService.StreamOpened += OnStreamOpened;
    streamService.StreamClosed += OnStreamClosed;
    streamService.BufferingChanged += OnBufferingChanged;

    hotkeyService.HotkeyTriggered += OnHotkeyTriggered;

    // The camera can be null. When it is present, LiveViewAvailability changes are tracked, and
    // the visibility is raised once for the current value.
    if (CameraViewFrame.Camera != null)
    {
      CameraViewFrame.Camera.PropertyChanged += CameraOnPropertyChanged;
      OnPropertyChanged(nameof(StartLiveStreamVisibility));
    }

    // Registered last, after every stream service handler is attached.
    streamService.Register(SmoothVideoViewModel);
  }

  /// <summary>
  ///   Called when [unloaded].
  /// </summary>
  public override void OnUnloaded()
  {
    base.OnUnloaded();

    serverStatusService.ServerStatusRemoved -= OnServerStatusRemoved;
    serverStatusService.ServerStatusChanged -= OnServerStatusChanged;

    foreach (var mod in Modules)
    {
      mod.ChangeModuleRequested -= OnChangeModule;
      mod.StartStreamRequested -= OnStartStreamRequested;
      mod.CloseStreamRequested -= OnCloseStreamRequested;
      mod.ChangeSpeedRatioRequested -= OnChangeSpeedRateRequested;
      mod.SnapshotRequested -= OnSnapshotRequested;

      // Every module is detached from the stream controller and marked without audio, so none
      // keeps a controller after the view unloads.
      mod.StreamController = null;
      mod.HasAudio = false;
    }

    CameraViewFrame.PropertyChanged -= ViewFrameOnPropertyChanged;
    SmoothVideoViewModel.PropertyChanged -= SmoothVideoViewModelOnPropertyChanged;
    SnapshotViewModel.PropertyChanged -= SnapshotViewModelOnPropertyChanged;
    streamService.MessageChanged -= OnMessageChanged;
    streamService.StreamOpened -= OnStreamOpened;
    streamService.StreamClosed -= OnStreamClosed;
    streamService.BufferingChanged -= OnBufferingChanged;
    hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;

    if (CameraViewFrame.Camera != null)
    {
      CameraViewFrame.Camera.PropertyChanged -= CameraOnPropertyChanged;
    }

    // Mirrors the registration at the end of OnLoaded.
    streamService.Unregister();
  }

  /// <summary>
  ///   Registers the stream module.
  /// </summary>
  /// <param name="module">The module.</param>
  public void RegisterModule(ICameraStreamModule module)
  {
    // Registering does not activate the module; that only happens through ChangeModule.
    Modules.Add(module);

    module.CameraViewFrame = CameraViewFrame;
    module.ServerName = ServerName;
    module.TabId = tabId;
  }

  /// <summary>
  ///   Changes the module.
  /// </summary>
  /// <typeparam name="T">Type of module to change to. Must implement ICameraStreamModule</typeparam>
  public void ChangeModule<T>()
  {
    var type = typeof(T);

    ChangeModule(type);
  }

  /// <summary>
  ///   Changes the module.
  /// </summary>
  /// <param name="type">Type of module to change to. Must implement ICameraStreamModule</param>
  public void ChangeModule(Type type)
  {
    // Matching uses the exact runtime type, so a module of a derived type does not match.
    // Requesting the active module's type is a no-op.
    if (ActiveModule?.GetType().Equals(type) is true)
    {
      return;
    }

    // If no module has this type, null is passed on, and the overload below ignores it.
    var module = Modules.FirstOrDefault(m => m.GetType().Equals(type));
    ChangeModule(module);
  }

  /// <summary>
  ///   Changes the module.
  /// </summary>
  /// <param name="newModule">The new module to change to. Must implement ICameraStreamModule</param>
  public void ChangeModule(ICameraStreamModule? newModule)
  {
    // Null, the current module and any module not in Modules are ignored.
    if (newModule == null ||
        ReferenceEquals(ActiveModule, newModule) ||
        !Modules.Contains(newModule))
    {
      return;
    }

    // A module that reports it cannot be enabled, given the current license state, leaves the
    // active module unchanged.
    if (!newModule.CanBeEnabled(IsLicensed))
    {
      return;
    }

    if (ActiveModule != null)
    {
      // The outgoing module is told it is disabled before its IsEnabled flag is cleared.
      ActiveModule.OnIsDisabled();
      ActiveModule.IsEnabled = false;
    }

    ActiveModule = newModule;

    if (CameraViewFrame != null)
    {
      // Audio settings follow the module kind. A live module gets the frame's live mute and
      // volume; any other module gets the recording mute and volume.
      if (ActiveModule is LiveModuleBase)
      {
        streamService.SetIsMuted(CameraViewFrame.IsMuted);
        streamService.SetVolume(CameraViewFrame.Volume);
      }
      else
      {
        streamService.SetIsMuted(CameraViewFrame.RecordingIsMuted);
        streamService.SetVolume(CameraViewFrame.RecordingsVolume);
      }
    }

    // All stored state is copied first. IsEnabled and OnIsEnabled come last, so the module sees
    // its full state when it is enabled.
    if (ActiveModule != null)
    {
      ActiveModule.IsVideoShowing = IsVideoShowing;
      ActiveModule.IsInteractionDisabled = IsInteractionDisabled;
      ActiveModule.IsContextMenuOpen = IsContextMenuOpen;
      ActiveModule.IsActive = IsActive;
      ActiveModule.IsSelected = IsSelected;
      ActiveModule.HideCameraName = HideCameraNames;
      ActiveModule.IsInitialized = SmoothVideoViewModel.IsInitialized;
      ActiveModule.PlayState = PlayState;
      ActiveModule.QualityLevel = QualityLevel;
      ActiveModule.ShowOverlays = ShowOverlays;
      ActiveModule.VideoSurfaceSize = VideoSurfaceSize;
      ActiveModule.IsNavigatedTo = IsNavigatedTo;
      ActiveModule.IsEnabled = true;
      ActiveModule.OnIsEnabled();
    }

    if (ActiveModule is LiveModuleBase)
    {
      return;
    }

    // Non-live modules start dimmed. The server-not-licensed text appears only when the camera is
    // unlicensed and DevelopmentFeatures.ACSP is true; in every other case the no-recording text
    // is shown. Example: switching to a recording module on an unlicensed camera with ACSP false
    // shows the no-recording text.
    IsDimming = true;

    StatusText = !IsLicensed && DevelopmentFeatures.ACSP
      ? Resources.CameraVideoControl_ServerNotLicensed
      : Resources.CameraView_No_Recording;
  }

  public void OnNavigatedTo(bool initial = false)
  {
    // The flag is always stored, even with no module, so ChangeModule can copy it later.
    IsNavigatedTo = true;
    if (ActiveModule == null)
    {
      return;
    }

    // The initial call only sets the module's flag. Later calls invoke the module's OnNavigatedTo
    // handler.
    if (initial)
    {
      ActiveModule.IsNavigatedTo = true;
    }
    else
    {
      ActiveModule.OnNavigatedTo();
    }
  }

  public void OnNavigatedFrom(bool initial = false)
  {
    // Same split as OnNavigatedTo. The initial call clears the module's flag; later calls invoke
    // OnNavigatedFrom.
    IsNavigatedTo = false;
    if (ActiveModule == null)
    {
      return;
    }

    if (initial)
    {
      ActiveModule.IsNavigatedTo = false;
    }
    else
    {
      ActiveModule.OnNavigatedFrom();
    }
  }

  /// <summary>
  ///   Refreshes the position and size of the  media engine view.
  /// </summary>
  public void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = null)
  {
    SmoothVideoViewModel.RefreshPositionAndSize(dispatcherPriority);
  }

  /// <summary>
  /// Unlike the IsSelected setter, this calls the module's SetIsSelected method. It then stores and
  /// raises IsSelected by name.
  /// </summary>
  public void SetIsSelected(bool isSelected)
  {
    ActiveModule?.SetIsSelected(isSelected);
    SnapshotViewModel.IsSelected = isSelected;
    Set(isSelected, nameof(IsSelected));
  }

  public void EnsureSnapshot()
  {
    // A poster frame is requested only when none is present and none is loading, which avoids
    // parallel loads.
    if (SnapshotViewModel.Snapshot != null || SnapshotViewModel.IsLoadingSnapshot)
    {
      return;
    }

    SnapshotViewModel.UpdatePosterFrameAsync().CrashOnFaulted();
  }

  /// <summary>
  /// Goes straight to the stream service, without the live/recording filtering that
  /// ViewFrameOnPropertyChanged applies.
  /// </summary>
  public void SetVolume(double volume)
  {
    streamService.SetVolume(volume);
  }

  public void SetIsMuted(bool isMuted)
  {
    streamService.SetIsMuted(isMuted);
  }

  private void OnServerStatusRemoved(object sender, ServerStatusRemovedEventArgs e)
  {
    UpdateIsConnectedToMultipleServers();
  }

  private void OnServerStatusChanged(object sender, ServerStatusChangedEventArgs e)
  {
    UpdateIsConnectedToMultipleServers();
  }

  /// <summary>
  /// Called on load and whenever a server status is removed or changed.
  /// </summary>
  private void UpdateIsConnectedToMultipleServers()
  {
    var serverStatus = serverStatusService.GetAllServerStatuses();
    // With no status list, modules keep their previous values.
    if (serverStatus == null)
    {
      return;
    }

    foreach (var mod in Modules)
    {
      mod.ServerName = ServerName;
      // Example: two known server statuses set the flag to true; one sets it to false.
      mod.IsConnectedToMultipleServers = serverStatus.Count > 1;
    }
  }

  private void CloseStream()
  {
    // The video is hidden before the service closes the stream.
    IsVideoShowing = false;
    streamService.CloseStream();
  }

  private void StartStream(bool isKeepingExistingStreamOpen, StartStreamEventArgs? e = null)
  {
    // Cleared first, so a replayed request does not leave the flag set.
    waitingForStartStream = false;

    // Until the render surface is initialized, the arguments are parked, and any earlier parked
    // request is overwritten. The replay passes the parked arguments' IsSmooth as the keep-open
    // flag.
    if (!SmoothVideoViewModel.IsInitialized)
    {
      log.Debug("Has not been initialized {0}", CameraViewFrame.Camera);
      storedStartStreamEventArgs = e;
      waitingForStartStream = true;
      return;
    }

    // The session is built and opened on a thread-pool task.
    Task.Run(() => StartStreamInternalAsync(isKeepingExistingStreamOpen, e)).CrashOnFaulted();
  }

  private async Task StartStreamInternalAsync(bool isKeepingExistingStreamOpen, StartStreamEventArgs? e) => await Log.Context(async () =>
  {
    log.Info($"Start stream on {CameraViewFrame.Camera}");
    // Awaits an empty action queued on the UI thread at Render priority, so the work below runs
    // only after the dispatcher has reached that action.
    await dispatcherService.DispatchOnUIThreadAsync(() => { }, DispatcherPriority.Render);
    // Video stays visible only if it was already showing, the caller wants to keep the stream, a
    // controller exists and its graph is not Closed. Otherwise it is hidden.
    IsVideoShowing = IsVideoShowing && isKeepingExistingStreamOpen && SmoothVideoViewModel.StreamController != null && SmoothVideoViewModel.StreamController.GraphState != Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Closed;

    // Audio needs the request to allow it (true when there are no arguments), audio-in access for
    // the user and a default audio output.
    var allowedAudio = (e?.AllowAudio ?? true) && CameraViewFrame.Camera.UserPrivileges!.HasAudioInAccess &&
                       BuiltInAudio.HasDefaultAudioOutput();

    // A recording takes its quality from the recording model. A live stream takes the requested
    // quality unless it is Auto or absent, in which case the QualityLevel property is used. Live
    // audio also needs the camera's audio capability. Example: Auto requested with QualityLevel
    // High gives High, which converts to RequestedQualityLevel.High.
    if (e?.RecordingModel != null)
    {
      streamQuality = e.RecordingModel.QualityLevel;
    }
    else
    {
      streamQuality = e is null || e.QualityLevel == QualityLevel.Auto ? QualityLevel : e.QualityLevel;
      allowedAudio = allowedAudio && CameraViewFrame.Camera.Capabilities.HasAudio;
    }

    var preset = DigitalPtzPreset;
    // A named preset is looked up again by name in the camera's presets so the session gets the
    // camera's values. This becomes null when no preset matches. An unnamed preset is passed as it
    // is.
    if (preset?.Name != null)
    {
      preset = CameraViewFrame?.Camera?.DigitalPtzPresets?.FirstOrDefault(p => p.Name == DigitalPtzPreset?.Name);
    }

    var videoTransforms = CameraViewFrame?.Camera?.Capabilities.VideoTransforms;
    // The transform is chosen for the recording's StartInPage time, or for the current UTC time
    // when there is no recording.
    var videoTransform = StreamServiceHelper.TryGetVideoTransform(videoTransforms, e?.RecordingModel?.StartInPage ?? DateTime.UtcNow);

    var allowTransformations = e?.AllowVideoTransformations ?? true;
    StreamSession session = new(CameraViewFrame.Camera, FillMode,
      ConvertToRequestedQualityLevel(streamQuality), allowedAudio, allowTransformations, e?.ShowOverlays ?? true, videoTransform,
      CameraViewFrame.IsVideoRedacting, e?.RecordingModel, e?.Position, e?.IsPaused ?? false, e?.PlaybackRate ?? 1,
      e?.RetainedPtzState ?? SmoothVideoViewModel?.StreamController?.PtzState, preset);

    if (IsLiveStream(e))
    {
      // Live audio is muted when the camera has no audio, when the user lacks audio-in access or
      // when the frame is muted. Recordings check only access and the recording mute flag.
      session.IsMuted = !CameraViewFrame.Camera.Capabilities.HasAudio ||
                        !CameraViewFrame.Camera.UserPrivileges.HasAudioInAccess || CameraViewFrame.IsMuted;
      session.Volume = CameraViewFrame.Volume;
    }
    else
    {
      session.IsMuted = !CameraViewFrame.Camera.UserPrivileges.HasAudioInAccess ||
                        CameraViewFrame.RecordingIsMuted;
      session.Volume = CameraViewFrame.RecordingsVolume;
    }

    // Only a failed open is reported to the module. A successful open arrives later through
    // OnStreamOpened.
    if (!await streamService.OpenStreamAsync(session, true))
    {
      ActiveModule?.OnStreamFailedToStart();
    }

    log.Info("Finished starting stream");
  });

  /// <summary>
  /// Any request without a recording model counts as live, including a request with no arguments.
  /// </summary>
  private static bool IsLiveStream(StartStreamEventArgs? e) => e?.RecordingModel == null;

  private static bool IsPresetConfigured(DigitalPreset? preset)
  {
    // A preset counts as configured only when it has a non-empty name.
    return !string.IsNullOrEmpty(preset?.Name);
  }

  private void OnChangeSpeedRateRequested(object? sender, PlaybackRateEventArgs e)
  {
    // Speed changes apply only to non-live modules that have a controller.
    if (ActiveModule is LiveModuleBase || SmoothVideoViewModel.StreamController == null)
    {
      return;
    }

    // Shows the buffering text undimmed and freezes a poster frame from the current controller.
    // The video is hidden before the rate change is requested.
    IsDimming = false;
    StatusText = Resources.Stream_AudioVideo_Buffering;
    SnapshotViewModel.UpdatePosterFrame(SmoothVideoViewModel.StreamController);
    IsVideoShowing = false;

    streamService.SetPlaybackRate(e);
  }

  private void OnCloseStreamRequested(object? sender, EventArgs eventArgs)
  {
    // Non-live modules first update the access-denied state, which dims the view and sets the
    // status text.
    if (ActiveModule is not LiveModuleBase)
    {
      UpdateAccessDeniedState();
    }

    // A poster frame is captured only when access is not denied.
    if (!SnapshotViewModel.IsScrubbingAccessDenied)
    {
      SnapshotViewModel.UpdatePosterFrame(SmoothVideoViewModel.StreamController);
    }

    CloseStream();
  }

  private void OnStartStreamRequested(object? sender, StartStreamEventArgs e)
  {
    // The request's IsSmooth flag is used as the keep-existing-stream-open flag.
    StartStream(e.IsSmooth, e);
  }

  private void OnSnapshotRequested(object? sender, EventArgs eventArgs)
  {
    SnapshotViewModel.UpdatePosterFrame(SmoothVideoViewModel.StreamController);
  }

  private void SnapshotViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
  {
    switch (e.PropertyName)
    {
      // The StatusText getter depends on these values, so its change is raised again.
      case nameof(ISnapshotViewModel.IsScrubbing):
      case nameof(ISnapshotViewModel.IsScrubbingAccessDenied):
      case nameof(ISnapshotViewModel.HasScrubbingFrame):
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusText)));
        break;
      case nameof(ISnapshotViewModel.SnapshotSize):
        // The snapshot size drives the surface only while no video is showing.
        if (!IsVideoShowing)
        {
          VideoSurfaceSize = (BindableSize)SnapshotViewModel.SnapshotSize;
        }

        break;
    }
  }

  private void SmoothVideoViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
  {
    switch (e.PropertyName)
    {
      case nameof(ISmoothVideoViewModel.IsInitialized):
        if (ActiveModule != null)
        {
          ActiveModule.IsInitialized = SmoothVideoViewModel.IsInitialized;
        }

        // Replays a start request parked by StartStream.
        if (SmoothVideoViewModel.IsInitialized && waitingForStartStream)
        {
          log.Debug($"Render surface has been initialized for {CameraViewFrame.Camera}. Retrying streaming");
          StartStream(storedStartStreamEventArgs.IsSmooth, storedStartStreamEventArgs);
        }
        break;

      case nameof(ISmoothVideoViewModel.StreamController):
        var streamController = SmoothVideoViewModel.StreamController;

        // The overlay and the snapshot always get the controller, whatever kind it is.
        InformationOverlayModel.RequestedQualityLevel = streamQuality;
        InformationOverlayModel.StreamController = streamController;

        SnapshotViewModel.StreamController = streamController;

        var isLive = ActiveModule is LiveModuleBase;
        // The module gets the controller only when its kind matches. A controller with an
        // InitialUtcPosition goes to a non-live module; one without goes to a live module.
        // Example: a live module and a controller with an InitialUtcPosition leave the module with
        // no controller and no audio.
        if (streamController != null && (streamController.Configuration.InitialUtcPosition.HasValue && !isLive ||
                                         !streamController.Configuration.InitialUtcPosition.HasValue && isLive))
        {
          ActiveModule.StreamController = streamController;
          ActiveModule.HasAudio = streamController?.HasAudio ?? false;
        }
        else
        {
          ActiveModule.StreamController = null;
          ActiveModule.HasAudio = false;
        }

        break;

      case nameof(ISmoothVideoViewModel.VideoSurfaceSize):
        // Sizes with a NaN width or height are ignored, so the last valid size is kept.
        if (double.IsNaN(SmoothVideoViewModel.VideoSurfaceSize.Width) ||
            double.IsNaN(SmoothVideoViewModel.VideoSurfaceSize.Height))
        {
          break;
        }

        VideoSurfaceSize = (BindableSize)SmoothVideoViewModel.VideoSurfaceSize;
        break;
    }
  }

  private void OnStreamClosed(object? sender, EventArgs e)
  {
    IsVideoShowing = false;
    IsBuffering = false;
    ActiveModule?.OnStreamClosed();
  }

  private void OnStreamOpened(object? sender, EventArgs e)
  {
    IsVideoShowing = true;
    IsBuffering = false;
    SnapshotViewModel.IsScrubbingAccessDenied = false;
    ActiveModule?.OnStreamOpened();
    // Also ends the state set by StartLiveStreamAsync.
    IsStartingLiveStream = false;
  }

  private void OnMessageChanged(object? sender, MessageEventArgs e)
  {
    // Warning messages dim the view; any other message clears dimming.
    IsDimming = e.IsWarning;
    StatusText = e.Message;
  }

  private void CameraOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
  {
    if (e.PropertyName != nameof(CameraViewFrame.Camera.LiveViewAvailability))
    {
      return;
    }

    OnPropertyChanged(nameof(StartLiveStreamVisibility));
  }

  private void OnBufferingChanged(object? sender, Telvonex.Core.Threading.EventArgs<bool> e)
  {
    // The buffering text is set only when buffering starts. When buffering ends, the text is left
    // as it is.
    if (e.Data)
    {
      StatusText = Resources.Stream_AudioVideo_Buffering;
    }

    IsBuffering = e.Data;
  }

  private void ViewFrameOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
  {
    // Volume and mute changes are forwarded only when they match the active module's kind. Other
    // changes are picked up on the next ChangeModule or stream start.
    switch (e.PropertyName)
    {
      case nameof(CameraViewFrame.Volume):
        if (ActiveModule is LiveModuleBase)
        {
          streamService.SetVolume(CameraViewFrame.Volume);
        }

        break;

      case nameof(CameraViewFrame.IsMuted):
        if (ActiveModule is LiveModuleBase)
        {
          streamService.SetIsMuted(CameraViewFrame.IsMuted);
        }

        break;

      case nameof(CameraViewFrame.RecordingsVolume):
        if (ActiveModule is not LiveModuleBase)
        {
          streamService.SetVolume(CameraViewFrame.RecordingsVolume);
        }

        break;

      case nameof(CameraViewFrame.RecordingIsMuted):
        if (ActiveModule is not LiveModuleBase)
        {
          streamService.SetIsMuted(CameraViewFrame.RecordingIsMuted);
        }

        break;
    }
  }

  private void OnChangeModule(object? sender, Telvonex.Core.Threading.EventArgs<Type> args)
  {
    ChangeModule(args.Data);
  }

  private void OnHotkeyTriggered(object? sender, HotkeyEventArgs e)
  {
    // A hotkey is ignored unless the view is active or joystick background control is on, and the
    // view is also visible, navigated to and selected.
    if (!IsActive && !CustomizationClientSettings.JoystickBackgroundControl || Visibility != Visibility.Visible ||
        !IsNavigatedTo ||
        !IsSelected)
    {
      log.Trace(
        () => $"Hotkey '{e.Name}' ignored: IsActive={IsActive}, Visibility={Visibility}, IsNavigatedTo={IsNavigatedTo}, IsSelected={IsSelected}");
      return;
    }

    // Mute toggling is handled here by flipping the live or recording flag on the frame.
    // ViewFrameOnPropertyChanged then passes the new value to the stream service.
    if (e.Name == HotkeyName.ToggleMute)
    {
      if (ActiveModule is LiveModuleBase)
      {
        CameraViewFrame.IsMuted = !CameraViewFrame.IsMuted;
      }
      else
      {
        CameraViewFrame.RecordingIsMuted = !CameraViewFrame.RecordingIsMuted;
      }

      e.SetHandled();
      return;
    }

    // External subscribers see the hotkey first. The active module gets it only if none of them
    // handled it.
    HotkeyTriggered?.Invoke(sender, e);
    if (!e.Handled)
    {
      ActiveModule?.OnHotkeyTriggered(e);
    }
  }

  private static RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
  {
    switch (qualityLevel)
    {
      case QualityLevel.High: return RequestedQualityLevel.High;
      case QualityLevel.Medium: return RequestedQualityLevel.Medium;
      case QualityLevel.Low:
      // Auto maps to Low. Any value not listed throws.
      case QualityLevel.Auto:
        return RequestedQualityLevel.Low;
      case QualityLevel.External: return RequestedQualityLevel.External;
    }

    throw Asserter.FailException();
  }

  private string GetScrubbingStatusText()
  {
    // The stored text is returned while not scrubbing or while HasScrubbingFrame is null.
    // Otherwise only the access-denied flag picks between the two texts.
    if (!SnapshotViewModel.IsScrubbing ||
        SnapshotViewModel.HasScrubbingFrame == null)
    {
      return Get<string>();
    }

    if (SnapshotViewModel.IsScrubbingAccessDenied)
    {
      return Resources.CameraView_Access_Denied;
    }

    return Resources.CameraView_No_Recording;
  }

  private void UpdateAccessDeniedState()
  {
    // With no active module, access is treated as allowed.
    var isPositionAccessDenied = ActiveModule?.IsPositionAccessDenied ?? false;
    SnapshotViewModel.IsScrubbingAccessDenied = isPositionAccessDenied;
    IsDimming = true;

    StatusText = isPositionAccessDenied
      ? Resources.CameraView_Access_Denied
      : Resources.CameraView_No_Recording;
  }

  private async Task StartLiveStreamAsync()
  {
    var camera = CameraViewFrame?.Camera;
    try
    {
      // Without a camera, nothing is started. After a successful activation, IsStartingLiveStream
      // stays true until OnStreamOpened clears it.
      if (camera != null)
      {
        IsStartingLiveStream = true;

        await liveViewFacade.ActivateStreamAsync(camera.ToCameraIdDto());
      }
    }
    catch (RemoteActivationException)
    {
      StatusText = Resources.CameraVideoControl_RemoteActivationFailed;
      IsStartingLiveStream = false;
    }
    catch (Exception e) when (e.IsNotFatal())
    {
      IsStartingLiveStream = false;
    }
  }
}
