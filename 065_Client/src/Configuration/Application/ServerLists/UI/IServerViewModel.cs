using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.UI
{
    /// <summary>
    /// Interface defining a server in the UI.
    /// </summary>
    public interface IServerViewModel
    {
        /// <summary>
        /// Gets the server name to show in the UI.
        /// Computed based on server data.
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// Gets the model of the server view model.
        /// </summary>
        ServerData Model { get; set; }
    }
}
