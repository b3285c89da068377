using System;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace Telvonex.ClientCommunication.Servers.SystemServer
{
    /// <summary>
    /// A cached server's status changed from <see cref="OldStatus"/> to <see cref="NewStatus"/>.
    /// </summary>
    public class ServerStatusChangedEventArgs : EventArgs
    {
        public ServerStatusChangedEventArgs(ServerStatusDto oldStatus, ServerStatusDto newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public ServerStatusDto OldStatus { get; }

        public ServerStatusDto NewStatus { get; }
    }
}
