using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.Views.Private;
using System.Collections.Generic;
using WindowsClientApi.Services.Views.ViewFrame;

namespace Client.Common.Cache.Views
{
    /// <summary>
    /// View frames of all servers, with one root per server.
    /// </summary>
    public interface IViewCacheService : IAggregatedCacheService
    {
        IList<Client.Views.Data.RootViewFrame> Roots { get; }

        /// <summary>
        /// Returns the root view frame of one server.
        /// </summary>
        Client.Views.Data.RootViewFrame GetServerRoot(ServerId serverId);

        /// <summary>
        /// Finds a view in any server by its id.
        /// </summary>
        Client.Views.Data.ViewFrame FindView(ViewId id);
    }
}
