/*
 * Tracks the Windows service's run state and the server's upgrade and fault notifications, and
 * republishes them to the UI as events. The constructor reads the initial status, subscribes to
 * the status receiver, starts it and launches an endless polling loop. Each second the loop runs
 * CheckStatus on the UI thread, and StatusChanged is raised only when the polled value differs
 * from CurrentStatus. Receiver events update state and are forwarded to subscribers, and then an
 * error dialog is shown for the failure kinds that have one.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using Admin.Components.StatusReceiving;
using Admin.UI.ErrorMessageBox;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using IServerStatusEventReceiverService = Admin.Components.StatusReceiving.IServerStatusEventReceiverService;

namespace Admin.Process
{
    [SingleInstance]
    public class ServiceStatus : IServiceStatus
    {
        private readonly IServiceCommands serviceCommands;
        private readonly IDispatcherService dispatcherService;
        private readonly IErrorMessageService errorMessageService;

        public ServiceStatus(
            IServiceCommands serviceCommands,
            IServerStatusEventReceiverService serverStatusEventReceiverService,
            IDispatcherService dispatcherService,
            IErrorMessageService errorMessageService)
        {
            Parameter.RequiresNotNull(serviceCommands);
            Parameter.RequiresNotNull(serverStatusEventReceiverService);
            Parameter.RequiresNotNull(dispatcherService);

            this.serviceCommands = serviceCommands;
            this.dispatcherService = dispatcherService;
            this.errorMessageService = errorMessageService;
            // Reading the status before polling starts means the first poll raises StatusChanged
            // only if the status has actually changed since construction.
            this.CurrentStatus = this.serviceCommands.GetServiceStatus();
            // Until the receiver reports otherwise, the upgrade status is a done state.
            this.CurrentUpgradeStatus = Components.StatusReceiving.UpgradeStatus.NewDoneStatus();

            serverStatusEventReceiverService.UpgradeStatusChanged += this.OnUpgradeStatusChanged;
            serverStatusEventReceiverService.IncomingPortsBlocked += this.OnIncomingPortsBlocked;
            serverStatusEventReceiverService.InstalledPluginFaultedStateOccured += this.OnInstalledPluginFaultedStateOccured;
            // The handlers are attached before receiving starts, so they are in place for the
            // first event.
            serverStatusEventReceiverService.StartReceiving();
            StartUpdatingUIAsync().FailOnFaulted();
        }

        /// <summary>
        /// Status has changed.
        /// </summary>
        public event EventHandler StatusChanged;

        /// <summary>
        /// Upgrade status has changed.
        /// </summary>
        public event EventHandler UpgradeStatusChanged;

        /// <summary>
        /// Incoming ports are blocked.
        /// </summary>
        public event EventHandler<IncomingPortsBlockedEventArgs> IncomingPortsBlocked;

        /// <summary>
        /// There is a problem with a plugin.
        /// </summary>
        public event EventHandler<InstalledPluginFaultedStateEventArgs> InstalledPluginFaultedStateOccured;

        /// <summary>
        /// Gets the current status.
        /// </summary>
        public ServiceControllerStatus CurrentStatus { get; private set; }

        /// <summary>
        /// Gets the current upgrade status.
        /// </summary>
        public Components.StatusReceiving.UpgradeStatus CurrentUpgradeStatus { get; private set; }

        private async Task StartUpdatingUIAsync()
        {
            while (true)
            {
                // Dispatching keeps the CurrentStatus writes and the StatusChanged handlers on the
                // UI thread; each check enumerates all services there.
                await this.dispatcherService.DispatchOnUIThreadAsync(this.CheckStatus);

                // The delay starts after each check finishes, so the period is one second plus the
                // time the check takes; the loop has no exit.
                await Task.Delay(1000);
            }
        }

        private void CheckStatus()
        {
            var serviceControllerStatus = this.serviceCommands.GetServiceStatus();
            // An unchanged status is ignored, so repeated polls never raise duplicate events.
            if (serviceControllerStatus == this.CurrentStatus)
            {
                return;
            }

            Log.Debug("StatusChanged - {0}", serviceControllerStatus);
            this.CurrentStatus = serviceControllerStatus;
            this.StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnUpgradeStatusChanged(object sender, UpgradeStatusEventArgs e)
        {
            // State is updated before the event is raised, so handlers that read
            // CurrentUpgradeStatus see the new value.
            this.CurrentUpgradeStatus = e.UpgradeStatus;
            this.UpgradeStatusChanged?.Invoke(this, EventArgs.Empty);

            // Only these two modes show a dialog; any other mode only updates the state and raises
            // the event.
            switch (e.UpgradeStatus.Mode)
            {
                case UpgradeMode.DatabaseInitializationFailed:
                    this.errorMessageService.TryShowDatabaseFailedInitialization();
                    break;
                case UpgradeMode.DatabaseUpgradeUnsupported:
                    this.errorMessageService.TryShowDatabaseUpgradeUnsupported(e.UpgradeStatus);
                    break;
            }
        }

        private void OnIncomingPortsBlocked(object sender, IncomingPortsBlockedEventArgs e)
        {
            // Subscribers are notified before the dialog is requested.
            this.IncomingPortsBlocked?.Invoke(this, e);

            this.errorMessageService.TryShowIncomingPortsBlocked(e.Ports);
        }

        private void OnInstalledPluginFaultedStateOccured(object sender, InstalledPluginFaultedStateEventArgs e)
        {
            this.InstalledPluginFaultedStateOccured?.Invoke(this, e);

            this.errorMessageService.TryShowAcsMissingFilesFatalError();
        }
    }
}
