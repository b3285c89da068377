/*
 * Builds the legacy-mode status bar texts and icon flags from live server statuses, the device
 * cache and the job cache. No value is stored: each property recomputes its text or flag when
 * read. OnLoaded subscribes to server status, device collection and job events, and every handler
 * raises change notification for all properties so the view reads them again. OnUnloaded removes
 * those same subscriptions. The status button opens a server status dialog through a command built
 * from the injected factory.
 */
namespace Client.Application.StatusBar.Private.Legacy.Acm
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using CA.Core.FeatureToggling;
    using Client.Application.ApplicationWindow;
    using Client.Application.LogOn;
    using Client.Application.LogOn.Services;
    using Client.Application.Tasks;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using WindowsClientApi.Common.LongRunning;
    using WindowsClientApi.DeviceHandling.Devices;

    [OnlyLegacyMode]
    internal class StatusBarControlViewModel : ViewModelBase, IStatusBarControlViewModel
    {
        private readonly IServerStatusService serverStatusService;
        private readonly IDeviceCache deviceCache;
        private readonly IConnectionDescriptionService connectionDescriptionService;
        private readonly IServerJobCache serverJobCache;
        private readonly ICommand showServerStatusDialogCommand;

        public StatusBarControlViewModel(IServerStatusService serverStatusService,
                                         IDeviceCache deviceCache,
                                         IConnectionDescriptionService connectionDescriptionService,
                                         IServerJobCache serverJobCache,
                                         Func<IViewModelBase, LogOn.Commands.IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider)
        {
            this.serverStatusService = serverStatusService;
            this.deviceCache = deviceCache;
            this.connectionDescriptionService = connectionDescriptionService;
            this.serverJobCache = serverJobCache;
            // The dialog command is made once, with this view model passed as its owner.
            this.showServerStatusDialogCommand = showServerStatusDialogCommandProvider(this);
        }

        /// <summary>
        /// Both icon flags call HasAnyErrors on each read, so they are always opposite and follow
        /// the current cache contents.
        /// </summary>
        public bool IsErrorIconVisible => HasAnyErrors();

        public bool IsOkIconVisible => !HasAnyErrors();

        public string DeviceStatusString => GetDeviceStatusDescription();

        public string ServerStatusString => this.connectionDescriptionService.GetConnectionStatusDescription();

        public string JobStatusString => GetJobStatusDescription();

        public ICommand ShowServerStatusCommand => this.showServerStatusDialogCommand;

        /// <summary>
        /// Subscriptions added here are removed one for one in OnUnloaded; loading twice without
        /// unloading would refresh twice per event.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            this.serverStatusService.ServerStatusChanged += this.HandleServerStatusChanged;
            this.serverStatusService.ServerStatusRemoved += this.HandleServerStatusRemoved;
            this.deviceCache.Devices.CollectionChanged += this.HandleDeviceCollectionChanged;
            this.serverJobCache.JobsChanged += this.HandleServerJobsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.serverStatusService.ServerStatusChanged -= this.HandleServerStatusChanged;
            this.serverStatusService.ServerStatusRemoved -= this.HandleServerStatusRemoved;
            this.deviceCache.Devices.CollectionChanged -= this.HandleDeviceCollectionChanged;
            this.serverJobCache.JobsChanged -= this.HandleServerJobsChanged;
        }

        private bool HasAnyErrors()
        {
            // A server counts as failing in any state other than the four listed. For example,
            // LogOnStarting and Disconnecting do not light the error icon, while every other
            // status code does.
            var hasServerError = this.serverStatusService.GetAllServerStatuses().Any(status => status.Value.StatusCode != ServerStatusCode.Connected
                                                                                  && status.Value.StatusCode != ServerStatusCode.LogOnStarting
                                                                                  && status.Value.StatusCode != ServerStatusCode.LogOnSuccessful
                                                                                  && status.Value.StatusCode != ServerStatusCode.Disconnecting);
            // Device errors count here even for devices in maintenance, unlike the error count in
            // the device text. So a single faulty device in maintenance shows the error icon with
            // no error count in the text.
            var hasDeviceError = this.deviceCache.Devices.Any(device => device.HasDeviceError);

            return hasServerError || hasDeviceError;
        }

        private void HandleServerStatusRemoved(object sender, ServerStatusRemovedEventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }

        private void HandleServerStatusChanged(object sender, ServerStatusChangedEventArgs e)
        {
            this.NotifyAllPropertiesChanged();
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
        /// Error devices exclude those in maintenance, while maintenance devices are counted
        /// whether or not they have an error. For example, 5 devices where 2 have errors, one of
        /// them in maintenance, plus one more in maintenance, give 5 devices, 1 error and 2 in
        /// maintenance.
        /// </summary>
        private string GetDeviceStatusDescription()
        {
            var allDevices = this.deviceCache.Devices.Count;
            var errorDevices = this.deviceCache.Devices.Count(device => device.HasDeviceError && device.MaintenanceStatus != MaintenanceStatus.InMaintenance);
            var inMaintenanceDevices = this.deviceCache.Devices.Count(device => device.MaintenanceStatus == MaintenanceStatus.InMaintenance);

            var result = new StringBuilder();

            // Only exactly one device uses the singular text; zero goes through the plural format
            // with 0.
            if (allDevices == 1)
            {
                result.Append(Client.Properties.Resources.StatusBar_One_Device);
            }
            else
            {
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Devices, allDevices);
            }

            // Each optional part is preceded by the separator and appears only when its count is
            // above zero.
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
            // Unfinished jobs decide whether anything is shown; with none, the job text is empty.
            var activeJobs = allJobs.Count(job => !job.IsFinished);

            if (activeJobs == 0)
            {
                return string.Empty;
            }

            var result = new StringBuilder();
            var failedJobs = allJobs.Count(job => job.Status == JobStatusDto.Waiting);
            // For example, 4 active with 1 waiting gives 3 running, and the plural text then shows
            // 3.
            var runningJobs = activeJobs - failedJobs;

            if (runningJobs == 1)
            {
                result.Append(Client.Properties.Resources.StatusBar_One_Task);
            }
            else
            {
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Tasks, runningJobs);
            }

            if (failedJobs > 0)
            {
                // The waiting text follows the running text directly, with no StatusBar_Separator.
                // With 2 active and 2 waiting, the plural text shows 0 followed by the waiting
                // count 2.
                result.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.StatusBar_Tasks_Waiting, failedJobs);
            }

            return result.ToString();
        }
    }
}
