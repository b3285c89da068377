/*
 * Drives the image configuration page: a filtered camera list, an image settings panel, an OSD
 * overlay tab and a low-quality live preview. Selecting a camera cancels pending work and loads
 * the settings of the current tab. For cameras in VisionCamera API mode it also starts an
 * asynchronous OSD support check, then starts the preview stream. The check's cancellation source
 * and the confirmation flag are shared by the selection path, the tab setter and the check's
 * completion, so the OSD tab is only built once the current camera's check has succeeded. OnLoaded
 * subscribes to the camera collection and settings events, and OnUnloaded undoes this and clears
 * selection state.
 */
namespace Client.Configuration.Cameras.ImageConfiguration;

using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Configuration.Cameras.ImageConfiguration.UI;
using Client.Configuration.Cameras.OsdSettings;
using Client.Configuration.Cameras.PtzSettings;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices;

/// <summary> 
/// Represents the view model for the image configuration.
/// </summary>
internal class ImageConfigurationViewModel : DeviceConfigurationItemBase
{
    private readonly PtzVideoModule liveModule;
    private readonly IConfigurationFilterService configurationFilterService;
    private readonly Func<CameraModel, OsdSettingsViewModel> osdSettingsViewModelProvider;
    private readonly OsdSettingsService osdSettingsService;
    /// <summary>
    /// Source of the OSD support check in flight, if any. It is cancelled when the camera changes
    /// or the page unloads. The check itself resets it to null only while it still holds that
    /// check's own source.
    /// </summary>
    private CancellationTokenSource overlayAvailabilityCts;
    /// <summary>
    /// Becomes true only when a check result is applied, and is reset on every camera change. This
    /// keeps a true IsOverlaySettingsAvailable left over from the previous camera from building an
    /// OSD view model for a new camera that has not been checked yet.
    /// </summary>
    private bool isOverlayAvailabilityConfirmed;

    /// <summary> 
    /// Initializes a new instance of the <see cref="ImageConfigurationViewModel"/> class.
    /// </summary>
    public ImageConfigurationViewModel(
        ICameraConcurrentObservableCollection cameraConcurrentObservableCollection,
        Func<ImageSettingsControlViewModel> imageSettingsControlViewModelProvider,
        Func<CameraModel, OsdSettingsViewModel> osdSettingsViewModelProvider,
        OsdSettingsService osdSettingsService,
        PtzVideoModule liveModule,
        IConfigurationFilterService configurationFilterService,
        IViewService viewService) : base(viewService)
    {
        this.ImageSettingsControlViewModel = imageSettingsControlViewModelProvider();
        this.Cameras = cameraConcurrentObservableCollection;
        this.osdSettingsViewModelProvider = osdSettingsViewModelProvider;
        this.osdSettingsService = osdSettingsService;
        this.liveModule = liveModule;
        this.configurationFilterService = configurationFilterService;
        // Turns off audio in the module's live frame configuration before any preview is started
        // through it.
        liveModule.LiveVideoFrameConfiguration.AllowAudio = false;

        // The collection filters cameras with this page's rule, which grants access only when the
        // user can manage cameras.
        this.Cameras.CheckPermissions = this.HasAccess;
    }

    public override string HelpTopic => "image-configuration";

    /// <inheritdoc />
    public override string AutomationId => "image_configuration_config_item";

    /// <inheritdoc />
    public override string TelemetryName => UserInteractionTelemetryResources.ImageConfiguration;

    /// <inheritdoc />
    public override string Title => Resources.Configuration_Title_ImageConfiguration;

    /// <inheritdoc />
    public override string ToolTip => Resources.Configuration_ImageConfiguration_ToolTip;

    /// <inheritdoc />
    public override ConfigureItemId NavigationId => ConfigureItemId.ImageConfiguration;

    /// <summary>
    /// Gets or sets the image settings control view model.
    /// </summary>
    public ImageSettingsControlViewModel ImageSettingsControlViewModel
    {
        get => Get<ImageSettingsControlViewModel>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the cameras.
    /// </summary>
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

    public OsdSettingsViewModel OsdSettingsViewModel
    {
        get => Get<OsdSettingsViewModel>();
        set => Set(value);
    }

    public bool IsOverlaySettingsAvailable
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Index 0 is the image settings tab and 1 is the OSD tab; LoadSettingsForSelectedTab does
    /// nothing for other values.
    /// </summary>
    public int SelectedSettingsTabIndex
    {
        get => Get<int>();
        set
        {
            // Setting the same index again returns here, so it neither cancels the OSD load nor
            // reloads settings.
            if (Get<int>() == value)
            {
                return;
            }

            // Cancel any pending OSD load before switching tabs.
            OsdSettingsViewModel?.CancelLoading();
            Set(value);
            LoadSettingsForSelectedTab();
        }
    }

    /// <summary>
    /// Gets or sets the selected camera item.
    /// </summary>
    public CameraViewModel SelectedCamera
    {
        get => Get<CameraViewModel>();
        // OnSelectedCameraChanged runs on every assignment, even when the same camera or null is
        // assigned again.
        set
        {
            Set(value);
            OnSelectedCameraChanged(value);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether user selected cameras or not.
    /// </summary>
    public bool NoCameraSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the camera filter.
    /// </summary>
    public Predicate<object> CameraFilter
    {
        get => Get<Predicate<object>>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the filter text.
    /// </summary>
    public string FilterText
    {
        get => Get<string>();
        set
        {
            Set(value);
            // Mirrors the text into the shared filter service. OnLoaded reads it back from there,
            // so the filter carries over when the page is loaded again.
            this.configurationFilterService.FilterText = value;
        }
    }

    /// <inheritdoc/>
    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
        return permissions.CanManageCameras;
    }

    /// <inheritdoc />
    public override void OnLoaded()
    {
        base.OnLoaded();
        this.Cameras.Subscribe();
        this.ImageSettingsControlViewModel.SettingsUpdated += this.OnSettingsUpdated;
        // Assigning null runs the no-camera branch, which clears both settings panels, resets to
        // tab 0 and drops any preview left from a previous visit.
        this.SelectedCamera = null;

        this.CameraFilter = o =>
        {
            // The cast assumes every item in the list is a CameraViewModel; any other item type
            // would throw here.
            var camera = (CameraViewModel)o;
            return camera.Camera.Device.ProductType != ProductType.Speaker
                && camera.Camera.Device.ProductType != ProductType.CallStation
                && camera.Camera.Device.ProductType != ProductType.Central
                && camera.Camera.Device.ProductType != ProductType.DigitalStargazer;
        };

        this.FilterText = this.configurationFilterService.FilterText;
    }

    /// <inheritdoc />
    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Stops a pending OSD check so its result is not applied after the page is gone.
        overlayAvailabilityCts?.Cancel();

        this.Cameras.Unsubscribe();
        this.Cameras.Clear();

        this.SelectedCamera = null;
        this.ImageSettingsControlViewModel.SetCamera(null);
        this.OsdSettingsViewModel = null;
        this.IsOverlaySettingsAvailable = false;

        this.ImageSettingsControlViewModel.SettingsUpdated -= this.OnSettingsUpdated;
        this.configurationFilterService.FilterText = this.FilterText;
    }

    /// <inheritdoc />
    public override void OnNavigatedTo(bool initial)
    {
        base.OnNavigatedTo(initial);
        this.StreamViewModel?.OnNavigatedTo(initial);
    }

    /// <inheritdoc />
    public override void OnNavigatedFrom(bool initial)
    {
        base.OnNavigatedFrom(initial);
        this.StreamViewModel?.OnNavigatedFrom(initial);
    }

    private void StartStream(CameraModel camera)
    {
        // When the page is visible, the old stream is told it was navigated from before it is
        // replaced. The new stream receives IsNavigatedTo, so a stream started while the page is
        // hidden starts out as not navigated to.
        if (this.IsNavigatedTo)
        {
            this.StreamViewModel?.OnNavigatedFrom(false);
        }

        this.StreamViewModel = LiveStreamUtility.StartStream(camera, this.TabId, QualityLevel.Low, this.liveModule, this.IsNavigatedTo);
    }

    private void OnSelectedCameraChanged(CameraViewModel camera)
    {
        // Cancels both the OSD load and the support check, and drops the confirmation, so no
        // result for the previous camera can reach the new one.
        OsdSettingsViewModel?.CancelLoading();
        overlayAvailabilityCts?.Cancel();
        isOverlayAvailabilityConfirmed = false;

        if (camera?.Camera == null)
        {
            NoCameraSelected = true;
            this.ImageSettingsControlViewModel.SetCamera(null);
            OsdSettingsViewModel = null;
            IsOverlaySettingsAvailable = false;
            // Goes through the tab setter, but its reload returns early because SelectedCamera is
            // already null at this point.
            SelectedSettingsTabIndex = 0;
            this.StreamViewModel?.OnNavigatedFrom(false);
            this.StreamViewModel = null;
            return;
        }

        NoCameraSelected = false;
        // Only cameras in VisionCamera mode are checked. For all others the overlay tab is hidden
        // at once, while for VisionCamera cameras the previous availability value stays until the
        // check completes.
        bool shouldCheckOverlaySupport = camera.Camera.Device.ApiMode == ApiModeDto.VisionCamera;

        if (shouldCheckOverlaySupport == false)
        {
            IsOverlaySettingsAvailable = false;
        }

        // Clear previous camera's OSD settings
        OsdSettingsViewModel = null;

        // If the overlay is unavailable and the OSD tab is showing, the tab setter moves to index
        // 0 and loads the image settings itself. Otherwise the current tab is loaded here. On tab
        // 1 that load creates nothing until the new check confirms availability.
        if (IsOverlaySettingsAvailable == false && SelectedSettingsTabIndex != 0)
        {
            SelectedSettingsTabIndex = 0;
        }
        else
        {
            LoadSettingsForSelectedTab();
        }

        if (shouldCheckOverlaySupport)
        {
            // Fire-and-forget: non-fatal errors are handled inside the check, and its result
            // arrives later through ApplyOverlayAvailability.
            _ = UpdateOverlayAvailabilityAsync(camera.Camera);
        }

        StartStream(camera.Camera);
    }

    private async Task UpdateOverlayAvailabilityAsync(CameraModel camera)
    {
        // The source is published in the shared field so that a later camera change or unload can
        // cancel this check.
        using var cancellationSource = new CancellationTokenSource();
        overlayAvailabilityCts = cancellationSource;
        var ct = cancellationSource.Token;

        try
        {
            bool isAvailable;
            try
            {
                var options = await osdSettingsService.GetOSDOptionsAsync(camera, ct);
                // A null options result counts as no OSD support.
                isAvailable = options?.SupportsOsd == true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A failure after cancellation is dropped without touching any state, because a
                // newer selection owns that state now.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                Log.Debug($"Hiding overlay settings because the OSD support check failed. {e.Message}");
                isAvailable = false;
            }

            // Discards the result if the selection changed while the request was running.
            if (!ct.IsCancellationRequested)
            {
                ApplyOverlayAvailability(isAvailable);
            }
        }
        finally
        {
            // A newer check may already have replaced the field; only this check's own source is
            // cleared.
            if (ReferenceEquals(overlayAvailabilityCts, cancellationSource))
            {
                overlayAvailabilityCts = null;
            }
        }
    }

    private void ApplyOverlayAvailability(bool isAvailable)
    {
        // Marks the check as done so that LoadSettingsForSelectedTab may now create the OSD view
        // model.
        isOverlayAvailabilityConfirmed = true;
        IsOverlaySettingsAvailable = isAvailable;

        if (isAvailable)
        {
            // Covers the user switching to the OSD tab while the check was still pending, when the
            // load was skipped for lack of confirmation.
            if (SelectedSettingsTabIndex == 1 && OsdSettingsViewModel == null)
            {
                LoadSettingsForSelectedTab();
            }

            return;
        }

        // When OSD is unsupported, the view is forced back to the image tab and any OSD view model
        // is dropped.
        SelectedSettingsTabIndex = 0;
        OsdSettingsViewModel = null;
    }

    private void LoadSettingsForSelectedTab()
    {
        var camera = this.SelectedCamera?.Camera;
        if (camera == null)
        {
            return;
        }

        // Tab 0 hands the camera to the image settings panel. Tab 1 creates a fresh OSD view model
        // only when the overlay is available and confirmed for this camera; otherwise nothing is
        // loaded.
        if (this.SelectedSettingsTabIndex == 0)
        {
            // Load image settings
            this.ImageSettingsControlViewModel.SetCamera(camera);
        }
        else if (this.SelectedSettingsTabIndex == 1 &&
            this.IsOverlaySettingsAvailable &&
            this.isOverlayAvailabilityConfirmed)
        {
            // Load OSD settings - only create when tab is shown
            OsdSettingsViewModel = this.osdSettingsViewModelProvider(camera);
        }
    }

    private void OnSettingsUpdated(object sender, EventArgs e)
    {
        var camera = this.SelectedCamera?.Camera;
        // NoCameraSelected is true when nothing is selected or when the selected camera equals
        // CameraModel.NullCamera. In any other case the preview is restarted after the settings
        // change.
        this.NoCameraSelected = camera?.Equals(CameraModel.NullCamera) ?? true;
        if (this.NoCameraSelected == false)
        {
            this.StartStream(camera);
        }
    }
}
