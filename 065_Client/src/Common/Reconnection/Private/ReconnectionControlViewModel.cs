/*
 * Drives the reconnection overlay from the aggregated state raised by IReconnectionService. On
 * load it resets all three flags to false and subscribes to AnyReconnectionStateChanged; on unload
 * it unsubscribes. It pulls no current state, so the overlay stays hidden until the next event
 * arrives. Reconnecting and Failed set the flags and, through the IsReconnectionFailed setter, the
 * two description texts. In either of those states the client may first be restarted through the
 * main window when ShouldRestartClient agrees. The disconnect and status-dialog commands come from
 * injected factories that receive this view model; the third command opens a fixed information
 * page.
 */
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Processes;
using Client.Application.ApplicationWindow;
using Client.Application.LogOn;
using Client.Application.LogOn.Commands;
using Client.Common.Logging;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;

namespace Client.Common.Reconnection.Private;

public class ReconnectionControlViewModel : ViewModelBase, IReconnectionControlViewModel, Reconnection.IReconnectionControlViewModel
{
    private const string MoreInformationPage = "https://www.vendor.example/products/support-and-documentation";

    private readonly IReconnectionService reconnectionService;
    private readonly ILastUsedServersService lastUsedServersService;
    private readonly IMainWindow mainWindow;
    private readonly IClientSwitchInfo clientSwitchInfo;
    private readonly IProcessService processService;

    public ReconnectionControlViewModel(
        IReconnectionService reconnectionService,
        ILastUsedServersService lastUsedServersService,
        IMainWindow mainWindow,
        IClientSwitchInfo clientSwitchInfo,
        Func<IViewModelBase, IDisconnectAllCommand> disconnectAllCommandProvider,
        Func<IViewModelBase, IShowServerStatusDialogCommand> detailedStatusCommandProvider,
        IProcessService processService)
    {
        this.reconnectionService = reconnectionService;
        this.lastUsedServersService = lastUsedServersService;
        this.mainWindow = mainWindow;
        this.clientSwitchInfo = clientSwitchInfo;
        this.processService = processService;
        DisconnectAllCommand = disconnectAllCommandProvider(this);
        DetailsCommand = detailedStatusCommandProvider(this);
        ShowMoreInformationCommand = new RelayCommand(ShowMoreInformation);
    }

    public ICommand DisconnectAllCommand { get => Get<ICommand>(); private set => Set(value); }
    public ICommand DetailsCommand { get => Get<ICommand>(); private set => Set(value); }
    public ICommand ShowMoreInformationCommand { get => Get<ICommand>(); private set => Set(value); }

    /// <summary>
    /// The setter writes DescriptionText and MainDescriptionText before storing the flag, so the
    /// texts refresh even when the value is unchanged. True selects the connection-lost texts,
    /// false the trying-to-reconnect texts, which means OnLoaded's reset already fills in the
    /// reconnecting texts.
    /// </summary>
    public bool IsReconnectionFailed
    {
        get => Get<bool>();
        private set
        {
            if (value)
            {
                DescriptionText = Resources.ReconnectionControl_ConnectionLost;
                MainDescriptionText = Resources.ReconnectionControlViewModel_Reconnection_Failed;
            }
            else
            {
                DescriptionText = Resources.ReconnectionControl_TryingToReconnect;
                MainDescriptionText = Resources.ConnectionStatus_Reconnecting;
            }

            Set(value);
        }
    }

    public bool IsReconnecting { get => Get<bool>(); private set => Set(value); }

    public bool IsReconnectingOrFailed
    {
        get => Get<bool>();
        private set
        {
            // Calls Set only when the new value differs from the stored one.
            if (value != IsReconnectingOrFailed)
            {
                Set(value);
            }
        }
    }

    public string DescriptionText { get => Get<string>(); private set => Set(value); }

    public string MainDescriptionText { get => Get<string>(); private set => Set(value); }

    public override void OnLoaded()
    {
        IsReconnectingOrFailed = false;
        IsReconnectionFailed = false;
        IsReconnecting = false;
        reconnectionService.AnyReconnectionStateChanged += OnReconnectionStateChanged;
    }

    public override void OnUnloaded()
    {
        reconnectionService.AnyReconnectionStateChanged -= OnReconnectionStateChanged;
    }

    private void ShowMoreInformation()
    {
        processService.TryOpen(new Uri(MoreInformationPage));
    }

    private void OnReconnectionStateChanged(object? sender, ReconnectionStateEventArgs e)
    {
        switch (e.AggregatedReconnectionState)
        {
            // Only IsReconnectingOrFailed is cleared here; IsReconnecting, IsReconnectionFailed
            // and the description texts keep their last values.
            case ReconnectionState.Connected:
                IsReconnectingOrFailed = false;
                break;

            case ReconnectionState.Reconnecting:
                // The restart is requested before the flags change, and the flags are still
                // updated afterwards in the same call.
                if (ShouldRestartClient(e.ServerFileVersion, e.ServerProtocolVersion))
                {
                    Log.Info("The client and server version do not match, restarting client");
                    mainWindow.Restart();
                }

                IsReconnectingOrFailed = true;
                IsReconnectionFailed = false;
                IsReconnecting = true;
                break;

            case ReconnectionState.Failed:
                if (ShouldRestartClient(e.ServerFileVersion, e.ServerProtocolVersion))
                {
                    Log.Info("The client and server version do not match, restarting client");
                    mainWindow.Restart();
                }

                IsReconnectingOrFailed = true;
                IsReconnectionFailed = true;
                IsReconnecting = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Needs at least one last-used server, a non-null server file version that clientSwitchInfo
    /// reports as compatible, and a non-null protocol version; the protocol version is only checked
    /// for null. For example, events caused by servers being added or removed carry null versions
    /// and so never lead to a restart.
    /// </summary>
    private bool ShouldRestartClient(Version? serverFileVersion, Version? serverProtocolVersion)
    {
        return lastUsedServersService.GetLastUsedServers().Any()
            && serverFileVersion != null && clientSwitchInfo.IsCompatible(serverFileVersion)
            && serverProtocolVersion != null;
    }
}
