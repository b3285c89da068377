using System.Net;

namespace Telvonex.Vapix
{
    /// <summary>
    /// One video channel of a device; requests go to the device it belongs to.
    /// </summary>
    public class VapixVideoSource : VapixDevice
    {
        public VapixVideoSource(string address, int port, NetworkCredential credentials, VapixSecurityMode securityMode, string networkInterfaceId, int channel)
            : base(address, port, credentials, securityMode, networkInterfaceId)
        {
            Channel = channel;
        }

        public int Channel { get; }
    }
}
