using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Private;
using Client.Configuration.Application.ServerLists.Commands;
using Client.Configuration.Application.Settings.Servers;
using Client.Configuration.Servers.Private.AddEditServer.UI;
using Client.Properties;

namespace Client.Configuration.Application.ServerLists.UI.Private
{
    /// <summary>
    /// View model of the server lists dialog: the saved server lists of the server list service,
    /// changed in place. The server commands take the server (an <see cref="IServerViewModel"/>)
    /// as their parameter and act on the selected list.
    /// </summary>
    internal class ServerListsDialogViewModel : DialogViewModelBase, IServerListsDialogViewModel
    {
        private readonly IServerListService serverListService;
        private readonly IViewService viewService;
        private readonly ObservableCollection<IServerListViewModelBase> serverLists;

        public ServerListsDialogViewModel(
            IServerListService serverListService,
            IViewService viewService,
            Func<IViewModelBase, IExportServerListCommand> exportServerListCommandProvider)
        {
            this.serverListService = serverListService;
            this.viewService = viewService;

            serverLists = new ObservableCollection<IServerListViewModelBase>(serverListService.ServerListCollection.Select(CreateServerListViewModel));
            ServerLists = new ReadOnlyObservableCollection<IServerListViewModelBase>(serverLists);

            IExportServerListCommand exportServerListCommand = exportServerListCommandProvider(this);
            ExportServerListsCommand = new RelayCommand(
                () => exportServerListCommand.Execute(SelectedServerList?.Model),
                () => exportServerListCommand.CanExecute(SelectedServerList?.Model));

            NewServerListCommand = new RelayCommand(NewServerList);
            EditServerListCommand = new RelayCommand(() => ((IServerListViewModel)SelectedServerList).IsEditing = true, () => SelectedServerList is IServerListViewModel);
            DeleteServerListCommand = new RelayCommand(DeleteSelectedServerList, () => SelectedServerList != null);
            AddServerCommand = new RelayCommand(AddServer, () => SelectedServerList != null);
            EditServerCommand = new RelayCommand(EditServer, CanEditOrRemoveServer);
            RemoveServerCommand = new RelayCommand(RemoveServer, CanEditOrRemoveServer);
        }

        public ICommand NewServerListCommand { get; set; }

        public ICommand EditServerListCommand { get; set; }

        public ICommand DeleteServerListCommand { get; set; }

        public ICommand AddServerCommand { get; set; }

        public ICommand EditServerCommand { get; set; }

        public ICommand RemoveServerCommand { get; set; }

        public ICommand ExportServerListsCommand { get; }

        public ReadOnlyObservableCollection<IServerListViewModelBase> ServerLists { get; }

        public IServerListViewModelBase SelectedServerList
        {
            get => Get<IServerListViewModelBase>();
            set
            {
                // Leaving a list cancels the editing of its name.
                if (SelectedServerList is IServerListViewModel { IsEditing: true } previous)
                {
                    previous.EditCanceledCommand.Execute(null);
                }

                Set(value);
                OnPropertyChanged(nameof(IsServerViewEnabled));
            }
        }

        public bool IsServerViewEnabled => SelectedServerList != null;

        private ServerListViewModel CreateServerListViewModel(ServerList serverList)
        {
            return new ServerListViewModel(serverList, DeleteServerList);
        }

        private void NewServerList()
        {
            Log.Info("ControlEvent - New server list clicked");
            var serverList = new ServerList { Name = Resources.ServerListDialog_NewServerList };
            serverListService.AddServerList(serverList);

            ServerListViewModel serverListViewModel = CreateServerListViewModel(serverList);
            serverListViewModel.IsNew = true;
            serverLists.Add(serverListViewModel);
            SelectedServerList = serverListViewModel;
            serverListViewModel.IsEditing = true;
        }

        private void DeleteSelectedServerList()
        {
            if (viewService.ShowMessageBox(this, Resources.ServerListsDialog_ConfirmDeleteServerList, Resources.ServerListsDialog_Title,
                                           MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                DeleteServerList(SelectedServerList);
            }
        }

        private void DeleteServerList(IServerListViewModelBase serverListViewModel)
        {
            Log.Info("ControlEvent - Delete server list clicked");
            serverListService.RemoveServerList(serverListViewModel.Model);
            serverLists.Remove(serverListViewModel);
            if (ReferenceEquals(SelectedServerList, serverListViewModel))
            {
                SelectedServerList = null;
            }
        }

        private void AddServer()
        {
            Log.Info("ControlEvent - Add server clicked");
            IServerListViewModelBase serverList = SelectedServerList;
            ServerData newServer = ShowServerDialog(new ServerData());
            if (newServer == null)
            {
                return;
            }

            if (serverList.Model.Any(server => server.IsSameAs(newServer)))
            {
                viewService.ShowMessageBox(this, Resources.ServerListDialog_ServerAlreadyExists, Resources.ServerListsDialog_Title,
                                           MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            serverList.AddServer(newServer);
        }

        /// <summary>
        /// The dialog edits a copy, so a cancelled edit leaves the listed server as it was.
        /// </summary>
        private void EditServer(object parameter)
        {
            Log.Info("ControlEvent - Edit server clicked");
            var server = (IServerViewModel)parameter;
            ServerData editedServer = ShowServerDialog(server.Model.Clone());
            if (editedServer != null)
            {
                SelectedServerList.ReplaceServer(server, editedServer);
            }
        }

        /// <summary>
        /// The add/edit server dialog, filled with the server's address and credentials; returns
        /// the server with the dialog's values, or null when the dialog is cancelled. A discovered
        /// server chosen in the dialog brings its own name and id.
        /// </summary>
        private ServerData ShowServerDialog(ServerData serverData)
        {
            var dialogViewModel = new AddEditServerDialogViewModel(new List<Client.Configuration.Servers.Private.ServerViewModel>())
            {
                UserNameAndDomain = serverData.UserNameAndDomain,
                Password = serverData.Password,
            };
            if (!string.IsNullOrEmpty(serverData.Address))
            {
                dialogViewModel.RemoteServerText = serverData.AddressAndPort;
            }

            if (viewService.ShowDialog<AddEditServerDialog>(this, dialogViewModel) != true)
            {
                return null;
            }

            ServerData discoveredServer = dialogViewModel.SelectedRemoteServer?.ServerData;
            if (discoveredServer != null && discoveredServer.ServerId != ServerId.Empty)
            {
                serverData.Name = discoveredServer.Name;
                serverData.ServerId = discoveredServer.ServerId;
                serverData.InventoryId = discoveredServer.InventoryId;
                serverData.IsRemoteAccessV2Server = discoveredServer.IsRemoteAccessV2Server;
            }

            serverData.AddressAndPort = discoveredServer?.AddressAndPort ?? dialogViewModel.RemoteServerText;
            serverData.UserNameAndDomain = dialogViewModel.UserNameAndDomain;
            serverData.Password = dialogViewModel.Password;
            serverData.IsUsingCurrentUser = string.IsNullOrEmpty(dialogViewModel.UserNameAndDomain);
            return serverData;
        }

        private void RemoveServer(object parameter)
        {
            Log.Info("ControlEvent - Remove server clicked");
            if (viewService.ShowMessageBox(this, Resources.ServerListsDialog_ConfirmRemoveServers, Resources.ServerListsDialog_Title,
                                           MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                SelectedServerList.RemoveServer((IServerViewModel)parameter);
            }
        }

        private bool CanEditOrRemoveServer(object parameter)
        {
            return parameter is IServerViewModel server && SelectedServerList != null && SelectedServerList.CanEditOrRemoveServer(server);
        }
    }
}
