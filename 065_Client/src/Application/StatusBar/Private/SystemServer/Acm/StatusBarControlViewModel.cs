/*
 * Builds the system-server-mode status bar texts and icon flags from the server cache, the device
 * cache and the job cache, recomputing each property when it is read. OnLoaded subscribes to
 * connection status, device collection and job events, and OnUnloaded removes them. Each event
 * leads to change notification for all properties. Server failure is judged from the cached server
 * DTO status, and the status button navigates to the connection status configuration page.
 */
namespace Client.Application.StatusBar.Private.SystemServer.Acm
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers.SystemServer;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.FeatureToggling;
    using Client.Application.Tasks;
    using Client.Configuration.Workspace;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using WindowsClientApi.Common.LongRunning;
    using WindowsClientApi.DeviceHandling.Devices;
    using Client.Configuration.Tab;

    [OnlySystemServerMode]
    internal class StatusBarControlViewModel : ViewModelBase, IStatusBarControlViewModel
    {
        private readonly IServerCache serverCache;
        private readonly IDeviceCache deviceCache;
        private readonly IConnectionDescriptionService connectionDescriptionService;
        private readonly IServerJobCache serverJobCache;
        /// <summary>
        /// Created in the constructor and bound to OpenServerManagement; exposed as
        /// ShowServerStatusCommand, so in this mode the status button navigates rather than opening
        /// a dialog.
        /// </summary>
        private readonly RelayCommand openServerManagementCommand;
        private readonly IConfigurationPageService configurationPageService;
        private readonly IDispatcherService dispatcherService;

        public StatusBarControlViewModel(IServerCache serverCache,
                                         IDeviceCache deviceCache,
                                         IConnectionDescriptionService connectionDescriptionService,
                                         IServerJobCache serverJobCache,
                                         IConfigurationPageService configurationPageService,
                                         IDispatcherService dispatcherService)
        {
            this.serverCache = serverCache;
            this.deviceCache = deviceCache;
            this.connectionDescriptionService = connectionDescriptionService;
            this.serverJobCache = serverJobCache;
            this.configurationPageService = configurationPageService;
            this.dispatcherService = dispatcherService;
            this.openServerManagementCommand = new RelayCommand(this.OpenServerManagement);
        }

        /// <summary>
        /// Both icon flags call HasAnyErrors on every read, so they are always opposite.
        /// </summary>
        public bool IsErrorIconVisible => HasAnyErrors();

        public bool IsOkIconVisible => !HasAnyErrors();

        public string DeviceStatusString => GetDeviceStatusDescription();

        public string ServerStatusString => this.connectionDescriptionService.GetConnectionStatusDescription();

        public string JobStatusString => GetJobStatusDescription();

        public ICommand ShowServerStatusCommand => this.openServerManagementCommand;

        /// <summary>
        /// Server state changes reach this view model only through the connection status event;
        /// each subscription is removed again in OnUnloaded.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            this.connectionDescriptionService.ConnectionStatusChanged += this.HandleConnectionStatusChanged;
            this.deviceCache.Devices.CollectionChanged += this.HandleDeviceCollectionChanged;
            this.serverJobCache.JobsChanged += this.HandleServerJobsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.connectionDescriptionService.ConnectionStatusChanged -= this.HandleConnectionStatusChanged;
            this.deviceCache.Devices.CollectionChanged -= this.HandleDeviceCollectionChanged;
            this.serverJobCache.JobsChanged -= this.HandleServerJobsChanged;
        }

        private bool HasAnyErrors()
        {
            // Any server whose status is not Connected counts as an error, and that
            // includes servers that are still connecting.
            var hasServerError = this.serverCache.Servers.Any(server => server.ServerStatusDto != WindowsClientApi.Common.ServerManagement.Dtos.ServerStatusDto.Connected);
            // Devices in maintenance still count here, although the device text leaves them out of
            // its error count.
            var hasDeviceError = this.deviceCache.Devices.Any(device => device.HasDeviceError);

            return hasServerError || hasDeviceError;
        }

        private void HandleConnectionStatusChanged(object sender, EventArgs e)
        {
            // Only this handler routes the refresh through the dispatcher, so notifications for
            // connection changes are raised on the UI thread. The device and job handlers notify
            // on whichever thread raised their event.
            this.dispatcherService.DispatchOnUIThread(() => this.NotifyAllPropertiesChanged());
        }

        private void HandleDeviceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }

        private void HandleServerJobsChanged(object sender, JobsChangedEventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Error devices leave out those in maintenance, while maintenance devices are counted with
        /// or without errors. For example, 4 devices, one faulty and active plus one faulty in
        /// maintenance, give 4 devices, 1 error and 1 in maintenance.
        /// </summary>
        private string GetDeviceStatusDescription()
        {
            var allDevices = this.deviceCache.Devices.Count;
            var errorDevices = this.deviceCache.Devices.Count(device => device.HasDeviceError && device.MaintenanceStatus != MaintenanceStatus.InMaintenance);
            var inMaintenanceDevices = this.deviceCache.Devices.Count(device => device.MaintenanceStatus == MaintenanceStatus.InMaintenance);

            var result = new StringBuilder();

            // Exactly one device takes the singular text; zero uses the plural format with 0.
            if (allDevices == 1)
            {
                result.Append(Client.Properties.Resources.StatusBar_One_Device);
            }
            else
            {
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Devices, allDevices);
            }

            // Optional parts come after a separator and appear only for counts above zero.
            if (errorDevices > 0)
            {
                result.Append(Client.Properties.Resources.StatusBar_Separator);
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Devices_Error, errorDevices);
            }

            if (inMaintenanceDevices > 0)
            {
                result.Append(Client.Properties.Resources.StatusBar_Separator);
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Devices_Maintenance, inMaintenanceDevices);
            }

            return result.ToString();
        }

        private string GetJobStatusDescription()
        {
            var allJobs = this.serverJobCache.GetAllJobs();
            // With no unfinished job the job text is empty.
            var activeJobs = allJobs.Count(job => !job.IsFinished);

            if (activeJobs == 0)
            {
                return string.Empty;
            }

            var result = new StringBuilder();
            var failedJobs = allJobs.Count(job => job.Status == JobStatusDto.Waiting);
            var runningJobs = activeJobs - failedJobs;

            // The singular and plural texts both use the running count; for example, 3 active
            // with 2 waiting gives the one-task text plus a waiting count of 2.
            if (runningJobs == 1)
            {
                result.Append(Client.Properties.Resources.StatusBar_One_Task);
            }
            else
            {
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Tasks, runningJobs);
            }

            // The waiting count is appended straight after the running text, with no separator.
            if (failedJobs > 0)
            {
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Tasks_Waiting, failedJobs);
            }

            return result.ToString();
        }

        /// <summary>
        /// Logs the navigation, then opens the connection status configuration page.
        /// </summary>
        private void OpenServerManagement()
        {
            Log.Info("ControlEvent - navigate to server management");

            this.configurationPageService.GoToConfigurationPage(ConfigureItemId.ConnectionStatus);
        }
    }
}
