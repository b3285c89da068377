/*
 * Event data naming the flushed server and whether it is connected; connected defaults to true
 * when the caller omits it.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.LiveView.Views.Process
{
    public class FlushPerformedEventArgs : EventArgs
    {
        public FlushPerformedEventArgs(ServerId serverId, bool isServerConnected = true)
        {
            this.ServerId = serverId;
            this.IsServerConnected = isServerConnected;
        }

        public ServerId ServerId { get; }

        public bool IsServerConnected { get; }
    }
}
