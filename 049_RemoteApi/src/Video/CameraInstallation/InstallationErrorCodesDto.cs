/*
 * Holds one flag per installation step that can fail, and every flag starts false. Nothing makes
 * the flags exclusive, so several can be true at once.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.CameraInstallation {
    [DataContract]
    public class InstallationErrorCodesDto {

        /// <summary>
        /// These initializers run only when the type is constructed in code. A deserialized
        /// instance still reads false for a missing member, since false is bool's default.
        /// </summary>
        [DataMember]
    	public bool Canceled { get; set; } = false;

        [DataMember]
    	public bool CameraNotAdded { get; set; } = false;

        [DataMember]
    	public bool CameraNotConnectedToDrive { get; set; } = false;

        [DataMember]
    	public bool VmdInstallationFailed { get; set; } = false;

        [DataMember]
    	public bool GettingVmdConfigurationFailed { get; set; } = false;

        [DataMember]
    	public bool MotionDetectionConfigurationFailed { get; set; } = false;

        [DataMember]
    	public bool CaptureFrequencyConfigurationFailed { get; set; } = false;

        [DataMember]
    	public bool FailedToSetCameraPassword { get; set; } = false;

        [DataMember]
    	public bool MetadataInstallationFailed { get; set; } = false;

        [DataMember]
        public bool FailedToEnableMotionDetection { get; set; } = false;

        [DataMember]
        public bool FailedToEnableContinuousRecording { get; set; } = false;

        // What the newer add-device wizard reads.
        [DataMember]
        public bool DuplicateDevice { get; set; } = false;

        [DataMember]
        public bool MaxVideoSourcesReached { get; set; } = false;

    }
}
