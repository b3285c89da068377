using System.Net;

namespace Telvonex.Net.Discovery.Private.Protocol.Bonjour
{
    /// <summary>
    /// A device as a Bonjour (mDNS) answer describes it.
    /// </summary>
    internal class BonjourDevice
    {
        public BonjourDevice(string serialNumber, IPEndPoint endPoint)
        {
            SerialNumber = serialNumber;
            EndPoint = endPoint;
        }

        public string SerialNumber { get; }

        public IPEndPoint EndPoint { get; }
    }
}
