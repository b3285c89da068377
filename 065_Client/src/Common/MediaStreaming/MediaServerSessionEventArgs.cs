using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.MediaStreaming
{
    /// <summary>
    /// A server's media became available (a session is held) or unavailable.
    /// </summary>
    public class MediaServerSessionEventArgs : EventArgs
    {
        public MediaServerSessionEventArgs(ServerId server, bool available)
        {
            Server = server;
            Available = available;
        }

        public ServerId Server { get; }

        public bool Available { get; }
    }
}
