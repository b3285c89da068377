/*
 * Describes one device that failed to install, for the wizard's result list. Name, addresses and
 * model are fixed at construction, while Reason turns the error flags into a single user-facing
 * message. Reason checks the flags in a fixed order and returns the first match; only when
 * CameraNotAdded is the first flag set does it look at the DeviceOperationResult for a more
 * precise text.
 */
namespace Client.Discovery.Private
{
    using Telvonex.UI.Mvvm;
    using Client.Discovery.Private.AddDevices.Wizard.Result;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.Devices;
    using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;

    internal class FailedDeviceViewModel : ViewModelBase, IFailedDeviceViewModel
    {
        private readonly DeviceOperationResult deviceOperationResult;
        private readonly InstallationErrorCodes installationErrorCodes;

        public FailedDeviceViewModel(string name, string ipAddress, string macAddress, string model, DeviceOperationResult deviceOperationResult, InstallationErrorCodes installationErrorCodes)
        {
            this.deviceOperationResult = deviceOperationResult;
            this.installationErrorCodes = installationErrorCodes;
            this.Name = name;
            this.IpAddress = ipAddress;
            this.MacAddress = macAddress;
            this.Model = model;
        }

        public string Name { get; }

        public string IpAddress { get; }

        public string MacAddress { get; }

        public string Model { get; }

        public ResultType ResultType { get; set; }

        /// <summary>
        /// Example: with both CameraNotAdded and VmdInstallationFailed set, the not-added branch
        /// wins because it is checked first, and Canceled beats every other flag.
        /// CaptureFrequencyConfigurationFailed is not checked, so a device with only that flag
        /// shows the unknown reason, as does a device with no flags set.
        /// </summary>
        public string Reason
        {
            get
            {
                if (this.installationErrorCodes.Canceled)
                {
                    return Resources.SetupWizard_ErrorReason_Canceled;
                }

                if (this.installationErrorCodes.FailedToSetCameraPassword)
                {
                    return Resources.SetupWizard_ErrorReason_SetCameraPasswordFailed;
                }

                if (this.installationErrorCodes.CameraNotAdded)
                {
                    return this.GetErrorFromDeviceOperationResult();
                }

                if (this.installationErrorCodes.CameraNotConnectedToDrive)
                {
                    return Resources.SetupWizard_ErrorReason_CameraNotConnectedToDrive;
                }

                if (this.installationErrorCodes.GettingVmdConfigurationFailed)
                {
                    return Resources.SetupWizard_ErrorReason_GettingVmdConfigurationFailed;
                }

                if (this.installationErrorCodes.MotionDetectionConfigurationFailed)
                {
                    return Resources.SetupWizard_ErrorReason_MotionDetectionConfigurationFailed;
                }

                if (this.installationErrorCodes.VmdInstallationFailed)
                {
                    return Resources.SetupWizard_ErrorReason_VmdInstallationFailed;
                }

                if (this.installationErrorCodes.FailedToInstallMetadata)
                {
                    return Resources.SetupWizard_ErrorReason_MetadataInstallationFailed;
                }

                return Resources.SetupWizard_ErrorReason_Unknown;
            }
        }

        /// <summary>
        /// Known operation results map to specific messages; any other value, including a
        /// successful one, falls back to the generic camera-not-added text.
        /// </summary>
        private string GetErrorFromDeviceOperationResult()
        {
            switch (this.deviceOperationResult)
            {
                case DeviceOperationResult.WrongCredentials:
                    return Resources.SetupWizard_ErrorReason_CredentialsMismatch;
                case DeviceOperationResult.DeviceAlreadyAdded:
                    return Resources.SetupWizard_ErrorReason_CameraAlreadyAdded;
                case DeviceOperationResult.ObsoleteFirmwareNotSupported:
                    return Resources.SetupWizard_ErrorReason_ObsoleteFirmwareVersion;
                case DeviceOperationResult.NotSupportedModel:
                    return Resources.SetupWizard_ErrorReason_NotSupportedModel;
                case DeviceOperationResult.MaxProfiles:
                    return Resources.SetupWizard_ErrorReason_MaxProfiles;
                case DeviceOperationResult.InvalidPtzConfiguration:
                    return Resources.SetupWizard_ErrorReason_InvalidPtzConfiguration;
                default:
                    return Resources.SetupWizard_ErrorReason_CameraNotAdded;
            }
        }
    }
}
