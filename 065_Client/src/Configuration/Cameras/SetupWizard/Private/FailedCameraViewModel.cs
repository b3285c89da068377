namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.UI.Mvvm;
    using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;
    using Client.Discovery.Private;
    using Client.Properties;

    /// <summary>
    /// A camera whose installation failed, with one reason for display: the first set flag in the
    /// order canceled, password, not added, not connected to a drive, VMD configuration, VMD
    /// installation, metadata.
    /// </summary>
    internal class FailedCameraViewModel : ViewModelBase, IFailedCameraViewModel, IFailedDeviceViewModel
    {
        private readonly InstallationErrorCodes installationErrorCodes;

        public FailedCameraViewModel(string name, string ipAddress, string serialNumber, InstallationErrorCodes installationErrorCodes)
        {
            this.installationErrorCodes = installationErrorCodes;
            Name = name;
            IpAddress = ipAddress;
            SerialNumber = serialNumber;
        }

        public string Name { get; }

        public string IpAddress { get; }

        public string SerialNumber { get; }

        /// <summary>
        /// The installation result names a camera by serial number only.
        /// </summary>
        public string MacAddress => null;

        public string Model => null;

        public ResultType ResultType { get; set; }

        public string Reason
        {
            get
            {
                if (installationErrorCodes.Canceled)
                {
                    return Resources.SetupWizard_ErrorReason_Canceled;
                }

                if (installationErrorCodes.FailedToSetCameraPassword)
                {
                    return Resources.SetupWizard_ErrorReason_SetCameraPasswordFailed;
                }

                if (installationErrorCodes.CameraNotAdded)
                {
                    return Resources.SetupWizard_ErrorReason_DeviceNotAdded;
                }

                if (installationErrorCodes.CameraNotConnectedToDrive)
                {
                    return Resources.SetupWizard_ErrorReason_Storages;
                }

                if (installationErrorCodes.GettingVmdConfigurationFailed)
                {
                    return Resources.SetupWizard_ErrorReason_GettingVmdConfigurationFailed;
                }

                if (installationErrorCodes.MotionDetectionConfigurationFailed)
                {
                    return Resources.SetupWizard_ErrorReason_MotionDetectionConfigurationFailed;
                }

                if (installationErrorCodes.VmdInstallationFailed)
                {
                    return Resources.SetupWizard_ErrorReason_VmdInstallationFailed;
                }

                if (installationErrorCodes.MetadataInstallationFailed)
                {
                    return Resources.SetupWizard_ErrorReason_MetadataInstallationFailed;
                }

                return Resources.SetupWizard_ErrorReason_Unknown;
            }
        }
    }
}
