/*
 * Event data for a performed flush: the affected server's id and whether it is connected, which
 * defaults to true. Both are fixed at construction.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.Cache.Cameras
{
    public class FlushPerformedEventArgs : EventArgs
    {
        public FlushPerformedEventArgs(ServerId serverId, bool isServerConnected = true)
        {
            ServerId = serverId;
            IsServerConnected = isServerConnected;
        }

        public ServerId ServerId { get; }

        public bool IsServerConnected { get; }
    }
}
