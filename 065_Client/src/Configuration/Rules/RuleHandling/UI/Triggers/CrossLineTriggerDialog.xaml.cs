/*
 * Lets the user pick which camera a cross-line trigger fires on and how long its hysteresis is,
 * writing both back into the trigger model when the dialog is accepted. The caller sets ServerId,
 * Trigger and CameraTriggerCapabilities before showing it; the capabilities setter builds the
 * Cameras list that the load handler uses to preselect a camera and that OK reads from. Refresh
 * fetches capabilities again from the server and rebuilds that list while trying to keep the
 * current selection. Every place that reads or writes Trigger casts it to CrossLineTriggerModel,
 * so the dialog works only with that trigger type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Navigation;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.OS;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers {
  public partial class CrossLineTriggerDialog : ChromeWindow, ITriggerDialog {
    #region Private Fields

    private readonly IViewService viewService;
    private readonly IProgressService progressService;
    private readonly IConfigureCamerasService configureCamerasService;
    /// <summary>
    /// Holds the raw capability list as given, while the Cameras dependency property holds the
    /// filtered view models built from it.
    /// </summary>
    private IEnumerable<CameraTriggerCapabilitiesDto> cameraTriggerCapabilities;
    #endregion

    #region Constructor
    public CrossLineTriggerDialog() {
      InitializeComponent();

      viewService = ServiceLocator.Get<IViewService>();
      progressService = ServiceLocator.Get<IProgressService>();
      configureCamerasService = ServiceLocator.Get<IConfigureCamerasService>();
    }
    #endregion

    #region Public Properties

    public ServerId ServerId { get; set; }

    public static readonly DependencyProperty SelectedCameraProperty 
      = DependencyProperty.Register("SelectedCamera", typeof(CameraViewModel), typeof(CrossLineTriggerDialog));
    public CameraViewModel SelectedCamera {
      get { return (CameraViewModel)GetValue(SelectedCameraProperty); }
      set { SetValue(SelectedCameraProperty, value); }
    }

    public static readonly DependencyProperty CamerasProperty
      = DependencyProperty.Register("Cameras", typeof(ObservableCollection<CameraViewModel>), typeof(CrossLineTriggerDialog));
    public ObservableCollection<CameraViewModel> Cameras {
      get { return (ObservableCollection<CameraViewModel>)GetValue(CamerasProperty); }
      set { SetValue(CamerasProperty, value); }
    }

    /// <summary>
    /// Setting this replaces Cameras with a new collection of new view models, so any earlier
    /// SelectedCamera instance is no longer in the list.
    /// </summary>
    public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities {
      get { return cameraTriggerCapabilities; }
      set {
        cameraTriggerCapabilities = value;
        Cameras = new ObservableCollection<CameraViewModel>(CreateViewModels(value));
      }
    }

    public static readonly DependencyProperty TriggerProperty
      = DependencyProperty.Register("Trigger", typeof(TriggerModel), typeof(CrossLineTriggerDialog));
    public TriggerModel Trigger {
      get { return (TriggerModel)GetValue(TriggerProperty); }
      set { SetValue(TriggerProperty, value); }
    }

    public static readonly DependencyProperty HysteresisProperty
      = DependencyProperty.Register("Hysteresis", typeof(TimeSpan), typeof(CrossLineTriggerDialog));
    public TimeSpan Hysteresis {
      get { return (TimeSpan)GetValue(HysteresisProperty); }
      set { SetValue(HysteresisProperty, value); }
    }
    #endregion

    #region Methods

    private static IEnumerable<CameraViewModel> CreateViewModels(IEnumerable<CameraTriggerCapabilitiesDto> capabilities) {
      // Keeps only cameras that can trigger on a crossed line; for example, three capabilities
      // with two marked CanTriggerOnCrossLine give a list of two cameras.
      return capabilities.Where((capability) => capability.CanTriggerOnCrossLine).Select((capability) => new CameraViewModel(capability));
    }

    private void Ok_Clicked(object sender, RoutedEventArgs e) {
      Log.Info("ControlEvent - OK Clicked");
      // Without a selection there is no camera or device to store, so the user is warned and the
      // dialog stays open.
      if(SelectedCamera == null) {
        viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.CrossLineTrigger_SelectCrossLineCamera, Title,
          MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.SelectACameraWithCrossLine);
        return;
      }

      ((CrossLineTriggerModel)Trigger).Camera = SelectedCamera.CameraId;
      ((CrossLineTriggerModel)Trigger).Device = SelectedCamera.DeviceId;

      // Hysteresis is copied into the trigger before DialogResult is set, because setting it
      // closes the dialog.
      ExportHysteresis();
      DialogResult = true;
    }

    private void Refresh_Clicked(object sender, RoutedEventArgs e) {
      Log.Info("ControlEvent - Refresh Clicked");
      RefreshAsync().FailOnFaulted();
    }

    private async Task RefreshAsync() {
      // The selected camera's id is saved before the reload because the capabilities setter swaps
      // in new view model objects.
      int? cameraId = null;

      if(SelectedCamera != null) {
        cameraId = SelectedCamera.CameraId;
      }

      IList<CameraTriggerCapabilitiesDto> cameraTriggerCapabilitiesDtos
        = await progressService.ShowProgressWithTelemetryAsync(this, (model, ct) => {
            model.Title = Properties.Resources.Camera_GetCameraCapabilitiesTitle;
            model.Message = Properties.Resources.Camera_GetCameraCapabilities;
            model.AddErrorMessage<Exception>(Properties.Resources.Camera_GetCameraCapabilitiesFailed);

            return configureCamerasService.GetCameraTriggerCapabilitiesAsync(ServerId, true, ct);
          }, UserInteractionTelemetryResources.GetCameraCapabilities);

      // A null or empty answer leaves the current camera list and selection unchanged.
      if(cameraTriggerCapabilitiesDtos != null && cameraTriggerCapabilitiesDtos.Count > 0) {
        
        CameraTriggerCapabilities = cameraTriggerCapabilitiesDtos;

        // Restores the selection by id in the rebuilt list; for example, camera 7 selected and
        // still present after refresh selects the new view model for 7, while a camera no longer
        // listed leaves the selection empty.
        if(Cameras.Count > 0 && cameraId != null) {
          SelectedCamera = Cameras.FirstOrDefault((camera) => camera.CameraId == cameraId);
        }
      }
    }

    private void RequestNavigate(object sender, RequestNavigateEventArgs e) {
      // Start the default web browser to open the link.
      Log.Info("Start the default web browser");
      ShellProcess.Start(e.Uri.ToString(), this, Properties.Resources.CrossLineTrigger_WebPageError,
        Properties.Resources.CrossLineTrigger_WebPageErrorTitle);
    }

    private void ExportHysteresis() {
      ((CrossLineTriggerModel)Trigger).Hysteresis = Hysteresis;
    }
    #endregion

    #region Events

    private void Window_Loaded(object sender, RoutedEventArgs e) {
      // Try to update the selected camera.
      if(Trigger != null) {
        // Cameras.Count is read here, so CameraTriggerCapabilities must already have been set
        // before the window loads.
        if(((CrossLineTriggerModel)Trigger).Camera != null && Cameras.Count > 0) {
          SelectedCamera = Cameras
            .Where((cameraViewModel) => cameraViewModel.CameraId.Value == ((CrossLineTriggerModel)Trigger).Camera.Value)
            .FirstOrDefault();
        }
      }

      // If trigger selection failed, fall back to first camera.
      if(SelectedCamera == null && Cameras.Count > 0) {
        SelectedCamera = Cameras.First();
      }

      // Update displayed hysteresis value.
      if(Trigger != null) {
        // Copies the stored hysteresis into the bound property so the editor shows it; OK writes
        // it back through ExportHysteresis.
        Hysteresis = ((CrossLineTriggerModel)Trigger).Hysteresis;
      }
    }

    #endregion
  }
}
