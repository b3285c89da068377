using Client.Configuration.Discovery;
using Client.Discovery;
using InstallationResult = Client.Discovery.InstallationResult;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.SetupWizard.Private;
using WindowsClientApi.Video.CameraInstallation;
using RecordingType = WindowsClientApi.Video.CameraInstallation.RecordingType;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.SetupWizard
{
    /// <summary>
    /// Shared data that passes between wizard pages. Each page reads it on entry and writes to it
    /// on leaving.
    /// </summary>
    public class SetupWizardState
    {
        public SetupWizardState(ServerId serverId,RecordingType recordingType)
        {
            ServerId = serverId;
            RecordingType = recordingType;
            // Collections start empty rather than null, so pages can enumerate them before
            // anything is chosen.
            SelectedCameras = Enumerable.Empty<DiscoveredCamera>();
            SelectedDrives = Enumerable.Empty<DriveInfoData>();
            AddedNetworkDrives = Enumerable.Empty<DriveInfoData>();
            CamerasToInstall = Enumerable.Empty<CameraToInstall>();
            AlreadyInstalledCameras = Enumerable.Empty<CameraRecordingStorageInfoDto>();
            // Recordings are kept for 30 days unless a page changes the value.
            DaysToKeepRecordings = 30;            
        }

        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Null until the password page is left for the first time.
        /// </summary>
        public string Password { get; set; }

        public IEnumerable<DiscoveredCamera> SelectedCameras { get; set; }

        public IEnumerable<DriveInfoData> SelectedDrives { get; set; }

        public IEnumerable<DriveInfoData> AddedNetworkDrives { get; set; }

        public IEnumerable<CameraToInstall> CamerasToInstall { get; set; }

        /// <summary>
        /// Null means no installation has finished. CancelWizard uses this to decide whether to ask
        /// before closing.
        /// </summary>
        public InstallationResult InstallationResult { get; set; }

        public RecordingType RecordingType { get; set; }

        /// <summary>
        /// Number of days to keep recordings
        /// </summary>
        public int DaysToKeepRecordings { get; set; }

        /// <summary>
        /// Whether unlimited number of days to keep recordings is checked or not
        /// </summary>
        public bool IsUnlimitedDaysChecked { get; set; }

        /// <summary>
        /// List of cameras with recording storage already set.
        /// i.e. Aleady set in Device Manager- OT or re-install cam.
        /// </summary>
        public IEnumerable<CameraRecordingStorageInfoDto> AlreadyInstalledCameras { get; set; }
    }
}
