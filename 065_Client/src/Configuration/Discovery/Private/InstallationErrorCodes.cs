/*
 * Flag record describing which installation steps failed for one device. The ten-argument
 * constructor fills every failure flag. The single-argument constructor sets only EncryptingDisk,
 * so all other flags stay false.
 */
namespace Client.Configuration.Discovery.Private
{
	internal class InstallationErrorCodes
	{
		public InstallationErrorCodes(bool cancelled, bool cameraNotAdded, bool vmdInstallationFailed, bool gettingVmdConfigurationFailed, bool motionDetectionConfigurationFailed, bool captureFrequencyConfigurationFailed, bool failedToSetCameraPassword, bool failedToInstallMetadata, bool duplicateDevice, bool maxVideoSourcesReached)
		{
			Canceled = cancelled;
			CameraNotAdded = cameraNotAdded;
			VmdInstallationFailed = vmdInstallationFailed;
			GettingVmdConfigurationFailed = gettingVmdConfigurationFailed;
			MotionDetectionConfigurationFailed = motionDetectionConfigurationFailed;
			CaptureFrequencyConfigurationFailed = captureFrequencyConfigurationFailed;
			FailedToSetCameraPassword = failedToSetCameraPassword;
			FailedToInstallMetadata = failedToInstallMetadata;
			DuplicateDevice = duplicateDevice;
			MaxVideoSourcesReached = maxVideoSourcesReached;
		}

		/// <summary>
		/// Canceled, CaptureFrequencyConfigurationFailed, FailedToInstallMetadata, DuplicateDevice
		/// and MaxVideoSourcesReached have public setters and can be changed after construction.
		/// The remaining flags are fixed once the constructor has run.
		/// </summary>
		public bool Canceled { get; set; }
		public bool CameraNotAdded { get; private set; }
		public bool VmdInstallationFailed { get; private set; }
		public bool GettingVmdConfigurationFailed { get; private set; }
		public bool MotionDetectionConfigurationFailed { get; private set; }
		public bool CaptureFrequencyConfigurationFailed { get; set; }
		public bool FailedToSetCameraPassword { get; private set; }
		public bool FailedToInstallMetadata { get; set; }
		public bool DuplicateDevice { get; set; }
		public bool MaxVideoSourcesReached { get; set; }

		/// <summary>
		/// A recorder whose disk failed to be formatted/encrypted before it was added (disk formatting page).
		/// </summary>
		public InstallationErrorCodes(bool encryptingDisk)
		{
			// A record built this way has no flag that FailedDeviceViewModel.Reason tests, so it
			// reports the unknown reason there.
			EncryptingDisk = encryptingDisk;
		}

		public bool EncryptingDisk { get; }
	}
}
