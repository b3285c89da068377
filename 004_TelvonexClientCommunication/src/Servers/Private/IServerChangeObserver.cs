/*
 * Receives notice when a server is added, and before removal gets both the departing ids and those
 * that stay.
 */
using System.Collections.Generic;

namespace Telvonex.ClientCommunication.Servers.Private
{
    internal interface IServerChangeObserver
    {
        void NotifyServerAdded(ServerId serverId);
        void NotifyServersRemoving(IEnumerable<ServerId> removedServerIds, IEnumerable<ServerId> remainingServerIds);
    }
}
