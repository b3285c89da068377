using Telvonex.UI.Mvvm;
using Client.Application.ServerDiscovery;
using Client.Configuration.Application.Settings.Servers;
using System.Collections.ObjectModel;

namespace Client.Configuration.Application.ServerLists.UI.Private
{
    /// <summary>
    /// Interface defining the dialog to be shown when adding or editing a server in a server list.
    /// </summary>
    internal interface IAddEditConnectServerDialogViewModel : IDialogViewModelBase
    {
        /// <summary>
        /// Gets the error related to Connect Server argument validity.
        /// </summary>
        string? Error { get; }

        /// <summary>
        /// The remote servers fetched from Connect Server.
        /// </summary>
        ObservableCollection<RemoteServerViewModel> RemoteServers { get; }

        /// <summary>
        /// The selected remote server.
        /// </summary>
        RemoteServerViewModel? SelectedRemoteServer { get; set; }

        /// <summary>
        /// The server name part of the string in the RemoteServerText TextBox.
        /// </summary>
        string RemoteServerText { get; set; }

        /// <summary>
        /// Gets or sets whether the input controls are enabled or not (used for disabling while logging into Connect Server).
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// Gets the data of the server.
        /// </summary>
        ServerData ServerData { get; }

        /// <summary>
        /// Gets or sets the name or IP address of the system where the server resides.
        /// </summary>
        string HostName { get; set; }

        /// <summary>
        /// Gets or sets the local flag for the host name of the server.
        /// </summary>
        bool IsUsingLocalServer { get; set; }

        /// <summary>
        /// Gets or sets the password used for the connection.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets the error message used to highlight certain errors in the dialog.
        /// </summary>
        string? ErrorMessage { get; set; }

        /// <summary>
        /// Gets the error message with the given name.
        /// </summary>
        string this[string columnName] { get; }
    }
}
