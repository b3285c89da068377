namespace RemoteApi.Common.AlarmHandling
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
        MediaProfilesMissing
    }
}
