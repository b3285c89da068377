/*
 * Reports an installation outcome in one of three shapes: the unexpected-finish flag alone, that
 * flag with a drive error message, or a camera installation result.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.CameraInstallation {

    [DataContract]
    public class InstallationResultDto {

        public InstallationResultDto(bool isInstallationUnexpectedlyFinished){
            IsInstallationUnexpectedlyFinished = isInstallationUnexpectedlyFinished;
        }

        /// <summary>
        /// Chains to the flag-only form, then adds the drive error. CameraInstallationResultDto
        /// stays null.
        /// </summary>
        public InstallationResultDto(bool isInstallationUnexpectedlyFinished, DriveInstallationErrorMessageDto driveInstallationErrorMessageDto) : this(isInstallationUnexpectedlyFinished){
        	DriveInstallationErrorMessageDto = driveInstallationErrorMessageDto;
        }

        /// <summary>
        /// This form leaves IsInstallationUnexpectedlyFinished false and the drive message null.
        /// </summary>
        public InstallationResultDto(CameraInstallationResultDto cameraInstallationResultDto){

        	CameraInstallationResultDto = cameraInstallationResultDto;
        }

        private InstallationResultDto(){}

        [DataMember]
		public bool IsInstallationUnexpectedlyFinished {get; private set;}

        [DataMember]
        public CameraInstallationResultDto CameraInstallationResultDto {get; private set;}

        [DataMember]
        public DriveInstallationErrorMessageDto DriveInstallationErrorMessageDto {get; private set;}
    }
}
