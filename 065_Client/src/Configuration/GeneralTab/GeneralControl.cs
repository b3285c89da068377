/*
 * Code-behind for the general configuration tab. Each handler opens one configuration dialog with
 * the application's main window as owner. The static routed commands are the identities the
 * handlers are bound to. All handlers except the hotkey one act on the server that is selected
 * when the command runs, read from the server selection service. Services are resolved from the
 * service locator once, when the control is built.
 */
using System.Windows;
using System.Windows.Input;
using Client.Application.Hotkeys;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.ImageConfiguration;
using Client.Configuration.Devices.AddEditDevices;
using Client.Configuration.Server.License;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Server.UserPermission.Communication;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.GeneralTab
{
    using Application = System.Windows.Application;

    public partial class GeneralControl
    {
        /// <summary>
        /// Shared static instances, so markup and other code can refer to the same command objects;
        /// a command only reaches a handler here once a binding links it to one.
        /// </summary>
        public static readonly RoutedCommand CamerasCommand = new RoutedCommand();
        public static readonly RoutedCommand DevicesCommand = new RoutedCommand();
        public static readonly RoutedCommand MediaProfilesCommand = new RoutedCommand();
        public static readonly RoutedCommand RecordingSettingsCommand = new RoutedCommand();
        public static readonly RoutedCommand EventConfigurationCommand = new RoutedCommand();
        public static readonly RoutedCommand SystemAlarmCommand = new RoutedCommand();
        public static readonly RoutedCommand UserPermissionsCommand = new RoutedCommand();
        public static readonly RoutedCommand RecordingStorageCommand = new RoutedCommand();
        public static readonly RoutedCommand ScheduledExportCommand = new RoutedCommand();
        public static readonly RoutedCommand IOSettingsCommand = new RoutedCommand();
        public static readonly RoutedCommand SchedulesCommand = new RoutedCommand();
        public static readonly RoutedCommand LicensesCommand = new RoutedCommand();
        public static readonly RoutedCommand CustomizeCommand = new RoutedCommand();
        public static readonly RoutedCommand HotkeysDeviceSelectionCommand = new RoutedCommand();
        public static readonly RoutedCommand PtzSettingsCommand = new RoutedCommand();
        public static readonly RoutedCommand ImageConfigurationCommand = new RoutedCommand();
        public static readonly RoutedCommand BookmarksCommand = new RoutedCommand();

        /// <summary>
        /// These services are resolved in the constructor and kept for the life of the control.
        /// </summary>
        private readonly IConfigureImage configureImage;
        private readonly IUserManagement userManagement;
        private readonly ICacheService cacheService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IViewService viewService;

        /// <summary>
        /// The services are resolved before InitializeComponent, so any handler that runs after the
        /// markup loads finds these fields already set.
        /// </summary>
        public GeneralControl()
        {
            configureImage = ServiceLocator.Get<IConfigureImage>();
            userManagement = ServiceLocator.Get<IUserManagement>();
            cacheService = ServiceLocator.Get<ICacheService>();
            serverSelectionService = ServiceLocator.Get<IServerSelectionService>();
            viewService = ServiceLocator.Get<IViewService>();

            InitializeComponent();
        }

        /// <summary>
        /// SelectedServerId is read each time a command runs, not stored, so changing the selection
        /// changes the target of the next dialog.
        /// </summary>
        private void ExecuteCameras(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.ShowCameraListDialog(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        private void ExecuteDevices(object sender, ExecutedRoutedEventArgs e)
        {
            AddEditAuxDevicesService.ShowDeviceListDialog(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        private void ExecuteMediaProfiles(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.MediaProfiles(Application.Current.MainWindow, serverSelectionService.SelectedServerId);
        }

        private void ExecuteRecordingSettings(object sender, ExecutedRoutedEventArgs e)
        {
            // Recording settings, I/O settings, PTZ settings and system alarm also get the view
            // service, unlike the other dialogs.
            AcsConfiguration.RecordingSettings(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId, viewService);
        }

        private void ExecuteEventConfiguration(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.ShowEventConfigurationDialog(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        private void ExecuteUserPermissions(object sender, ExecutedRoutedEventArgs e)
        {
            // The two flags are passed to the user management dialog as they are; their meaning is
            // set by that method.
            userManagement.OpenUserManagementDialog(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId, true, false);
        }

        private void ExecuteRecordingStorage(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.RecordingStorage(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        private void ExecuteScheduledExport(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.ScheduledExport(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        private void ExecuteIOSettings(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.IOSettings(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId, viewService);
        }

        private void ExecuteSchedules(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.Schedules(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        private void ExecuteLicenses(object sender, ExecutedRoutedEventArgs e)
        {
            LicenseHandler.DisplayLicenseDialog(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        private void ExecuteCustomize(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.Customize(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId);
        }

        /// <summary>
        /// This dialog is the only one opened without a server id.
        /// </summary>
        private void ExecuteHotkeysDeviceSelection(object sender, ExecutedRoutedEventArgs e)
        {
            HotkeysCommands.ShowHotkeyDeviceSelection(Application.Current.MainWindow);
        }

        private void ExecutePtzSettings(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.PtzSettings(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId, viewService);
        }

        private void ExecuteImageConfiguration(object sender, ExecutedRoutedEventArgs e)
        {
            // The camera cache is taken for the selected server at click time, and its List goes
            // to the dialog instead of a server id.
            var camerasCache = cacheService.GetCache<ICameraCache>(serverSelectionService.SelectedServerId);
            configureImage.OpenImageConfigurationCameraDialog(Application.Current.MainWindow, camerasCache.List);
        }

        private void ExecuteSystemAlarm(object sender, ExecutedRoutedEventArgs e)
        {
            AcsConfiguration.ShowSystemAlarmNotificationDialog(Application.Current.MainWindow,
                serverSelectionService.SelectedServerId, viewService);
        }
    }
}
