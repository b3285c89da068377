using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.CameraInstallation
{
    /// <summary>
    /// Camera installation and setup on a single server.
    /// </summary>
    [ServiceContract]
    public interface ICameraInstallationFacade
    {
        /// <summary>
        /// Installs the specified cameras on a server. This is functionally equivalent to the setup page in the Ctrl Client.
        /// Installation progress is reported using the Progress callback supplied. A partial result, containing status of the installation, will be found according to desired format.
        /// </summary>
        /// <param name="serverIdDto">Server Id </param>
        /// <param name="driveDtos">List of storage drives to use for recording.</param>
        /// <param name="cameraDtos">List of cameras to add. </param>
        /// <param name="passwordForInsecureCameras">The password must also be set for cameras that have an insecure password by default. </param>
        /// <param name="recordingType">Indicates what type of recording script to create and start. </param>
        /// <param name="splitViewDefaultName">Default name of the split view.</param> 
        /// <param name="progress">Current progress. Will go from 0.0 to 1.0.</param> 
        /// <param name="cameraInstallationPartialResult">On successful completion, this will be list of installed cameras. In the event of failure, this parameter will hold the exception object.</param> 
        Task<IReadOnlyList<InstalledCameraDto>> InstallCamerasAsync(ServerIdDto serverIdDto, IList<AddDriveDto> driveDtos, IList<CameraToInstallDto> cameraDtos, string passwordForInsecureCameras, RecordingType recordingType, string splitViewDefaultName, IRemoteResults<double> progress, IRemoteResults<InstallationResultDto> cameraInstallationPartialResult);

        /// <summary>
        /// Installs the cameras the add-device wizard found, each with its own storage, retention and
        /// streaming profiles; a profile's schedule id names one of the schedules given.
        /// </summary>
        Task InstallCamerasAsync(ServerIdDto serverIdDto, IDictionary<string, WindowsClientApi.Services.Schedules.Dtos.ScheduleDto> schedules, IList<CameraToInstallDto> cameraDtos, string splitViewDefaultName, IRemoteResults<double> progress, IRemoteResults<InstallationResultDto> cameraInstallationPartialResult, CancellationToken ct);

        /// <summary>
        /// The older add-devices wizard's form: the schedules the recordings refer to by id, each drive once, then the cameras.
        /// </summary>
        Task InstallCamerasAsync(ServerIdDto serverIdDto, IDictionary<string, WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto> schedules, IList<AddDriveDto> driveDtos, IList<CameraToInstallDto> cameraDtos, string splitViewDefaultName, IRemoteResults<double> progress, IRemoteResults<InstallationResultDto> cameraInstallationPartialResult, CancellationToken ct);

        /// <summary>
        /// Sets the tilt orientation type for the specified camera.
        /// </summary>
        /// <param name="setTiltOrientation">The dto containing the camera id and orientation type to set.</param> 
        /// <param name="ct">Cancellation token</param>
        Task SetTiltOrientationAsync(SetTiltOrientationDto setTiltOrientation, CancellationToken ct);

        /// <summary>
        /// Raises the alarm that a recording storage is full, naming the storage and how many cameras were moved off it.
        /// </summary>
        Task SendRecordingStorageFullAlarmAsync(ServerIdDto serverId, string storageName, int cameraCount, CancellationToken ct);

        /// <summary>
        /// Gets the number of video channels left for the given server (licensing restriction).
        /// Only applicable in the context of a Recording Server. Can be used prior to the InstallCameras task to verify that the Camera Installation will succeed.
        /// </summary>
        /// <param name="serverIdDto">The server Id from which to fetch the information. </param>
        Task<int> GetVideoChannelLicensesLeftAsync(ServerIdDto serverIdDto);
    }
}
