/*
 * Reports the outcome of adding one camera: the address and name used, the host name, a
 * DeviceOperationResult, the device id and whether the camera has a default password.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Video.Cameras
{
    [DataContract]
    public class AddCameraResultDto : Dto 
    {
        /// <summary>
        /// Unlike AddCameraDto, this constructor passes no server id and so runs the parameterless
        /// Dto base constructor.
        /// </summary>
        public AddCameraResultDto (
            string address,
            string name,
            string hostName,
            DeviceOperationResult result,
            int deviceId,
            bool hasDefaultPassword
        )
        {
            Address = address;
            Name = name;
            HostName = hostName;
            Result = result;
            DeviceId = deviceId;
            HasDefaultPassword = hasDefaultPassword;
        }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string HostName { get; private set; }

        [DataMember]
        public DeviceOperationResult Result { get; private set; }

        [DataMember]
        public int DeviceId { get; private set; }

        [DataMember]
        public bool HasDefaultPassword { get; private set; }
    }
}
