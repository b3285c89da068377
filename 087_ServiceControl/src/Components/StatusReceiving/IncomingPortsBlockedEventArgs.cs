/*
 * Event data that carries a list of port numbers, copied into a read-only collection when the
 * event is created.
 */
namespace ServiceControl.Components.StatusReceiving
{
    using System.Collections.Generic;
    using System.Linq;

    public class IncomingPortsBlockedEventArgs : System.EventArgs
    {
        public IncomingPortsBlockedEventArgs(IEnumerable<int> ports)
        {
            this.Ports = ports.ToList();
        }

        public IReadOnlyCollection<int> Ports { get; }
    }
}
