/*
 * Lets the user choose which camera a live-view trigger refers to. On load it fills the camera
 * list with the server's accessible, non-virtual cameras and preselects the trigger's stored
 * camera by looking it up in the camera cache. OK writes the chosen camera's id into the trigger.
 * An edit command is offered only to users whose permission cache for this server allows managing
 * cameras, and it asks for confirmation when the chosen camera is disabled.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;

    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Extensions;
    using Client.Common.RenderWindow;
    using Client.Common.Telemetering;
    using Client.Configuration.Rules.RuleHandling.Data.Triggers;
    using Client.Configuration.Server.UserPermission;

    public partial class LiveViewTriggerDialog : ChromeWindow, ITriggerDialog
    {
        /// <summary>
        /// Camera, permission and message-box services are resolved before InitializeComponent, so
        /// they are available to any command handler that the markup wires up.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;

        public static readonly DependencyProperty CameraListProperty = DependencyProperty.Register("Cameras", typeof(ObservableCollection<CameraModel>), typeof(LiveViewTriggerDialog));
        public static readonly DependencyProperty SelectedCameraProperty = DependencyProperty.Register("SelectedCamera", typeof(CameraModel), typeof(LiveViewTriggerDialog));
        /// <summary>
        /// Registered with the LiveViewTriggerModel type, so SetValue rejects other trigger types
        /// through the Trigger setter.
        /// </summary>
        public static readonly DependencyProperty TriggerProperty = DependencyProperty.Register("Trigger", typeof(LiveViewTriggerModel), typeof(LiveViewTriggerDialog));

        public LiveViewTriggerDialog()
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.viewService = ServiceLocator.Get<IViewService>();

            this.InitializeComponent();
        }

        public ServerId ServerId { get; set; }

        public ObservableCollection<CameraModel> Cameras
        {
            get
            {
                return (ObservableCollection<CameraModel>)this.GetValue(CameraListProperty);
            }

            set
            {
                this.SetValue(CameraListProperty, value);
            }
        }

        public CameraModel SelectedCamera
        {
            get
            {
                return (CameraModel)this.GetValue(SelectedCameraProperty);
            }

            set
            {
                this.SetValue(SelectedCameraProperty, value);
            }
        }

        public TriggerModel Trigger
        {
            get
            {
                return (LiveViewTriggerModel)this.GetValue(TriggerProperty);
            }

            set
            {
                this.SetValue(TriggerProperty, value);
            }
        }

        private void ExecuteEditLiveViewTrigger(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute edit live view trigger");

            // A disabled camera needs an explicit Yes from the user; answering No returns before
            // anything else happens.
            if (!this.SelectedCamera.IsEnabled)
            {
                var result = this.viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Properties.Resources.EditConfigurationForDisabledCamera,
                    this.Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    UserInteractionTelemetryResources.EditDisabledCamera);

                if (result == MessageBoxResult.No)
                {
                    Log.Info("Edit live view - the camera is disabled and the user decided not to edit");
                    return;
                }

                Log.Info("Edit live view - the camera is disabled but the user decided to edit anyway");
            }
        }

        private void CanExecuteEditLiveViewTrigger(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a loaded window, a chosen camera, and a real server id, because the
            // permission cache is looked up per server.
            if (this.IsLoaded && this.SelectedCamera != null && this.ServerId != ServerId.Empty)
            {
                var userCache = this.cacheService.GetCache<IUserPermissionCache>(this.ServerId);

                // Permission comes from the server's user permission cache, so it reflects that
                // cache's current state.
                e.CanExecute = userCache.Permissions.CanManageCameras;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void ExecuteOKCommand(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - OK Clicked");
            ((LiveViewTriggerModel)this.Trigger).Camera = this.SelectedCamera.Id;
            this.DialogResult = true;
        }

        private void CanExecuteOKCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.SelectedCamera != null;
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Only cameras on this dialog's server that the user can access and that are not
            // virtual are offered.
            this.Cameras = new ObservableCollection<CameraModel>(this.cameraCacheService.CameraList.Where(c => c.ServerId == this.ServerId && c.UserPrivileges.HasAccess && !c.IsVirtualCamera));
            var liveViewTrigger = (LiveViewTriggerModel)this.Trigger;
            if (liveViewTrigger != null && liveViewTrigger.Camera.HasValue)
            {
                // The trigger stores only the camera id, so it is paired with ServerId to look the
                // camera up in the cache.
                var searchForCamId = new CameraId(liveViewTrigger.Camera, this.ServerId);
                this.SelectedCamera = this.cameraCacheService.FindCamera(searchForCamId);
                // Also sets the combo box directly so that it shows the stored camera as soon as
                // the window opens.
                this.ComboBoxCameras.SelectedItem = this.SelectedCamera;
            }
        }
    }
}
