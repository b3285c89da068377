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
		/// Get-only members can only be set in the constructor.
		/// </summary>
		[DataMember]
		public int CameraId { get; }

        [DataMember]
		public string CameraName { get; }
    }
}
