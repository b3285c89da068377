using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.CameraInstallation;

    /// <summary>
    /// Facade to control camera installation tasks
    /// </summary>
    internal interface ICameraInstallationRemoteCaller
    {
        /// <summary>
        /// Install asynchronously a bunch of cameras to recording server.
        /// </summary>
        /// <param name="camerasToInstall">Collection of CameraToInstall</param>
        /// <param name="selectedDrives">Collection of DriveInfoData</param>
        /// <param name="progress">Progress</param>
        /// <param name="installationPartialResult">Installation result</param>
        /// <param name="masterPassword">Master password</param>
        /// <param name="recordingType">Recording type</param>
        /// <param name="splitViewDefaultName">A name of a default view</param>
        /// <param name="serverId">Server id</param>
        /// <returns>A result of add track configuration</returns>
        Task InstallCamerasAsync(IEnumerable<CameraToInstall> camerasToInstall, IEnumerable<DriveInfoData> selectedDrives, IRemotePartialResult<double> progress, IRemotePartialResult<InstallationResultDto> installationPartialResult, string masterPassword, RecordingType recordingType, string splitViewDefaultName, ServerId serverId);

        /// <summary>
        /// Gets number of how many video channels are left
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <returns>Number of how many video channels are left</returns>
        Task<int> GetVideoChannelLicensesLeftAsync(ServerId serverId);

        /// <summary>
        /// Finds an existing camera and sets it's tilt orientation
        /// </summary>
        /// <param name="setTiltOrientation">Dto according to set properties for tilt orientation</param>
        /// <param name="serverId"><see cref="ServerId"/> to use for call</param>
        /// <param name="ct">Cancellation token to abort call to server.</param>
        Task SetTiltOrientationAsync(SetTiltOrientationDto setTiltOrientation, ServerId serverId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken));
    }
}
