using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.CameraInstallation {

	/// <summary>
	/// Identifies a camera that was installed on the given server.
	/// </summary>
	[DataContract]
	public class InstalledCameraDto : Dto {

		public InstalledCameraDto(Guid serverId, int cameraId, string cameraName) : base(serverId) {
			CameraId = cameraId;
			CameraName = cameraName;
		}

		/// <summary>
		/// Members can only be set in the constructor and by the serializer.
		/// </summary>
		[DataMember]
		public int CameraId { get; private set; }

        [DataMember]
		public string CameraName { get; private set; }
    }
}
