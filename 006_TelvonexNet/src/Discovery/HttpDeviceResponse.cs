using System.Collections.Generic;
using System.Net;

namespace Telvonex.Net.Discovery
{
    /// <summary>
    /// One device's answer to an HTTP range probe; Parameters is null unless the probe succeeded.
    /// </summary>
    public class HttpDeviceResponse
    {
        public HttpDeviceResponse(
            DiscoveryId discoveryId,
            IPEndPoint endPoint,
            NetworkCredential credentials,
            HttpResponseCode responseCode,
            string networkInterfaceId,
            string serialNumber,
            IDictionary<string, string> parameters)
        {
            DiscoveryId = discoveryId;
            EndPoint = endPoint;
            Credentials = credentials;
            ResponseCode = responseCode;
            NetworkInterfaceId = networkInterfaceId;
            SerialNumber = serialNumber;
            Parameters = parameters;
        }

        public DiscoveryId DiscoveryId { get; }

        public IPEndPoint EndPoint { get; }

        public NetworkCredential Credentials { get; }

        public HttpResponseCode ResponseCode { get; }

        public string NetworkInterfaceId { get; }

        public string SerialNumber { get; }

        public IDictionary<string, string> Parameters { get; }
    }
}
