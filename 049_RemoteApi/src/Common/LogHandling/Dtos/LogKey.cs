/*
 * Lists keys that client and server exchange as data-contract enum values. No member has an
 * explicit value, so each number is the member's position in the list: Name is 0,
 * AccessControlDoorName 62 and ShortName 140. Members serialize by name, while any stored or cast
 * integer depends on the order staying as it is.
 */
namespace WindowsClientApi.Common.LogHandling.Dtos
{
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContractSerializer writes each [EnumMember] by its exact, case-sensitive name, so
    /// renaming a member changes the wire form even though its number stays the same.
    /// </summary>
    [DataContract]
    public enum LogKey
    {
        /// <summary>
        /// Value 0, hence default(LogKey), so an unset LogKey field reads as Name.
        /// </summary>
        [EnumMember]
        Name,

        [EnumMember]
        Sid,
        
        [EnumMember]
        UserName,
        
        [EnumMember]
        ScheduleName,
        
        [EnumMember]
        RuleName,
        
        [EnumMember]
        ComputerName,
        
        [EnumMember]
        ViewName,
        
        /// <summary>
        /// IOPortName (7) and IoPortName differ only in letter case, yet they are separate members
        /// with separate numbers and serialized names.
        /// </summary>
        [EnumMember]
        IOPortName,
        
        [EnumMember]
        DateTime,
        
        [EnumMember]
        Number,
        
        [EnumMember]
        DeviceAddress,
        
        [EnumMember]
        DeviceMacAddress,
        
        /// <summary>
        /// IOActiveName (12) and IOInactiveName (13) have counterparts IoActiveName and
        /// IoInactiveName further down, and each spelling is its own value.
        /// </summary>
        [EnumMember]
        IOActiveName,
        
        [EnumMember]
        IOInactiveName,
        
        /// <summary>
        /// ManagedUserName (14), UserName (2) and, later, EditedUserName, NewUserName and
        /// WindowsUserName are all separate keys.
        /// </summary>
        [EnumMember]
        ManagedUserName,
        
        [EnumMember]
        SearchIntervalStart,

        [EnumMember]
        SearchIntervalEnd,
        
        [EnumMember]
        WindowsUser,
        
        [EnumMember]
        TriggerType,
        
        [EnumMember]
        ActionType,
        
        [EnumMember]
        DiskPath,
        
        [EnumMember]
        Address,
        
        [EnumMember]
        PresetName,
        
        [EnumMember]
        SystemEvent,
        
        [EnumMember]
        LicenseModeName,
        
        [EnumMember]
        LicensedOption,
        
        [EnumMember]
        LicenseType,
        
        [EnumMember]
        AlarmTitle,
        
        [EnumMember]
        SystemAlarmType,
        
        [EnumMember]
        MailRecipient,
        
        [EnumMember]
        SmtpHost,
        
        [EnumMember]
        NextSmtpHost,
        
        [EnumMember]
        BookmarkName,
        
        [EnumMember]
        FirmwareVersion,
        
        [EnumMember]
        RecordingExportDirectory,
        
        [EnumMember]
        RecordingsCount,
        
        [EnumMember]
        StaticIPAddress,
        
        [EnumMember]
        RecordingStartTime,
        
        [EnumMember]
        RecordingStopTime,
        
        [EnumMember]
        DaysToKeepLogs,
        
        /// <summary>
        /// DeviceNewAddress (40) and NewDeviceAddress further down are different keys built from
        /// the same words.
        /// </summary>
        [EnumMember]
        DeviceNewAddress,
        
        [EnumMember]
        SequenceId,
        
        [EnumMember]
        ApplicationName,
        
        [EnumMember]
        ExportIntervalStart,

        [EnumMember]
        ExportIntervalEnd,
        
        [EnumMember]
        ButtonText,
        
        [EnumMember]
        ButtonState,
        
        [EnumMember]
        ButtonId,
        
        [EnumMember]
        MapId,
        
        /// <summary>
        /// RecordingDirectoryPath and the later RecordingDirectory are separate keys, so reading
        /// one does not find a value written under the other.
        /// </summary>
        [EnumMember]
        RecordingDirectoryPath,
        
        [EnumMember]
        DeviceUserName,
        
        [EnumMember]
        DeviceTagName,
        
        [EnumMember]
        DeviceTagOldName,
        
        [EnumMember]
        HttpActionResult,
        
        [EnumMember]
        ActionDescription,
        
        [EnumMember]
        DeviceCertificateHash,
        
        /// <summary>
        /// Value 56. LogKey.DatabaseTransactions and AlarmType.DatabaseTransactions (22) are
        /// unrelated members of different enums.
        /// </summary>
        [EnumMember]
        DatabaseTransactions,
        
        [EnumMember]
        NewDeviceAddress,

        [EnumMember]
        NewDeviceSerialNumber,

        [EnumMember]
        DoorName,

        [EnumMember]
        AccessPointInName,

        /// <summary>
        /// Ends at 61; AccessControlDoorName below continues at 62.
        /// </summary>
        [EnumMember]
        AccessPointOutName,
        /// <summary>
        /// The members from here through ZipStreamStrengthTo take 62 to 139 in order, so inserting
        /// one among them moves every number after it up by one.
        /// </summary>
        [EnumMember]
        AccessControlDoorName,
        [EnumMember]
        BodyWornUser,
        [EnumMember]
        BookmarkText,
        [EnumMember]
        CameraDescription,
        [EnumMember]
        CameraId,
        [EnumMember]
        CameraName,
        [EnumMember]
        ControlId,
        [EnumMember]
        CountryCode,
        [EnumMember]
        DecoderSoftwareVersion,
        [EnumMember]
        Destination,
        [EnumMember]
        DestinationPath,
        [EnumMember]
        DeviceIoName,
        [EnumMember]
        DeviceName,
        [EnumMember]
        Duration,
        [EnumMember]
        EventCategoryAffectedCount,
        [EnumMember]
        EventCategoryColor,
        [EnumMember]
        EventCategoryId,
        [EnumMember]
        EventCategoryName,
        [EnumMember]
        ExportSource,
        [EnumMember]
        ExternalDataSourceId,
        [EnumMember]
        GLOBAL_STREAMING_ALARM_BUFFERTYPE,
        [EnumMember]
        GLOBAL_STREAMING_ALARM_STREAMINGALARMTYPE,
        [EnumMember]
        Hour,
        [EnumMember]
        HttpRecipient,
        /// <summary>
        /// IoActiveName (86) and IoInactiveName (87) are distinct from IOActiveName (12) and
        /// IOInactiveName (13) above.
        /// </summary>
        [EnumMember]
        IoActiveName,
        [EnumMember]
        IoInactiveName,
        [EnumMember]
        JobType,
        [EnumMember]
        KeyStringFirst,
        [EnumMember]
        LogonReporting,
        [EnumMember]
        MediaStreamingAlarmBufferType,
        [EnumMember]
        MediaStreamingAlarmEvent,
        [EnumMember]
        Message,
        [EnumMember]
        NumberOfDays,
        [EnumMember]
        NumberOfRecordings,
        [EnumMember]
        OperatorName,
        /// <summary>
        /// The Parameter members carry only the numerals listed, not a continuous range; there is
        /// no Parameter1 key, only IntParameter1 further down.
        /// </summary>
        [EnumMember]
        Parameter0,
        [EnumMember]
        Parameter10,
        [EnumMember]
        Parameter19,
        [EnumMember]
        Parameter20,
        [EnumMember]
        Parameter29,
        [EnumMember]
        Parameter32,
        [EnumMember]
        Parameter34,
        [EnumMember]
        Parameter4,
        [EnumMember]
        Parameter43,
        [EnumMember]
        Parameter44,
        [EnumMember]
        Parameter7,
        [EnumMember]
        Parameter8,
        [EnumMember]
        PlaybackUserName,
        [EnumMember]
        ReportedInformation,
        [EnumMember]
        RequestSource,
        [EnumMember]
        ResultSize,
        [EnumMember]
        RuleAction,
        [EnumMember]
        RuleEvent,
        [EnumMember]
        ServerIP,
        [EnumMember]
        ServerLanguage,
        [EnumMember]
        Source,
        [EnumMember]
        SourceName,
        [EnumMember]
        StartDate,
        [EnumMember]
        StreamingFilter,
        [EnumMember]
        StreamingMedia,
        [EnumMember]
        User,
        [EnumMember]
        VideoStreamingProfileCompressionFrom,
        [EnumMember]
        VideoStreamingProfileCompressionTo,
        [EnumMember]
        VideoStreamingProfileEncoderFrom,
        [EnumMember]
        VideoStreamingProfileEncoderTo,
        [EnumMember]
        VideoStreamingProfileEncodingBackgroundRecordingFrom,
        [EnumMember]
        VideoStreamingProfileEncodingBackgroundRecordingTo,
        [EnumMember]
        VideoStreamingProfileEncodingFrom,
        [EnumMember]
        VideoStreamingProfileEncodingTo,
        [EnumMember]
        VideoStreamingProfileFpsFrom,
        [EnumMember]
        VideoStreamingProfileFpsTo,
        [EnumMember]
        VideoStreamingProfileResolutionFrom,
        [EnumMember]
        VideoStreamingProfileResolutionTo,
        [EnumMember]
        ViewOldName,
        [EnumMember]
        ZipStreamProfileNameFrom,
        [EnumMember]
        ZipStreamProfileNameTo,
        [EnumMember]
        ZipStreamStrengthFrom,
        [EnumMember]
        ZipStreamStrengthTo,

        // Keys the client reads and writes that the older list lacks (added at the end, see above).
        [EnumMember]
        ShortName,

        /// <summary>
        /// ObjectId is 141, following ShortName at 140. These members come after
        /// ZipStreamStrengthTo, so none of them changes an earlier number.
        /// </summary>
        [EnumMember]
        ObjectId,

        [EnumMember]
        Time,

        [EnumMember]
        Path,

        [EnumMember]
        MachineName,

        [EnumMember]
        WindowsUserName,

        [EnumMember]
        Computer,

        [EnumMember]
        View,

        [EnumMember]
        UserRole,

        /// <summary>
        /// IoPortName (149) and IOPortName (7) are separate keys that differ only in letter case.
        /// </summary>
        [EnumMember]
        IoPortName,

        [EnumMember]
        PlaybackFromKey,

        [EnumMember]
        PlaybackToKey,

        [EnumMember]
        LicenseOwner,

        [EnumMember]
        LicenseId,

        [EnumMember]
        NewUserName,

        [EnumMember]
        FromTime,

        [EnumMember]
        ToTime,

        [EnumMember]
        Subject,

        [EnumMember]
        Recipients,

        [EnumMember]
        RetryCount,

        [EnumMember]
        ActiveState,

        [EnumMember]
        InactiveState,

        [EnumMember]
        LogRuleEventName,

        [EnumMember]
        LogAction,

        [EnumMember]
        Directory,

        [EnumMember]
        ServerName,

        [EnumMember]
        LogEventType,

        [EnumMember]
        LicenseMode,

        [EnumMember]
        LicenseModeOption,

        [EnumMember]
        AlarmDescription,

        [EnumMember]
        BookmarkDescription,

        [EnumMember]
        ExportNameKey,

        /// <summary>
        /// ExportFromTime and ExportToTime are separate from ExportIntervalStart and
        /// ExportIntervalEnd, and from ExportVirtualCameraTimeStart and its end key.
        /// </summary>
        [EnumMember]
        ExportFromTime,

        [EnumMember]
        ExportToTime,

        [EnumMember]
        ExportDestinationKey,

        [EnumMember]
        Model,

        [EnumMember]
        AdvancedServiceSettings,

        [EnumMember]
        VendorName,

        [EnumMember]
        CameraAddress,

        [EnumMember]
        EditedUserName,

        [EnumMember]
        ManualButton,

        [EnumMember]
        JoystickData,

        [EnumMember]
        JoystickButtonData,

        [EnumMember]
        JoystickName,

        [EnumMember]
        RecordingDirectory,

        [EnumMember]
        TagName,

        [EnumMember]
        NewTagName,

        [EnumMember]
        RequestUrl,

        [EnumMember]
        ErrorMessage,

        [EnumMember]
        FileName,

        [EnumMember]
        NewIpAddress,

        [EnumMember]
        LogOperationCount,

        [EnumMember]
        NewVendorName,

        [EnumMember]
        NewDeviceModel,

        [EnumMember]
        FirmwareFilePath,

        [EnumMember]
        ClientComputer,

        [EnumMember]
        ExportVirtualCameraTimeStart,

        [EnumMember]
        ExportVirtualCameraTimeEnd,

        [EnumMember]
        Start,

        [EnumMember]
        Stop,

        /// <summary>
        /// From and To are separate from FromTime and ToTime and from the interval keys, so a value
        /// must be read with the same member it was written with.
        /// </summary>
        [EnumMember]
        From,

        [EnumMember]
        To,

        [EnumMember]
        Camera,

        [EnumMember]
        Device,

        /// <summary>
        /// RecordingStart and RecordingEnd are keys of their own, distinct from RecordingStartTime
        /// and RecordingStopTime.
        /// </summary>
        [EnumMember]
        RecordingStart,

        [EnumMember]
        RecordingEnd,

        [EnumMember]
        IsVideoRedacted,

        [EnumMember]
        GodViewExportStartTime,

        [EnumMember]
        GodViewExportEndTime,

        [EnumMember]
        IntParameter1,

        /// <summary>
        /// Last member, at 210; adding members after it leaves every existing number unchanged.
        /// </summary>
        [EnumMember]
        IntParameter6
    }
}
