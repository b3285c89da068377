namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Interface responsible for device discovery over ACM
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IAcmDeviceDiscoveryFacade
    {
        /// <summary>
        /// Discovers devices on the network using default range.
        /// </summary>
        /// <param name="serverId">The server identifier.</param>
        /// <param name="partialResult">Device discovery results.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverNewDevicesAsync(ServerIdDto serverId, IRemoteResults<DiscoveredDeviceDto> partialResult, System.Threading.CancellationToken ct);

        /// <summary>
        /// Discovers the system's local devices.
        /// </summary>
        /// <param name="partialResult">The 'partial result' to send results back in.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverNewSystemDevicesAsync(IRemoteResults<DiscoveredDeviceDto> partialResult, System.Threading.CancellationToken ct);

        /// <summary>
        /// Discovers devices on the network using specific http range
        /// </summary>
        /// <param name="serverId">The server identifier.</param>
        /// <param name="httpSearchParametersDto">HttpSearchParameters</param>
        /// <param name="partialResult">Device discovery results.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task DiscoverNewDevicesUsingRangeAsync(ServerIdDto serverId, HttpSearchParametersDto httpSearchParametersDto, IRemoteResults<DiscoveredDeviceDto> partialResult, System.Threading.CancellationToken ct);
    }
}
