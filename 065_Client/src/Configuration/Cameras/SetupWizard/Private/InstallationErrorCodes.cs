namespace Client.Configuration.Cameras.SetupWizard.Private
{
    /// <summary>
    /// The failure flags of one camera's installation, as the server reports them; several can be
    /// set at once, and FailedCameraViewModel.Reason reports the first in its order.
    /// </summary>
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
            bool failedToEnableMotionDetection,
            bool failedToSetCameraPassword,
            bool failedToEnableContinuousRecording,
            bool metadataInstallationFailed)
        {
            Canceled = cancelled;
            CameraNotAdded = cameraNotAdded;
            CameraNotConnectedToDrive = cameraNotConnectedToDrive;
            VmdInstallationFailed = vmdInstallationFailed;
            GettingVmdConfigurationFailed = gettingVmdConfigurationFailed;
            MotionDetectionConfigurationFailed = motionDetectionConfigurationFailed;
            CaptureFrequencyConfigurationFailed = captureFrequencyConfigurationFailed;
            FailedToEnableMotionDetection = failedToEnableMotionDetection;
            FailedToSetCameraPassword = failedToSetCameraPassword;
            FailedToEnableContinuousRecording = failedToEnableContinuousRecording;
            MetadataInstallationFailed = metadataInstallationFailed;
        }

        public bool Canceled { get; }

        public bool CameraNotAdded { get; }

        public bool CameraNotConnectedToDrive { get; }

        public bool VmdInstallationFailed { get; }

        public bool GettingVmdConfigurationFailed { get; }

        public bool MotionDetectionConfigurationFailed { get; }

        public bool CaptureFrequencyConfigurationFailed { get; }

        public bool FailedToEnableMotionDetection { get; }

        public bool FailedToSetCameraPassword { get; }

        public bool FailedToEnableContinuousRecording { get; }

        public bool MetadataInstallationFailed { get; }
    }
}
