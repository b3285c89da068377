/*
 * Data contracts exchanged with the server for adding, editing and removing devices and auxiliary
 * devices, describing audio devices, listing manageable devices, and announcing device changes.
 * Request types pass a server id to the Dto base, while result and event types carry the outcome
 * and echo the values they concern. Many types have two constructor shapes. The older one takes
 * contact info or flat fields, and the newer one takes a DeviceConnection with
 * DeviceCredentialsDto. Members that a constructor does not set keep their type defaults. Several
 * members sit outside the constructors and are filled by assignment after construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace WindowsClientApi.DeviceHandling.Devices {

    /// <summary>
    /// Request to add one device: where to reach it, which API mode to use, its MAC address and the
    /// security mode it requires.
    /// </summary>
    [DataContract]
    public class AddDeviceRequestDto : Dto {
        /// <summary>
        /// serverId goes to the Dto base, and the other values are stored as given without checks,
        /// null included.
        /// </summary>
        public AddDeviceRequestDto(Guid serverId, ContactInfoDto contactInfoDto, ApiModeDto apiMode, string macAddress, RequiredSecurityMode requiredSecurityMode) : base(serverId) {
            ContactInfoDto = contactInfoDto;
            ApiMode = apiMode;
            MacAddress = macAddress;
            RequiredSecurityMode = requiredSecurityMode;
        }

        [DataMember]
        public ContactInfoDto ContactInfoDto { get; private set; }
        [DataMember]
        public ApiModeDto ApiMode { get; private set; }
        [DataMember]
        public string MacAddress { get; private set; }
        [DataMember]
        public RequiredSecurityMode RequiredSecurityMode { get; private set; }
    }

    /// <summary>
    /// Repeats the request's contact info, API mode and MAC address beside the outcome, which lets
    /// a result be matched to its request. Unlike the request, it passes no server id to the base.
    /// </summary>
    [DataContract]
    public class AddDeviceResultDto : Dto {
        /// <summary>
        /// Fills every member except Name and DisplayAddress, which stay null until they are
        /// assigned.
        /// </summary>
        public AddDeviceResultDto(DeviceOperationResult result, EntityDto device, ContactInfoDto contactInfoDto, ApiModeDto apiMode, string macAddress, string model, string manufacturer, bool hasDefaultPassword) {
            Result = result;
            Device = device;
            ContactInfoDto = contactInfoDto;
            ApiMode = apiMode;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
            HasDefaultPassword = hasDefaultPassword;
        }

        [DataMember]
        public DeviceOperationResult Result { get; private set; }
        [DataMember]
        public EntityDto Device { get; private set; }
        [DataMember]
        public ContactInfoDto ContactInfoDto { get; private set; }
        [DataMember]
        public ApiModeDto ApiMode { get; private set; }
        [DataMember]
        public string MacAddress { get; private set; }
        [DataMember]
        public string Model { get; private set; }
        [DataMember]
        public string Manufacturer { get; private set; }
        [DataMember]
        public bool HasDefaultPassword { get; private set; }

        // What the newer add-device wizard's result page shows for a device that was not added.
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string DisplayAddress { get; set; }
    }

    /// <summary>
    /// Change notification pairing the affected devices with the kind of database modification.
    /// </summary>
    [DataContract]
    public class DevicesChangedEventArgs : ServerEventArgs {

        public DevicesChangedEventArgs(IEnumerable<ManageableDeviceDto> devices, DatabaseModification modification) {
            // Only this event type rejects a null sequence, so handlers can enumerate Devices
            // without a null test. An empty sequence is accepted.
            if (devices == null) {
                throw new ArgumentNullException(nameof(devices));
            }
            // The sequence is kept, not copied, so a lazy query passed in is enumerated again on
            // every read.
            Devices = devices;
            Modification = modification;
        }

        [DataMember]
        public IEnumerable<ManageableDeviceDto> Devices { get; private set; }

        [DataMember]
        public DatabaseModification Modification { get; private set; }
    }

    /// <summary>
    /// Carries device ids only. A null sequence is accepted and stored as it is.
    /// </summary>
    [DataContract]
    public class FirmwareListChangedEventArgs : ServerEventArgs {
        public FirmwareListChangedEventArgs(IEnumerable<IdDto> devices) {
            Devices = devices;
        }

        [DataMember]
        public IEnumerable<IdDto> Devices { get; private set; }
    }

    [DataContract]
    public class DevicesRemovedEventArgs : ServerEventArgs {

        /// <summary>
        /// Ids only, with no null check, so DeviceIds can be null.
        /// </summary>
        public DevicesRemovedEventArgs(IEnumerable<IdDto> deviceIds) {
            DeviceIds = deviceIds;
        }

        [DataMember]
        public IEnumerable<IdDto> DeviceIds { get; private set; }
    }

    /// <summary>
    /// Two request shapes share this type. The older one sets Entity and ContactInfoDto. The newer
    /// one sets Entity, DeviceConnection, DeviceCredentialsDto and IsCredentialsChanged. Members
    /// left out by the chosen constructor stay null or false.
    /// </summary>
    [DataContract]
    public class EditDeviceRequestDto : Dto {

        /// <summary>
        /// DeviceConnection and DeviceCredentialsDto stay null here, and IsCredentialsChanged stays
        /// false.
        /// </summary>
        public EditDeviceRequestDto(Guid serverId, EntityDto entity, ContactInfoDto contactInfoDto) : base(serverId) {
            Entity = entity;
            ContactInfoDto = contactInfoDto;
        }

        /// <summary>
        /// Get-only, so only a constructor can set Entity and ContactInfoDto.
        /// </summary>
        [DataMember]
        public EntityDto Entity { get; }
        [DataMember]
        public ContactInfoDto ContactInfoDto { get; }

        /// <summary>
        /// The request of the newer device pages: the whole connection and the credentials, which the server changes
        /// only when isCredentialsChanged.
        /// </summary>
        public EditDeviceRequestDto(Guid serverId, EntityDto entity, DeviceConnection deviceConnection, DeviceCredentialsDto deviceCredentialsDto, bool isCredentialsChanged) : base(serverId) {
            // ContactInfoDto stays null on this path.
            Entity = entity;
            DeviceConnection = deviceConnection;
            DeviceCredentialsDto = deviceCredentialsDto;
            IsCredentialsChanged = isCredentialsChanged;
        }

        [DataMember]
        public DeviceConnection DeviceConnection { get; }
        [DataMember]
        public DeviceCredentialsDto DeviceCredentialsDto { get; }
        /// <summary>
        /// The only member of this type with a public setter, so it can still change after
        /// construction.
        /// </summary>
        [DataMember]
        public bool IsCredentialsChanged { get; set; }
    }

    /// <summary>
    /// Mirrors the entity and contact info, together with API mode, MAC, model and manufacturer.
    /// </summary>
    [DataContract]
    public class EditDeviceResultDto : Dto {
        public EditDeviceResultDto(DeviceOperationResult result, EntityDto entity, ContactInfoDto contactInfoDto, ApiModeDto apiMode, string macAddress, string model, string manufacturer) {
            Result = result;
            Entity = entity;
            ContactInfoDto = contactInfoDto;
            ApiMode = apiMode;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
        }

        /// <summary>
        /// Every constructor-set member is get-only, and only DeviceConnection can be assigned
        /// later, staying null until then.
        /// </summary>
        [DataMember]
        public DeviceOperationResult Result { get; }
        [DataMember]
        public EntityDto Entity { get; }
        [DataMember]
        public ContactInfoDto ContactInfoDto { get; }
        [DataMember]
        public ApiModeDto ApiMode { get; }
        [DataMember]
        public string MacAddress { get; }
        [DataMember]
        public string Model { get; }
        [DataMember]
        public string Manufacturer { get; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }
    }

    /// <summary>
    /// Extends the device edit request. Entity, also readable as DeviceEntity, is the device,
    /// AuxDeviceEntity is the auxiliary device, and Name is set alongside. DeviceEntity has no
    /// [DataMember], so only Entity is serialized.
    /// </summary>
    [DataContract]
    public class EditAuxDeviceRequestDto : EditDeviceRequestDto {

        /// <summary>
        /// Older form that goes through the base contact-info constructor. DeviceConnection and
        /// DeviceCredentialsDto stay null, IsCredentialsChanged stays false, and ApiModeDto keeps
        /// the enum's default value.
        /// </summary>
        public EditAuxDeviceRequestDto(Guid serverId, EntityDto entity, EntityDto auxDeviceEntity, ContactInfoDto contactInfoDto, string name) : base(serverId, entity, contactInfoDto) {
            AuxDeviceEntity = auxDeviceEntity;
            Name = name;
        }

        [DataMember]
        public EntityDto AuxDeviceEntity { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The newer aux-device pages' request: the whole connection, the credentials and the API mode.
        /// </summary>
        public EditAuxDeviceRequestDto(Guid serverId, EntityDto deviceEntity, EntityDto auxDeviceEntity, DeviceConnection deviceConnection, DeviceCredentialsDto deviceCredentialsDto, bool isCredentialsChanged, string name, ApiModeDto apiModeDto) : base(serverId, deviceEntity, deviceConnection, deviceCredentialsDto, isCredentialsChanged) {
            // The base receives deviceEntity as Entity together with the connection and
            // credentials, and this constructor adds the aux entity, the name and the API mode.
            AuxDeviceEntity = auxDeviceEntity;
            Name = name;
            ApiModeDto = apiModeDto;
        }

        /// <summary>
        /// The device entity the request's base carries.
        /// </summary>
        public EntityDto DeviceEntity => Entity;

        [DataMember]
        public ApiModeDto ApiModeDto { get; set; }
    }

    /// <summary>
    /// Returns both entities with contact info, API mode, MAC, model, manufacturer and name.
    /// DeviceConnection and ProductType are not in the constructor and keep their defaults until
    /// assigned.
    /// </summary>
    [DataContract]
    public class EditAuxDeviceResultDto : Dto {
        public EditAuxDeviceResultDto(DeviceOperationResult result, EntityDto deviceEntity, EntityDto auxDeviceEntity, ContactInfoDto contactInfoDto, ApiModeDto apiMode, string macAddress, string model, string manufacturer, string name) {
            Result = result;
            DeviceEntity = deviceEntity;
            AuxDeviceEntity = auxDeviceEntity;
            ContactInfoDto = contactInfoDto;
            ApiMode = apiMode;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
            Name = name;
        }

        [DataMember]
        public DeviceOperationResult Result { get; }

        [DataMember]
        public EntityDto DeviceEntity { get; }
        [DataMember]
        public EntityDto AuxDeviceEntity { get; }
        [DataMember]
        public ContactInfoDto ContactInfoDto { get; }
        [DataMember]
        public ApiModeDto ApiMode { get; }
        [DataMember]
        public string MacAddress { get; }
        [DataMember]
        public string Model { get; }
        [DataMember]
        public string Manufacturer { get; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }

        [DataMember]
        public ProductType ProductType { get; set; }
    }

    [DataContract]
    public class RemoveDeviceResultDto : Dto {

        /// <summary>
        /// DeviceConnection is outside the constructor and stays null unless it is assigned
        /// afterwards.
        /// </summary>
        public RemoveDeviceResultDto(DeviceOperationResult result, EntityDto entity, ContactInfoDto contactInfoDto) {
            Entity = entity;
            Result = result;
            ContactInfoDto = contactInfoDto;
        }

        [DataMember]
        public DeviceOperationResult Result { get; private set; }

        [DataMember]
        public EntityDto Entity { get; private set; }

        [DataMember]
        public ContactInfoDto ContactInfoDto { get; private set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }
    }

    [DataContract]
    public class AudioDeviceResultDto : Dto {
        /// <summary>
        /// Stores the outcome and the audio device as given, with no checks.
        /// </summary>
        public AudioDeviceResultDto(DeviceOperationResult result, AudioDeviceDto audioDeviceDto) {
            Result = result;
            AudioDeviceDto = audioDeviceDto;
        }

        [DataMember]
        public DeviceOperationResult Result { get; private set; }
        [DataMember]
        public AudioDeviceDto AudioDeviceDto { get; private set; }
    }

    /// <summary>
    /// All three public constructors end in the four-value one. The short form supplies ServerGuid,
    /// and the long form derives HasSpeaker and then adds model, MAC, speaker support and sources.
    /// </summary>
    [DataContract]
    public class AudioDeviceDto : Dto {
        /// <summary>
        /// Uses ServerGuid as the server id. Its hasAudioSource argument becomes HasMicrophone.
        /// </summary>
        public AudioDeviceDto(int id, string name, bool hasAudioSource, bool hasSpeaker) : this(ServerGuid, id, name, hasAudioSource, hasSpeaker) { }

        /// <summary>
        /// Reached directly, it leaves Model, MacAddress, SpeakerSupport and AudioSources null or
        /// at their defaults.
        /// </summary>
        public AudioDeviceDto(Guid serverId, int id, string name, bool hasMicrophone, bool hasSpeaker) : base(serverId) {
            Id = id;
            Name = name;
            HasMicrophone = hasMicrophone;
            HasSpeaker = hasSpeaker;
        }

        /// <summary>
        /// A device with its identity, speaker support and the ids of its audio sources; HasSpeaker
        /// is true unless speakerSupport is Unknown.
        /// </summary>
        public AudioDeviceDto(Guid serverId, int id, string niceName, string model, string macAddress, bool hasMicrophone, SpeakerSupportDto speakerSupport, IReadOnlyList<int?> audioSources)
            : this(serverId, id, niceName, hasMicrophone, speakerSupport != SpeakerSupportDto.Unknown) {
            // Runs after the chained constructor has set Id, Name, HasMicrophone and HasSpeaker.
            // For example, speakerSupport Unknown gives HasSpeaker false with SpeakerSupport still
            // Unknown, and any other value gives HasSpeaker true.
            Model = model;
            MacAddress = macAddress;
            SpeakerSupport = speakerSupport;
            AudioSources = audioSources;
        }

        /// <summary>
        /// Sets nothing, so every member keeps its type default, and only code inside the class can
        /// call it.
        /// </summary>
        private AudioDeviceDto() { }

        [DataMember]
        public int Id { get; private set; }
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public bool HasMicrophone { get; private set; }
        [DataMember]
        public bool HasSpeaker { get; private set; }
        [DataMember]
        public string Model { get; private set; }
        [DataMember]
        public string MacAddress { get; private set; }
        [DataMember]
        public SpeakerSupportDto SpeakerSupport { get; private set; }
        /// <summary>
        /// The caller's list instance is kept, and each entry may be null.
        /// </summary>
        [DataMember]
        public IReadOnlyList<int?> AudioSources { get; private set; }
        /// <summary>
        /// The device's internal speakers with their outputs; null when it has none.
        /// </summary>
        [DataMember]
        public IReadOnlyList<InternalSpeakerDeviceDto> InternalSpeakerDevices { get; set; }
    }

    /// <summary>
    /// Full device record. The constructor sets identity, address and status members and passes id
    /// and version to DBDto. Every member from DeviceConnection down has a public setter and is
    /// filled by assignment after construction, staying null, 0 or false otherwise.
    /// </summary>
    [DataContract]
    public class ManageableDeviceDto : DBDto {

        public ManageableDeviceDto(
            int? id, int? version, string model, string manufacturer, ProductType productType, string address, 
            string hostName, string linkAddress, string linkHostName, int port, string macAddress, 
            IReadOnlyList<string> cameraNames, IList<string> tagNames, string firmwareVersion, bool useDhcp, 
            string upnpFriendlyName, NetworkStatus networkStatus, MaintenanceStatus maintenanceStatus, string serverName, 
            string userName, ApiModeDto apiMode
            ) : base(id, version) {

            // Nothing is checked, and CameraNames and TagNames keep the caller's list instances
            // rather than copies.
            Model = model;
            Manufacturer = manufacturer;
            ProductType = productType;
            Address = address;
            HostName = hostName;
            LinkAddress = linkAddress;
            LinkHostName = linkHostName;
            Port = port;
            MacAddress = macAddress;
            CameraNames = cameraNames;
            TagNames = tagNames;
            FirmwareVersion = firmwareVersion;
            UseDhcp = useDhcp;
            UpnpFriendlyName = upnpFriendlyName;
            NetworkStatus = networkStatus;
            MaintenanceStatus = maintenanceStatus;
            ServerName = serverName;
            UserName = userName;
            ApiMode = apiMode;
        }

        [DataMember]
        public string Model { get; private set; }

        /// <summary>
        /// Manufacturer, Address, Port and the two status members can change after construction.
        /// The other constructor-set members cannot.
        /// </summary>
        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public ProductType ProductType { get; private set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string HostName { get; private set; }

        [DataMember]
        public string LinkAddress { get; private set; }

        [DataMember]
        public string LinkHostName { get; private set; }

        [DataMember]
        public int Port { get; set; }

        [DataMember]
        public string MacAddress { get; private set; }

        [DataMember]
        public IReadOnlyList<string> CameraNames { get; private set; }

        /// <summary>
        /// Typed as IList, unlike CameraNames, so the list can be changed in place through this
        /// property unless the instance passed in is read-only.
        /// </summary>
        [DataMember]
        public IList<string> TagNames { get; private set; }

        [DataMember]
        public string ServerName { get; private set; }

        [DataMember]
        public string FirmwareVersion { get; private set; }

        [DataMember]
        public bool UseDhcp { get; private set; }

        [DataMember]
        public string UpnpFriendlyName { get; private set; }

        [DataMember]
        public NetworkStatus NetworkStatus { get; set; }

        [DataMember]
        public MaintenanceStatus MaintenanceStatus { get; set; }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public ApiModeDto ApiMode { get; private set; }

        /// <summary>How the server reaches the device (addresses, ports, protocol, mode).</summary>
        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }

        /// <summary>
        /// Separate from Port, which the constructor sets. HttpsPort stays 0 until it is assigned.
        /// </summary>
        [DataMember]
        public int HttpsPort { get; set; }

        [DataMember]
        public global::WindowsClientApi.DeviceHandling.Certificates.HttpsStatusDto HttpsStatus { get; set; }

        [DataMember]
        public global::WindowsClientApi.DeviceHandling.Certificates.Dot1XStatusDto Dot1XStatus { get; set; }

        [DataMember]
        public bool HasCertificateSupport { get; set; }

        [DataMember]
        public bool HasExpiredCertificate { get; set; }

        [DataMember]
        public bool HasCertificateAboutToExpire { get; set; }

        /// <summary>The device's HTTPS certificate is trusted by hand (whitelisted), not by a CA.</summary>
        [DataMember]
        public bool IsManuallyTrusted { get; set; }

        [DataMember]
        public global::WindowsClientApi.DeviceHandling.DeviceWarranty.DeviceWarrantyDto DeviceWarranty { get; set; }

        [DataMember]
        public string HardwareId { get; set; }

        [DataMember]
        public string InterfaceId { get; set; }

        [DataMember]
        public bool IsCamera { get; set; }

        [DataMember]
        public bool IsFirmwareSupported { get; set; }

        [DataMember]
        public bool HasTelvonexStorage { get; set; }

        /// <summary>When the device was added (UTC).</summary>
        [DataMember]
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Null until assigned, and separate from the Version held by DBDto.
        /// </summary>
        [DataMember]
        public int? AuxDeviceVersion { get; set; }


        // The device's on-screen controls, as the client's device cache reads them.
        [DataMember]
        public WindowsClientApi.Services.OnScreenControl.FeatureGroupDto OnScreenControls { get; set; }

        // What the device can decode when it is a video decoder (null for other devices).
        [DataMember]
        public WindowsClientApi.Common.RubicDecoder.DecoderCapabilityDto DecoderCapabilities { get; set; }
    }

    /// <summary>
    /// Every constructor parameter is optional, so new AuxDeviceDto() yields port 80, API mode
    /// Vapix, network status Ok, maintenance Inactive, HasDefaultPassword false, and null strings
    /// and ids. The server id is always ServerGuid.
    /// </summary>
    [DataContract]
    public class AuxDeviceDto : DBDto {

        /// <summary>
        /// deviceVersion goes to the base as Version, while auxDeviceVersion is stored here.
        /// clientTag defaults to Guid.Empty.
        /// </summary>
        public AuxDeviceDto(
            string address = null,
            int port = 80,
            string model = null,
            string manufacturer = null,
            ApiModeDto apiMode = ApiModeDto.Vapix,
            string macAddress = null,
            string name = null,
            NetworkStatus networkStatus = NetworkStatus.Ok,
            MaintenanceStatus maintenanceStatus = MaintenanceStatus.Inactive,
            bool hasDefaultPassword = false,
            string userName = null,
            string password = null,
            int? id = null,
            string interfaceId = null,
            int? deviceVersion = null,
            int? auxDeviceVersion = null,
            Guid clientTag = default(Guid)) : base(ServerGuid, id, deviceVersion) {
            Address = address;
            Port = port;
            Model = model;
            Manufacturer = manufacturer;
            ApiMode = apiMode;
            MacAddress = macAddress;
            Name = name;
            NetworkStatus = networkStatus;
            MaintenanceStatus = maintenanceStatus;
            HasDefaultPassword = hasDefaultPassword;
            UserName = userName;
            Password = password;
            InterfaceId = interfaceId;
            AuxDeviceVersion = auxDeviceVersion;
            ClientTag = clientTag;
        }

        [DataMember]
        public string Address { get; }

        [DataMember]
        public int Port { get; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string Manufacturer { get; }

        [DataMember]
        public ApiModeDto ApiMode { get;  set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public NetworkStatus NetworkStatus { get; set; }

        [DataMember]
        public MaintenanceStatus MaintenanceStatus { get; set; }

        [DataMember]
        public bool HasDefaultPassword { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string InterfaceId { get; set; }

        /// <summary>
        /// Get-only, so only the constructor can set it, which is why Clone passes it back in.
        /// </summary>
        [DataMember]
        public int? AuxDeviceVersion { get; }

        /// <summary>
        /// Guid.Empty unless it is given, and Clone carries it over.
        /// </summary>
        [DataMember]
        public System.Guid ClientTag { get; set; }

        // How the device is reached and what kind of product it is, as the client's storage list reads them.
        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }

        [DataMember]
        public ProductType ProductType { get; set; }

        /// <summary>
        /// Rebuilds the object by passing the current values by position, so the argument order
        /// must match the constructor exactly. Several neighbouring parameters are strings, and a
        /// swap would compile but mix up fields. Version goes back in as deviceVersion.
        /// DeviceConnection and ProductType are assigned as they are, not cloned, and the copy's
        /// server id is ServerGuid.
        /// </summary>
        public AuxDeviceDto Clone() {
            return new AuxDeviceDto(Address, Port, Model, Manufacturer, ApiMode, MacAddress, Name, NetworkStatus, MaintenanceStatus, HasDefaultPassword, UserName, Password, Id, InterfaceId, Version, AuxDeviceVersion, ClientTag) {
                DeviceConnection = DeviceConnection,
                ProductType = ProductType
            };
        }

    }

    /// <summary>
    /// Just an id and a name. The id-taking constructors pass a null version, and the name-only
    /// constructor relies on the base's parameterless constructor.
    /// </summary>
    [DataContract]
    public class MinimalDeviceDto : DBDto {
        public MinimalDeviceDto() : base(null, null) { }

        public MinimalDeviceDto(int id) : base(id, null) { }

        public MinimalDeviceDto(int id, string name) : base(id, null) {
            Name = name;
        }

        public MinimalDeviceDto(string name) {
            Name = name;
        }

        [DataMember]
        public string Name { get; private set; }
    }
}
