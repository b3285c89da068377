/*
 * Wraps the auxiliary device discovery facade so each operation becomes one remote call routed to
 * a chosen server. Each method passes a lambda naming the facade method, together with the
 * cancellation token, to CallAsync, then targets the call with OnServer before awaiting it. This
 * class enforces no order between the calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Remoting;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.RemoteAsync;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class AuxDeviceSearchRemoteCaller : IAuxDeviceSearchRemoteCaller
    {
        private readonly IRemoteCaller<IAcsDeviceDiscoveryFacade> remoteCaller;

        public AuxDeviceSearchRemoteCaller(IRemoteCaller<IAcsDeviceDiscoveryFacade> remoteCaller)
        {
            this.remoteCaller = remoteCaller;
        }

        /// <summary>
        /// Discovered devices arrive through partialResult rather than through the returned task.
        /// </summary>
        public async Task SubscribeDiscoveredDevicesAsync(RemotePartialResult<DiscoveredAuxiliaryDeviceDto> partialResult, ServerId serverId, CancellationToken ct)
        {
            await remoteCaller.CallAsync(f => f.SubscribeDiscoveredAuxDevicesAsync(partialResult), ct)
                .OnServer(serverId);
        }

        /// <summary>
        /// Returns no devices; it only starts the search on the given server. Finds must be read
        /// through SubscribeDiscoveredDevicesAsync or GetCachedDevicesAsync.
        /// </summary>
        public async Task DiscoverNewDevicesAsync(ServerId serverId, CancellationToken ct)
        {
            await remoteCaller.CallAsync(f => f.DiscoverNewAuxiliaryDevicesAsync(), ct)
                .OnServer(serverId);
        }

        public async Task<IList<DiscoveredAuxiliaryDeviceDto>> GetCachedDevicesAsync(ServerId serverId, CancellationToken token)
        {
            IList<DiscoveredAuxiliaryDeviceDto> result =
                await remoteCaller.CallAsync(f => f.GetCachedAuxDevicesAsync(), token)
                    .OnServer(serverId);
            return result;
        }

        /// <summary>
        /// The whole list is sent to the given server in one call.
        /// </summary>
        public async Task VerifyCredentialsAsync(IList<ConnectionInfoDto> connectionInfos, ServerId serverId, CancellationToken ct)
        {
            await remoteCaller.CallAsync(f => f.VerifyAuxDeviceCredentialsAsync(connectionInfos), ct)
                .OnServer(serverId);
        }
    }
}
