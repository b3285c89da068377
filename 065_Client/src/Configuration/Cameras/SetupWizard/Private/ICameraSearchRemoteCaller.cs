namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.DeviceCredentials;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Interface responsible to call remote methods on a server for setup wizard.
    /// </summary>
    public interface ICameraSearchRemoteCaller
    {
        /// <summary>
        /// Invokes a remote call that discovers new cameras on a specific server.
        /// </summary>
        /// <param name="invalidateCache">True to clear the server cache</param>
        /// <param name="serverId">The server id to use to determine which server to call</param>
        /// <param name="ct">The cancellation token to cancel this call.</param>
        /// <returns>Task which will be marked as Completed when the discover call returns.</returns>
        Task DiscoverNewCamerasAsync(bool invalidateCache, ServerId serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Invokes a remote call to verify credentials for cameras.
        /// </summary>
        /// <param name="connectionInfoDto">The <see cref="ConnectionInfoDto"/> for all cameras</param>
        /// <param name="validateAllCameras">true if all cameras should be verified</param>
        /// <param name="serverId">The <see cref="ServerId"/> for the server to sort the call to</param>
        /// <param name="ct">The cancellationToken to use for the async call</param>
        /// <returns>Task which will be marked as Completed when the call returns.</returns>
        Task VerifyCredentialsAsync(ConnectionInfoDto connectionInfoDto, bool validateAllCameras, ServerId serverId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken));

        /// <summary>
        /// Invokes a remote call which sends a request to discover a camera.
        /// </summary>
        /// <param name="connectionInfoDto">The device connection info</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Task which will be marked as Completed when the call returns.</returns>
        Task DiscoverNewCamerasAsync(DeviceConnectionInfoDto connectionInfoDto, ServerId serverId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken));

        /// <summary>
        /// Invokes a remote call which subscribes on discovered cameras.
        /// </summary>
        /// <param name="partialResult">Result of the subscription.</param>
        /// <param name="serverId">The <see cref="ServerId"/> for the server to sort the call to</param>
        /// <param name="ct">The cancellation token to use for the async call.</param>
        /// <returns>Task which will be marked as Completed when the call returns.</returns>
        Task SubscribeDiscoveredCamerasAsync(IRemotePartialResult<DiscoveredCameraResultDto> partialResult, ServerId serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Invokes a remote call which requests camera which have recently been discovered and are stored in server cache.
        /// </summary>
        /// <param name="serverId">The <see cref="ServerId"/> for the server to sort the call to</param>
        /// <param name="ct">The <see cref="System.Threading.CancellationToken"/> for the async call</param>
        /// <returns>Task which will be marked as Completed when the call returns.</returns>
        Task<IList<DiscoveredCameraDto>> GetCachedCamerasAsync(ServerId serverId, System.Threading.CancellationToken ct);
    }
}
