/*
 * Recording setup service for the camera wizard. It builds recording drive view models from the
 * selected and network drives on a server, adds network shares, updates drives with the selected
 * and installed cameras and with their sizes, and produces the cameras to install for a nullable
 * retention time.
 */
using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Video.Recording;

    public interface IConfigureRecordingService
    {
        /// <summary>
        /// This is the only asynchronous member and the only one that takes a ServerId.
        /// </summary>
        Task<IEnumerable<IDriveViewModel>> GetRecordingDrivesAsync(
            IEnumerable<DriveInfoData> selectedDrives,
            IEnumerable<DriveInfoData> networkDrives,
            ServerId serverId);

        /// <summary>
        /// Returns one drive view model synchronously for a share added under the given owner.
        /// </summary>
        IDriveViewModel AddNetworkShare(IViewModelBase owner);

        void UpdateInstalledCameras(
            IEnumerable<IDriveViewModel> drives,
            IEnumerable<DiscoveredCamera> selectedCameras,
            IEnumerable<CameraRecordingStorageInfoDto> installedCameras);

        void UpdateDriveSizes(IEnumerable<IDriveViewModel> drives);

        IEnumerable<CameraToInstall> GetCamerasToInstall(TimeSpan? daysToKeepRecordings);
    }
}
