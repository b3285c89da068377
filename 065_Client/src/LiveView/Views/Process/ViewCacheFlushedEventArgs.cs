/*
 * Event data carrying the id of the server whose view cache was flushed.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.LiveView.Views.Process
{
    public class ViewCacheFlushedEventArgs : EventArgs
    {
        public ViewCacheFlushedEventArgs(ServerId serverId)
        {
            ServerId = serverId;
        }

        public ServerId ServerId { get; private set; }
    }
}
