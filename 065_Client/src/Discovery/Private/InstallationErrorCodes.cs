/*
 * Carries the failure flags of one device's installation, one boolean per kind of failure, each
 * taken from the constructor argument of the same meaning; FailedDeviceViewModel reads them in
 * priority order to pick its message.
 */
namespace Client.Discovery.Private
{
    internal class InstallationErrorCodes
    {
        public InstallationErrorCodes(
            bool cancelled,
            bool cameraNotAdded,
            bool cameraNotConnectedToDrive,
            bool vmdInstallationFailed,
            bool gettingVmdConfigurationFailed,
            bool motionDetectionConfigurationFailed,
            bool captureFrequencyConfigurationFailed,
            bool failedToSetCameraPassword,
            bool failedToInstallMetadata)
        {
            this.Canceled = cancelled;
            this.CameraNotAdded = cameraNotAdded;
            this.CameraNotConnectedToDrive = cameraNotConnectedToDrive;
            this.VmdInstallationFailed = vmdInstallationFailed;
            this.GettingVmdConfigurationFailed = gettingVmdConfigurationFailed;
            this.MotionDetectionConfigurationFailed = motionDetectionConfigurationFailed;
            this.CaptureFrequencyConfigurationFailed = captureFrequencyConfigurationFailed;
            this.FailedToSetCameraPassword = failedToSetCameraPassword;
            this.FailedToInstallMetadata = failedToInstallMetadata;
        }

        /// <summary>
        /// Canceled, CaptureFrequencyConfigurationFailed and FailedToInstallMetadata can still be
        /// changed after construction; the other flags are fixed once the object is built.
        /// </summary>
        public bool Canceled { get; set; }

        public bool CameraNotAdded { get; private set; }

        public bool CameraNotConnectedToDrive { get; private set; }

        public bool VmdInstallationFailed { get; private set; }

        public bool GettingVmdConfigurationFailed { get; private set; }

        public bool MotionDetectionConfigurationFailed { get; private set; }

        public bool CaptureFrequencyConfigurationFailed { get; set; }

        public bool FailedToSetCameraPassword { get; private set; }

        public bool FailedToInstallMetadata { get; set; }
    }
}
