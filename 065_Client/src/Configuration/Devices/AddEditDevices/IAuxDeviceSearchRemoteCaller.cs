namespace Client.Configuration.Devices.AddEditDevices
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CA.Core.Remoting;
    using Telvonex.ClientCommunication.RemoteAsync;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.DeviceCredentials;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Interface responsible to call remote methods on a server for discovery/verification of auxiliary devices.
    /// </summary>
    internal interface IAuxDeviceSearchRemoteCaller
    {
        /// <summary>
        /// Invokes a remote call that discovers new cameras on a specific server.
        /// </summary>
        /// <param name="partialResult">The partial result handler which will recieve messages whenever new cameras are discovered.</param>
        /// <param name="serverId">The server id to use to determine which server to call</param>
        /// <param name="ct">The cancellation token to cancel this call.</param>
        Task SubscribeDiscoveredDevicesAsync(RemotePartialResult<DiscoveredAuxiliaryDeviceDto> partialResult, ServerId serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Invokes a remote call which sends a request to discover new cameras on a server.
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <param name="ct">Cancellation token to abort call to server.</param>
        /// <returns>Awaitable task</returns>
        Task DiscoverNewDevicesAsync(ServerId serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Invokes a remote call which requests camera which have recently been discovered and are stored in server cache.
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <param name="token">Cancellation token to abort call to server.</param>
        /// <returns>Awaitable task returning list of complete discoveries.</returns>
        Task<IList<DiscoveredAuxiliaryDeviceDto>> GetCachedDevicesAsync(ServerId serverId, System.Threading.CancellationToken token);

        /// <summary>
        /// Invokes a remote call that verifies credentials for cameras.
        /// </summary>
        /// <param name="connectionInfos">The <see cref="ConnectionInfoDto">connection info</see> collection for all cameras.</param>
        /// <param name="serverId">The server id to use to determine which server to call</param>
        /// <param name="ct">Cancellation token to abort call to server.</param>
        Task VerifyCredentialsAsync(IList<ConnectionInfoDto> connectionInfos, ServerId serverId, System.Threading.CancellationToken ct);
    }
}
