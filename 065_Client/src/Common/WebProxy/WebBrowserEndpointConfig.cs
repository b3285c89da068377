/*
 * Plain settable data describing one web browser endpoint: its server, optional device Id,
 * discovery and component Ids, and address.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Common.WebProxy
{
    public class WebBrowserEndpointConfig
    {
        public ServerId ServerId { get; set; }
        public int? DeviceId { get; set; }
        public string DiscoveryId { get; set; }
        public Uri Uri { get; set; }
        public string ComponentId { get; set; }
    }
}
