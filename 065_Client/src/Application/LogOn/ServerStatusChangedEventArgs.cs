/*
 * Event data holding a list of server status changes, stored as given; the setter is private, so
 * the list reference stays fixed after construction.
 */
namespace Client.Application.LogOn
{
    using System;
    using System.Collections.Generic;
    using Client.Application.LogOn.Private.Status;

    public class ServerStatusChangedEventArgs : EventArgs
    {
        public ServerStatusChangedEventArgs(IList<ServerStatusChange> serverStatusChanges)
        {
            this.ServerStatusChanges = serverStatusChanges;
        }

        public IList<ServerStatusChange> ServerStatusChanges { get; private set; }
    }
}
