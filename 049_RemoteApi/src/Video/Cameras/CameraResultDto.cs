/*
 * Returns the result of a camera operation together with the camera's configuration, its device id
 * and whether it has a default password.
 */
using Telvonex.Core.Contracts;
using System.Runtime.Serialization;

using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Video.Cameras{
    [DataContract]
    public class CameraResultDto : Dto{

        [DataMember]
		public DeviceOperationResult Result{get; private set;}

        [DataMember]
		public CameraConfigDto CameraConfigDto{get; private set;}

        [DataMember]
		public int DeviceId { get; private set;}

        [DataMember]
		public bool HasDefaultPassword { get; private set;}

		public CameraResultDto(DeviceOperationResult result, CameraConfigDto cameraConfigDto, int deviceId, bool hasDefaultPassword) {
			Result = result;
			CameraConfigDto = cameraConfigDto;
			DeviceId = deviceId;
			HasDefaultPassword = hasDefaultPassword;
		}

        /// <summary>
        /// This three-argument form sets HasDefaultPassword to false.
        /// </summary>
        public CameraResultDto(DeviceOperationResult result, CameraConfigDto cameraConfigDto, int deviceId) : this(result, cameraConfigDto, deviceId, false){}

        private CameraResultDto(){}

    }
}
