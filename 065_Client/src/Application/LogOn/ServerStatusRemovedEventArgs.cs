/*
 * Event data carrying one ServerAddressAndPort, which only the constructor sets.
 */
namespace Client.Application.LogOn
{
    using System;

    public class ServerStatusRemovedEventArgs : EventArgs
    {
        public ServerStatusRemovedEventArgs(ServerAddressAndPort addressAndPort)
        {
            this.AddressAndPort = addressAndPort;
        }

        public ServerAddressAndPort AddressAndPort { get; private set; }
    }
}
