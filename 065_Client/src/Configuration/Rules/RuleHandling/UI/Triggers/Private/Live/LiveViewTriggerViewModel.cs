/*
 * Edits a live view trigger by choosing one camera on the trigger's server.
 * InitializeInternalAsync sets Trigger, either the edited model or a new empty one, refills
 * Cameras and then picks SelectedCamera. The SelectedCamera setter writes the chosen camera's id
 * into Trigger.Camera, so the view and the model stay in step once Trigger exists. Validation
 * passes only while a camera is selected, and TryGetAndValidateAsync hands back that result
 * together with the trigger. The edit command is enabled only when the user has camera management
 * permission on the trigger's server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Live
{
    internal class LiveViewTriggerViewModel : StandardSelectableTriggerViewModelBase
    {
        private readonly ICameraCacheService cameraCacheService;
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;

        /// <summary>
        /// Cleared and refilled on each initialization, so it only holds cameras for the current
        /// ServerId.
        /// </summary>
        public IConcurrentObservableCollection<CameraModel> Cameras { get; } = new ConcurrentObservableCollection<CameraModel>();

        public LiveViewTriggerViewModel(
            ICameraCacheService cameraCacheService,
            ICacheService cacheService,
            IViewService viewService)
            : base(
                Resources.AddTriggerDialog_LiveViewTrigger,
                Resources.AddTriggerDialog_LiveViewTrigger,
                Resources.AddTriggerDialog_LiveViewTriggerDescription,
                WindowsClientApi.Services.RuleHandling.Triggers.TriggerType.LiveView,
                "liveviewtrigger",
                UserInteractionTelemetryResources.LiveViewTrigger,
                "create-active-live-view-triggers")
        {
            this.cameraCacheService = cameraCacheService;
            this.cacheService = cacheService;
            this.viewService = viewService;
            // Availability is decided by CanExecuteEditLiveViewTrigger, which reads
            // SelectedCamera, ServerId and the permission cache each time it is queried.
            this.EditLiveTriggerCommand = new RelayCommand(ExecuteEditLiveViewTrigger, CanExecuteEditLiveViewTrigger);
        }

        public ICommand EditLiveTriggerCommand { get; }

        public CameraModel SelectedCamera
        {
            get { return Get<CameraModel>(); }
            set
            {
                // The view model value is stored first. The id is then copied only when a Trigger
                // exists, so a selection made before initialization does not reach any model.
                // Selecting null sets Trigger.Camera to null.
                Set(value);
                if (this.Trigger != null)
                {
                    this.Trigger.Camera = value?.Id;
                }
            }
        }

        public LiveViewTriggerModel Trigger
        {
            get { return Get<LiveViewTriggerModel>(); }
            set { Set(value); }
        }

        public override Task<(bool, TriggerModel)> TryGetAndValidateAsync(
            AggregatedRuleModel parentRule,
            IEnumerable<WindowsClientApi.Services.RuleHandling.DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<WindowsClientApi.Services.RuleHandling.CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // Completes synchronously. The trigger is returned even when validation fails, and the
            // caller must check the first tuple item.
            return Task.FromResult((Validate(), (TriggerModel)this.Trigger));
        }

        protected override Task InitializeInternalAsync(
            AggregatedRuleModel parentRule,
            TriggerModel modelToEdit,
            IEnumerable<WindowsClientApi.Services.RuleHandling.DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<WindowsClientApi.Services.RuleHandling.CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // A modelToEdit that is null or of another trigger type gets a fresh model with no
            // camera, tied to this.ServerId.
            this.Trigger = modelToEdit as LiveViewTriggerModel ?? new LiveViewTriggerModel(null, null, this.ServerId);

            this.Cameras.Clear();
            // Only cameras on this server that the user can access and that are not virtual are
            // offered.
            this.Cameras.AddRange(this.cameraCacheService.CameraList.Where(c => c.ServerId == this.ServerId && c.UserPrivileges.HasAccess && !c.IsVirtualCamera));

            if (this.Trigger.Camera != null)
            {
                // If the stored camera is not in the filtered list, for example an inaccessible
                // camera with id 7, SelectedCamera becomes null. The setter then clears
                // Trigger.Camera and validation fails until a camera is picked.
                this.SelectedCamera = this.Cameras.FirstOrDefault(c => c.Id == this.Trigger.Camera);
            }
            else
            {
                // A new trigger defaults to the first offered camera, or to null when the list is
                // empty.
                this.SelectedCamera = this.Cameras.FirstOrDefault();
            }

            return Task.CompletedTask;
        }

        protected override bool OnValidate()
        {
            // The only rule this view model adds is that a camera must be chosen.
            return this.SelectedCamera != null;
        }

        private void ExecuteEditLiveViewTrigger()
        {
            if (this.SelectedCamera == null)
            {
                return;
            }

            Telvonex.Core.Logging.Log.Info("ControlEvent - Execute edit live view trigger");

            // For a disabled camera, the user must confirm before continuing. Answering No ends
            // the command after logging.
            if (!this.SelectedCamera.IsEnabled)
            {
                MessageBoxResult result = this.viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.EditConfigurationForDisabledCamera,
                    this.Name,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    UserInteractionTelemetryResources.EditDisabledCamera);

                if (result == MessageBoxResult.No)
                {
                    Telvonex.Core.Logging.Log.Info("Edit live view - the camera is disabled and the user decided not to edit");
                    return;
                }

                Telvonex.Core.Logging.Log.Info("Edit live view - the camera is disabled but the user decided to edit anyway");
            }
        }

        private bool CanExecuteEditLiveViewTrigger()
        {
            // The checks short-circuit from left to right, so the permission cache is only looked
            // up for a real, non-empty ServerId.
            return this.SelectedCamera != null && this.ServerId != Telvonex.ClientCommunication.Servers.ServerId.Empty
                && this.cacheService.GetCache<Configuration.Server.UserPermission.IUserPermissionCache>(this.ServerId).Permissions.CanManageCameras;
        }
    }
}
