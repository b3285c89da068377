using System;
using System.Threading.Tasks;

namespace CA.Core.WebProxy.ProxyEndpointListener
{
    /// <summary>
    /// A local address a browser is pointed at, whose connections are relayed; requests must carry the
    /// authorization key.
    /// </summary>
    public interface IProxyEndpoint
    {
        Guid Id { get; }

        string Address { get; }

        Guid AuthorizationKey { get; }

        /// <summary>
        /// A port of 0 lets the system pick a free port.
        /// </summary>
        bool TryOpen(int portNumber);

        Task CloseAsync();
    }
}
