/*
 * Device data contracts built around a configurable device form. The form carries either separate
 * address, port, user name and password or, in its newer shape, a DeviceConnection with
 * DeviceCredentialsDto. Alongside it are an operation result that wraps such a form and a full
 * device record with video views and network settings. Constructors store values without checks.
 * Members that the chosen constructor leaves out keep their type defaults.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.AssignIp;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.DeviceHandling.Devices.Obsolete {
    /// <summary>
    /// Holds both the flat fields and the connection/credentials pair. Which group gets filled
    /// depends on the constructor used, and the other group keeps its defaults.
    /// </summary>
    [DataContract]
    public class ConfigurableDeviceDto : DBDto {
        /// <summary>
        /// With all optional arguments left out, it gives port 80, API mode Vapix, network status
        /// Ok and maintenance Inactive. DeviceConnection and DeviceCredentialsDto stay null, and
        /// IsCredentialsChanged stays false.
        /// </summary>
        public ConfigurableDeviceDto(
            System.Guid serverId,
            int? id = null,
            int? version = null,
            string address = null,
            int port = 80,
            string interfaceId = null,
            string model = null,
            string manufacturer = null,
            ApiModeDto apiMode = ApiModeDto.Vapix,
            string macAddress = null,
            string userName = null,
            string password = null,
            bool isPasswordChanged = false,
            bool hasDefaultPassword = false,
            NetworkStatus networkStatus = NetworkStatus.Ok,
            MaintenanceStatus maintenanceStatus = MaintenanceStatus.Inactive,
            System.Guid clientTag = default(System.Guid)) : base(serverId, id, version) {
            Address = address;
            Port = port;
            Model = model;
            Manufacturer = manufacturer;
            ApiMode = apiMode;
            MacAddress = macAddress;
            UserName = userName;
            Password = password;
            IsPasswordChanged = isPasswordChanged;
            HasDefaultPassword = hasDefaultPassword;
            InterfaceId = interfaceId;
            NetworkStatus = networkStatus;
            MaintenanceStatus = maintenanceStatus;
            ClientTag = clientTag;
        }

        /// <summary>
        /// Same as the constructor above with ServerGuid as the server id, passing every argument
        /// on in the same order.
        /// </summary>
        public ConfigurableDeviceDto(
            int? id = null,
            int? version = null,
            string address = null,
            int port = 80,
            string interfaceId = null,
            string model = null,
            string manufacturer = null,
            ApiModeDto apiMode = ApiModeDto.Vapix,
            string macAddress = null,
            string userName = null,
            string password = null,
            bool isPasswordChanged = false,
            bool hasDefaultPassword = false,
            NetworkStatus networkStatus = NetworkStatus.Ok,
            MaintenanceStatus maintenanceStatus = MaintenanceStatus.Inactive,
            System.Guid clientTag = default(System.Guid)):this(ServerGuid, id, version, address, port, interfaceId, model, manufacturer, apiMode, macAddress, userName, password, isPasswordChanged, hasDefaultPassword, networkStatus, maintenanceStatus, clientTag){}

        /// <summary>
        /// The newer device pages' form: the whole connection and the credentials in place of address, port, user name
        /// and password.
        /// </summary>
        public ConfigurableDeviceDto(
            System.Guid serverId,
            DeviceConnection deviceConnection,
            DeviceCredentialsDto deviceCredentialsDto,
            int? id,
            int? version,
            string model,
            string manufacturer,
            ApiModeDto apiMode,
            string macAddress,
            bool isCredentialsChanged,
            bool hasDefaultPassword,
            NetworkStatus networkStatus,
            MaintenanceStatus maintenanceStatus) : base(serverId, id, version) {
            // Address, UserName, Password and InterfaceId stay null here. Port stays 0 rather than
            // the 80 the other constructors default to. IsPasswordChanged stays false, with
            // IsCredentialsChanged set instead.
            DeviceConnection = deviceConnection;
            DeviceCredentialsDto = deviceCredentialsDto;
            Model = model;
            Manufacturer = manufacturer;
            ApiMode = apiMode;
            MacAddress = macAddress;
            IsCredentialsChanged = isCredentialsChanged;
            HasDefaultPassword = hasDefaultPassword;
            NetworkStatus = networkStatus;
            MaintenanceStatus = maintenanceStatus;
        }

        /// <summary>
        /// Sets nothing, so every member keeps its type default, and only code inside the class can
        /// call it.
        /// </summary>
        private ConfigurableDeviceDto() { }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public int Port { get; set; }

        [DataMember]
        public ApiModeDto ApiMode { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool IsPasswordChanged { get; set; }

        /// <summary>
        /// Has a private setter, unlike its neighbours, so only the constructors set it.
        /// </summary>
        [DataMember]
        public bool HasDefaultPassword { get; private set; }

        [DataMember]
        public string InterfaceId { get; set; }

        [DataMember]
        public NetworkStatus NetworkStatus { get; set; }

        [DataMember]
        public MaintenanceStatus MaintenanceStatus { get; set; }

        [DataMember]
        public System.Guid ClientTag { get; set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }

        [DataMember]
        public DeviceCredentialsDto DeviceCredentialsDto { get; set; }

        [DataMember]
        public bool IsCredentialsChanged { get; set; }

        /// <summary>
        /// No constructor sets IsOffline or SerialNumber, so they stay false and null until
        /// assigned.
        /// </summary>
        [DataMember]
        public bool IsOffline { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

    }

    /// <summary>
    /// IsSuccessful and Result are stored as given, and neither is derived from the other, so the
    /// sender has to keep them consistent.
    /// </summary>
    [DataContract]
    public class DeviceOperationResultDto : Dto {

        public DeviceOperationResultDto(System.Guid serverId, ConfigurableDeviceDto device, bool isSuccessful, DeviceOperationResult result) : base(serverId) {
            Device = device;
            IsSuccessful = isSuccessful;
            Result = result;
        }

        [DataMember]
        public ConfigurableDeviceDto Device { get; private set; }

        [DataMember]
        public bool IsSuccessful { get; private set; }
        [DataMember]
        public DeviceOperationResult Result { get; private set; }
    }

    [DataContract]
    public class DeviceDto : DBDto {

        public DeviceDto(int? id, int? version, string model, string manufacturer, ProductType productType, string address, string hostName, int port, string userName, string password, IReadOnlyList<VideoViewDto> videoViews, int videoSourceCount, int viewCount, string macAddress, string firmwareVersion, string linkAddress, NetworkSettingsDto networkSettings, NetworkStatus networkStatus, MaintenanceStatus maintenanceStatus) {
            // Sets Id and Version itself instead of passing them to a DBDto constructor, so the
            // base's parameterless constructor runs first.
            Id = id;
            Version = version;

            Model = model;
            Manufacturer = manufacturer;
            ProductType = productType;
            Address = address;
            HostName = hostName;
            Port = port;
            UserName = userName;
            Password = password;
            VideoViews = videoViews;
            VideoSourceCount = videoSourceCount;
            ViewCount = viewCount;
            MacAddress = macAddress;
            FirmwareVersion = firmwareVersion;
            LinkAddress = linkAddress;
            NetworkSettings = networkSettings;
            NetworkStatus = networkStatus;
            MaintenanceStatus = maintenanceStatus;
        }

        [DataMember]
        public string Model { get; private set; }

        [DataMember]
        public string Manufacturer { get; private set; }

        [DataMember]
        public ProductType ProductType { get; private set; }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public string HostName { get; private set; }

        [DataMember]
        public int Port { get; private set; }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string Password { get; private set; }

        /// <summary>
        /// Stored as given. VideoSourceCount and ViewCount are separate arguments, not counted from
        /// this list, so they can differ from its length.
        /// </summary>
        [DataMember]
        public IReadOnlyList<VideoViewDto> VideoViews { get; private set; }

        [DataMember]
        public int VideoSourceCount { get; private set; }

        [DataMember]
        public int ViewCount { get; private set; }

        [DataMember]
        public string MacAddress { get; private set; }

        [DataMember]
        public NetworkSettingsDto NetworkSettings { get; private set; }

        [DataMember]
        public string FirmwareVersion { get; private set; }

        [DataMember]
        public string LinkAddress { get; private set; }

        [DataMember]
        public NetworkStatus NetworkStatus { get; set; }

        [DataMember]
        public MaintenanceStatus MaintenanceStatus { get; set; }

        // The members below are the ones the client's camera cache reads (Client.Common.Cameras.Data.DtoDOConverter).
        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }

        [DataMember]
        public WindowsClientApi.Services.OnScreenControl.FeatureGroupDto OnScreenControls { get; set; }

        /// <summary>
        /// ApiMode, DeviceConnection and OnScreenControls are outside the constructor and stay null
        /// or default until assigned.
        /// </summary>
        [DataMember]
        public ApiModeDto ApiMode { get; set; }

    }
}
