using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.UI
{
    /// <summary>
    /// Interface defining the basic view model for a server list.
    /// Contrary to IServerListViewModel, this interface is also suitable for the RecentConnectionsViewModel.
    /// </summary>
    public interface IServerListViewModelBase : IViewModelBase, ISelectable, IDragItem
    {
        /// <summary>
        /// Gets or sets the name of the server list.
        /// </summary>
        string ListName { get; set; }

        /// <summary>
        /// Gets the server list name to be displayed in the UI (in the Server Lists window).
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// Gets the server list number to be displayed in the UI (in the Server Lists window).
        /// </summary>
        string DisplayNumber { get; }

        /// <summary>
        /// Gets a value indicating whether to show the description of the servers in this list.
        /// The description of the servers in the list is shown only when there are favorites servers,
        /// i.e. not in recent connections or last used servers.
        /// </summary>
        bool ShowServersDescription { get; }

        /// <summary>
        /// Gets the servers in this list.
        /// </summary>
        ReadOnlyObservableCollection<IServerViewModel> Servers { get; }

        /// <summary>
        /// Gets the ServerList model.
        /// </summary>
        ServerList Model { get; }

        /// <summary>
        /// Adds a server to this server list.
        /// </summary>
        /// <param name="newServer">The server to add.</param>
        void AddServer(ServerData newServer);

        /// <summary>
        /// Replaces a server in this list.
        /// </summary>
        /// <param name="serverViewModel">The server to be replaced.</param>
        /// <param name="newServerData">The ServerData of the new server.</param>
        void ReplaceServer(IServerViewModel serverViewModel, ServerData newServerData);

        /// <summary>
        /// Removes a server from the list.
        /// </summary>
        /// <param name="serverViewModel">The view model of the server to be removed.</param>
        void RemoveServer(IServerViewModel serverViewModel);

        /// <summary>
        /// Gets or sets a value indicating whether this list just has been added to server list collection.
        /// </summary>
        bool IsNew { get; set; }

        /// <summary>
        /// Returns a value indicating whether the server can be edited or removed.
        /// </summary>
        /// <param name="serverViewModel">The view model of the server to be edited or removed.</param>
        bool CanEditOrRemoveServer(IServerViewModel serverViewModel);
    }
}
