/*
 * Identifies a drive whose installation failed by its root path, the only detail it carries.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.CameraInstallation {

    [DataContract]
    public class DriveInstallationErrorMessageDto {

		public DriveInstallationErrorMessageDto(string rootPath) {
			RootPath = rootPath;
		}

        [DataMember]
		public string RootPath { get; private set; }
    }
}
