/*
 * Concurrent observable collection of discovered device view models, extended with server
 * subscription, cache refresh, search and a switch for ignoring auto-discovery devices.
 * SubscribeAsync takes a server id, but Unsubscribe takes none. DeviceUpdated is raised with plain
 * EventArgs, so it carries no device.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    public interface IDiscoveredDeviceConcurrentObservableCollection : IConcurrentObservableCollection<IDiscoveredDeviceViewModel>
    {
        event EventHandler<EventArgs> DeviceUpdated;

        Task SubscribeAsync(ServerId serverId);

        void Unsubscribe();

        Task RefreshFromCacheAsync(CancellationToken ct);

        Task SearchAsync(bool invalidateCache, CancellationToken ct);

        void SetIsIgnoringAutoDiscoveryDevices(bool ignoreAutoDiscoveryDevices);
    }
}
