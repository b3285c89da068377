/*
 * Carries the server's answer to a camera edit: ids and version, connection data, name, video
 * view, user name, host name and a DeviceOperationResult. The constructor fills everything except
 * DeviceConnection and Description, which stay null until a caller assigns them.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    ///     Holds the result of editing a camera.
    /// </summary>
    [DataContract]
    public class EditCameraResultDto : Dto
    {
        public EditCameraResultDto(int entityId, int entityVersion, int deviceId, string address, int port, 
                                   string name, VideoViewDto videoView, string userName, string hostName, DeviceOperationResult result)
        {
            EntityId = entityId;
            EntityVersion = entityVersion;
            DeviceId = deviceId;
            Address = address;
            Port = port;
            Name = name;
            VideoView = videoView;
            UserName = userName;
            HostName = hostName;
            Result = result;
        }

        [DataMember]
        public int EntityId { get; private set; }

        [DataMember]
        public int EntityVersion { get; private set; }

        [DataMember]
        public int DeviceId { get; private set; }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public VideoViewDto VideoView { get; private set; }

        [DataMember]
        public int Port { get; private set; }


        [DataMember]
        public string UserName { get; private set; }

  
        [DataMember]
        public string HostName { get; private set; }

        [DataMember]
        public DeviceOperationResult Result { get; private set; }

        /// <summary>
        /// Unlike the fields above, this and Description have public setters, so a complete result
        /// takes the constructor call followed by these two assignments.
        /// </summary>
        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
