using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.CameraInstallation
{
    /// <summary>
    /// Installs cameras across all servers in the system at once.
    /// </summary>
    [ServiceContract]
    public interface ICameraInstallationOnSystemFacade
    {
        /// <summary>
        /// Installs cameras on all servers in the system. This is functionally equivalent to setup page in the Ctrl Client.
        /// Cameras will be installed on each servers in the giving driver and port range. Progress of the installation per server is reported using the Progress callback supplied.
        /// A cumulative progress will be reported, taking into consideration all servers.
        /// A partial result, containing installation result for each camera, will be found in the cameraInstallationPartialResult.
        /// </summary>
        /// <param name="driveDtos">List of storage drives. </param>
        /// <param name="camerasToInstallDtos">List of cameras. </param>
        /// <param name="passwordForInsecureCameras">Password must be set for cameras with an insecure default pwd. </param>
        /// <param name="recordingType">Defines what type of recording script to create and start. </param>
        /// <param name="splitViewDefaultName">Name of default split view. </param>
        /// <param name="systemProgress">Current progress on the installation, between 0.0 and 1.0.</param> 
        /// <param name="cameraInstallationPartialResult">List of camera installation results.</param> 
        Task InstallCamerasAsync(IList<AddDriveDto> driveDtos, IList<CameraToInstallDto> camerasToInstallDtos, string passwordForInsecureCameras, RecordingType recordingType, string splitViewDefaultName, IRemoteResults<double> systemProgress, IRemoteResults<InstallationResultDto> cameraInstallationPartialResult);
    }
}
