using System.Net;

namespace Telvonex.Net.Discovery
{
    /// <summary>
    /// A device found by a discovery protocol: how it is spoken to, its identity and where it answers.
    /// </summary>
    public class DiscoveryDevice
    {
        public DiscoveryDevice(
            ApiMode apiMode,
            DiscoveryId discoveryId,
            string serialNumber,
            IPEndPoint endPoint,
            string networkInterfaceId,
            string modelName,
            string manufacturer)
        {
            ApiMode = apiMode;
            DiscoveryId = discoveryId;
            SerialNumber = serialNumber;
            EndPoint = endPoint;
            NetworkInterfaceId = networkInterfaceId;
            ModelName = modelName;
            Manufacturer = manufacturer;
        }

        public ApiMode ApiMode { get; }

        public DiscoveryId DiscoveryId { get; }

        public string SerialNumber { get; }

        public IPEndPoint EndPoint { get; }

        public string NetworkInterfaceId { get; }

        public string ModelName { get; }

        public string Manufacturer { get; }
    }
}
