/*
 * Contract for an identified proxy endpoint that opens on a port and closes.
 */
namespace AcsCore.ProxyEndpointListener
{
    using System;

    public interface IProxyEndpoint
    {
        Guid Id { get; }

        string Address { get; }

        Guid AuthorizationKey { get; }

        bool TryOpen(int portNumber = 0);

        void Close();
    }
}
