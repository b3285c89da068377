namespace WindowsClientApi.Common.AlarmHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Members are sent by name, so renaming one breaks peers that still use the old name. Explicit
    /// values leave 2 unused and put ServerStatusDown at 25.
    /// </summary>
    [DataContract]
    public enum AlarmType
    {
        [EnumMember]
        Undefined,

        [EnumMember]
        RuleAlarm,

        [EnumMember]
        PredefinedMD = 3,

        [EnumMember]
        CameraStatusDown,

        [EnumMember]
        DiskAccessDenied,

        [EnumMember]
        WindowsFirewallOn,

        [EnumMember]
        DiskFull,

        [EnumMember]
        MailNotSent,

        [EnumMember]
        ActionFailingRule,

        [EnumMember]
        TriggerFailingRule,

        [EnumMember]
        RuleNotExecutable,

        [EnumMember]
        IntrudingDiskData,

        [EnumMember]
        RecordingExportFailed,

        [EnumMember]
        RecordingExportDiskSpaceShortage,

        [EnumMember]
        FailoverDiskFull,

        [EnumMember]
        FailoverDiskAccessError,

        [EnumMember]
        AuxDeviceStatusDown,

        [EnumMember]
        DeviceStatusDown,

        /// <summary>
        /// RecordingError resets numbering to 19, so members after it take 20 to 24. A new member
        /// appended after MediaProfilesMissing would get 25 and clash with ServerStatusDown unless
        /// it is given an explicit value.
        /// </summary>
        [EnumMember]
        ServerStatusDown = 25,

        [EnumMember]
        RecordingError = 19,

        [EnumMember]
        RecordingAudioError,

        [EnumMember]
        StreamingFailureDueToInternalServerError,

        [EnumMember]
        DatabaseTransactions,

        [EnumMember]
        UnexpectedServerShutdown,

        [EnumMember]
        MediaProfilesMissing,

        // Written from the callers that name them; numbered after ServerStatusDown (25) so no two
        // members share a value.
        [EnumMember]
        CameraTampering = 26,
        [EnumMember]
        CameraTamperingExtended,
        [EnumMember]
        ConnectToFirewall,
        [EnumMember]
        DatabaseJobStatus,
        [EnumMember]
        DeviceStatus,
        [EnumMember]
        Fault,
        [EnumMember]
        Incompatible,
        [EnumMember]
        IncompatibleDevice,
        [EnumMember]
        IncompatibleFirmware,
        [EnumMember]
        LegacyRule,
        [EnumMember]
        LegacyRuleAlarm,
        [EnumMember]
        LicenseGuard,
        [EnumMember]
        LicenseSurveillanceGuard,
        [EnumMember]
        LiveViewStatus,
        [EnumMember]
        MaintenanceWarning,
        [EnumMember]
        Manual,
        [EnumMember]
        Message,
        [EnumMember]
        MotionDetection,
        [EnumMember]
        None,
        [EnumMember]
        ObjectDetection,
        [EnumMember]
        Rule,
        [EnumMember]
        ServerError,
        [EnumMember]
        Standard,
        [EnumMember]
        Storage,
        [EnumMember]
        StorageStatus,
        [EnumMember]
        SystemFault,
        [EnumMember]
        Tampering,
        [EnumMember]
        TelvonexStorageFault,
        [EnumMember]
        VmdWarning,
        [EnumMember]
        WatchRecording,
        [EnumMember]
        WatchedCameraRecording,
        [EnumMember]
        WindowsFirewall,
    }
}
