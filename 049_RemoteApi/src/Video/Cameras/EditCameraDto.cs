/*
 * Carries one camera edit to the server, tagged with the server id through the Dto base
 * constructor. Both constructors fill the same flat properties. The second takes a
 * DeviceConnection and a DeviceCredentialsDto, passes their parts into the first by chaining, and
 * then also keeps the whole connection and a description. All setters are private, so an instance
 * is fixed once built, apart from what the serializer writes.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    ///     Holds the information needed to communicate which camera to edit.
    /// </summary>
    [DataContract]
    public class EditCameraDto : Dto
    {
        /// <summary>
        /// Called directly, this constructor leaves DeviceConnection and Description null. The
        /// connection-based constructor runs this body first and sets those two afterwards.
        /// </summary>
        public EditCameraDto(Guid serverId, int entityId, int entityVersion, int deviceId, string macAddress, string address, int port,
                             VideoViewDto videoView, string name, bool isEnabled, string userName, string password, bool isPasswordEdited, string interfaceId)
            : base(serverId)
        {
            EntityId = entityId;
            EntityVersion = entityVersion;
            DeviceId = deviceId;
            MacAddress = macAddress;
            Address = address;
            Port = port;
            VideoView = videoView;
            Name = name;
            IsEnabled = isEnabled;
            UserName = userName;
            Password = password;
            // In the connection-based path this flag receives isCredentialsChanged, while UserName
            // and Password come from the credentials object and are null when that object is null.
            IsPasswordEdited = isPasswordEdited;   
            InterfaceId = interfaceId;
        }

        /// <summary>
        /// The edit of the device-connection generation: the connection and credentials instead of
        /// address, port, user name and password.
        /// </summary>
        public EditCameraDto(WindowsClientApi.DeviceHandling.Devices.DeviceConnection deviceConnection,
                             WindowsClientApi.DeviceHandling.Devices.DeviceCredentialsDto deviceCredentials, bool isCredentialsChanged,
                             Guid serverId, int entityId, int entityVersion, int deviceId, string macAddress, VideoViewDto videoView,
                             string name, string description, bool isEnabled)
            : this(serverId, entityId, entityVersion, deviceId, macAddress, deviceConnection?.MainAddress, deviceConnection?.MainPort ?? 0,
                   videoView, name, isEnabled, deviceCredentials?.Username, deviceCredentials?.Password, isCredentialsChanged, null)
        {
            // By this point the chained call has already copied MainAddress and MainPort into
            // Address and Port, so the connection travels both split up and whole. A null
            // connection gives Address null and Port 0.
            DeviceConnection = deviceConnection;
            Description = description;
        }

        [DataMember]
        public int EntityId { get; private set; }

        [DataMember]
        public int EntityVersion { get; private set; }

        [DataMember]
        public int DeviceId { get; private set; }

        [DataMember]
        public string MacAddress { get; private set; }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public int Port { get; private set; }

        [DataMember]
        public VideoViewDto VideoView { get; private set; }

        [DataMember]
        public string Name { get; private set; }
        
        [DataMember]
        public bool IsEnabled { get; private set; }
        
        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string Password { get; private set; }

        [DataMember]
        public bool IsPasswordEdited { get; private set; }

        /// <summary>
        /// Always null when the connection-based constructor is used, because it passes null here.
        /// </summary>
        [DataMember]
        public string InterfaceId { get; private set;  }

        [DataMember]
        public WindowsClientApi.DeviceHandling.Devices.DeviceConnection DeviceConnection { get; private set; }

        [DataMember]
        public string Description { get; private set; }

    }
}
