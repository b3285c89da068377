/*
 * Exposes connection status text and a clock-mismatch warning flag for the status bar. Both values
 * are computed from the services on every read rather than stored. While the view is loaded,
 * server status changes and removals raise a notification for all properties, so bindings read
 * both values again.
 */
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.LogOn;
using Client.Application.LogOn.Commands;
using Client.Application.LogOn.Services;

namespace Client.Application.StatusBar.Private;

internal class ConnectionStatusViewModel : ViewModelBase, IConnectionStatusViewModel
{
    private readonly IConnectionDescriptionService connectionDescriptionService;
    private readonly IServerInformationService serverInformationService;
    private readonly IServerStatusService serverStatusService;

    public ConnectionStatusViewModel(IConnectionDescriptionService connectionDescriptionService, IServerInformationService serverInformationService, IServerStatusService serverStatusService, Func<IViewModelBase, IShowServerStatusDialogCommand> showStatusDialogCommandProvider)
    {
        this.connectionDescriptionService = connectionDescriptionService;
        this.serverInformationService = serverInformationService;
        this.serverStatusService = serverStatusService;
        // The status dialog command is obtained from an injected factory that is given this view
        // model as its argument.
        ShowStatusCommand = showStatusDialogCommandProvider(this);
    }

    public ICommand ShowStatusCommand { get; }
    public string ConnectionStatusText => connectionDescriptionService.GetConnectionStatusDescription();
    /// <summary>
    /// True when at least one known server reports a UTC time mismatch; false when there are no
    /// servers at all.
    /// </summary>
    public bool ShowServerTimeDifferenceWarning => serverInformationService.GetAllServerInformation().Any(s => s.IsServerUtcTimeMismatch);

    public override void OnLoaded()
    {
        serverStatusService.ServerStatusChanged += OnServerStatusChanged;
        // Removal uses the same handler because any change to the set of statuses can alter both
        // computed properties.
        serverStatusService.ServerStatusRemoved += OnServerStatusChanged;
    }

    public override void OnUnloaded()
    {
        serverStatusService.ServerStatusChanged -= OnServerStatusChanged;
        serverStatusService.ServerStatusRemoved -= OnServerStatusChanged;
    }

    private void OnServerStatusChanged(object? sender, EventArgs e)
    {
        NotifyAllPropertiesChanged();
    }
}
