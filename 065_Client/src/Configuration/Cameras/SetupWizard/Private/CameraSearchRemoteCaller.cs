namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.ClientCommunication.RemoteAsync;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.DeviceCredentials;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Thin wrapper that sends each camera search call to the discovery facade on a given server.
    /// </summary>
    internal class CameraSearchRemoteCaller : ICameraSearchRemoteCaller
    {
        private readonly IRemoteCaller<IAcsDeviceDiscoveryFacade> remoteCaller;

        public CameraSearchRemoteCaller(IRemoteCaller<IAcsDeviceDiscoveryFacade> remoteCaller)
        {
            this.remoteCaller = remoteCaller;
        }

        /// <summary>
        /// Call DiscoverNewCameras Remote service facade handler, will use the remote caller to access it's facade handlers.
        /// </summary>
        /// <param name="invalidateCache">True to invalidate all cached data, query the network to find new cameras.</param>     
        /// <param name="serverId">ServerId of the server the remote caller should use</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        public async Task DiscoverNewCamerasAsync(bool invalidateCache, ServerId serverId, CancellationToken ct)
        {
            // Finishes when the search request completes; cameras that are found are delivered
            // through SubscribeDiscoveredCamerasAsync.
            await this.remoteCaller.CallAsync(facade => facade.DiscoverNewCamerasAsync(invalidateCache), ct).OnServer(serverId);
        }

        /// <summary>
        /// Call VerifyCameraCredentials Remote service facade handler, will use the remote caller to access it's facade handlers.
        /// </summary>
        /// <param name="connectionInfoDto">Connection info containing username and password for verification</param>
        /// <param name="validateAllCameras">true if we should validate all cameras with the credentials, false if we only need to validate one of the cameras with the given credentials. </param>
        /// <param name="serverId">ServerId the remote caller should use</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        public Task VerifyCredentialsAsync(ConnectionInfoDto connectionInfoDto, bool validateAllCameras, ServerId serverId, CancellationToken ct = default(CancellationToken))
        {
            return this.remoteCaller.CallAsync(facade => facade.VerifyCameraCredentialsAsync(connectionInfoDto, validateAllCameras), ct)
                .OnServer(serverId);
        }

        /// <summary>
        /// This overload searches with the given connection info instead of the invalidateCache
        /// flag.
        /// </summary>
        public Task DiscoverNewCamerasAsync(DeviceConnectionInfoDto connectionInfoDto, ServerId serverId, CancellationToken ct = default(CancellationToken))
        {
            return this.remoteCaller.CallAsync(f => f.DiscoverCamerasAsync(connectionInfoDto), ct)
                .OnServer(serverId);
        }

        /// <summary>
        /// Found cameras arrive one at a time through partialResult until the call ends or ct is
        /// cancelled.
        /// </summary>
        public Task SubscribeDiscoveredCamerasAsync(IRemotePartialResult<DiscoveredCameraResultDto> partialResult, ServerId serverId, CancellationToken ct)
        {
            return this.remoteCaller.CallAsync(f => f.SubscribeDiscoveredCamerasAsync(partialResult), ct)
                .OnServer(serverId);
        }

        /// <summary>
        /// Reads the server's list of found cameras without starting a new search.
        /// </summary>
        public Task<IList<DiscoveredCameraDto>> GetCachedCamerasAsync(ServerId serverId, CancellationToken ct)
        {
            return
                this.remoteCaller.CallAsync(f => f.GetCachedCamerasAsync(), ct)
                    .OnServer(serverId);
        }
    }
}
