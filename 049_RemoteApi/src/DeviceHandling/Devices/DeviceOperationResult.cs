namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// Result of add device
    /// </summary>
    [DataContract]
    [SuppressMessage("Microsoft.Design", "CA1027: Mark enums with FlagsAttribute", Justification = "The enum values here are not flags so this does not apply to this rule.")]
    public enum DeviceOperationResult
    {
        /// <summary>
        /// No result, not added
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// OK
        /// </summary>
        [EnumMember]
        Ok,

        /// <summary>
        /// Error
        /// </summary>
        //// Generic error, and will display the generic error messages.
        [EnumMember]
        Error = 2,

        /// <summary>
        /// NoContactError
        /// </summary>
        [EnumMember]
        NoContactError,

        /// <summary>
        /// CommunicationError
        /// </summary>
        [EnumMember]
        CommunicationError,

        /// <summary>
        /// UnauthorizedError
        /// </summary>
        [EnumMember]
        UnauthorizedError,

        /// <summary>
        /// DuplicateRecordError
        /// </summary>
        [EnumMember]
        DuplicateRecordError,

        /// <summary>
        /// ConcurrentUpdateError
        /// </summary>
        [EnumMember]
        ConcurrentUpdateError,

        /// <summary>
        /// ModifyDeletedError
        /// </summary>
        [EnumMember]
        ModifyDeletedError = 9,

        /// <summary>
        /// ObsoleteFirmwareVersion
        /// </summary>
        [EnumMember]
        ObsoleteFirmwareVersion,

        /// <summary>
        /// Model not supported
        /// </summary>
        [EnumMember]
        ModelNotSupported = 12,

        /// <summary>
        /// Has video source
        /// </summary>
        [EnumMember]
        HasVideoSource,

        /// <summary>
        /// Has no video source
        /// </summary>
        [EnumMember]
        HasNoVideoSource,

        /// <summary>
        /// Out of range video source
        /// </summary>
        [EnumMember]
        OutOfRangeVideoSource,

        /// <summary>
        /// Unsupported aux device
        /// </summary>
        [EnumMember]
        UnsupportedAuxDevice,

        /// <summary>
        /// Not same device
        /// </summary>
        [EnumMember]
        NotSameDevice,

        /// <summary>
        /// Certificate setup failed
        /// </summary>
        [EnumMember]
        CertificateSetupFailed,

        /// <summary>
        /// Access control is corrupt. Requires restore to factory default.
        /// </summary>
        [EnumMember]
        AccessControlCorrupt,

        /// <summary>
        /// Invalid video view setting
        /// </summary>
        [EnumMember]
        InvalidVideoView,

        /// <summary>
        /// Maximum number of profiles has been reached
        /// </summary>
        [EnumMember]
        MaximumNumberOfProfilesReached,

        /// <summary>
        /// Unsupported Onvif device
        /// </summary>
        [EnumMember]
        UnsupportedOnvifDevice,

        /// <summary>
        /// Companion line
        /// </summary>
        [EnumMember]
        CompanionLine,

        // Values the newer client pages use.
        [EnumMember] Success,
        [EnumMember] Unchanged,
        [EnumMember] ConfigurationFailed,
        [EnumMember] ServerNotResponding,
        [EnumMember] DeviceExists,
        [EnumMember] ConnectionFailed,
        [EnumMember] Unauthenticated,
        [EnumMember] Unauthorized,
        [EnumMember] AuthenticationBlocked,
        [EnumMember] DeviceFailure,
        [EnumMember] FailedToAssociateStorage,
        [EnumMember] FailedToConfigureNtp,
        [EnumMember] FailedToFormatDisk,
        [EnumMember] InvalidPassphrase,
        [EnumMember] InvalidPtzConfiguration,
        [EnumMember] MaxVideoSourcesReached,
        [EnumMember] MotionDetectionConfigurationFailed,
        [EnumMember] ProfileConfigurationFailed,
        [EnumMember] UnsupportedApiMode,
        [EnumMember] UserSetupRequired,

        // The names the add-device wizards give the same results.
        CredentialsMismatch = UnauthorizedError,
        WrongCredentials = UnauthorizedError,
        DeviceAlreadyAdded = DeviceExists,
        DeviceObsoleteFirmware = ObsoleteFirmwareVersion,
        ObsoleteFirmwareNotSupported = ObsoleteFirmwareVersion,
        UnsupportedModel = ModelNotSupported,
        NotSupportedModel = ModelNotSupported,
        MaxProfilesReached = MaximumNumberOfProfilesReached,
        MaxProfiles = MaximumNumberOfProfilesReached,
        MaxiVideoSourcesUsed = MaxVideoSourcesReached,
        // The name the device commands give the same result.
        Succeeded = Ok,
        [EnumMember] DeviceAdded = 44,
        [EnumMember] DeviceNotSupported = 45,
        [EnumMember] IdentityCheckFailed = 46,
        [EnumMember] Invalid = 47,
        [EnumMember] NoResponse = 48,
        [EnumMember] UntrustedDeviceCertificate = 49,
    }
}
