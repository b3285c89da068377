/*
 * Keeps an observable list of server entries built from the server information service, tracks the
 * selected one, and shows the control only when more than one server is listed. The constructor
 * and OnLoaded both build the list through CreateServerViewModelList, which selects the id held in
 * the parameters, else the first connected server, else the first entry. While loaded, the
 * service's added, removed and connection-state events patch the list in place, and OnUnloaded
 * detaches them. A change between two set server ids is written back into the shared parameters
 * and raised as ServerSelectionChanged. Subclasses decide through RemovedSelectedServer what
 * follows when the selected server disappears.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Properties;

namespace Client.Common.UI.Controls.ServerSelection;

public abstract class ServerSelectionControlViewModel : ViewModelBase, IServerSelectionControlViewModel
{
    private readonly IServerInformationService serverInformationService;
    private readonly ICacheService cacheService;
    /// <summary>
    /// Held by reference, so the SelectedServerId written back on each reported change is what a
    /// later rebuild reselects.
    /// </summary>
    private readonly ServerSelectionControlParameters parameters;

    protected ServerSelectionControlViewModel(
        IServerInformationService serverInformationService,
        ICacheService cacheService,
        ServerSelectionControlParameters parameters)
    {
        Parameter.RequiresNotNull(serverInformationService);
        Parameter.RequiresNotNull(cacheService);
        Parameter.RequiresNotNull(parameters);
        this.serverInformationService = serverInformationService;
        this.cacheService = cacheService;
        this.parameters = parameters;

        ServerViewModels = new ObservableCollection<ServerViewModel>();
        // Built here so a selection exists before the view loads; OnLoaded builds it again to
        // catch servers changed in the meantime.
        CreateServerViewModelList();

        if (parameters.IsDisplayingText)
        {
            DescriptionText = Resources.ServerSelectionControl_Server;
        }
    }

    public event EventHandler<ServerSelectionChangedEventArgs>? ServerSelectionChanged;

    public ObservableCollection<ServerViewModel> ServerViewModels
    {
        get => Get<ObservableCollection<ServerViewModel>>();
        internal set
        {
            Set(value);
            NotifyAllPropertiesChanged();
        }
    }

    public ServerViewModel SelectedServerViewModel
    {
        get => Get<ServerViewModel>();
        set
        {
            // Reports a change only when the old and new ids are both set and differ: the first
            // assignment after nothing was selected is stored silently, while going from server A
            // to server B raises the event with B.
            if (HasServerSelectionChanged(value))
            {
                Set(value);
                parameters.SelectedServerId = value.ServerId;
                var serverSelectionChangedEventArgs = new ServerSelectionChangedEventArgs(value.ServerId);
                OnServerSelectionChanged(serverSelectionChangedEventArgs);
            }
            else
            {
                // Null, the same server again, or a first selection is stored without an event and
                // without touching the parameters.
                Set(value);
            }
        }
    }

    public ServerId SelectedServerId => SelectedServerViewModel?.ServerId ?? ServerId.Empty;

    /// <summary>
    /// Null unless IsDisplayingText was given, which collapses TextVisibility.
    /// </summary>
    public string DescriptionText { get; }

    public Visibility ControlVisibility
    {
        get => Get<Visibility>();
        private set => Set(value);
    }

    public Visibility TextVisibility => !string.IsNullOrEmpty(DescriptionText) ? Visibility.Visible : Visibility.Collapsed;

    public override void OnLoaded()
    {
        base.OnLoaded();
        serverInformationService.ServerAdded += HandleServerAdded;
        serverInformationService.ServerRemoved += HandleServerRemoved;
        serverInformationService.ServerConnectionStateChanged += HandleServerConnectionStateChanged;
        CreateServerViewModelList();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        serverInformationService.ServerAdded -= HandleServerAdded;
        serverInformationService.ServerRemoved -= HandleServerRemoved;
        serverInformationService.ServerConnectionStateChanged -= HandleServerConnectionStateChanged;
    }

    /// <summary>
    /// Builds the list again: access, connection state, visibility and selection.
    /// </summary>
    public void RefreshControlVisibilityAndUpdateServerSelection()
    {
        CreateServerViewModelList();
    }

    protected virtual void OnServerSelectionChanged(ServerSelectionChangedEventArgs e)
    {
        RaiseEvent(ServerSelectionChanged, e);
    }

    protected virtual void RemovedSelectedServer()
    {
    }

    /// <summary>
    /// Runs before Set, so SelectedServerId here still reads the previous selection.
    /// </summary>
    private bool HasServerSelectionChanged(ServerViewModel? serverViewModel)
    {
        return serverViewModel != null
               && SelectedServerId != ServerId.Empty
               && SelectedServerId != serverViewModel.ServerId;
    }

    private void UpdateVisibility()
    {
        // Zero or one entry collapses the control, as there is nothing to choose; two or more show
        // it.
        ControlVisibility = ServerViewModels.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
    }

    private void HandleServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
    {
        var serverViewModel = ServerViewModels.FirstOrDefault(viewModel => viewModel.ServerId == e.ServerId);
        if (serverViewModel != null)
        {
            serverViewModel.IsConnected = e.NewConnectionState == ServerConnectionState.Connected;
            // Any state other than Connected or ReconnectionFailed clears both flags, which Name
            // shows as reconnecting.
            serverViewModel.ReconnectionFailed = e.NewConnectionState == ServerConnectionState.ReconnectionFailed;

            // The name is read again on each state change; if the information is gone, the old
            // name stays.
            var serverInformation = serverInformationService.TryGetServerInformation(e.ServerId);
            if (serverInformation != null)
            {
                serverViewModel.ServerName = serverInformation.Name;
            }
        }
    }

    /// <summary>
    /// Appends one entry per id whose information is available, without checking for ids already
    /// listed, and leaves the selection as it is.
    /// </summary>
    private void HandleServerAdded(object? sender, ServersChangedEventArgs e)
    {
        foreach (var serverId in e.ServerIds)
        {
            var serverInformation = serverInformationService.TryGetServerInformation(serverId);
            if (serverInformation == null)
            {
                continue;
            }

            var viewModel = CreateServerViewModel(serverInformation);
            ServerViewModels.Add(viewModel);
        }

        UpdateVisibility();
    }

    private void HandleServerRemoved(object? sender, ServersChangedEventArgs e)
    {
        // Taken from the selection as it stands; removing entries below doesn't change
        // SelectedServerViewModel, and the base RemovedSelectedServer leaves the removed entry
        // selected.
        var removedSelectedServer = e.ServerIds.Contains(SelectedServerId);

        foreach (var serverId in e.ServerIds)
        {
            // Ids not in the list give -1 and are skipped.
            var index = ServerViewModels.IndexOf(vm => vm.ServerId == serverId);
            if (index != -1)
            {
                ServerViewModels.RemoveAt(index);
            }
        }

        if (removedSelectedServer)
        {
            RemovedSelectedServer();
        }

        UpdateVisibility();
    }

    private void CreateServerViewModelList()
    {
        // The old selection is kept while the list refills, so the setter below compares against
        // it and raises ServerSelectionChanged when the rebuild lands on a different set server.
        ServerViewModels.Clear();
        foreach (var serverInformation in serverInformationService.GetAllServerInformation())
        {
            ServerViewModels.Add(CreateServerViewModel(serverInformation));
        }

        var serverId = parameters.SelectedServerId;

        if (serverId == ServerId.Empty)
        {
            // With no connected server, FirstOrDefault yields a default pair whose key is then
            // looked up below like any other id.
            serverId = serverInformationService.GetAllConnectionStates()
                .FirstOrDefault(state => state.Value == ServerConnectionState.Connected).Key;
        }

        var selectedViewModel = ServerViewModels.FirstOrDefault(viewModel => viewModel.ServerId == serverId);
        // An id matching no entry selects the first one; an empty list selects null.
        SelectedServerViewModel = selectedViewModel ?? ServerViewModels.FirstOrDefault();

        UpdateVisibility();
    }

    private ServerViewModel CreateServerViewModel(ServerInformation serverInformation)
    {
        // Starts from the current permission and connection state, so a rebuild resets any flags
        // set by the connection handler.
        return new ServerViewModel(serverInformation.ServerId, serverInformation.Name)
        {
            IsAccessible = GetIsAccessible(serverInformation.ServerId),
            IsConnected = serverInformationService.IsConnected(serverInformation.ServerId),
            IsRemoteAccessV2Server = serverInformation.IsRemoteAccessV2Server
        };
    }

    private bool GetIsAccessible(ServerId serverId)
    {
        // The empty id gets no cache lookup and is shown as access denied.
        if (serverId == ServerId.Empty)
        {
            return false;
        }

        var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);
        // The check comes from the parameters; the parameter overloads without one accept every
        // permission set.
        return parameters.HasPermission(userPermissionCache.Permissions);
    }

    private void RaiseEvent<T>(EventHandler<T>? eventHandler, T eventArgs) where T : EventArgs
    {
        eventHandler?.Invoke(this, eventArgs);
    }
}
