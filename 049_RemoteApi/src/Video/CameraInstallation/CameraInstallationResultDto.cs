/*
 * Pairs the add-camera result with the flags of the installation steps that failed, so one reply
 * reports both.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.CameraInstallation {

    [DataContract]
    public class CameraInstallationResultDto {

		public CameraInstallationResultDto(AddCameraResultDto addCameraResultDto, InstallationErrorCodesDto installationErrorCodes){
			AddCameraResultDto = addCameraResultDto;
			InstallationErrorCodes = installationErrorCodes;
		}

	    [DataMember]
		public AddCameraResultDto AddCameraResultDto { get; private set; }

        [DataMember]
		public InstallationErrorCodesDto InstallationErrorCodes { get; private set; }
    }
}
