/*
 * Keeps a live list of per-server status rows for a log-on status dialog, plus a summary text
 * counting connected, reconnecting and connecting servers. The constructor builds one row for each
 * status the status service already knows. It then hands that same collection instance to the
 * retry-all and trust-all command factories. Rows are kept current only between OnLoaded and
 * OnUnloaded, while handlers for status changes, status removals and server removals are attached.
 * Each handled change updates the collection, recomputes the summary text and asks WPF to
 * re-evaluate command states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Application.LogOn.CertificateValidation;
using Client.Application.LogOn.Private.Status.Commands;
using Client.Application.LogOn.Private.Status.ListPresentation;
using Client.Application.LogOn.Services;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.LogOn.Private.Status
{
    internal class ServerStatusDialogViewModel : DialogViewModelBase, IServerStatusDialogViewModel
    {
        private readonly IServerStatusService serverStatusService;
        private readonly IServerInformationService serverInformationService;
        private readonly IDisconnectService disconnectService;
        /// <summary>
        /// Factories for the per-row commands, each called once per row in
        /// CreateStatusItemViewModel with that row's status, so every row gets its own command
        /// instances.
        /// </summary>
        private readonly Func<ServerStatus, IRetryCommand> retryCommandProvider;
        private readonly Func<IViewModelBase, ServerStatus, IIgnoreCertificateWarningCommand> ignoreCertificateWarningCommandProvider;
        private readonly Func<IViewModelBase, ServerStatus, ICredentialsCommand> credentialsCommandProvider;
        private readonly Func<IViewModelBase, ServerStatus, IConnectDisconnectCommand> connectDisconnectProvider;
        private readonly Func<StatusItemViewModelParameters, IStatusItemViewModel> statusItemViewModelProvider;

        /// <summary>
        /// Filled by the view's selection; ToggleCheckSelectedItems uses only the entries that are
        /// IStatusItemViewModel and ignores anything else.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public ServerStatusDialogViewModel(
            IServerStatusService serverStatusService,
            IServerInformationService serverInformationService,
            IDisconnectService disconnectService,
            Func<ICollection<IStatusItemViewModel>, IRetryAllCommand> retryAllCommandProvider,
            Func<IViewModelBase, ICollection<IStatusItemViewModel>, ITrustAllCommand> trustAllCommandProvider,
            Func<ServerStatus, IRetryCommand> retryCommandProvider,
            Func<IViewModelBase, ServerStatus, IIgnoreCertificateWarningCommand> ignoreCertificateWarningCommandProvider,
            Func<IViewModelBase, ServerStatus, ICredentialsCommand> credentialsCommandProvider,
            Func<IViewModelBase, ServerStatus, IConnectDisconnectCommand> connectDisconnectProvider,
            Func<StatusItemViewModelParameters, IStatusItemViewModel> statusItemViewModelProvider)
        {
            this.serverStatusService = serverStatusService;
            this.serverInformationService = serverInformationService;
            this.disconnectService = disconnectService;
            this.retryCommandProvider = retryCommandProvider;
            this.ignoreCertificateWarningCommandProvider = ignoreCertificateWarningCommandProvider;
            this.credentialsCommandProvider = credentialsCommandProvider;
            this.connectDisconnectProvider = connectDisconnectProvider;
            this.statusItemViewModelProvider = statusItemViewModelProvider;

            // Snapshot of statuses known before any event handler is attached; ToList materialises
            // all rows so they are added in a single AddRange call.
            var existingStatus = serverStatusService.GetAllServerStatuses();
            StatusItemViewModels = new ConcurrentObservableCollection<IStatusItemViewModel>();
            StatusItemViewModels.AddRange(existingStatus.Select(pair => CreateStatusItemViewModel(pair.Key, pair.Value)).ToList());
            // Receives the same collection instance that the event handlers later add to and
            // remove from.
            RetryAllCommand = retryAllCommandProvider(StatusItemViewModels);
            CheckSelectedItemsCommand = new RelayCommand(ToggleCheckSelectedItems);
            TrustAllCommand = trustAllCommandProvider(this, StatusItemViewModels);
            // Set here so the summary text exists before the view loads, even with no statuses (it
            // then shows the no-server text).
            UpdateConnectingStatusText();
        }

        public IEnumerable ItemsSource { get => Get<IEnumerable>(); private set => Set(value); }

        public IConcurrentObservableCollection<IStatusItemViewModel> StatusItemViewModels { get; }

        public string ConnectingStatusText { get => Get<string>(); private set => Set(value); }

        public ICommand RetryAllCommand { get; private set; }

        public ICommand TrustAllCommand { get; }

        public ICommand CheckSelectedItemsCommand { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Every subscription made here is removed in OnUnloaded; without that, the services'
            // events would keep this view model reachable after the dialog closes.
            serverStatusService.ServerStatusChanged += ServerStatusChanged;
            serverStatusService.ServerStatusRemoved += ServerStatusRemoved;
            serverInformationService.ServerRemoved += OnServerRemoved;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            serverStatusService.ServerStatusChanged -= ServerStatusChanged;
            serverStatusService.ServerStatusRemoved -= ServerStatusRemoved;
            serverInformationService.ServerRemoved -= OnServerRemoved;
        }

        private void ServerStatusChanged(object sender, ServerStatusChangedEventArgs e)
        {
            foreach (var change in e.ServerStatusChanges)
            {
                // Rows are matched by AddressAndPort equality, and only the first match is used.
                var model = StatusItemViewModels.FirstOrDefault(model => model.AddressAndPort.Equals(change.AddressAndPort));

                // A change for an unknown server is logged and becomes a new row, so the list also
                // gains servers that were absent from the constructor snapshot.
                if (model == null)
                {
                    Log.Warn("Event received for server not in the list. Server: {0}, status: {1}.", change.AddressAndPort, change.Status.StatusCode);
                    model = CreateStatusItemViewModel(change.AddressAndPort, change.Status);
                }
                else
                {
                    // Only for this status code does this handler write the new status and the
                    // time-mismatch flag onto the existing row; for other codes the existing row
                    // object is moved unchanged.
                    if (change.Status.StatusCode == ServerStatusCode.CertificateFirstTrust)
                    {
                        var servers = GetServerInformationFromAddressAndPort(change.Status, change.AddressAndPort);
                        // This ensures that the viewmodel's status is updated, and subsequently the view binds to it
                        model.ServerStatus = change.Status;
                        // Falls back to false when no server information matches this status and
                        // address.
                        model.IsServerUtcTimeMismatch = servers?.IsServerUtcTimeMismatch ?? false;
                    }

                    // Removing and re-adding moves the row to the end. For example, with rows A,
                    // B, C, a change for A leaves B, C, A.
                    StatusItemViewModels.Remove(model);
                }

                StatusItemViewModels.Add(model);
            }
            // Recomputed once after the whole batch of changes, not once per change.
            UpdateConnectingStatusText();
            // Makes WPF query CanExecute again, because the retry, trust and connect commands
            // depend on the statuses just changed.
            CommandManager.InvalidateRequerySuggested();
        }

        private void ServerStatusRemoved(object sender, ServerStatusRemovedEventArgs e)
        {
            // Finds the row by address and port, the same way as the change handler.
            var matchingItem = StatusItemViewModels.FirstOrDefault(model => model.AddressAndPort.Equals(e.AddressAndPort));
            StatusItemViewModels.Remove(matchingItem);
            UpdateConnectingStatusText();
            CommandManager.InvalidateRequerySuggested();
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Only the removal of the last server closes the dialog, by running OkCommand with
            // false; other removals leave it open.
            if (!serverInformationService.HasAnyServer)
            {
                OkCommand.Execute(false);
            }
        }

        private void UpdateConnectingStatusText()
        {
            // The connected part is always present; the other two parts appear only when their
            // count is above zero and bring their own leading separator. For example, 2 connected,
            // 0 reconnecting and 1 connecting gives the multi-connected text for 2, then the
            // separator and the connecting text for 1.
            ConnectingStatusText = GenerateServerConnectedString() + GenerateServersReconnectingString() + GenerateServersConnectingString();
        }

        private string GenerateServersConnectingString()
        {
            // A row counts as connecting while its status code is LogOnStarting.
            int connectingServerCount = StatusItemViewModels.Count(model =>
                model.ServerStatus.StatusCode == ServerStatusCode.LogOnStarting);

            var sb = new StringBuilder();
            if (connectingServerCount > 0)
            {
                sb.Append(Resources.ConnectionState_Separator);
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.ConnectionState_Multi_Connecting, connectingServerCount);
            }
            return sb.ToString();
        }

        private string GenerateServersReconnectingString()
        {
            int reconnectingServerCount = StatusItemViewModels.Count(model =>
                model.ServerStatus.StatusCode == ServerStatusCode.Reconnecting);

            var sb = new StringBuilder();
            if (reconnectingServerCount > 0)
            {
                sb.Append(Resources.ConnectionState_Separator);
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.ConnectionState_Multi_Reconnecting, reconnectingServerCount);
            }
            return sb.ToString();
        }

        private string GenerateServerConnectedString()
        {
            int connectedServerCount = StatusItemViewModels.Count(model =>
                model.ServerStatus.StatusCode == ServerStatusCode.Connected);

            var sb = new StringBuilder();
            // Zero, one and many each use a different resource string, and only the many case
            // passes the count into its format.
            if (connectedServerCount == 0)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.ConnectionState_No_Server);
            }
            else if (connectedServerCount == 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.ConnectionState_Multi_Connected_One);
            }
            else
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.ConnectionState_Multi_Connected, connectedServerCount);
            }
            return sb.ToString();
        }

        private IStatusItemViewModel CreateStatusItemViewModel(ServerAddressAndPort addressAndPort, ServerStatus serverStatus)
        {
            // The time-mismatch flag is false when no server information matches.
            var serverInfo = GetServerInformationFromAddressAndPort(serverStatus, addressAndPort);
            // this is passed as the owner to the factories that take a view model, so those
            // commands are tied to this dialog.
            var item = new StatusItemViewModelParameters(
                retryCommandProvider(serverStatus),
                credentialsCommandProvider(this, serverStatus),
                connectDisconnectProvider(this, serverStatus),
                ignoreCertificateWarningCommandProvider(this, serverStatus),
                addressAndPort,
                serverStatus,
                serverInfo?.IsServerUtcTimeMismatch ?? false);
            return statusItemViewModelProvider(item);
        }

        private void ToggleCheckSelectedItems()
        {
            Log.Info("ControlEvent - Checking selected devices capable of being added");

            // Keeps only selected rows whose connect/disconnect command can run right now; the
            // others are left out of both branches below.
            List<IStatusItemViewModel> selectedStatusItems = [.. SelectedItems.OfType<IStatusItemViewModel>().Where(item => item.ConnectDisconnectCommand.CanExecute(null))];

            // If any eligible row is not meant to be connected, only those rows are connected. If
            // all of them are, all are disconnected together. An empty selection counts as all
            // connected, so DisconnectAsync then receives an empty list.
            if (!selectedStatusItems.All(item => item.ShouldBeConnected))
            {
                foreach (var item in selectedStatusItems)
                {
                    if (!item.ShouldBeConnected)
                    {
                        item.ConnectDisconnectCommand.Execute(null);
                    }
                }
            }
            else
            {
                // Disconnects in one call to the disconnect service with the statuses of all
                // eligible rows, instead of running each row's command.
                disconnectService.DisconnectAsync(this, selectedStatusItems.Select(viewModel=> viewModel.ServerStatus).ToList());
            }
        }

        private ServerInformation GetServerInformationFromAddressAndPort(ServerStatus serverStatus,  ServerAddressAndPort addressAndPort)
        {
            // Asks the information service for all servers on each call and returns the first one
            // that IsSameAs accepts, or null if none does.
            return serverInformationService.GetAllServerInformation().FirstOrDefault(serverInfo=>  serverInfo.IsSameAs(serverStatus, addressAndPort));
        }
    }
}
