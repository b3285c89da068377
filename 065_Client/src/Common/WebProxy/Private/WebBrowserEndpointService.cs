/*
 * Keeps the set of open proxy endpoints: OpenEndpoint builds one from a config through the
 * injected factory, opens it, and registers it only if opening succeeded. It returns the
 * endpoint's Id, or Guid.Empty on failure. All list access goes through listLock, while the slower
 * CloseAsync calls run outside the lock. An endpoint is closed only by the caller that removed it
 * from the list, so repeated or concurrent closes of the same endpoint close it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using CA.Core.WebProxy.ProxyEndpointListener;

namespace Client.Common.WebProxy.Private
{
    [SingleInstance]
    internal class WebBrowserEndpointService : IWebBrowserEndpointService
    {
        private readonly Func<WebBrowserEndpointConfig, IProxyEndpoint> browserEndpointProvider;
        private readonly List<IProxyEndpoint> endpoints = new List<IProxyEndpoint>();
        private readonly object listLock = new object();

        public WebBrowserEndpointService(Func<WebBrowserEndpointConfig, IProxyEndpoint> browserEndpointProvider)
        {
            this.browserEndpointProvider = browserEndpointProvider;
        }

        public Guid OpenEndpoint(WebBrowserEndpointConfig config)
        {
            var endpoint = browserEndpointProvider(config);
            // A failed open returns Guid.Empty, and that endpoint is not kept.
            if (endpoint.TryOpen(0))
            {
                lock (listLock)
                {
                    endpoints.Add(endpoint);
                }

                return endpoint.Id;
            }

            return Guid.Empty;
        }

        public IProxyEndpoint? GetEndpoint(Guid endpointId)
        {
            lock (listLock)
            {
                return endpoints.SingleOrDefault(endpoint => endpoint.Id == endpointId);
            }
        }

        public async System.Threading.Tasks.Task CloseEndpointAsync(IProxyEndpoint endpoint)
        {
            bool endPointRemoved;
            lock (listLock)
            {
                endPointRemoved = endpoints.Remove(endpoint);
            }

            if (endPointRemoved)
            {
                await endpoint.CloseAsync();
            }
        }

        public async System.Threading.Tasks.Task StopAsync()
        {
            List<IProxyEndpoint> endpointsCopy;
            lock (listLock)
            {
                // Snapshot and clear together, so concurrent CloseEndpointAsync calls find nothing
                // to remove; the endpoints are then closed outside the lock, one at a time.
                endpointsCopy = endpoints.ToList();
                endpoints.Clear();
            }

            foreach (var endpoint in endpointsCopy)
            {
                await endpoint.CloseAsync();
            }
        }
    }
}
