/*
 * Turns an incoming blocked-ports status message into event args, but only when the message lists
 * at least one port.
 */
namespace ServiceControl.Components.StatusReceiving.Private
{
    using CA.Core.ServiceControlCommunication.Messages;

    internal class IncomingPortsBlockedEventArgsFactory
    {
        public bool TryCreateEventArgs(IncomingPortsBlockedStatusEvent statusEvent, out IncomingPortsBlockedEventArgs eventArgs)
        {
            // Returns false with null event args when the port array is empty, so callers raise no
            // event.
            if (statusEvent.Ports.Length > 0)
            {
                eventArgs = new IncomingPortsBlockedEventArgs(statusEvent.Ports);
                return true;
            }

            eventArgs = null;
            return false;
        }
    }
}
