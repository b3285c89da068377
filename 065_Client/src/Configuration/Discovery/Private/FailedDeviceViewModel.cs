/*
 * Row model for a device that failed during the add-device flow. It holds the device's identifying
 * text together with two failure sources: an InstallationErrorCodes record and a
 * DeviceOperationResult. Reason turns these into one localized message. It checks the error flags
 * in a fixed priority and only consults the operation result when the camera was not added.
 * ResultType is left for the caller to set after construction.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private
{
	internal class FailedDeviceViewModel : ViewModelBase, IFailedDeviceViewModel
	{
		private readonly DeviceOperationResult deviceOperationResult;
		private readonly InstallationErrorCodes installationErrorCodes;

		public FailedDeviceViewModel(string name, string ipAddress, string macAddress, string model, DeviceOperationResult deviceOperationResult, InstallationErrorCodes installationErrorCodes)
		{
			this.deviceOperationResult = deviceOperationResult;
			this.installationErrorCodes = installationErrorCodes;
			Name = name;
			IpAddress = ipAddress;
			MacAddress = macAddress;
			Model = model;
		}
		public string Name { get; }
		public string IpAddress { get; }
		public string MacAddress { get; }
		public string Model { get; }
		public ResultType ResultType { get; set; }

		/// <summary>
		/// Flags are tested in order and the first match wins. For example, a record with both
		/// Canceled and DuplicateDevice set reports the canceled text. A record with no checked
		/// flag set falls through to the unknown reason.
		/// </summary>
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

				if (installationErrorCodes.DuplicateDevice)
				{
					return Resources.SetupWizard_ErrorReason_DuplicateDevice;
				}

				// Only this branch uses deviceOperationResult, so an operation result has no
				// effect on Reason unless CameraNotAdded is set and none of the earlier flags are.
				if (installationErrorCodes.CameraNotAdded)
				{
					return GetErrorFromDeviceOperationResult();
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

				if (installationErrorCodes.FailedToInstallMetadata)
				{
					return Resources.SetupWizard_ErrorReason_MetadataInstallationFailed;
				}

				return Resources.SetupWizard_ErrorReason_Unknown;
			}
		}

		/// <summary>
		/// IsDuplicate reads the flag directly, so it can be true even when Reason shows the
		/// canceled or camera-password message.
		/// </summary>
		public bool IsDuplicate => installationErrorCodes.DuplicateDevice;
		/// <summary>
		/// Maps each recognised operation result to a specific message. Any value not listed here,
		/// for example a success value, falls to the generic device-not-added text.
		/// </summary>
		private string GetErrorFromDeviceOperationResult()
		{
			switch (deviceOperationResult)
			{
				case DeviceOperationResult.CredentialsMismatch:
					return Resources.SetupWizard_ErrorReason_CredentialsMismatch;
				case DeviceOperationResult.DeviceAlreadyAdded:
					return Resources.SetupWizard_ErrorReason_DeviceAlreadyAdded;
				case DeviceOperationResult.DeviceObsoleteFirmware:
					return Resources.SetupWizard_ErrorReason_ObsoleteFirmwareVersion;
				case DeviceOperationResult.UnsupportedModel:
					return Resources.SetupWizard_ErrorReason_NotSupportedModel;
				case DeviceOperationResult.MaxProfilesReached:
					return Resources.SetupWizard_ErrorReason_MaxProfiles;
				case DeviceOperationResult.InvalidPtzConfiguration:
					return Resources.SetupWizard_ErrorReason_InvalidPtzConfiguration;
				case DeviceOperationResult.FailedToAssociateStorage:
					return Resources.SetupWizard_ErrorReason_FailedToAssociateStorage;
				case DeviceOperationResult.AuthenticationBlocked:
					return Resources.BruteForceProtectionTriggered_Description;
				case DeviceOperationResult.UserSetupRequired:
					return Resources.Device_UserSetupRequired;
				case DeviceOperationResult.UnsupportedApiMode:
					return Resources.SetupWizard_ApiModeMismatch;
				case DeviceOperationResult.MaxiVideoSourcesUsed:
					return Resources.Camera_OperationResult_MaximumVideoSourcesReached;
				case DeviceOperationResult.FailedToConfigureNtp:
					return Resources.Device_OperationResult_FailedToConfigureNtp;
				case DeviceOperationResult.FailedToFormatDisk:
					return Resources.SetupWizard_ErrorReason_FailedToFormatDisk;
				case DeviceOperationResult.InvalidPassphrase:
					return Resources.SetupWizard_ErrorReason_InvalidDiskEncryptionPassphrase;
				case DeviceOperationResult.MotionDetectionConfigurationFailed:
					return Resources.SetupWizard_ErrorReason_MotionDetectionConfigurationFailed;
				case DeviceOperationResult.ProfileConfigurationFailed:
					return Resources.SetupWizard_ErrorReason_ProfileConfigurationFailed;
				default:
					return Resources.SetupWizard_ErrorReason_DeviceNotAdded;
			}
		}
	}
}
