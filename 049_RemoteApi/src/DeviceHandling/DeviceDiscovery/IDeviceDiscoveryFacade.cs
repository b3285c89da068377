using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.Devices;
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

        // The newer discovery pages' calls.
        /// <summary>
        /// Results arrive in batches (a device with its channels, or the removals) through the subscription.
        /// </summary>
        Task SubscribeAsync(ServerIdDto serverId, IRemoteResults<DiscoveredDeviceResultsDto> remotePartialResult, CancellationToken ct);
        Task<DiscoveredDeviceResultsDto> DiscoverDevicesOnAddressAsync(SingleDeviceDiscoveryRequestDto request, CancellationToken ct);
        Task DiscoverDevicesOnAddressAndCredentialsAsync(DeviceConnectionInfoDto connectionInfoDto, string username, string password, Devices.SecurityMode securityMode, CancellationToken ct);
        /// <summary>
        /// True when a device was found in the address and port ranges.
        /// </summary>
        Task<bool> DiscoverDevicesByIpRangeAsync(ServerIdDto serverId, string ipRange, string portRange, CancellationToken ct);
        /// <summary>
        /// One answer per request, true where the address was reached.
        /// </summary>
        Task<IReadOnlyList<bool>> DiscoverDevicesOnMultipleAddressAsync(IReadOnlyList<SingleDeviceDiscoveryRequestDto> requests, CancellationToken ct);
        Task<IReadOnlyList<bool>> DiscoverStreamsOnMultipleAddressAsync(IReadOnlyList<SingleDeviceDiscoveryRequestDto> requests, CancellationToken ct);
        Task<DiscoveredDeviceResultsDto> DiscoverStreamOnAddressAsync(SingleStreamDiscoveryRequestDto request, CancellationToken ct);
        Task DiscoverDemoDevicesAsync(ServerIdDto serverId, CancellationToken ct);
        /// <summary>
        /// Checks the credentials on the discovered device (and, with isUpdatingAllDevices, on every discovered device
        /// with the same credentials); the answer is the device's new status.
        /// </summary>
        Task<ErrorStatusDto> VerifyCredentialsAsync(ServerIdDto serverId, string discoveryId, DeviceCredentialsDto credentials, bool isUpdatingAllDevices, bool hasUnencryptedAuthentication, CancellationToken ct);
        /// <summary>
        /// Sets the root password of a discovered device that has none (applyUserSetup: also finish the device's user setup).
        /// </summary>
        Task<ErrorStatusDto> SetRootCredentialsAsync(ServerIdDto serverId, string discoveryId, DeviceCredentialsDto credentials, bool applyUserSetup, bool isUpdatingAllDevices, CancellationToken ct);
        Task SetHttpsOptionsAndTemporaryWhitelistCertificateAsync(ServerIdDto serverId, string discoveryId, HttpsOptions httpsOptions, bool allowOnAllDevices, CancellationToken ct);

        /// <summary>
        /// Keeps the credentials for the web proxy of the discovered device's web page; true when the server kept them.
        /// </summary>
        Task<bool> CacheWebProxyCredentialsAsync(ServerIdDto serverId, string discoveryId, DeviceCredentialsDto credentials);
    }
}
