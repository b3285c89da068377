/*
 * Holds the device's network protocol settings as one unparsed text value, fixed at construction.
 */
namespace Telvonex.Onvif.Devices
{
    public class NetworkProtocolsInformation
    {
        public NetworkProtocolsInformation(string networkProtocolsAsText)
        {
            NetworkProtocolsAsText = networkProtocolsAsText;
        }

        public string NetworkProtocolsAsText { get; }
    }
}
