/*
 * Records whether the device supports digest authentication, as one flag fixed at construction.
 */
namespace Telvonex.Onvif.Devices
{
    public class SecurityCapabilities
    {
        public SecurityCapabilities(bool isDigestAuthenticationSupported)
        {
            IsDigestAuthenticationSupported = isDigestAuthenticationSupported;
        }

        public bool IsDigestAuthenticationSupported { get; }
    }
}
