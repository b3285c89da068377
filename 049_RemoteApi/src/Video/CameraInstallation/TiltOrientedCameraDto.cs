/*
 * Describes one camera view taken from a tilt-oriented device: the device, its view-area name, its
 * video source number, and whether the camera is already in the database.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.CameraInstallation {

    [DataContract]
    public class TiltOrientedCameraDto {

		public TiltOrientedCameraDto(TiltOrientedDeviceDto tiltOrientedDeviceDto, string viewAreaName, int videoSource, bool isAddedToDatabase) {
			IsAddedToDatabase = isAddedToDatabase;
			VerifiedDevice = tiltOrientedDeviceDto;
			ViewAreaName = viewAreaName;
			VideoSource = videoSource;
		}

        [DataMember]
		public bool IsAddedToDatabase { get; private set; } = false;
		
        [DataMember]
		public TiltOrientedDeviceDto VerifiedDevice { get; private set; }
		
        [DataMember]
		public string ViewAreaName { get; private set; }
		
        [DataMember]
		public int VideoSource { get; private set; }
    }
}
