using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Video.CameraInstallation {

    /// <summary>
    /// Result of trying to add one camera, with the address and names used.
    /// </summary>
    [DataContract]
    public class AddCameraResultDto : Dto {

        public AddCameraResultDto(
            string address,
            string name,
            string hostName,
            string macAddress,
            DeviceOperationResult result) {

            Address = address;
            Name = name;
            HostName = hostName;
            MacAddress = macAddress;
            Result = result;
            // Repeats the assignment made above with the same value, so it has no effect.
            MacAddress = macAddress;
        }

        [DataMember]
        public string Address { get; private set; }


        [DataMember]
        public string Name { get; private set; }


        [DataMember]
        public string HostName { get; private set; }


        [DataMember]
        public string MacAddress { get; private set; }


        [DataMember]
        public DeviceOperationResult Result { get; private set; }


        /// <summary>
        /// The camera's serial number, when the server reports it (the setup wizard lists failed cameras by it).
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }

        // What the newer add-device wizard reads back: the model, the view the camera was made from and the ids the
        // server gave the new device and camera.
        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string VideoViewToken { get; set; }

        [DataMember]
        public int? DeviceId { get; set; }

        [DataMember]
        public int? CameraId { get; set; }
    }
}
