/*
 * Holds a camera's editable configuration as kept on a server: how it is reached, its credentials,
 * its video view and flags about its state. The parameterless constructor and the
 * device-connection constructors all end in the main constructor. The device-connection forms
 * unpack a DeviceConnection and a DeviceCredentialsDto into the flat address, port, user name and
 * password fields, and also keep the originals. All properties have public setters, so any value
 * can be edited after construction.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.AssignIp;

namespace WindowsClientApi.Video.Cameras {

    [DataContract]
    public class CameraConfigDto : DBDto {

        /// <summary>
        /// serverId, id and version go to the DBDto base. Every other argument is stored as given,
        /// without checks.
        /// </summary>
        public CameraConfigDto(
            Guid serverId,
            int? id,
            int? version,

            int deviceId,

            string name,
            string model,
            string address,
            string hostName,
            int port,

            string userName,
            string password,
            bool isPasswordChanged,

            bool invalidCredentials,
            bool obsoleteFirmwareVersion,

            VideoViewDto videoView,
            int videoSourceCount,

            string macAddress,
            bool isEnabled,

            string interfaceId,
            NetworkSettingsDto networkSettings) : base(serverId, id, version) {

            DeviceId = deviceId;

            Name = name;
            Model = model;
            Address = address;
            HostName = hostName;
            Port = port;

            UserName = userName;
            Password = password;
            IsPasswordChanged = isPasswordChanged;

            InvalidCredentials = invalidCredentials;
            ObsoleteFirmwareVersion = obsoleteFirmwareVersion;

            VideoView = videoView;
            VideoSourceCount = videoSourceCount;

            MacAddress = macAddress;
            IsEnabled = isEnabled;

            InterfaceId = interfaceId;
            NetworkSettings = networkSettings;
        }

        /// <summary>
        /// Defaults for a new camera: no server, id or version, empty strings, a null host name,
        /// port 80, one video source and enabled. Interface id and network settings are null. These
        /// defaults apply only when the object is built in code, not when it is deserialized.
        /// </summary>
        public CameraConfigDto() : this(
            Guid.Empty,
            null,
            null,
            0,
            String.Empty,
            String.Empty,
            String.Empty,
            null,
            80,
            String.Empty,
            String.Empty,
            false,
            false,
            false,
            null,
            1,
            String.Empty,
            true,
            null,
            null) {}

        /// <summary>
        /// The configuration of the device-connection generation: how the device is reached and its
        /// credentials instead of address, port, user name and password.
        /// </summary>
        public CameraConfigDto(
            WindowsClientApi.DeviceHandling.Devices.DeviceConnection deviceConnection,
            WindowsClientApi.DeviceHandling.Devices.DeviceCredentialsDto deviceCredentialsDto,
            bool isCredentialsChanged,
            Guid serverId,
            int? id,
            int? version,
            int deviceId,
            string name,
            string description,
            string model,
            bool invalidCredentials,
            bool obsoleteFirmwareVersion,
            VideoViewDto videoView,
            int videoSourceCount,
            string macAddress,
            bool isEnabled)
            : this(serverId, id, version, deviceId, name, model, deviceConnection?.MainAddress, deviceConnection?.Hostname, deviceConnection?.MainPort ?? 0,
                   deviceCredentialsDto?.Username, deviceCredentialsDto?.Password, isCredentialsChanged, invalidCredentials, obsoleteFirmwareVersion,
                   videoView, videoSourceCount, macAddress, isEnabled, null, null)
        {
            // The chained call has already flattened the inputs. A null deviceConnection gives a
            // null Address and HostName and Port 0, and a null deviceCredentialsDto gives a null
            // UserName and Password. isCredentialsChanged also fills IsPasswordChanged, so both
            // flags start equal. InterfaceId and NetworkSettings are null here.
            DeviceConnection = deviceConnection;
            DeviceCredentialsDto = deviceCredentialsDto;
            IsCredentialsChanged = isCredentialsChanged;
            Description = description;
        }

        /// <summary>
        /// The same, with the device's network settings and API mode (the older camera cache's form).
        /// </summary>
        public CameraConfigDto(
            WindowsClientApi.DeviceHandling.Devices.DeviceConnection deviceConnection,
            WindowsClientApi.DeviceHandling.Devices.DeviceCredentialsDto deviceCredentialsDto,
            bool isCredentialsChanged,
            Guid serverId,
            int? id,
            int? version,
            int deviceId,
            string name,
            string description,
            string model,
            bool invalidCredentials,
            bool obsoleteFirmwareVersion,
            VideoViewDto videoView,
            int videoSourceCount,
            string macAddress,
            bool isEnabled,
            NetworkSettingsDto networkSettings,
            WindowsClientApi.DeviceHandling.Devices.ApiModeDto apiMode)
            : this(deviceConnection, deviceCredentialsDto, isCredentialsChanged, serverId, id, version, deviceId, name, description, model,
                   invalidCredentials, obsoleteFirmwareVersion, videoView, videoSourceCount, macAddress, isEnabled)
        {
            // Runs after the chained constructor has left NetworkSettings null, so this is what
            // fills it. No other constructor sets ApiModeDto.
            NetworkSettings = networkSettings;
            ApiModeDto = apiMode;
        }

        /// <summary>
        /// In the device-connection forms these two duplicate the flat fields below. As plain
        /// properties, editing one side later doesn't update the other.
        /// </summary>
        [DataMember]
        public WindowsClientApi.DeviceHandling.Devices.DeviceConnection DeviceConnection { get; set; }

        [DataMember]
        public WindowsClientApi.DeviceHandling.Devices.DeviceCredentialsDto DeviceCredentialsDto { get; set; }

        [DataMember]
        public bool IsCredentialsChanged { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public WindowsClientApi.DeviceHandling.Devices.ApiModeDto ApiModeDto { get; set; }

        [DataMember]
        public int DeviceId { get; set; }

        [DataMember]
        public string Name {get; set;}

        [DataMember]
        public string Model {get; set;}

        [DataMember]
		public string Address {get; set;}

        [DataMember]
		public string HostName {get; set;}

        /// <summary>
        /// Port defaults to 80 in the parameterless constructor. It is 0 when a device-connection
        /// form gets a null connection, and otherwise takes MainPort, so MainPort 443 gives Port
        /// 443.
        /// </summary>
        [DataMember]
		public int Port {get; set;}


        [DataMember]
		public string UserName {get; set;}

        [DataMember]
		public string Password {get; set;}

        [DataMember]
		public bool IsPasswordChanged {get; set;}


        [DataMember]
		public bool InvalidCredentials {get; set;}
        
        [DataMember]
		public bool ObsoleteFirmwareVersion {get; set;}


        [DataMember]
		public VideoViewDto VideoView {get; set;}

        /// <summary>
        /// Defaults to 1; nothing here keeps the count positive.
        /// </summary>
        [DataMember]
		public int VideoSourceCount {get; set;}


        [DataMember]
		public string MacAddress {get; set;}

        [DataMember]
		public bool IsEnabled {get; set;}

        [DataMember]
		public string InterfaceId {get; set;}

        [DataMember]
		public NetworkSettingsDto NetworkSettings {get; set;}
    }
}
