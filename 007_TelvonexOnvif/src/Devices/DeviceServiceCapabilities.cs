/*
 * Wraps the device service's SecurityCapabilities; the reference is kept as given, including null.
 */
namespace Telvonex.Onvif.Devices
{
    public class DeviceServiceCapabilities
    {
        public DeviceServiceCapabilities(SecurityCapabilities securityCapabilities)
        {
            SecurityCapabilities = securityCapabilities;
        }

        public SecurityCapabilities SecurityCapabilities { get; }
    }
}
