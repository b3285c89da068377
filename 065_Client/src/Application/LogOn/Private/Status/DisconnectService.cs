/*
 * Disconnects servers in three ways: a chosen set of servers, every server behind a progress
 * dialog, and a silent set that is started when the MyTelvonex sign-in service raises its
 * automatic sign-out event. The chosen and silent paths first clear temporary credentials on
 * matching recent connections and then call the log-off service. On success they either turn off
 * auto log-on, when server information holds no server any more, or remove the logged-off ids from
 * the last-used servers. Servers that the log-off skips are only reported disconnected to the
 * status service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.ApplicationWindow;
using Client.Application.LogOn.Services;
using Client.Common;
using Client.Common.SecureRemoteAccessV2.SignIn;
using Client.Common.Telemetering;
using Client.Configuration.Application.ServerLists;
using Client.Management.Acap.Private;
using Client.Properties;

namespace Client.Application.LogOn.Private.Status;
using Settings = Client.Properties.Settings;

/// <summary>
/// Disconnects servers on request and, when the MyTelvonex sign-in expires on its own, logs off
/// connected remote-access v2 servers without an owner dialog.
/// </summary>
[SingleInstance]
internal class DisconnectService : IDisconnectService
{
    private readonly ILogOnService logOnService;

    private readonly IServerStatusService serverStatusService;

    private readonly ILastUsedServersService lastUsedServersService;

    private readonly IServerListService serverListService;

    private readonly IServerInformationService serverInformationService;

    private readonly IProductNames productNames;

    private readonly IProgressService progressService;

    private readonly IViewService viewService;

    private readonly IMainWindowViewModel mainWindowViewModel;

    private readonly IMyTelvonexSignInService myTelvonexSignInService;

    public DisconnectService(
        ILogOnService logOnService,
        IServerStatusService serverStatusService,
        ILastUsedServersService lastUsedServersService,
        IServerListService serverListService,
        IServerInformationService serverInformationService,
        IProductNames productNames,
        IProgressService progressService,
        IViewService viewService,
        IMainWindowViewModel mainWindowViewModel,
        IMyTelvonexSignInService myTelvonexSignInService)
    {
        this.logOnService = logOnService;
        this.serverStatusService = serverStatusService;
        this.lastUsedServersService = lastUsedServersService;
        this.serverListService = serverListService;
        this.serverInformationService = serverInformationService;
        this.productNames = productNames;
        this.progressService = progressService;
        this.viewService = viewService;
        this.mainWindowViewModel = mainWindowViewModel;
        this.myTelvonexSignInService = myTelvonexSignInService;

        // Subscribed once in the constructor, so every automatic sign-out raised after
        // construction reaches this instance.
        myTelvonexSignInService.AutomaticallySignedOutOfMyTelvonex += OnAutomaticallySignedOutOfMyTelvonex;
    }

    public async Task<bool> DisconnectAsync(
        IViewModelBase owner,
        IList<ServerStatus> servers)
    {
        // Only servers that are not AlreadyConnected and are known to server information get a
        // real log-off. For example, A (Connected, known), B (AlreadyConnected, known) and C
        // (Connected, unknown) send only A to the log-off, and B and C are handled by the loop
        // below.
        var serversToDisconnect = servers
            .Where(serverStatus => serverStatus.StatusCode != ServerStatusCode.AlreadyConnected &&
                                   serverInformationService.Contains(serverStatus.ServerData.ServerId))
            .ToList();

        var disconnectedServers = await DisconnectAsync(
            owner,
            serversToDisconnect.Select(server => server.ServerData.ServerId).ToList());

        // Servers left out of the log-off are marked disconnected locally, whatever the log-off
        // returned.
        foreach (var server in servers.Except(serversToDisconnect))
        {
            Log.Info("Mark server {0} as disconnected", server.ServerData.ServerId);
            serverStatusService.ReportServerDisconnected(server.ServerData);

            // Last-used entries are removed only while server information still holds some server,
            // the same rule the log-off path applies after success.
            if (serverInformationService.HasAnyServer)
            {
                lastUsedServersService.RemoveServer(server.ServerData.ServerId);
            }
        }

        // The result reflects only the log-off of the filtered servers, not the local marking
        // above.
        return disconnectedServers;
    }

    public async Task<bool> DisconnectAsync(IViewModelBase owner, IList<ServerId> serverIds)
    {
        // Credentials are cleared before the log-off call, so they stay cleared even when that
        // call fails.
        foreach (var serverId in serverIds)
        {
            Log.Info("Disconnect from {0}", serverId);

            var serverInformation = serverInformationService.TryGetServerInformation(serverId);

            if (serverInformation != null)
            {
                // Only the first matching recent connection is cleared, and the null-conditional
                // skips the call when no entry matches.
                serverListService.RecentConnectionsList.FirstOrDefault(server => server.IsSameAs(serverInformation))?
                    .ClearTemporaryCredentials();
            }
        }

        var result = await logOnService.TryLogOffAsync(owner, null, serverIds);

        if (result)
        {
            // This check runs after the log-off. With no server left, auto log-on is disabled and
            // last-used servers are left as they are; otherwise only the logged-off ids are
            // dropped from that list.
            if (!serverInformationService.HasAnyServer)
            {
                Settings.Default.IsAutoLogOn = false;
            }
            else
            {
                foreach (var serverId in serverIds)
                {
                    lastUsedServersService.RemoveServer(serverId);
                }
            }
        }

        return result;
    }

    public Task<bool> DisconnectAllAsync(IViewModelBase owner, bool manualLogoff)
    {
        // Runs inside a progress dialog with telemetry. Credentials, the all-disconnected report
        // and the auto log-on flag change only when the log-off of all servers succeeds.
        return progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = productNames.ClientProductName;
                model.Message = Resources.DisconnectAllCommand_DisconnectingFromAllServers;

                // Statuses are read before the log-off; the credentials in their server data are
                // cleared below only on success.
                var serverStatuses = serverStatusService.GetAllServerStatuses().Values;

                var result = await logOnService.TryLogOffAllAsync(owner, model);

                if (result)
                {
                    foreach (var serverStatus in serverStatuses)
                    {
                        serverStatus.ServerData.ClearTemporaryCredentials();
                    }

                    serverStatusService.ReportAllServersDisconnected();
                    // Only a manual log-off disables auto log-on, so callers passing false keep
                    // the user's setting.
                    if (manualLogoff)
                    {
                        Settings.Default.IsAutoLogOn = false;
                    }
                }

                return result;
            }, UserInteractionTelemetryResources.DisconnectingFromAllServers);
    }

    private void OnAutomaticallySignedOutOfMyTelvonex(object? sender, EventArgs e)
    {
        // The event handler cannot await, so the task is started here and passed to CrashOnFaulted
        // instead of being observed.
        OnAutomaticallySignedOutOfMyTelvonexAsync(sender, e).CrashOnFaulted();
    }

    private async Task OnAutomaticallySignedOutOfMyTelvonexAsync(object? sender, EventArgs e)
    {
        // Only Connected remote-access v2 servers are selected. AlreadyConnected and other states
        // are left alone.
        var telvonexSecureRemoteAccessV2Servers = serverStatusService.GetAllServerStatuses()
            .Values
            .Where(x => x.StatusCode == ServerStatusCode.Connected && x.ServerData.IsRemoteAccessV2Server)
            .ToListInterface();

        // On success all v2 servers also leave the recent connections and the user is told through
        // a box owned by the main window; on failure only a warning is logged and the recent list
        // is kept.
        if (await DisconnectServersSilentlyAsync(telvonexSecureRemoteAccessV2Servers))
        {
            serverListService.RemoveAllRemoteAccessV2ServersFromRecentConnections();

            try
            {
                viewService.ShowMessageBoxWithTelemetry(
                    mainWindowViewModel,
                    Resources.MyTelvonexAutomaticLogOut_InfoMessage,
                    Resources.MyTelvonexAutomaticLogOut_InfoMessageTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.RemoteAccessV2AutomaticLogoutInformation);
            }
            catch (InvalidOperationException ivoe)
            {
                // When the user connects to a server and it fails with an SID error, message is then shown
                // via NotificationService which shows message box with owner main window.
                // That is OK, since also Login Window is shown. For Telvonex Secure Remote Access v2 servers there is no
                // Login Window and main window is displayed (without any Acap app page shown).
                // Therefore message box shows after dismissing Login Window.
                Log.Info($"Failed to open message box: {ivoe}");
            }
        }
        else
        {
            Log.Warn("Failed to disconnect all Telvonex Secure Remote Access v2 servers after MyTelvonex SID expired.");
        }
    }

    /// <summary>
    /// Mirrors the public status overload but has no AlreadyConnected filter, since its only caller
    /// passes Connected servers.
    /// </summary>
    private async Task<bool> DisconnectServersSilentlyAsync(IList<ServerStatus> servers)
    {
        var serversToDisconnect = servers
            .Where(serverStatus => serverInformationService.Contains(serverStatus.ServerData.ServerId))
            .ToList();

        var serversDisconnected =
            await DisconnectServersSilentlyAsync(
                serversToDisconnect.Select(server => server.ServerData.ServerId).ToList());

        foreach (var server in servers.Except(serversToDisconnect))
        {
            Log.Info("Mark server {0} as disconnected", server.ServerData.ServerId);
            serverStatusService.ReportServerDisconnected(server.ServerData);

            if (serverInformationService.HasAnyServer)
            {
                lastUsedServersService.RemoveServer(server.ServerData.ServerId);
            }
        }
        return serversDisconnected;
    }

    private async Task<bool> DisconnectServersSilentlyAsync(IList<ServerId> serverIds)
    {
        foreach (var serverId in serverIds)
        {
            Log.Info("Disconnect from {0}", serverId);

            var serverInformation = serverInformationService.TryGetServerInformation(serverId);

            if (serverInformation != null)
            {
                serverListService.RecentConnectionsList.FirstOrDefault(server => server.IsSameAs(serverInformation))?
                    .ClearTemporaryCredentials();
            }
        }

        // Same steps as the interactive overload, except the log-off is called without an owner
        // view model.
        var result = await logOnService.TryLogOffSilentlyAsync(serverIds);

        if (result)
        {
            if (!serverInformationService.HasAnyServer)
            {
                Settings.Default.IsAutoLogOn = false;
            }
            else
            {
                foreach (var serverId in serverIds)
                {
                    lastUsedServersService.RemoveServer(serverId);
                }
            }
        }

        return result;
    }
}
