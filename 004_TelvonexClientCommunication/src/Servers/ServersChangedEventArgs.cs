using System;
using System.Collections.Generic;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// The servers a change (added, removing, removed...) is about.
    /// </summary>
    public class ServersChangedEventArgs : EventArgs
    {
        public ServersChangedEventArgs(IEnumerable<ServerId> serverIds)
        {
            ServerIds = new List<ServerId>(serverIds);
        }

        public IReadOnlyList<ServerId> ServerIds { get; }
    }
}
