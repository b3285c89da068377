/*
 * Pairs a device with the endpoint reference of a subscription on it; both values are set once, by
 * the constructor.
 */
namespace Telvonex.Onvif.Events
{
    public class EventSubscription
    {
        public EventSubscription(OnvifDevice device, EndpointReference endpointReference)
        {
            Device = device;
            EndpointReference = endpointReference;
        }

        public OnvifDevice Device { get; private set; }
        public EndpointReference EndpointReference { get; private set; }
    }
}
