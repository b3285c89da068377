using System.Threading.Tasks;

namespace Telvonex.ClientCommunication.Servers.Private
{
    /// <summary>
    /// Notifies the listeners for an updated configuration of the servers.
    /// </summary>
    internal interface IServersChangedEventNotifier
    {
        /// <summary>
        /// Notifies all the listeners for <see cref="IServerInformationService.ServerAdded"/>.
        /// </summary>
        /// <param name="serverId">The unique id of the server.</param>
        Task NotifyServerAddedAsync(ServerId serverId);
    }
}
