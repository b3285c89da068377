using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Application.ServerLists.UI
{
    /// <summary>
    /// Interface defining the view model for Server Lists dialog.
    /// </summary>
    public interface IServerListsDialogViewModel : IDialogViewModelBase
    {
        /// <summary>
        /// Gets or sets the command to be executed when create new server list.
        /// </summary>
        ICommand NewServerListCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to start editing the name of the selected server list.
        /// </summary>
        ICommand EditServerListCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to be executed when removing the selected server list.
        /// </summary>
        ICommand DeleteServerListCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to be executed when adding a server to selected serverList.
        /// </summary>
        ICommand AddServerCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to be executed when editing a selected server.
        /// </summary>
        ICommand EditServerCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to be executed when removing a selected server from selected serverList.
        /// </summary>
        ICommand RemoveServerCommand { get; set; }

        /// <summary>
        /// Gets the command to be executed when exporting the selected serverList.
        /// </summary>
        ICommand ExportServerListsCommand { get; }

        /// <summary>
        /// Gets the serverLists in the dialog view.
        /// </summary>
        ReadOnlyObservableCollection<IServerListViewModelBase> ServerLists { get; }

        /// <summary>
        /// Gets or sets the selected serverList.
        /// </summary>
        IServerListViewModelBase? SelectedServerList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether dialog server list is enabled or not.
        /// </summary>
        bool IsServerViewEnabled { get; }
    }
}
