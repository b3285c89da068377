/*
 * Drives the connect/disconnect button for one server row, choosing the action from that row's
 * ServerStatus at the moment of execution. A logged-off server is logged on in the background. The
 * outcome is reported to IServerStatusService, and on success the server is recorded in the server
 * lists and last-used servers. Any other state leads to a disconnect through IDisconnectService.
 * When this server is the only one connected, the user must first confirm with Yes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.LogOn.Services;
using Client.Common.Telemetering;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.Status.Commands;

/// <summary>
/// Bound to a single ServerStatus, and reads its StatusCode anew on each Execute and CanExecute
/// call.
/// </summary>
internal class ConnectDisconnectCommand : IConnectDisconnectCommand
{
    private readonly ILogOnService logOnService;
    private readonly IServerStatusService serverStatusService;
    private readonly ILastUsedServersService lastUsedServersService;
    private readonly IServerListService serverListService;
    private readonly IDisconnectService disconnectService;
    private readonly IDispatcherService dispatcherService;
    private readonly IViewService viewService;
    private readonly IServerInformationService serverInformationService;
    private readonly IViewModelBase owner;
    private readonly ServerStatus serverStatus;

    public ConnectDisconnectCommand(ILogOnService logOnService,
                                    IServerStatusService serverStatusService,
                                    ILastUsedServersService lastUsedServersService,
                                    IServerListService serverListService,
                                    IDisconnectService disconnectService,
                                    IDispatcherService dispatcherService,
                                    IViewService viewService,
                                    IServerInformationService serverInformationService,
                                    IViewModelBase owner,
                                    ServerStatus serverStatus)
    {
        this.logOnService = logOnService;
        this.serverStatusService = serverStatusService;
        this.lastUsedServersService = lastUsedServersService;
        this.serverListService = serverListService;
        this.disconnectService = disconnectService;
        this.dispatcherService = dispatcherService;
        this.viewService = viewService;
        this.serverInformationService = serverInformationService;
        this.owner = owner;
        this.serverStatus = serverStatus;
    }

    /// <summary>
    /// Handlers are dropped, so this command never raises a change notification itself; CanExecute
    /// is only re-read when the UI asks for it.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public void Execute(object parameter)
    {
        // LoggedOff is the only state that connects; every other state falls through to the
        // disconnect path.
        if (serverStatus.StatusCode == ServerStatusCode.LoggedOff)
        {
            Log.Info("ControlEvent - Connect to {0}", serverStatus.ServerData.ServerId);
            // Not awaited: Execute returns at once while the log-on runs.
            ConnectAsync().CrashOnFaulted();
            return;
        }

        List<ServerInformation> connectedServers = serverInformationService.GetAllServerInformation().ToList();

        // All() is true for an empty list, which is why the empty case is excluded just below.
        // Example: with connected servers [A] and this row A, the prompt is shown. With [A, B], A
        // is not the same as B, so it disconnects without asking.
        bool serverCurrentlyConnectedIsTheSame = connectedServers.All(serverInfo => serverStatus.ServerData.IsSameAs(serverInfo));
        if (serverCurrentlyConnectedIsTheSame && !connectedServers.IsEmpty())
        {
            // Starts as No so that anything other than an explicit Yes cancels the disconnect.
            var result = MessageBoxResult.No;
            dispatcherService.DispatchOnUIThread(() =>
            {
                result = viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                                                                 Properties.Resources.DisconnectFromLastServer_MessageBox_Message,
                                                                 Properties.Resources.DisconnectFromLastServer_MessageBox_Title,
                                                                 MessageBoxButton.YesNo,
                                                                 MessageBoxImage.Warning,
                                                                 MessageBoxResult.No,
                                                                 UserInteractionTelemetryResources.DisconnectFromLastServer);
            });
            // Read after DispatchOnUIThread returns; it stays No unless the dialog has set it by
            // then.
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
        }

        Log.Info("ControlEvent - Disconnect from {0}", serverStatus.ServerData.ServerId);
        // The row's status is passed as a one-element collection, together with the owner view
        // model.
        disconnectService.DisconnectAsync(owner, [serverStatus]).CrashOnFaulted();
    }

    /// <summary>
    /// Blocks clicks while a disconnect or a log-on start is in progress for this server.
    /// </summary>
    public bool CanExecute(object parameter)
    {
        return serverStatus.StatusCode != ServerStatusCode.Disconnecting
               && serverStatus.StatusCode != ServerStatusCode.LogOnStarting;
    }

    private async Task ConnectAsync()
    {
        ServerData serverData = serverStatus.ServerData;
        // Reported before the log-on begins, so the row can show that it is starting;
        // ReportLogOnFinished closes this below.
        serverStatusService.ReportLogOnStarted(serverData);

        ServerConnectData connectData = LogOn.Private.Converter.ToServerConnectData(serverData);
        // CancellationToken.None: this log-on cannot be cancelled from here. If it throws,
        // ReportLogOnFinished is not reached.
        LogOnResult logOnResult = await logOnService.LogOnAsync(connectData, CancellationToken.None);
        if (logOnResult.ResultCode == LogOnResultCode.Success)
        {
            // Overwrites id and name on the same ServerData instance before it is handed to the
            // list services, so they store what the server reported.
            UpdateServerData(serverData, logOnResult);
            serverListService.UpdateServerLists(serverData);
            lastUsedServersService.AddOrUpdateServer(serverData);
        }

        // Called for failed results too, so the status always leaves the started state when a
        // result is returned.
        serverStatusService.ReportLogOnFinished(logOnResult);
    }

    private static void UpdateServerData(ServerData serverData, LogOnResult logOnResult)
    {
        serverData.ServerId = logOnResult.ServerId;
        serverData.Name = logOnResult.Name;
    }
}
