using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.UI.Private
{
    /// <summary>
    /// A saved server list in the server lists dialog. Changes of servers go straight to the model
    /// (the list held by the server list service). The name is edited through EditText and taken
    /// over when editing finishes with a non-empty name. Lists are not dragged.
    /// </summary>
    internal class ServerListViewModel : ViewModelBase, IServerListViewModel
    {
        private readonly ObservableCollection<IServerViewModel> servers;

        public ServerListViewModel(ServerList model, Action<ServerListViewModel> delete)
        {
            Model = model;
            servers = new ObservableCollection<IServerViewModel>(model.Select(server => new ServerViewModel(server)));
            Servers = new ReadOnlyObservableCollection<IServerViewModel>(servers);
            EditText = model.Name;
            EditFinishedCommand = new RelayCommand(FinishEditing);
            EditCanceledCommand = new RelayCommand(CancelEditing);
            DeleteCommand = new RelayCommand(() => delete(this));
        }

        public ServerList Model { get; }

        public string ListName
        {
            get => Model.Name;
            set
            {
                Model.Name = value;
                OnPropertiesChanged(nameof(ListName), nameof(DisplayText));
            }
        }

        public string DisplayText => ListName;

        public string DisplayNumber => Model.Count.ToString(CultureInfo.CurrentCulture);

        public bool ShowServersDescription => true;

        public ReadOnlyObservableCollection<IServerViewModel> Servers { get; }

        public bool IsNew { get; set; }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand EditFinishedCommand { get; }

        public ICommand EditCanceledCommand { get; }

        public ICommand DeleteCommand { get; }

        public string EditText
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsEditing
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string TrimmedEditText => EditText?.Trim() ?? string.Empty;

        public bool IsInsertionAdornerVisible => false;

        public DragDropEffects AllowedDragDropEffects => DragDropEffects.None;

        public void AddServer(ServerData newServer)
        {
            Model.Add(newServer);
            servers.Add(new ServerViewModel(newServer));
            OnPropertyChanged(nameof(DisplayNumber));
        }

        public void ReplaceServer(IServerViewModel serverViewModel, ServerData newServerData)
        {
            var index = servers.IndexOf(serverViewModel);
            Model[index] = newServerData;
            servers[index] = new ServerViewModel(newServerData);
        }

        public void RemoveServer(IServerViewModel serverViewModel)
        {
            Model.Remove(serverViewModel.Model);
            servers.Remove(serverViewModel);
            OnPropertyChanged(nameof(DisplayNumber));
        }

        public bool CanEditOrRemoveServer(IServerViewModel serverViewModel)
        {
            return serverViewModel != null && servers.Contains(serverViewModel);
        }

        public bool CanDropTo(object targetContainer, object targetItem)
        {
            return false;
        }

        public void DropTo(object targetContainer, object targetItem)
        {
        }

        private void FinishEditing()
        {
            if (!string.IsNullOrEmpty(TrimmedEditText))
            {
                ListName = TrimmedEditText;
            }

            EditText = ListName;
            IsEditing = false;
            IsNew = false;
        }

        private void CancelEditing()
        {
            EditText = ListName;
            IsEditing = false;
        }
    }
}
