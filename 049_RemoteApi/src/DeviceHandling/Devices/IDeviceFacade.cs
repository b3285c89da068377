namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Devices.Obsolete;

    /// <summary>
    /// Summary description for DeviceApi
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IDeviceFacade
    {
        /// <summary>
        /// Adds a list of devices with the specified uri.
        /// </summary>
        /// <param name="addDeviceRequestDtos">The add device request dtos.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An add result containing status information of the added devices.</returns>
        Task<IEnumerable<AddDeviceResultDto>> AddDevicesAsync(IEnumerable<AddDeviceRequestDto> addDeviceRequestDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Removes a list of devices, cameras and servers given their IDs
        /// </summary>
        /// <param name="deviceIds">the device IDs of the devices to remove</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>an array of RemoveDeviceResults</returns>
        Task<IEnumerable<RemoveDeviceResultDto>> RemoveDevicesAsync(IEnumerable<IdDto> deviceIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Get all manageable devices on all servers.
        /// </summary>
        /// <returns>A list containing the manageable devices.</returns>
        Task<IEnumerable<ManageableDeviceDto>> GetAllManageableDevicesAllServersAsync();

        /// <summary>
        /// Get all manageable devices on the specified Image Server.
        /// </summary>
        /// <param name="serverId">The specified Image Server.</param>
        /// <returns>A list containing the manageable devices.</returns>
        Task<IEnumerable<ManageableDeviceDto>> GetAllManageableDevicesAsync(ServerIdDto serverId);

        /// <summary>
        /// The same, cancellable and with names in the given language.
        /// </summary>
        Task<IEnumerable<ManageableDeviceDto>> GetAllManageableDevicesAsync(ServerIdDto serverId, System.Threading.CancellationToken ct, string language);

        /// <summary>
        /// Get all manageable devices on all servers, with names in the given language (null: the server's).
        /// </summary>
        Task<IEnumerable<ManageableDeviceDto>> GetAllManageableDevicesAllServersAsync(string language);

        /// <summary>
        /// Get all manageable devices on the specified Image Server, with names in the given language (null: the server's).
        /// </summary>
        Task<IEnumerable<ManageableDeviceDto>> GetAllManageableDevicesAsync(ServerIdDto serverId, string language);

        /// <summary>
        /// Gets configurable devices with the specified device ids
        /// </summary>
        /// <param name="deviceIds">The device ids</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>the devices with the specified device ids</returns>
        Task<IEnumerable<ConfigurableDeviceDto>> GetDevicesAsync(IEnumerable<IdDto> deviceIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets a list of all auxiliary aux control I/O devices on the given server.
        /// </summary>
        /// <param name="serverId">The Image Server to list I/O devices from.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A list of auxiliary I/O devices.</returns>
        Task<IReadOnlyList<AuxDeviceDto>> GetAllAuxDevicesAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Get all auxiliary audio devices.
        /// </summary>
        /// <param name="serverId">The Image Server to list audio devices from.</param>
        /// <returns>A list containing the audio devices.</returns>
        Task<IEnumerable<AudioDeviceResultDto>> GetAllAuxAudioDevicesAsync(ServerIdDto serverId);

        /// <summary>
        /// Every audio device of the server, cameras' own included (GetAllAuxAudioDevicesAsync gives the
        /// aux devices only).
        /// </summary>
        Task<IEnumerable<AudioDeviceResultDto>> GetAllAudioDevicesAsync(ServerIdDto serverId);

        /// <summary>
        /// Gets the number of devices in the system on one server.
        /// </summary>
        /// <param name="serverId">The Image Server to list devices from.</param>
        /// <returns>The number of devices.</returns>
        Task<int> GetNumberOfDevicesAsync(ServerIdDto serverId);

        /// <summary>
        /// Gets the number of devices from all the servers.
        /// </summary>
        /// <returns>The number of devices from all the servers.</returns>
        Task<IEnumerable<int>> GetNumberOfAllDevicesAsync();

        /// <summary>
        /// Adds a list of auxiliary devices to remote system.
        /// </summary>
        /// <param name="addDeviceRequestDtos">The add device request dtos.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An task containing an add result object for each entry in <paramref name="addDeviceRequestDtos"/>, in the same order as the request.</returns>
        Task<IReadOnlyList<AddAuxDeviceResultDto>> AddAuxDevicesAsync(IEnumerable<AddAuxDeviceRequestDto> addDeviceRequestDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Edit a list of devices.
        /// </summary>
        /// <param name="editDeviceRequestDtos">The edit device request dtos.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>List of results for each request item.</returns>
        Task<IEnumerable<EditDeviceResultDto>> EditDevicesAsync(IEnumerable<EditDeviceRequestDto> editDeviceRequestDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Edit a list of devices, storing the given credentials without verifying them on the devices first.
        /// </summary>
        Task<IEnumerable<EditDeviceResultDto>> EditDevicesWithoutVerificationAsync(IEnumerable<EditDeviceRequestDto> editDeviceRequestDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Edits the auxiliary devices.
        /// </summary>
        /// <param name="editAuxDeviceRequestDtos">The edit aux device request dtos.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>List of results for each request item.</returns>
        Task<IEnumerable<EditAuxDeviceResultDto>> EditAuxDevicesAsync(IEnumerable<EditAuxDeviceRequestDto> editAuxDeviceRequestDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Whether a storage device may be removed: not while cameras record to it.
        /// </summary>
        Task<bool> IsStorageDeviceRemovalAllowedAsync(IdDto storageDeviceId, System.Threading.CancellationToken ct = default);

        /// <summary>
        /// Gives an auxiliary device a new name (the add-device wizard names devices after the site designer).
        /// </summary>
        Task ChangeAuxDeviceNameAsync(IdDto deviceId, string name, System.Threading.CancellationToken ct);

        /// <summary>
        /// Adds the devices the newer add-device wizard found; one result per device, in the order given.
        /// </summary>
        Task<IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(IEnumerable<DeviceToInstallDto> devicesToInstall, System.Threading.CancellationToken ct);

        /// <summary>
        /// Keeps the encryption password of a Telvonex recorder at the given address for its installation.
        /// </summary>
        Task CacheTelvonexRecorderEncryptionPasswordAsync(System.Guid serverId, string address, string password);

        /// <summary>
        /// Gets the user names the server connects to the devices with.
        /// </summary>
        Task<IReadOnlyList<DeviceUsernameDto>> GetDeviceUsernamesAsync(IEnumerable<IdDto> deviceIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Starts a job that changes the credentials the server connects to the devices with.
        /// </summary>
        Task StartEditDeviceCredentialsJobAsync(IEnumerable<EditDeviceCredentialsRequestDto> editDeviceCredentialsRequestDtos, System.Threading.CancellationToken ct);
    }

    /// <summary>
    /// Or "online" or "offline" as per old client
    /// </summary>
    [DataContract]
    public enum MaintenanceStatus
    {
        /// <summary>
        /// Device not in maintenance mode.
        /// </summary>
        [EnumMember]
        Inactive,

        /// <summary>
        /// Device is in maintenance mode.
        /// </summary>
        [EnumMember]
        Active,

        /// <summary>
        /// Device is in maintenance mode for a firmware upgrade.
        /// </summary>
        [EnumMember]
        Upgrade,

        // Values the newer client pages use.
        [EnumMember] Undefined,
        [EnumMember] Ok,
        [EnumMember] Queued,
        InMaintenance = Active,
        InService = Inactive,
        UpgradingFirmware = Upgrade,
        // The names the device configuration pages give the same states.
        Unknown = Undefined,
        Normal = Inactive,
        InNormalMode = Inactive,
        Idle = Inactive,
        MaintenanceMode = Active,
        InMaintenanceMode = Active,
        [EnumMember] Disabled = 6,
        [EnumMember] In = 7,
        [EnumMember] LinkDown = 8,
        [EnumMember] Maintenance = 9,
        [EnumMember] Nil = 10,
        [EnumMember] No = 11,
        [EnumMember] NoMaintenance = 12,
        [EnumMember] None = 13,
        [EnumMember] NotInMaintenanceMode = 14,
        [EnumMember] Note = 15,
    }

    /// <summary>
    /// The device network status results.
    /// </summary>
    [DataContract]
    public enum NetworkStatus
    {
        /// <summary>
        /// Ok
        /// </summary>
        [EnumMember]
        Ok,

        /// <summary>
        /// Credentials mismatch
        /// </summary>
        [EnumMember]
        CredentialsMismatch,

        /// <summary>
        /// Not accessible
        /// </summary>
        [EnumMember]
        NotAccessible,

        /// <summary>
        /// Http failed
        /// </summary>
        [EnumMember]
        HttpFailed,

        /// <summary>
        /// No Contact with server.
        /// </summary>
        [EnumMember]
        NoContactWithServer,

        /// <summary>
        /// Certificate error
        /// </summary>
        [EnumMember]
        CertificateError,

        /// <summary>
        /// Https required but not enabled on device.
        /// </summary>
        [EnumMember]
        MissingHttps,

        /// <summary>
        /// Digest authentication error.
        /// </summary>
        [EnumMember]
        DigestError,

        // Values the newer client pages use.
        [EnumMember] Unknown,
        [EnumMember] Online,
        [EnumMember] Connected,
        [EnumMember] NotResponding,
        [EnumMember] Unauthorized,
        [EnumMember] LocalNotSupported,
        [EnumMember] NtpSyncFailed,

        // Values the device management list uses (the newer generation of the status); the names of the same states
        // above are kept as aliases.
        [EnumMember] HttpsError,
        [EnumMember] HttpAuthenticationRequired,
        [EnumMember] HttpsCertificateNotTrusted,
        [EnumMember] HttpsCertificateNameMismatch,
        [EnumMember] HttpsCertificateAuthorityExpired,
        [EnumMember] RequiresRootSetup,
        [EnumMember] HostnameSetNotConnected,
        [EnumMember] BruteForceTriggered,
        [EnumMember] UnsupportedVideoCodec,
        [EnumMember] UnsupportedAudioCodec,
        [EnumMember] NoHttpNoHttpsConnection,
        NoError = Ok,
        Reachable = Ok,
        NoContact = NoContactWithServer,
        HttpError = HttpFailed,
        DigestAuthenticationError = DigestError,
        // The names the device configuration pages give the same states.
        Up = Ok,
        TooManyRequests = BruteForceTriggered,
        BruteForceDetected = BruteForceTriggered,
        WrongLogin = CredentialsMismatch,
        CannotContactServer = NoContactWithServer,
        [EnumMember] Accessible = 26,
        [EnumMember] Active = 27,
        [EnumMember] ApiModeInvalid = 28,
        [EnumMember] AuthDigestError = 29,
        [EnumMember] AuthenticationFailed = 30,
        [EnumMember] AuthenticationFailure = 31,
        [EnumMember] Available = 32,
        [EnumMember] Backup = 33,
        [EnumMember] BadLogin = 34,
        [EnumMember] BadResponse = 35,
        [EnumMember] BruteForceProtectionTriggered = 36,
        [EnumMember] Conflicting = 37,
        [EnumMember] Connecting = 38,
        [EnumMember] CredentialsMissing = 39,
        [EnumMember] Dead = 40,
        [EnumMember] DigestAuthenticationFailed = 41,
        [EnumMember] Disconnected = 42,
        [EnumMember] Error = 43,
        [EnumMember] Error_CommunicationStandardHttpsPinning = 44,
        [EnumMember] ExpiredCertificate = 45,
        [EnumMember] FailedCommunication = 46,
        [EnumMember] Handshake = 47,
        [EnumMember] HostEmpty = 48,
        [EnumMember] HostMissing = 49,
        [EnumMember] HttpCommunicationAllowed = 50,
        [EnumMember] HttpsFailed = 51,
        [EnumMember] HttpsNotConnectable = 52,
        [EnumMember] IncompatibleFirmware = 53,
        [EnumMember] IncorrectName = 54,
        [EnumMember] IncorrectPrivileges = 55,
        [EnumMember] InvalidCredentials = 56,
        [EnumMember] Missing = 57,
        [EnumMember] NoConnections = 58,
        [EnumMember] NoHttpNorHttpsConnection = 59,
        [EnumMember] NoHttps = 60,
        [EnumMember] Normal = 61,
        [EnumMember] NotConnectableOverSetHostname = 62,
        [EnumMember] NotValidDueToWizardActive = 63,
        [EnumMember] Pending = 64,
        [EnumMember] Reconnecting = 65,
        [EnumMember] Removed = 66,
        [EnumMember] SecureCommunicationFailed = 67,
        [EnumMember] Success = 68,
        [EnumMember] TelvonexDeviceSSLCertificateCorrupt = 69,
        [EnumMember] UnauthorizedClientSideCertificate = 70,
        [EnumMember] UnknownDevice = 71,
        [EnumMember] Unreachable = 72,
        [EnumMember] Unsupported = 73,
        [EnumMember] Valid = 74,
        [EnumMember] WithoutContact = 75,
        [EnumMember] WrongCredentials = 76,
    }

    /// <summary>
    /// The product type
    /// </summary>
    [DataContract]
    public enum ProductType
    {
        /// <summary>
        /// Unknown product type
        /// </summary>
        [EnumMember]
        Unknown,

        /// <summary>
        /// Network Camera
        /// </summary>
        [EnumMember]
        NetworkCamera,

        /// <summary>
        /// PTZNetworkCamera
        /// </summary>
        [EnumMember]
        PtzNetworkCamera,

        /// <summary>
        /// PTZNetworkDomeCamera
        /// </summary>
        [EnumMember]
        PtzNetworkDomeCamera,

        /// <summary>
        /// NetworkDomeCamera
        /// </summary>
        [EnumMember]
        NetworkDomeCamera,

        /// <summary>
        /// NetworkVideoEncoder
        /// </summary>
        [EnumMember]
        NetworkVideoEncoder,

        /// <summary>
        /// NetworkVideoRecorder
        /// </summary>
        [EnumMember]
        NetworkVideoRecorder,

        /// <summary>
        /// NetworkIOAudioModule
        /// </summary>
        [EnumMember]
        NetworkIOAudioModule,

        /// <summary>
        /// ThermalNetworkCamera
        /// </summary>
        [EnumMember]
        ThermalNetworkCamera,

        /// <summary>
        /// NetworkVideoDecoder
        /// </summary>
        [EnumMember]
        NetworkVideoDecoder,

        /// <summary>
        /// NetworkDoorController
        /// </summary>
        [EnumMember]
        NetworkDoorController,

        /// <summary>
        /// NetworkVideoDoorStation
        /// </summary>
        [EnumMember]
        NetworkVideoDoorStation,

        /// <summary>
        /// NetworkSpeaker
        /// </summary>
        [EnumMember]
        NetworkSpeaker,

        /// <summary>
        /// ONVIF NetworkCamera
        /// </summary>
        [EnumMember]
        OnvifNetworkCamera,

        /// <summary>
        /// TemperatureAlarmCamera
        /// </summary>
        [EnumMember]
        TemperatureAlarmCamera,

        /// <summary>
        /// NetworkIOModule
        /// </summary>
        [EnumMember]
        NetworkIOModule,

        [EnumMember]
        IntercomStatus,

        [EnumMember]
        CombinedVideoCameraDevice,

        // The names the client code also gives these values (not in the contract).
        DoorStation = NetworkVideoDoorStation,
        Speaker = NetworkSpeaker,
        ThermalDevice = ThermalNetworkCamera,

        // Values the newer client pages use (numbered on from the contract's last value, not from the aliases above).
        [EnumMember] CallStation = CombinedVideoCameraDevice + 1,
        [EnumMember] Cardea,
        [EnumMember] Central,
        [EnumMember] DigitalStargazer,
        [EnumMember] IoModule,
        [EnumMember] P39,
        [EnumMember] P8817_2_LVE,
        [EnumMember] Q61,
        [EnumMember] TelvonexCameleon,
        [EnumMember] TelvonexThermal,
        [EnumMember] UnknownProductType_1025,
        [EnumMember] V5914,
        [EnumMember] AudioDevice,
        [EnumMember] ConsoleStream,
        [EnumMember] DisplayCube,
        [EnumMember] NetworkSwitch,
        [EnumMember] Pocket,
        [EnumMember] RadarCombo,
        [EnumMember] RadarController,
        [EnumMember] RecorderBeta,
        [EnumMember] RelayIo,
        [EnumMember] SirenLightController,
        [EnumMember] TelvonexCameraRecorderCloudSummerNx,
        [EnumMember] VideoEncoderBeta,
        [EnumMember] WebRtcDemo,
        TelvonexRecorder = NetworkVideoRecorder,
        VideoEncoder = NetworkVideoEncoder,
        NetworkIoAudioModule = NetworkIOAudioModule,
        DoorController = NetworkDoorController,
        [EnumMember] AccessControl = 34,
        [EnumMember] AccessControlBox = 35,
        [EnumMember] AccessControlDoor = 36,
        [EnumMember] AccessControlReader = 37,
        [EnumMember] AudioAnalytics = 38,
        [EnumMember] AudioDeviceOrChannel = 39,
        [EnumMember] AudioDevices = 40,
        [EnumMember] AudioIOModule = 41,
        [EnumMember] AudioModule = 42,
        [EnumMember] BladeEncoder = 43,
        [EnumMember] BodyWornCamera = 44,
        [EnumMember] BodyWornCameras = 45,
        [EnumMember] Camera = 46,
        [EnumMember] CameraVideoEncoder = 47,
        [EnumMember] Cameras = 48,
        [EnumMember] DVR = 49,
        [EnumMember] Decoder = 50,
        [EnumMember] DomeCamera = 51,
        [EnumMember] DvrVideoRecorder = 52,
        [EnumMember] Encoder = 53,
        [EnumMember] IOModule = 54,
        [EnumMember] InVehicle = 55,
        [EnumMember] IntercomNetworkDevice = 56,
        [EnumMember] IoDevice = 57,
        [EnumMember] KeyCamera = 58,
        [EnumMember] Lidar = 59,
        [EnumMember] MediaAppliance = 60,
        [EnumMember] MissionControl = 61,
        [EnumMember] ModularEncoder = 62,
        [EnumMember] ModularEncoderWithAudio = 63,
        [EnumMember] MultiSensorCamera = 64,
        [EnumMember] MultiSensorVideoEncoder = 65,
        [EnumMember] NVR = 66,
        [EnumMember] NetworkAudioModule = 67,
        [EnumMember] NetworkDecoder = 68,
        [EnumMember] NetworkIO = 69,
        [EnumMember] NetworkIomodule = 70,
        [EnumMember] NetworkLoudspeakerDevice = 71,
        [EnumMember] NetworkRadarDetector = 72,
        [EnumMember] NetworkSpeakers = 73,
        [EnumMember] PanoramicNetworkCamera = 74,
        [EnumMember] PeopleCounter = 75,
        [EnumMember] Ptz = 76,
        [EnumMember] QuadroVideoDecoder = 77,
        [EnumMember] Radar = 78,
        [EnumMember] RadarDetector = 79,
        [EnumMember] RadarNonPtz = 80,
        [EnumMember] RadarPtz = 81,
        [EnumMember] RadarUnit = 82,
        [EnumMember] Radars = 83,
        [EnumMember] Recorder = 84,
        [EnumMember] Simulator = 85,
        [EnumMember] SirenAndLight = 86,
        [EnumMember] StatusIndicatorLed = 87,
        [EnumMember] Stream = 88,
        [EnumMember] StreamProvider = 89,
        [EnumMember] Switch = 90,
        [EnumMember] Telvonex = 91,
        [EnumMember] TelvonexAudioDevice = 92,
        [EnumMember] TelvonexNetworkDoorStation = 93,
        [EnumMember] ThermalCamera = 94,
        [EnumMember] ThermometryDevice = 95,
        [EnumMember] UnboundCamera = 96,
        [EnumMember] UnknownIoReplacement = 97,
        [EnumMember] UserVirtual = 98,
        [EnumMember] UserVirtualCamera = 99,
        [EnumMember] VideoDecoder = 100,
        [EnumMember] VideoDecoderTwoPointZero = 101,
        [EnumMember] VideoDecoders = 102,
        [EnumMember] VideoEncoders = 103,
        [EnumMember] ViewArea = 104,
        [EnumMember] VirtualCamera = 105,
        [EnumMember] VirtualCameraV3 = 106,
        [EnumMember] VirtualDevice = 107,
        [EnumMember] WebCamera = 108,
        [EnumMember] WebcamTiltPanScanAware = 109,
        [EnumMember] WebcameraFixed = 110,
        [EnumMember] WebcameraTiltPan = 111,
        [EnumMember] Website = 112,
    }

    /// <summary>
    /// Device security modes
    /// </summary>
    [DataContract]
    public enum RequiredSecurityMode
    {
        /// <summary>
        /// No security
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// Devices using HTTP digest security
        /// </summary>
        [EnumMember]
        HttpDigest,

        /// <summary>
        /// Devices using HTTPS basic security
        /// </summary>
        [EnumMember]
        HttpsBasic,

        // The names the client's device pages use: the discovery wizards combine Https | HttpsSelfSigned, so each of
        // these has a bit of its own.
        [EnumMember]
        Digest = 4,

        [EnumMember]
        Basic = 8,

        [EnumMember]
        Https = 16,

        [EnumMember]
        HttpsSelfSigned = 32,

        [EnumMember]
        Insecure = 64,

        [EnumMember]
        InsecureDigest = 128,

        [EnumMember]
        SecureBasic = 256,

        [EnumMember]
        SecureDigest = 512,
    }
}
