/*
 * Presents one camera as a row of the media profiles list. It holds the camera's name, id, model,
 * high, medium and low profile view models and audio flags, and keeps the camera object for
 * privileges, sort name and device status. The constructor subscribes to the device's network and
 * maintenance status events, and each update re-raises property notifications so the computed
 * IsEnabled is read again.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Management.Common.Devices;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    internal class MediaProfileConfigurationsViewModel : ViewModelBase, IFilterable
    {
        /// <summary>
        /// Must be non-null with a non-null Device, since the constructor subscribes to its events
        /// directly.
        /// </summary>
        private readonly CameraDO camera;

        public MediaProfileConfigurationsViewModel(string cameraName, int cameraId, string cameraModel,
                                                MediaProfileViewModel highProfile,
                                                MediaProfileViewModel mediumProfile,
                                                MediaProfileViewModel lowProfile, CameraDO camera, bool isMicrophoneEnabled, bool isSpeakerEnabled)
        {
            this.camera = camera;
            CameraName = cameraName;
            CameraId = cameraId;
            CameraModel = cameraModel;
            HighProfile = highProfile;
            MediumProfile = mediumProfile;
            LowProfile = lowProfile;
            IsMicrophoneEnabled = isMicrophoneEnabled;
            IsSpeakerEnabled = isSpeakerEnabled;

            camera.Device.NetworkStatusUpdated += HandleNetworkStatusUpdated;
            camera.Device.MaintenanceStatusUpdated += HandleMaintenanceStatusUpdated;
        }

        public string CameraName { get; private set; }
        /// <summary>
        /// Taken from the camera object rather than the cameraName argument, so sorting and the
        /// displayed name come from separate sources.
        /// </summary>
        public ComparableName SortableCameraName { get { return camera.SortableName; } }
        public int CameraId { get; private set; }
        public string CameraModel { get; private set; }

        public MediaProfileViewModel HighProfile { get; private set; }
        public MediaProfileViewModel MediumProfile { get; private set; }
        public MediaProfileViewModel LowProfile { get; private set; }

        public DeviceDO Device { get { return camera.Device; } }
        public bool IsMicrophoneEnabled { get; private set; }
        public bool IsSpeakerEnabled { get; private set; }

        /// <summary>
        /// Determines if the row will be enabled/interactable in the list.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // All checks must hold. For example, with access granted and both statuses OK, a
                // camera with only LowProfile set is enabled, while one with all three profiles
                // null is not.
                return camera.UserPrivileges.HasAccess &&
                       (camera.Device.NetworkStatus == NetworkStatus.OK &&
                        camera.Device.MaintenanceStatus == MaintenanceStatus.OK &&
                        IsDeviceConfigurable(HighProfile, MediumProfile, LowProfile));
            }
        }

        /// <summary>
        /// Missing profiles appear as null entries in the returned array.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { CameraName, CameraModel, HighProfile, MediumProfile, LowProfile };
        }

        private void HandleMaintenanceStatusUpdated(object sender, System.EventArgs e)
        {
            // No single property is named here, so the whole set is refreshed, which covers
            // IsEnabled because it has no setter to raise its own notification.
            NotifyAllPropertiesChanged();
        }

        private void HandleNetworkStatusUpdated(object sender, System.EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        private static bool IsDeviceConfigurable(MediaProfileViewModel high, MediaProfileViewModel medium, MediaProfileViewModel low)
        {
            return (high != null) || (medium != null) || (low != null);
        }
    }
}
