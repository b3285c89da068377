namespace Client.Common.SecureRemoteAccessV2.Proxy.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Client.Common.SecureRemoteAccessV2.Private;
    using Client.Common.SecureRemoteAccessV2.SignIn;

    /// <summary>
    /// What callers use of <see cref="ProxyService"/>.
    /// </summary>
    internal interface IProxyService
    {
        Task<ProxyTarget> StartProxyingTargetAsync(OrganizationId organizationId, InventoryId targetId);

        Task<bool> StopProxyingTargetAsync(InventoryId targetId);

        void StopProxy();

        bool TryGetActiveTarget(InventoryId inventoryId, out ProxyTarget target);
    }
}
