/*
 * Pairs an address with its subnet mask. Both are set only through the constructor and neither is
 * checked for null.
 */
using System.Net;

namespace Telvonex.Net
{
    public class IPAddressSetting
    {
        public IPAddressSetting(IPAddress ipAddress, IPAddress subnetMask)
        {
            IPAddress = ipAddress;
            SubnetMask = subnetMask;
        }

        public IPAddress SubnetMask { get; private set; }

        public IPAddress IPAddress { get; private set; }
    }
}
