/*
 * Tracks the state of one Windows service and relays server status messages to the UI. Initialize
 * must be called once: it reads the current state, subscribes to the receiver's events and starts
 * receiving. It also launches an endless loop that queries the service every second and raises
 * StatusChanged on the UI thread when the state differs from the last one seen. Upgrade messages
 * update the latest upgrade status, collect in a set of progress entries, and can show an error
 * dialog. Derived classes pick the service by name.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.Collections;
using CA.Core.ServerProcess;
using CA.Core.ServiceControlCommunication.Messages;
using ServiceControl.Components.StatusReceiving;
using ServiceControl.UI.ErrorMessageBox;
using Telvonex.UI.UIDispatcher;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace ServiceControl.Process
{
    public abstract class ServiceStatus : IServiceStatus
    {
        private const int PollInterval = 1000; //ms
        /// <summary>
        /// A millisecond count: 180000 ms, three minutes, is the longest WaitForStatusAsync waits.
        /// </summary>
        private const int TimeoutTicks = 180000; //ms
        private readonly IDispatcherService dispatcherService;
        private readonly IErrorMessageService errorMessageService;
        private readonly IServerStatusEventReceiverService serverStatusEventReceiverService;
        /// <summary>
        /// Holds the upgrade statuses received since the last startup-mode batch; TryAdd skips
        /// entries the set already holds.
        /// </summary>
        private readonly ConcurrentSet<UpgradeStatus> upgradeProgress = new ConcurrentSet<UpgradeStatus>();

        protected ServiceStatus(IServerStatusEventReceiverService serverStatusEventReceiverService,
            IDispatcherService dispatcherService, IErrorMessageService errorMessageService)
        {
            Parameter.RequiresNotNull(serverStatusEventReceiverService);
            Parameter.RequiresNotNull(dispatcherService);

            this.serverStatusEventReceiverService = serverStatusEventReceiverService;
            this.dispatcherService = dispatcherService;
            this.errorMessageService = errorMessageService;
        }

        protected abstract string ProductName { get; }

        public event EventHandler StatusChanged;

        public event EventHandler<UpgradeStatusEventArgs> UpgradeStatusChanged;
        public event EventHandler<IncomingPortsBlockedEventArgs> IncomingPortsBlocked;
        public event EventHandler<ServerCertificateValidationEventArgs> ServerCertificateExpiration;

        /// <summary>
        /// The setter is public, so outside code can overwrite the cached value, and the poll loop
        /// then raises StatusChanged whenever the real state differs from it.
        /// </summary>
        public ServiceControllerStatus CurrentStatus { get; set; }
        public UpgradeStatus CurrentUpgradeStatus { get; private set; }
        public IEnumerable<UpgradeStatus> UpgradeProgress => upgradeProgress;

        /// <summary>
        /// Completes when the service reaches desiredStatus or the three-minute timeout passes. A
        /// timeout is only logged, so the returned task completes normally in both cases and does
        /// not tell them apart.
        /// </summary>
        public Task WaitForStatusAsync(ServiceControllerStatus desiredStatus)
        {
            return Task.Run(() =>
            {
                using (var service = ServiceHelper.GetService(ProductName))
                {
                    try
                    {
                        service.WaitForStatus(desiredStatus, TimeSpan.FromMilliseconds(TimeoutTicks));
                    }
                    catch (System.ServiceProcess.TimeoutException ex)
                    {
                        Log.Warn(
                            $"It took over {TimeoutTicks}ms long for service '{service}' to change state to '{desiredStatus}, ex: {ex}'");
                    }
                }
            });
        }

        public void Initialize()
        {
            CurrentStatus = GetServiceStatus();
            // Done is the baseline; a received status must carry a later timestamp to replace it.
            CurrentUpgradeStatus = UpgradeStatus.Done;

            serverStatusEventReceiverService.UpgradeStatusChanged += OnUpgradeStatusChanged;
            serverStatusEventReceiverService.IncomingPortsBlocked += OnIncomingPortsBlocked;
            serverStatusEventReceiverService.ServerCertificateValidation += OnServerCertificateValidation;
            serverStatusEventReceiverService.StartReceiving();
            // The loop never returns, so its task is not awaited; CrashOnFaulted is attached to it
            // instead.
            StartUpdatingUIAsync().CrashOnFaulted();
        }

        private async Task StartUpdatingUIAsync()
        {
            while (true)
            {
                var newServiceStatus = GetServiceStatus();

                // The state is read off the UI thread and only the comparison is dispatched, so
                // StatusChanged handlers run on the UI thread.
                await dispatcherService.DispatchOnUIThreadAsync(() => { CheckStatus(newServiceStatus); });

                await Task.Delay(PollInterval);
            }
        }

        private void CheckStatus(ServiceControllerStatus serviceControllerStatus)
        {
            // Only a change raises the event, so a service that stays Running produces one event,
            // not one per second.
            if (serviceControllerStatus == CurrentStatus)
            {
                return;
            }

            Log.Debug("StatusChanged for '{0}' to '{1}'", ProductName, serviceControllerStatus);

            CurrentStatus = serviceControllerStatus;

            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private ServiceControllerStatus GetServiceStatus()
        {
            using (var service = ServiceHelper.GetService(ProductName))
            {
                if (service != null)
                {
                    return service.Status;
                }

                // A missing service is reported as Stopped and looks the same to the UI as a
                // stopped one.
                Log.Warn($"Could not get service status for '{ProductName}'. Returning status Stopped.");
                return ServiceControllerStatus.Stopped;
            }
        }

        private void OnUpgradeStatusChanged(object sender, UpgradeStatusEventArgs e)
        {
            // Takes the last entry that has no operation progress or is not completed. For
            // example, in [A in progress, B completed with progress], A is chosen.
            var lastUpgradeStatus = e.UpgradeStatuses.LastOrDefault(
                status => !status.HasOperationProgress || !status.IsCompletedStatus);

            // Older or equal timestamps are ignored, so out-of-order messages cannot move the
            // current status backwards.
            var currentStatusChanged = lastUpgradeStatus != null
                                       && lastUpgradeStatus.TimestampUtc > CurrentUpgradeStatus.TimestampUtc;

            if (currentStatusChanged)
            {
                CurrentUpgradeStatus = lastUpgradeStatus;
            }

            // A startup-mode batch starts a fresh progress set; other modes add to it.
            if (e.Mode == DatabaseUpgradeMode.Startup)
            {
                upgradeProgress.Clear();
            }

            foreach (var upgradeStatusUpdate in e.UpgradeStatuses)
            {
                upgradeProgress.TryAdd(upgradeStatusUpdate);
            }

            UpgradeStatusChanged?.Invoke(this, e);

            // Error dialogs appear only when the current status actually changed, so a repeated
            // failure message does not reopen them.
            if (!currentStatusChanged)
            {
                return;
            }

            switch (CurrentUpgradeStatus.Mode)
            {
                case UpgradeMode.DatabaseInitializationFailed:
                    errorMessageService.TryShowDatabaseFailedInitialization();
                    break;
                case UpgradeMode.DatabaseUpgradeUnsupported:
                    errorMessageService.TryShowDatabaseUpgradeUnsupported(CurrentUpgradeStatus);
                    break;
            }
        }

        private void OnIncomingPortsBlocked(object sender, IncomingPortsBlockedEventArgs e)
        {
            IncomingPortsBlocked?.Invoke(this, e);
            errorMessageService.TryShowIncomingPortsBlocked(e.Ports);
        }

        private void OnServerCertificateValidation(object sender, ServerCertificateValidationEventArgs e)
        {
            ServerCertificateExpiration?.Invoke(this, e);
        }
    }
}
