/*
 * Holds a device's capabilities as one unparsed text value, fixed at construction.
 */
namespace Telvonex.Onvif.Devices
{
    public class CapabilitiesInformation
    {
        public CapabilitiesInformation(string capabilitiesAsText)
        {
            CapabilitiesAsText = capabilitiesAsText;
        }

        public string CapabilitiesAsText { get; }
    }
}
