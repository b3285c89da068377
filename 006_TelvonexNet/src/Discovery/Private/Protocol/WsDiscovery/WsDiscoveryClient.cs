/*
 * Wraps a WCF DiscoveryClient that sends WS-Discovery (April 2005) probes over UDP multicast on
 * one chosen network interface. The constructor configures the endpoint and subscribes to find
 * progress. FindAsync and CancelAsync pass the criteria and the user state straight through, and
 * each found endpoint's metadata is raised again as ProgressChanged. Close closes the client and
 * clears the reference.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Discovery;

namespace Telvonex.Net.Discovery.Private.Protocol.WsDiscovery
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The discoveryClient is disposed in the Stop method")]
    internal class WsDiscoveryClient : IWsDiscoveryClient
    {
        private DiscoveryClient discoveryClient;

        public WsDiscoveryClient(string networkInterfaceId)
        {
            var udpDiscoveryEndpoint = new UdpDiscoveryEndpoint(DiscoveryVersion.WSDiscoveryApril2005);

            // Needed to pass the onvif probe test in packscanner
            ((UdpTransportBindingElement)((CustomBinding)udpDiscoveryEndpoint.Binding).Elements[1]).MulticastInterfaceId = networkInterfaceId;

            // The behavior is added before the DiscoveryClient is created, so the client uses the
            // endpoint with it.
            udpDiscoveryEndpoint.Behaviors.Add(new WsDiscoveryEndPointBehavior());

            this.discoveryClient = new DiscoveryClient(udpDiscoveryEndpoint);
            this.discoveryClient.FindProgressChanged += this.FindProgressChanged;
        }

        public event EventHandler<WsDiscoveryDeviceEventArgs> ProgressChanged;

        [SuppressMessage("Telvonex.StyleCop.CodeRules", "AX1005:MethodsNotReturningTasksShouldNotHaveAsyncSuffix", Justification = "Exclude framework methods.")]
        public void FindAsync(FindCriteria findCriteria, object userState)
        {
            this.discoveryClient.FindAsync(findCriteria, userState);
        }

        [SuppressMessage("Telvonex.StyleCop.CodeRules", "AX1005:MethodsNotReturningTasksShouldNotHaveAsyncSuffix", Justification = "Exclude framework methods.")]
        public void CancelAsync(object userState)
        {
            // The userState must be the same object that was passed to FindAsync for the matching
            // search to be cancelled.
            this.discoveryClient.CancelAsync(userState);
        }

        public void Close()
        {
            // The null check makes repeated Close calls do nothing after the first one.
            if (this.discoveryClient != null)
            {
                this.discoveryClient.Close();
                this.discoveryClient = null; // Make it possible the use this object again
            }
        }

        private void FindProgressChanged(object sender, FindProgressChangedEventArgs findProgressChangedEventArgs)
        {
            // The original sender is passed along unchanged, and only the endpoint discovery
            // metadata of each result is wrapped.
            this.ProgressChanged(sender, new WsDiscoveryDeviceEventArgs(findProgressChangedEventArgs.EndpointDiscoveryMetadata));
        }
    }
}
