/*
 * Binds a button configuration, whose id is held by the ViewBindingDto base, to a camera, with an
 * Order value for sequencing.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling {

    [DataContract]
	public class ButtonCameraBindingDto : ViewBindingDto {

		public ButtonCameraBindingDto(int buttonConfigurationId, int cameraId, int order) : base(buttonConfigurationId) {
			CameraId = cameraId;
			Order = order;
		}

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public int Order { get; set; }
    }
}
