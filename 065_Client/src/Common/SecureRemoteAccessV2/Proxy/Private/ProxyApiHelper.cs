using System;
using System.Net;
using System.Net.Sockets;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Proxy.Private
{
    internal static class ProxyApiHelper
    {
        /// <summary>
        /// Custom protocol supported by SRA proxy service for API connections
        /// </summary>
        public const string TcpApiProtocol = "tcp-acs-pro-api";

        /// <summary>
        /// Custom protocol supported by SRA proxy service for video connections
        /// </summary>
        public const string TcpMediaProtocol = "tcp-acs-pro-media";

        /// <summary>
        /// Endpoint that represents the cloud service's stage environment
        /// </summary>
        private const string SignalingServiceAddressStage = "wss://signaling.stage.webrtc.connect.example";

        /// <summary>
        /// Endpoint that represents the cloud service's prod environment
        /// </summary>
        private const string SignalingServiceAddressProd = "wss://signaling.prod.webrtc.connect.example";

        /// <summary>
        /// Base of API path for communication with the proxy service
        /// </summary>
        private const string ApiPath = "/api";

        /// <summary>
        /// Default port to be used if there is an issue finding a free port
        /// </summary>
        private const int DefaultPort = 55821;

        /// <summary>
        /// Time to wait between long poll retries
        /// </summary>
        public static readonly TimeSpan LongPollRetryDelay = TimeSpan.FromSeconds(5);

        public static string ConfigPath(int port) => GetLocalHostApiAddress(port) + "/config";

        public static string TokenPath(int port) => GetLocalHostApiAddress(port) + "/token";

        public static string LongPollPath(int port) => GetLocalHostApiAddress(port) + "/longpoll";

        public static string TargetPath(int port) => GetLocalHostApiAddress(port) + "/target";

        public static string PostConfigBody()
        {
            // The development toggle picks stage or prod signaling. The same address is used for
            // proxy detection, so the proxy decision follows the environment chosen.
            string signalingServiceAddress = DevelopmentFeatures.CloudStaging ? SignalingServiceAddressStage : SignalingServiceAddressProd;

            // Try to determinate if the cloud destination is proxied
            if (DestinationProxied(signalingServiceAddress, out string proxyAddress))
            {
                // The cloud destination is proxied we want to force SRA proxy service to have the same proxy configuration as client
                var config = new
                {
                    ProxyUrl = proxyAddress,
                    SignalingAddress = signalingServiceAddress
                };

                return JsonConvert.SerializeObject(config);
            }

            // We want to force SRA proxy service to not use any proxy
            var noProxyConfig = new
            {
                SignalingAddress = signalingServiceAddress
            };
            return JsonConvert.SerializeObject(noProxyConfig);
        }

        public static string PostTokenBody(string accessToken)
        {
            var body = new
            {
                AccessToken = accessToken,
            };

            return JsonConvert.SerializeObject(body);
        }

        /// <summary>
        /// With port above 0 the body carries Port. The default of -1 leaves it out. Property order
        /// differs between the two shapes, but JSON consumers that match by name ignore order.
        /// </summary>
        public static string PostTargetBody(OrganizationId organizationId, InventoryId targetId, string protocol, int port = -1)
        {
            if (port > 0)
            {
                var tcpBody = new
                {
                    OrganizationId = organizationId.ToString(),
                    TargetId = targetId.ToString(),
                    ForceTURN = DevelopmentFeatures.SRAv2ForceTurn,
                    Port = port,
                    Protocol = protocol
                };

                return JsonConvert.SerializeObject(tcpBody);
            }

            var body = new
            {
                TargetId = targetId.ToString(),
                OrganizationId = organizationId.ToString(),
                ForceTURN = DevelopmentFeatures.SRAv2ForceTurn,
                Protocol = protocol
            };

            return JsonConvert.SerializeObject(body);
        }

        public static string DeleteTargetBody(OrganizationId organizationId, InventoryId targetId, int port)
        {
            var tcpBody = new
            {
                OrganizationId = organizationId.ToString(),
                TargetId = targetId.ToString(),
                Port = port
            };

            return JsonConvert.SerializeObject(tcpBody);
        }

        /// <summary>
        /// Binding to port 0 makes the OS assign a free loopback port, which is read back and
        /// released at once. Another process may take it before the proxy service binds it.
        /// </summary>
        public static int FreeTcpPortOrDefault()
        {
            try
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
            catch (SocketException ex)
            {
                Log.Warn($"Failed to query Windows for free TCP port (returning default port): {ex}");
                // The fixed fallback may already be in use. The failure shows up later, when the
                // service cannot bind.
                return DefaultPort;
            }
        }

        /// <summary>
        /// Always plain HTTP on localhost. The API is only reached locally, and the port is passed
        /// per call.
        /// </summary>
        private static string GetLocalHostApiAddress(int port) => $"http://localhost:{port}{ApiPath}";

        /// <summary>
        /// Uses the process-wide default proxy, which on .NET Framework follows the system or IE
        /// settings. Returns false, with a null address, whenever a direct connection should be
        /// configured.
        /// </summary>
        private static bool DestinationProxied(string destination, out string proxyAddress)
        {
            proxyAddress = null;
            if (Uri.TryCreate(destination, UriKind.Absolute, out Uri destinationUri))
            {
                var proxy = WebRequest.DefaultWebProxy;
                if (proxy == null)
                {
                    Log.Info($"No proxy for '{destination}'.");
                    return false;
                }

                if (proxy.IsBypassed(destinationUri))
                {
                    Log.Info($"No proxy for '{destination}', destination is in bypass list.");
                    return false;
                }

                var proxyUri = proxy.GetProxy(destinationUri);
                // A loopback proxy only points at a local tool. Sending that address to the
                // service would route its traffic through whatever happens to run locally, so it
                // is treated as having no proxy.
                if (proxyUri.IsLoopback)
                {
                    Log.Warn($"Ignoring loopback proxy for '{destination}', network inspection tools might be running (Fiddler, etc).");
                    return false;
                }

                Log.Info($"Applying proxy URL '{proxyUri.ToString()}' for '{destination}'");
                proxyAddress = proxyUri.ToString();
                return true;
            }

            Log.Warn($"Failed to create URI for '{destination}', unable to query proxy.");
            return false;
        }
    }
}
