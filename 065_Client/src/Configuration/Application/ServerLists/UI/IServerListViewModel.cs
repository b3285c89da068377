using System.Windows.Input;

namespace Client.Configuration.Application.ServerLists.UI
{
    /// <summary>
    /// Interface defining the view model for a single server list.
    /// </summary>
    public interface IServerListViewModel : IServerListViewModelBase
    {

        /// <summary>
        /// Gets the command to be executed when editing is finished.
        /// The command updates the ServerListName with the EditText if EditText is not empty.
        /// </summary>
        ICommand EditFinishedCommand { get; }

        /// <summary>
        /// Gets the command to be executed when editing is cancelled.
        /// Either from selecting another server list or when the application is closing.
        /// The command restores the EditText to ServerListName.
        /// </summary>
        ICommand EditCanceledCommand { get; }

        /// <summary>
        /// Gets the command to be executed when deleting server list.
        /// </summary>
        ICommand DeleteCommand { get; }

        /// <summary>
        /// Gets or sets the new server list name during editing. 
        /// The ServerListName is changed to this value only when editing is finished without canceling.
        /// </summary>
        string EditText { get; set; }

        /// <summary>
        /// Gets or sets whether editing of the server list name is on or not.
        /// </summary>
        bool IsEditing { get; set; }

        /// <summary>
        /// Gets the EditText without white spaces on either edge of the name.
        /// </summary>
        string TrimmedEditText { get; }
    }
}
