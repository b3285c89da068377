using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.ClientCommunication.RemoteAsync;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.CameraInstallation;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Converts client-side camera and drive models into DTOs and sends them to the camera
    /// installation facade on the chosen server.
    /// </summary>
    internal class CameraInstallationRemoteCaller : ICameraInstallationRemoteCaller
    {
        private readonly IRemoteCaller<ICameraInstallationFacade> remoteCaller;

        public CameraInstallationRemoteCaller(IRemoteCaller<ICameraInstallationFacade> remoteCaller)
        {
            this.remoteCaller = remoteCaller;
        }

        /// <summary>
        /// Call InstallCameras Remote service facade handler, will use the remote caller to access it's facade handlers.
        /// </summary>
        /// <param name="camerasToInstall">List of cameras to install</param>
        /// <param name="selectedDrives">List of disks that should be used in recording storage</param>
        /// <param name="progress">Partial result handler, obtaining the progress</param>
        /// <param name="installationPartialResult">Partial result handler, obtaining the installation result</param>
        /// <param name="masterPassword">The new masterpassword</param>
        /// <param name="recordingType">The type of recording</param>
        /// <param name="splitViewDefaultName">The name of the split view</param>
        /// <param name="serverId">The server id</param>
        /// <returns>A Task</returns>
        public async Task InstallCamerasAsync(
            IEnumerable<CameraToInstall> camerasToInstall,
            IEnumerable<DriveInfoData> selectedDrives,
            IRemotePartialResult<double> progress,
            IRemotePartialResult<InstallationResultDto> installationPartialResult,
            string masterPassword,
            RecordingType recordingType,
            string splitViewDefaultName,
            ServerId serverId)
        {
            // Both lists are converted before the remote call, so the conversion runs on the
            // client only once.
            var driveInfoDataDtos = Converter.ToDriveInfoDataDtos(selectedDrives);
            var cameras = Converter.ToCameraToInstallDtos(camerasToInstall);
            // Progress and per-camera results arrive through the partial result handlers while the
            // call runs; the task finishes when installation ends.
            await this.remoteCaller.CallAsync(facade => facade.InstallCamerasAsync(driveInfoDataDtos, cameras, masterPassword, recordingType, splitViewDefaultName, progress, installationPartialResult))
                .OnServer(serverId);
        }

        /// <summary>
        /// Call GetVideoChannelLicensesLeft Remote service facade handler, will use the remote caller to access it's facade handlers.
        /// </summary>
        /// <param name="serverId">The server id</param>
        /// <returns>a int task</returns>
        public async Task<int> GetVideoChannelLicensesLeftAsync(ServerId serverId)
        {
            // The count comes from the server given by serverId, not from the currently selected
            // one.
            return await this.remoteCaller.CallAsync(facade => facade.GetVideoChannelLicensesLeftAsync())
                .OnServer(serverId);
        }

        /// <summary>
        /// Calls the remote caller to the service facade handler asynchronously, see <see cref="ICameraInstallationFacade.SetTiltOrientationAsync"/>.
        /// </summary>
        /// <param name="setTiltOrientation">The object containing the tilt orientation.</param>
        /// <param name="serverId"> The Id for the server that the request will be done.</param>
        /// <param name="ct"> The cancellation token.</param>
        /// <returns>A task that is executing the asynchronously operation.</returns>
        public Task SetTiltOrientationAsync(SetTiltOrientationDto setTiltOrientation, ServerId serverId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            // The task is returned without awaiting it, so any fault or cancellation reaches the
            // caller unwrapped.
            return this.remoteCaller.CallAsync(
                facade => facade.SetTiltOrientationAsync(setTiltOrientation),
                ct)
                .OnServer(serverId);
        }
    }
}
