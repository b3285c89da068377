/*
 * Drives the camera image settings panel. SetCamera starts a cancellable background load that
 * checks product and firmware support, then fetches the configuration (or a demo model) and the
 * dewarp override state, and fills the bindable properties. Each image setting setter calls
 * SetSettings, which snapshots all values and writes the full configuration after a one-second
 * debounce; getCts and setCts let a newer load or write replace an older one. Import reads a
 * dewarp file the user chooses and enables a dewarp override, and Reset disables it. Failures are
 * shown as message boxes dispatched to the UI thread.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Input;
  using Telvonex.Core.Logging;
  using Telvonex.Core.Threading;
  using Telvonex.Core.Threading.CrashOnFaulted;
  using Telvonex.UI.Mvvm;
  using Telvonex.UI.Telemetry;
  using Telvonex.UI.UIDispatcher;
  using CA.Core;
  using CA.Core.Firmware;
  using Client.Common;
  using Client.Common.Cameras.Data;
  using Client.Common.Firmware;
  using Client.Common.Telemetering;
  using Client.Configuration.Cameras.ImageConfiguration.Data;
  using Client.Configuration.Cameras.ImageConfiguration.Process;
  using Client.Properties;
  using WindowsClientApi.Video.Cameras.DewarpOverride;

  public class ImageSettingsControlViewModel : ViewModelBase
  {
    #region Private fields

    /// <summary>
    /// Lowest firmware HasImageConfigurationSupport accepts, checked only for products that use the
    /// old firmware numbering; its Version text also fills the obsolete-firmware message.
    /// </summary>
    private static readonly SoftwareVersion MinVersionForImageConfiguration =
      new SoftwareVersion("4", "40", null, null, '\0'.ToString(CultureInfo.InvariantCulture));
    
    /// <summary>
    /// When the camera's firmware version text equals this, SetCameraAsync builds an
    /// ImageConfigurationModelDemo instead of asking the server.
    /// </summary>
    private const string DemoFirmware = "ACSDEMO";
    private readonly ImageConfigurationService imageConfigurationService;
    private readonly IViewService viewService;
    private readonly IDispatcherService dispatcherService;
    private readonly IDewarpOverrideFacade dewarpOverrideFacade;
    private readonly IDewarpOverrideParametersService dewarpOverrideParametersService;
    /// <summary>
    /// Cancels the load in progress; it is replaced on every SetCamera, so only the latest camera's
    /// load may apply its results.
    /// </summary>
    private CancellationTokenSource getCts;
    /// <summary>
    /// Cancels the pending debounced write; it is replaced on every SetSettings call.
    /// </summary>
    private CancellationTokenSource setCts;
    private CameraModel camera;
    /// <summary>
    /// Folder the open-file dialog starts in when FilePath is empty; it starts at My Documents and
    /// then follows the folder of the last chosen dewarp file.
    /// </summary>
    private string initialDirectory;

    #endregion

    #region Constructor

    public ImageSettingsControlViewModel(ImageConfigurationService imageConfigurationService, IViewService viewService,
      IDispatcherService dispatcherService, IDewarpOverrideFacade dewarpOverrideFacade,
      IDewarpOverrideParametersService dewarpOverrideParametersService)
    {
      this.imageConfigurationService = imageConfigurationService;
      this.viewService = viewService;
      this.dispatcherService = dispatcherService;
      this.dewarpOverrideFacade = dewarpOverrideFacade;
      this.dewarpOverrideParametersService = dewarpOverrideParametersService;
      this.ImportCommand = new RelayCommand(this.Import);
      this.ResetCommand = new RelayCommand(this.Reset);
      this.initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
    #endregion

    #region Events

    /// <summary>
    /// Raised after a write succeeds, on the background thread that ran it, and also when the
    /// camera reports a Capabilities change.
    /// </summary>
    public event EventHandler<EventArgs> SettingsUpdated;

    #endregion

    #region Public properties

    public ICommand ImportCommand { get; }
    public ICommand ResetCommand { get; }

    public bool ShowProgress
    {
      get => Get<bool>();
      set => Set(value);
    }

    public bool IsConfigurable
    {
      get => Get<bool>();
      set => Set(value);
    }

    public ImageCapabilitiesModel Capabilities
    {
      get => Get<ImageCapabilitiesModel>();
      set => Set(value);
    }

    /// <summary>
    /// This setter and the other image setting setters call SetSettings, so every user edit
    /// schedules a write. UpdateValues sets the same values by name instead, so values it loads are
    /// not written back.
    /// </summary>
    public bool IsMirrorImageEnabled
    {
      get => Get<bool>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public bool IsBacklightCompensationEnabled
    {
      get => Get<bool>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public bool IsDynamicContrastEnabled
    {
      get => Get<bool>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    /// <summary>
    /// This flag and the six dewarp text fields after it have plain setters and take no part in the
    /// settings write; Import, Reset and the load change them.
    /// </summary>
    public bool IsAdvancedDewarpSettingsEnabled
    {
      get => Get<bool>();
      set => Set(value);
    }

    public string RadialDistortionX
    {
      get => Get<string>();
      set => Set(value);
    }

    public string RadialDistortionY
    {
      get => Get<string>();
      set => Set(value);
    }

    public string RadialDistortionZ
    {
      get => Get<string>();
      set => Set(value);
    }

    public string TiltOrientation
    {
      get => Get<string>();
      set => Set(value);
    }

    public string OpticalCenterX
    {
      get => Get<string>();
      set => Set(value);
    }

    public string OpticalCenterY
    {
      get => Get<string>();
      set => Set(value);
    }

    public string AutoRotation
    {
      get => Get<string>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public int Brightness
    {
      get => Get<int>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public int ColorLevel
    {
      get => Get<int>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public int Contrast
    {
      get => Get<int>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public int DynamicContrastLevel
    {
      get => Get<int>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public int Sharpness
    {
      get => Get<int>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public SelectableStringModel WhiteBalance
    {
      get => Get<SelectableStringModel>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public bool IsAutoRotationEnabled
    {
      get => Get<bool>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    public SelectableStringModel ImageRotation
    {
      get => Get<SelectableStringModel>();
      set
      {
        Set(value);
        SetSettings();
      }
    }

    /// <summary>
    /// Path of the last chosen dewarp file; it is null after a cancelled dialog, which makes
    /// File.ReadAllLines throw ArgumentNullException.
    /// </summary>
    public string FilePath
    {
      get => Get<string>();
      set => Set(value);
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Order matters. The old token is cancelled before the new load starts, so the older
    /// SetCameraAsync stops at its cancellation checks instead of overwriting newer values. The old
    /// camera's handler is detached before the field changes, so that camera stops raising
    /// SettingsUpdated.
    /// </summary>
    public void SetCamera(CameraModel newCamera)
    {
      //Cancel previous get configuration task if any.
      this.getCts?.Cancel();
      this.getCts?.Dispose();
      this.getCts = null;

      if (this.camera != null)
        this.camera.PropertyChanged -= this.OnCameraPropertyChanged;

      this.camera = newCamera;
      this.getCts = new CancellationTokenSource();
      var ct = this.getCts.Token;
      //Start new task.
      _ = Task.Run(() => this.SetCameraAsync(newCamera, ct), ct).CrashOnFaulted();
      if (this.camera != null)
        this.camera.PropertyChanged += this.OnCameraPropertyChanged;
    }

    public async Task SetCameraAsync(CameraModel newCamera, CancellationToken ct)
    {
      if (ct.IsCancellationRequested)
        return;

      // Clearing first means an unsupported or failed camera shows zeroed, non-configurable
      // settings instead of the previous camera's.
      this.Clear();
      // A null camera, a camera without Id, or an unsupported product or firmware stops here
      // without showing progress; HasImageConfigurationSupport shows its own message.
      if (newCamera?.Id is not { } id || !this.HasImageConfigurationSupport(newCamera.Device.FirmwareVersion, newCamera.Device.ProductType))
        return;

      this.ShowProgress = true;
      var isDewarpOverridden = false;
      ImageConfigurationModel configuration;
      try
      {
        if(newCamera.Device.FirmwareVersion.ToString() == DemoFirmware)
          configuration = new ImageConfigurationModelDemo();
        else
          configuration = await this.imageConfigurationService.GetImageConfigurationAsync(newCamera.ServerId, id, ct);
        // The dewarp state is read even for the demo model. Both reads share the catch below, so a
        // failure here also discards a configuration that loaded.
        isDewarpOverridden = await this.dewarpOverrideFacade.IsDewarpOverriddenAsync(new(newCamera.ServerId, id));
      }
      catch (OperationCanceledException)
      {
        // Cancellation returns silently and leaves ShowProgress as it is, for the newer load to
        // manage.
        return;
      }
      catch (Exception e) when (e.IsNotFatal())
      {
        Log.Warn("Failed to get configuration for camera {0}, {1}", newCamera.Name, e);
        configuration = null;
      }

      //If a new get request has been made while this request was being executed we should not continue.
      if (ct.IsCancellationRequested)
        return;

      // The service returns null on a non-fatal failure, so null here covers both that case and
      // the exception path above.
      if (configuration != null)
      {
        this.IsConfigurable = true;
        this.UpdateValues(configuration.Settings);
        this.Capabilities = configuration.Capabilities;
        this.IsAdvancedDewarpSettingsEnabled = isDewarpOverridden;
      }
      else
      {
        this.dispatcherService.DispatchOnUIThread(() =>
          this.viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow,
            Resources.CameraManagement_GetImageConfiguration_Failed, Resources.CameraManagement_ImageConfiguration_Title,
            MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToGetImageConfiguration));
        this.Clear();
      }

      //If a new get request has been made while this request was being executed we should not continue.
      if (ct.IsCancellationRequested)
        return;

      this.ShowProgress = false;
    }

    /// <summary>
    /// Cancels any load in progress, hides progress and the dewarp flag, and detaches from the
    /// camera so it no longer raises SettingsUpdated.
    /// </summary>
    public override void OnUnloaded()
    {
      base.OnUnloaded();
      this.getCts?.Cancel();
      this.getCts?.Dispose();
      this.getCts = null;
      this.ShowProgress = false;
      this.IsAdvancedDewarpSettingsEnabled = false;
      this.setCts?.Dispose();
      this.setCts = null;

      if (this.camera != null)
        this.camera.PropertyChanged -= this.OnCameraPropertyChanged;
    }
    #endregion

    #region Callbacks

    /// <summary>
    /// The name compared is the string "Capabilities", matched against the camera's own property
    /// names.
    /// </summary>
    private void OnCameraPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(Capabilities))
        this.SettingsUpdated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Parses key=value lines. Keys are lower-cased and space-trimmed; values are space-trimmed and
    /// commas become dots, so "RadialDistortionX = 0,125" sets RadialDistortionX to "0.125".
    /// Unknown keys are ignored. A line without '=' gives the whole line as both key and value, and
    /// with several '=' only the first and last parts count. A later duplicate key overwrites an
    /// earlier one.
    /// </summary>
    private void ReadDewarpFile()
    {
      var dewarpFileRows = File.ReadAllLines(this.FilePath);
      foreach (var row in dewarpFileRows)
      {
        var data = row.Split('=');
        var key = data.First().ToLower(CultureInfo.InvariantCulture).Trim(' ');
        var value = data.Last().Trim(' ').Replace(",", ".", StringComparison.Ordinal);
        switch (key)
        {
          case "radialdistortionx":
            this.RadialDistortionX = value;
            break;
          case "radialdistortiony":
            this.RadialDistortionY = value;
            break;
          case "radialdistortionz":
            this.RadialDistortionZ = value;
            break;
          case "tiltorientation":
            this.TiltOrientation = value;
            break;
          case "opticalcenterx":
            this.OpticalCenterX = value;
            break;
          case "opticalcentery":
            this.OpticalCenterY = value;
            break;
        }
      }
    }

    private void Import()
    {
      // Blanking all six fields first keeps values from an earlier import out of keys this file
      // lacks, so IsMissingParameter checks only this file's content.
      this.RadialDistortionX = string.Empty;
      this.RadialDistortionY = string.Empty;
      this.RadialDistortionZ = string.Empty;
      this.TiltOrientation = string.Empty;
      this.OpticalCenterX = string.Empty;
      this.OpticalCenterY = string.Empty;

      // ImportDewarpAsync starts on the calling thread, so the file dialog opens there before the
      // first await.
      _ = this.ImportDewarpAsync().CrashOnFaulted();
    }

    private async Task ImportDewarpAsync()
    {
      // Sets FilePath to null when the dialog is cancelled.
      this.FindFilePath();
      
      try
      {
        this.ReadDewarpFile();
      }
      catch (ArgumentNullException)
      {
        // Reached when the dialog was cancelled and FilePath is null; returns quietly with the
        // fields left blank.
        return;
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        Log.Warn($"Could not read dewarp file {ex}");
        return;
      }

      // Only the four distortion and tilt values are checked for presence; the optical centre
      // values go straight to parsing.
      if (this.dewarpOverrideParametersService.IsMissingParameter(this.RadialDistortionX, this.RadialDistortionY, this.RadialDistortionZ, this.TiltOrientation))        
        return;
      
      var input = this.dewarpOverrideParametersService.ParseIfValidParameters(this.camera, this.RadialDistortionX, this.RadialDistortionY, this.RadialDistortionZ, this.TiltOrientation, this.OpticalCenterX, this.OpticalCenterY);
      // ParseIfValidParameters returns null for parameters it rejects, and then no override is
      // sent.
      if (input == null)
        return;

      // The flag turns true only after the facade call completes; an exception from the call
      // propagates out of this task and the flag is left unchanged.
      await this.dewarpOverrideFacade.EnableDewarpOverrideAsync(input);
      this.IsAdvancedDewarpSettingsEnabled = true;
    }

    private void Reset()
    {
      // Runs on a thread-pool thread, unlike Import, because no dialog is needed.
      _ = Task.Run(this.ResetDewarpAsync).CrashOnFaulted();
    }

    private async Task ResetDewarpAsync()
    {
      // Needs a camera to have been set; a camera without Id logs a warning and leaves the
      // override state unchanged.
      if (!this.camera.Id.HasValue)
      {
        Log.Warn("Failed to get camera id");
        return;
      }
      await this.dewarpOverrideFacade.DisableDewarpOverrideAsync(new((System.Guid)this.camera.ServerId, this.camera.Id.Value));
      this.IsAdvancedDewarpSettingsEnabled = false;
    }

    /// <summary>
    /// Opens the dialog in the folder of the current file, or initialDirectory when there is none.
    /// A null or false dialog result counts as cancel and clears FilePath.
    /// </summary>
    private void FindFilePath()
    {
      var settings = new OpenFileDialogSettings
      {
        InitialDirectory = string.IsNullOrEmpty(this.FilePath) ? this.initialDirectory : this.FilePath,
        RestoreDirectory = true,
        Filter = "TELVONEX Dewarp files(*.dewarp)|*.dewarp"
      };
      var isSelected = this.viewService.ShowOpenFileDialog(this, settings);
      if (!isSelected.GetValueOrDefault())
      {
        this.FilePath = null;
        return;
      }

      this.FilePath = settings.FileName;
      this.initialDirectory = Path.GetDirectoryName(this.FilePath);
    }

    /// <summary>
    /// Called from the background load, so its messages are dispatched to the UI thread. P39, Q61
    /// and V5914 are always refused. Other products are version-checked only when they use the old
    /// firmware numbering: an invalid version passes, and a valid one must be at least
    /// MinVersionForImageConfiguration.
    /// </summary>
    private bool HasImageConfigurationSupport(SoftwareVersion firmwareVersion, WindowsClientApi.DeviceHandling.Devices.ProductType productType)
    {
      if (productType is WindowsClientApi.DeviceHandling.Devices.ProductType.P39 or WindowsClientApi.DeviceHandling.Devices.ProductType.Q61 or WindowsClientApi.DeviceHandling.Devices.ProductType.V5914) 
      {
        this.dispatcherService.DispatchOnUIThread(() =>
          this.viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow,
            Resources.CameraManagement_GetImageConfiguration_NotSupported, Resources.CameraManagement_ImageConfiguration_Title,
            MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.ImageConfigurationNotSupported));

        return false;
      }

      var hasSupport = true;
      if (!FirmwareValidator.IsNewFirmwareNumbering(productType))
      {
        hasSupport = !firmwareVersion.IsVersionValid || firmwareVersion >= MinVersionForImageConfiguration;
        if (!hasSupport)
        {
          var message = string.Format(CultureInfo.CurrentCulture, Resources.CameraManagement_ImageConfiguration_ObsoleteFirmware, MinVersionForImageConfiguration.Version);
          this.dispatcherService.DispatchOnUIThread(() =>
            this.viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow,
              message, Resources.CameraManagement_ImageConfiguration_Title,
              MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FirmwareTooOldForImageConfigurationSupport));
        }
      }

      return hasSupport;
    }

    /// <summary>
    /// Debounce: each edit cancels the pending write and schedules a new one. Editing Brightness at
    /// 0, 300 and 600 ms cancels the first two during their delays, so one write with the final
    /// values goes out at about 1600 ms. Values and a clone of Capabilities are captured here,
    /// before Task.Run. Capabilities must not be null, and Clear provides an empty model.
    /// </summary>
    private void SetSettings()
    {
      this.setCts?.Cancel();
      this.setCts?.Dispose();
      this.setCts = null;
      this.setCts = new CancellationTokenSource();
      var newCapabilities = (ImageCapabilitiesModel)this.Capabilities.Clone();
      var newSettings = new ImageSettingsModel
      {
        AutoRotation = this.AutoRotation,
        Brightness = this.Brightness,
        ColorLevel = this.ColorLevel,
        Contrast = this.Contrast,
        DynamicContrastLevel = this.DynamicContrastLevel,
        ImageRotation = this.ImageRotation,
        IsAutoRotationEnabled = this.IsAutoRotationEnabled,
        IsBacklightCompensationEnabled = this.IsBacklightCompensationEnabled,
        IsDynamicContrastEnabled = this.IsDynamicContrastEnabled,
        IsMirrorImageEnabled = this.IsMirrorImageEnabled,
        Sharpness = this.Sharpness,
        WhiteBalance = this.WhiteBalance
      };

      var ct = this.setCts.Token;
      _ = Task.Run(() => this.SetSettingsAsync(ct, newSettings, newCapabilities,
        new CameraId(camera)), ct).CrashOnFaulted();
    }

    /// <summary>
    /// Task.Delay throws OperationCanceledException if a newer edit cancels during the wait;
    /// ThrowIfCancellationRequested catches a cancel that arrives just after the delay.
    /// Cancellation is swallowed because a newer write replaces this one. Settings and capabilities
    /// are sent together as one full configuration, not as the single changed field.
    /// </summary>
    private async Task SetSettingsAsync(CancellationToken ct, ImageSettingsModel newSettings, ImageCapabilitiesModel newCapabilities, CameraId cameraId)
    {
      try
      {
        await Task.Delay(1000, ct);
        ct.ThrowIfCancellationRequested();
        await this.imageConfigurationService.SetImageConfigurationAsync(cameraId.ServerId, cameraId.DatabaseId, new ImageConfigurationModel
        {
          Settings = newSettings,
          Capabilities = newCapabilities,
        }, false, ct);
        this.SettingsUpdated?.Invoke(this, EventArgs.Empty);
      }
      catch (OperationCanceledException)
      {
      }
      catch (Exception e) when (e.IsNotFatal())
      {
        this.dispatcherService.DispatchOnUIThread(() =>
          this.viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow,
            Resources.CameraManagement_SetImageConfiguration_Failed, Resources.CameraManagement_ImageConfiguration_Title,
            MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToSetImageConfiguration));
      }
    }

    /// <summary>
    /// Only the four integer fields are set explicitly; every other nullable field stays null, and
    /// UpdateValues turns it into 0, false or null.
    /// </summary>
    private void Clear()
    {
      this.IsConfigurable = false;
      var settings = new ImageSettingsModel
      {
        Brightness = 0,
        ColorLevel = 0,
        Sharpness = 0,
        Contrast = 0
      };
      this.UpdateValues(settings);
      this.Capabilities = new ImageCapabilitiesModel();
    }

    /// <summary>
    /// Calls Set with the property name instead of the property setters, so loading raises change
    /// notifications without calling SetSettings and writing the values back. Null numeric and
    /// boolean settings become 0 and false.
    /// </summary>
    private void UpdateValues(ImageSettingsModel settings)
    {
      this.Set(settings.AutoRotation, nameof(this.AutoRotation));
      this.Set(settings.Brightness ?? default, nameof(this.Brightness));
      this.Set(settings.ColorLevel ?? default, nameof(this.ColorLevel));
      this.Set(settings.Contrast ?? default, nameof(this.Contrast));
      this.Set(settings.DynamicContrastLevel ?? default, nameof(this.DynamicContrastLevel));
      this.Set(settings.ImageRotation, nameof(this.ImageRotation));
      this.Set(settings.IsAutoRotationEnabled ?? default, nameof(this.IsAutoRotationEnabled));
      this.Set(settings.Sharpness ?? default, nameof(this.Sharpness));
      this.Set(settings.WhiteBalance, nameof(this.WhiteBalance));

      //flag
      this.Set(settings.IsBacklightCompensationEnabled ?? default, nameof(this.IsBacklightCompensationEnabled));
      this.Set(settings.IsDynamicContrastEnabled ?? default, nameof(this.IsDynamicContrastEnabled));
      this.Set(settings.IsMirrorImageEnabled ?? default, nameof(this.IsMirrorImageEnabled));
    }

    #endregion
  }
}
