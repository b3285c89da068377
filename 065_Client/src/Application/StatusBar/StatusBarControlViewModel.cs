/*
 * Builds the status bar's text and icon state from three live sources: server connection statuses,
 * the device cache and the server job cache. Every displayed property is worked out again on each
 * read rather than stored, so the view only has to be told to re-read. OnLoaded attaches four
 * change handlers and OnUnloaded detaches the same four; each handler raises change notification
 * for all properties. The server status text comes straight from the connection description
 * service. The device and job texts are put together here from localized resource formats.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.LogOn;
using Client.Application.LogOn.Commands;
using Client.Application.LogOn.Services;
using Client.Application.Tasks;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.DeviceHandling.Devices;
using System.Collections.Specialized;
using Client.Properties;

namespace Client.Application.StatusBar
{
    public class StatusBarControlViewModel : ViewModelBase, IStatusBarControlViewModel
    {
        readonly IServerStatusService serverStatusService;
        readonly IDeviceCache deviceCache;
        readonly IConnectionDescriptionService connectionDescriptionService;
        readonly IServerJobCache serverJobCache;
        readonly ICommand showServerStatusDialogCommand;

        public StatusBarControlViewModel(IServerStatusService serverStatusService, IDeviceCache deviceCache, IConnectionDescriptionService connectionDescriptionService, IServerJobCache serverJobCache, Func<IViewModelBase, IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider)
        {
            this.serverStatusService = serverStatusService;
            this.deviceCache = deviceCache;
            this.connectionDescriptionService = connectionDescriptionService;
            this.serverJobCache = serverJobCache;

            // The command factory receives this view model, so the command is created once and
            // tied to this instance for its whole life.
            showServerStatusDialogCommand = showServerStatusDialogCommandProvider(this);
        }

        public bool IsErrorIconVisible
        {
            get { return HasAnyErrors(); }
        }

        /// <summary>
        /// This is always the inverse of IsErrorIconVisible. Both call HasAnyErrors, so refreshing
        /// all properties gives a consistent pair.
        /// </summary>
        public bool IsOkIconVisible
        {
            get { return !HasAnyErrors(); }
        }

        public string DeviceStatusString
        {
            get { return GetDeviceStatusDescription(); }
        }

        public string ServerStatusString
        {
            get { return connectionDescriptionService.GetConnectionStatusDescription(); }
        }

        public string JobStatusString
        {
            get { return GetJobStatusDescription(); }
        }

        public ICommand ShowServerStatusCommand
        {
            get { return showServerStatusDialogCommand; }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The handlers are subscribed on load, not in the constructor. OnUnloaded removes
            // exactly these four, so any new subscription here needs a matching removal there, or
            // the services keep this view model alive and keep notifying it.
            serverStatusService.ServerStatusChanged += HandleServerStatusChanged;
            serverStatusService.ServerStatusRemoved += HandleServerStatusRemoved;
            deviceCache.Devices.CollectionChanged += HandleDeviceCollectionChanged;
            serverJobCache.JobsChanged += HandleServerJobsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            serverStatusService.ServerStatusChanged -= HandleServerStatusChanged;
            serverStatusService.ServerStatusRemoved -= HandleServerStatusRemoved;
            deviceCache.Devices.CollectionChanged -= HandleDeviceCollectionChanged;
            serverJobCache.JobsChanged -= HandleServerJobsChanged;
        }

        bool HasAnyErrors()
        {
            // A server counts as failing when its status code is anything other than Connected,
            // LogOnStarting, NotConnected or Disconnecting. Not being connected is therefore not
            // an error by itself.
            var anyServerHasErrors = serverStatusService.GetAllServerStatuses().Any(status => status.Value.StatusCode != ServerStatusCode.Connected &&
                                                                                              status.Value.StatusCode != ServerStatusCode.LogOnStarting &&
                                                                                              status.Value.StatusCode != ServerStatusCode.NotConnected &&
                                                                                              status.Value.StatusCode != ServerStatusCode.Disconnecting);

            // Unlike the error count in GetDeviceStatusDescription, this check does not leave out
            // devices whose maintenance status is Disabled.
            var anyDeviceHasErrors = deviceCache.Devices.Any(device => device.HasDeviceError);

            return anyServerHasErrors || anyDeviceHasErrors;
        }

        /// <summary>
        /// Each of the four handlers ignores its event arguments and refreshes every property,
        /// because every displayed value is derived from the current state of all sources.
        /// </summary>
        void HandleServerStatusRemoved(object sender, ServerStatusRemovedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        void HandleServerStatusChanged(object sender, ServerStatusChangedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        void HandleDeviceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        void HandleServerJobsChanged(object sender, JobsChangedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        string GetDeviceStatusDescription()
        {
            var deviceCount = deviceCache.Devices.Count;
            // Errors on devices in Disabled maintenance status are left out here and counted only
            // under maintenance. Example: with five devices, where A has an error, B has an error
            // and is Disabled, and C to E are fine, the error count is 1 and the maintenance count
            // is 1.
            var deviceErrorCount = deviceCache.Devices.Count(device => device.HasDeviceError && device.MaintenanceStatus != MaintenanceStatus.Disabled);
            var deviceMaintenanceCount = deviceCache.Devices.Count(device => device.MaintenanceStatus == MaintenanceStatus.Disabled);

            var sb = new StringBuilder();

            // Only exactly one device takes the singular text. Zero devices goes through the
            // plural format with 0.
            if (deviceCount == 1)
            {
                sb.Append(Resources.StatusBar_One_Device);
            }
            else
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.StatusBar_Devices, deviceCount);
            }

            // Each optional part is preceded by the separator and is left out entirely when its
            // count is zero.
            if (deviceErrorCount > 0)
            {
                sb.Append(Resources.StatusBar_Separator);
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.StatusBar_Devices_Error, deviceErrorCount);
            }

            if (deviceMaintenanceCount > 0)
            {
                sb.Append(Resources.StatusBar_Separator);
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.StatusBar_Devices_Maintenance, deviceMaintenanceCount);
            }

            return sb.ToString();
        }

        string GetJobStatusDescription()
        {
            var taskList = serverJobCache.GetAllJobs();
            // Only unfinished jobs are counted; when there are none, the job text is empty.
            var taskCount = taskList.Count(job => job.IsFinished == false);
            if (taskCount == 0)
                return string.Empty;

            var sb = new StringBuilder();
            var waitingForInputTaskCount = taskList.Count(job => job.Status == JobStatusDto.WaitingForUserInput);
            // Example: four unfinished jobs, one of them waiting for user input, give a running
            // count of 3, followed by the waiting text with 1.
            var taskRunningCount = taskCount - waitingForInputTaskCount;

            // The singular choice and the plural format both use the running count.
            if (taskRunningCount == 1)
            {
                sb.Append(Resources.StatusBar_One_Task);
            }
            else
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.StatusBar_Tasks, taskRunningCount);
            }

            if (waitingForInputTaskCount > 0)
            {
                // The waiting part is appended directly after the running part; no separator is
                // added here.
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.StatusBar_Tasks_Waiting, waitingForInputTaskCount);
            }

            return sb.ToString();
        }
    }
}
