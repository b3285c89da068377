/*
 * Carries the ports reported as blocked, copied into a new list so later changes to the source
 * don't reach handlers.
 */
using System;
using System.Collections.Generic;

namespace Admin.Components.StatusReceiving
{
    public class IncomingPortsBlockedEventArgs : EventArgs
    {
        public IncomingPortsBlockedEventArgs(IEnumerable<int> ports)
        {
            Ports = new List<int>(ports);
        }

        public IReadOnlyCollection<int> Ports { get; }
    }
}
