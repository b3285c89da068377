/*
 * View model for the system event and error trigger. It edits a SystemTriggerModel with four event
 * flags and a camera scope that only the lost-connection event uses. Initialization takes the
 * model being edited or creates one covering all cameras, loads the rule server's non-virtual
 * cameras from the cache, and maps the stored camera IDs to selected entries. A dialog command
 * replaces the selection, and TryGetAndValidateAsync writes the chosen camera IDs into the model
 * before validating.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.SystemTrigger;

internal class SystemTriggerViewModel : StandardSelectableTriggerViewModelBase
{
    private readonly ICameraCacheService cameraCacheService;
    private readonly IViewService viewService;

    public SystemTriggerViewModel(ICameraCacheService cameraCacheService, IViewService viewService) : base(Properties.Resources.AddTriggerDialog_SystemEventAndError, Resources.AddTriggerDialog_SystemEventAndError, Resources.AddTriggerDialog_SystemTriggerDescription, TriggerType.System, "system_event_error", UserInteractionTelemetryResources.SystemEventError, "create-system-event-and-error-triggers")
    {
        this.cameraCacheService = cameraCacheService;
        this.viewService = viewService;
            
        // Bound to the button that opens the camera picker.
        SelectCamerasCommand = new RelayCommand(OpenSelectCamerasDialog);
    }

    /// <summary>
    /// Cameras holds the candidates for the current server, and SelectedCameras holds the user's
    /// choice among them.
    /// </summary>
    public IConcurrentObservableCollection<CameraModel> Cameras { get; } = new ConcurrentObservableCollection<CameraModel>();
    public IConcurrentObservableCollection<MinimalCameraViewModel> SelectedCameras { get; } = new ConcurrentObservableCollection<MinimalCameraViewModel>();
        
    public ICommand SelectCamerasCommand { get; }

    public SystemTriggerModel SystemTrigger
    {
        get => Get<SystemTriggerModel>();
        set => Set(value);
    }

    public override Task<(bool IsValid, TriggerModel Trigger)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        // Only the lost-connection event uses cameras, so without it the model is returned as it
        // is, keeping whatever CameraIds it already had.
        if (!SystemTrigger.OnLostConnection)
        {
            return Task.FromResult((Validate(), SystemTrigger as TriggerModel));
        }

        // With all cameras chosen, the IDs are a snapshot of the loaded candidates at this moment;
        // for example, three cached cameras give three IDs, and cameras added later are not
        // included.
        if (SystemTrigger.OnSelectedAllCameras)
        {
            SystemTrigger.CameraIds.Clear();
            foreach (var camera in Cameras)
            {
                SystemTrigger.CameraIds.Add(camera.Id);
            }
        }
        else
        {
            SystemTrigger.CameraIds.Clear();
            foreach (var camera in SelectedCameras)
            {
                SystemTrigger.CameraIds.Add(camera.Id);
            }
        }
            
        return Task.FromResult((Validate(), SystemTrigger as TriggerModel));
    }

    protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, TriggerModel modelToEdit, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        var systemTriggerModel = modelToEdit as SystemTriggerModel;

        // When the model is missing or of another trigger type, a fresh model is used, defaulting
        // to all cameras.
        if (modelToEdit is not SystemTriggerModel)
        {
            systemTriggerModel = new SystemTriggerModel(null, null, ServerId);
            systemTriggerModel.OnSelectedAllCameras = true;
        }

        SystemTrigger = systemTriggerModel;

        // Both lists are cleared first, so running initialization again does not duplicate
        // entries.
        Cameras.Clear();
        SelectedCameras.Clear();
        Cameras.AddRange(cameraCacheService.CameraList.Where(c => c.ServerId == ServerId && !c.IsVirtualCamera));

        if (!SystemTrigger.CameraIds.Any())
        {
            return Task.CompletedTask;
        }

        // Stored IDs with no match in Cameras are dropped without notice; for example, stored IDs
        // A and B with only A loaded give one selected camera.
        foreach (var cameraId in SystemTrigger.CameraIds)
        {
            var camera = Cameras.FirstOrDefault(c => c.Id == cameraId);
            if (camera != null)
            {
                SelectedCameras.Add(Client.Common.Cameras.Data.DtoDOConverter.ConvertToMinimalCameraViewModel(camera));
            }
        }

        return Task.CompletedTask;
    }

    protected override bool OnValidate()
    {
        // The model is null before initialization, which makes the trigger invalid.
        if(SystemTrigger == null)
        {
            return false;
        }
            
        // At least one of the four events must be chosen.
        if (!SystemTrigger.OnDiskFull && !SystemTrigger.OnLostConnection && !SystemTrigger.OnNoContactWithDisk && !SystemTrigger.OnRecordingError)
        {
            return false;
        }
            
        // Lost connection also needs either all cameras or at least one selected camera.
        if (!SelectedCameras.Any() && !SystemTrigger.OnSelectedAllCameras && SystemTrigger.OnLostConnection)
        {
            return false;
        }

        return true;
    }

    private void OpenSelectCamerasDialog()
    {
        Log.Info("ControlEvent - select cameras clicked");
        var dialog = new SelectCamerasDialog();
        // The selection is replaced only when the dialog returns true, so a cancel or a null
        // result keeps the previous choice.
        dialog.PopulateList(Cameras, SelectedCameras);
        if (viewService.ShowNonMvvmDialog(this, dialog) == true)
        {
            SelectedCameras.Clear();
            SelectedCameras.AddRange(dialog.GetSelectedCameras());
        }
    }
}
