/*
 * Defines two contracts over a list of servers. The first has paired before and after events for
 * additions and removals, plus rebuild, clear, failure notice and lookup. The second offers the
 * same list and lookup with only after-the-fact events, which also cover status and address
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telvonex.ClientCommunication.Servers.SystemServer
{
    public interface IServerCache
    {
        event EventHandler<ServersChangedEventArgs> ServersAdding;
        event EventHandler<ServersChangedEventArgs> ServersAdded;

        event EventHandler<ServersChangedEventArgs> ServersRemoving;
        event EventHandler<ServersChangedEventArgs> ServersRemoved;

        IList<ICachedServer> Servers { get; }

        Task RebuildCacheAsync();

        void CommunicationServerHasFailed();

        ICachedServer TryGetServer(ServerId serverId);

        void Clear();
    }

    /// <summary>
    /// Servers and TryGetServer match the first interface's signatures, so one class implementing
    /// both can satisfy each with a single member.
    /// </summary>
    public interface IServerCacheInternal
    {
        event EventHandler<ServersChangedEventArgs> ServersAddedInternal;
        event EventHandler<ServersChangedEventArgs> ServersRemovedInternal;
        event EventHandler<ServersChangedEventArgs> ServerStatusesChangedInternal;
        event EventHandler<ServersChangedEventArgs> ServerAddressesChangedInternal;

        IList<ICachedServer> Servers { get; }

        ICachedServer TryGetServer(ServerId serverId);
    }
}
