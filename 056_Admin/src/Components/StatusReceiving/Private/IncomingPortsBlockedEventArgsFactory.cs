/*
 * Turns a ports-blocked status event into event args only when it lists at least one port. An
 * empty array returns false with null args, so the receiver raises no event for it.
 */
using WindowsClientApi.Admin;

namespace Admin.Components.StatusReceiving.Private
{
    internal class IncomingPortsBlockedEventArgsFactory : IEventArgsFactory<IncomingPortsBlockedStatusEvent, IncomingPortsBlockedEventArgs>
    {
        public bool TryCreateEventArgs(IncomingPortsBlockedStatusEvent statusEvent, out IncomingPortsBlockedEventArgs eventArgs)
        {
            if (statusEvent.Ports.Length > 0)
            {
                eventArgs = new IncomingPortsBlockedEventArgs(statusEvent.Ports);
                return true;
            }
            else
            {
                eventArgs = null;
                return false;
            }
        }
    }
}
