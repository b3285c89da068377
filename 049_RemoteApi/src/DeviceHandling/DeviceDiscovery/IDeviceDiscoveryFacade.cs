using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;


namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// No member carries OperationContract, so WCF exposes no operations from this contract as
    /// written.
    /// </summary>
    [ServiceContract]
    public interface IDeviceDiscoveryFacade
    {
        /// <summary>
        /// invalidateCache true asks for a fresh scan instead of cached results.
        /// </summary>
        Task DiscoverDevicesAsync(ServerIdDto serverId, bool invalidateCache, CancellationToken ct);
        Task DiscoverDevicesOnAddressAsync(DeviceConnectionInfoDto connectionInfoDto, CancellationToken ct);
        Task DiscoverDevicesOnAddressAndCredentialsAsync(DeviceConnectionInfoDto connectionInfoDto, string username, string password, bool useDigest, CancellationToken ct);
        Task<IList<NewDeviceDto>> GetCachedDevicesOnServerAsync(ServerIdDto serverId, CancellationToken ct);
        /// <summary>
        /// validateAll controls whether every entry is checked; results arrive through the
        /// discovery subscription keyed by discoveryId.
        /// </summary>
        Task VerifyCredentialsAsync(IReadOnlyList<ConnectionInfoDto> connectionInfoDtos, string discoveryId, bool validateAll, CancellationToken ct);
        /// <summary>
        /// Results are pushed to remotePartialResult as devices are found rather than returned by
        /// the task.
        /// </summary>
        Task SubscribeAsync(ServerIdDto serverId, IRemoteResults<DiscoveredDeviceResultDto> remotePartialResult, CancellationToken ct);
    }
}
