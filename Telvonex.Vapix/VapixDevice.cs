using System.Net;

namespace Telvonex.Vapix
{
    /// <summary>
    /// A device reached over HTTP CGI: address, port, credentials and authentication scheme.
    /// </summary>
    public class VapixDevice
    {
        public VapixDevice(string address, int port, NetworkCredential credentials, VapixSecurityMode securityMode, string networkInterfaceId)
        {
            Address = address;
            Port = port;
            Credentials = credentials;
            SecurityMode = securityMode;
            NetworkInterfaceId = networkInterfaceId;
        }

        public string Address { get; }

        public int Port { get; }

        public NetworkCredential Credentials { get; }

        public VapixSecurityMode SecurityMode { get; }

        public string NetworkInterfaceId { get; }

        public override string ToString()
        {
            return Address + ":" + Port;
        }
    }
}
