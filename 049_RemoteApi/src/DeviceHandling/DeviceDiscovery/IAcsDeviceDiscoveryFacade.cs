namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.DeviceCredentials;

    /// <summary>
    /// Interface responsible for device discovery
    /// </summary>
    [ServiceContract]
    public interface IAcsDeviceDiscoveryFacade
    {
        /// <summary>
        /// Starts the discovery job on one server and return the result asynchronously. The result
        /// will come as <see cref="DiscoveredCameraDto"/> as part of a <see cref="DeviceDiscoveryResultDto"/>.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="invalidateCache">The invalidate cache.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverNewCamerasOnServerAsync(ServerIdDto serverId, bool invalidateCache, System.Threading.CancellationToken ct);

        /// <summary>
        /// Starts the discovery job on new cameras on all servers. The result will
        /// come as <see cref="DiscoveredCameraDto"/> as part of a <see cref="DeviceDiscoveryResultDto"/>.
        /// </summary>
        /// <param name="invalidateCache">The invalidate cache.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverNewCamerasAsync(bool invalidateCache, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets list of discovered new cameras from cache.
        /// </summary>
        /// <param name="serverId">The server identifier.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The cached cameras discovered on a server.</returns>
        Task<IList<DiscoveredCameraDto>> GetCachedCamerasOnServerAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets list of currently discovered cameras from cache.
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The currently cached cameras.</returns>
        Task<IList<DiscoveredCameraDto>> GetCachedCamerasAsync(System.Threading.CancellationToken ct);

        /// <summary>
        /// Discovers new auxiliary devices on given server.
        /// </summary>
        /// <param name="serverId">The server to discover devices at.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverNewAuxiliaryDevicesAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets list of discovered aux devices from cache.
        /// </summary>
        /// <param name="serverId">The server the devices are cached on.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The cached auxiliary devices.</returns>
        Task<IList<DiscoveredAuxiliaryDeviceDto>> GetCachedAuxDevicesAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Sends a message to all servers to use the specified
        /// username and password credentials to try and verify the
        /// list of specified cameras. The result will be sent as a <see cref="DeviceDiscoveryResultDto"/> if not <paramref name="validateAllCameras"/>.
        /// When <paramref name="validateAllCameras"/> is true, the result will be sent as <see cref="UpdatedDeviceDto"/> that may include errors.
        /// </summary>
        /// <param name="verifyCameraCredentialsDtos">A list of request objects</param>
        /// <param name="discoveryId">The discovery id.</param>
        /// <param name="validateAllCameras">This is required if all requested DiscoveredCameraDto need to be validated and updated even if they have login issues.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task VerifyCameraCredentialsAsync(IReadOnlyList<ConnectionInfoDto> verifyCameraCredentialsDtos, string discoveryId, bool validateAllCameras, System.Threading.CancellationToken ct);

        /// <summary>
        /// Sends a message to all Servers to verify auxiliary devices using the
        /// cached credentials if the device needs credentials.
        /// </summary>
        /// <param name="verifyDeviceRequestDtos">List of requests for auxiliary devices.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task VerifyAuxDeviceCredentialsAsync(IList<VerifyDeviceRequestDto> verifyDeviceRequestDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Will send a message to all Servers to check whether a network device matches the newly provided information.
        /// </summary>
        /// <param name="connectionInfoDto">The new device information.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverCamerasUsingCachedCredentialsAsync(DeviceConnectionInfoDto connectionInfoDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Attempts to discover a camera on the network with the <paramref name="connectionInfoDto"/>.
        /// </summary>
        /// <param name="connectionInfoDto">The connection information.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="useDigest">if set to <c>true</c> to use digest.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverCamerasAsync(DeviceConnectionInfoDto connectionInfoDto, string username, string password, bool useDigest, System.Threading.CancellationToken ct);

        /// <summary>
        /// Subscribes to asynchronous discovery result notifications of the Acs cameras for a specific Image Server i.e. Wellario device.
        /// </summary>
        /// <param name="serverId">The server identifier.</param>
        /// <param name="remotePartialResult">The partial result.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task SubscribeDiscoveredCamerasOnServerAsync(ServerIdDto serverId, IRemoteResults<DiscoveredCameraResultDto> remotePartialResult, System.Threading.CancellationToken ct);

        /// <summary>
        /// Subscribes to asynchronous discovery result notifications of the Acs cameras.
        /// </summary>
        /// <param name="remotePartialResult">The partial result</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task SubscribeDiscoveredCamerasAsync(IRemoteResults<DiscoveredCameraResultDto> remotePartialResult, System.Threading.CancellationToken ct);

        /// <summary>
        /// Subscribes to asynchronous discovery result notifications of Aux devices.
        /// </summary>
        /// <param name="serverId">The server id to discover aux devices on.</param>
        /// <param name="partialResult">The partial result.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task SubscribeDiscoveredAuxDevicesAsync(ServerIdDto serverId, IRemoteResults<DiscoveredAuxiliaryDeviceDto> partialResult, System.Threading.CancellationToken ct);
    }
}
