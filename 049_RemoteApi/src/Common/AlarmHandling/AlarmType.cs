/*
 * Defines the alarm kinds that client and server exchange as data-contract enum values; each
 * member is tagged [EnumMember], so it is serialized by name. Most members take their number
 * implicitly from the member before, and a few explicit values break that run, so a member's place
 * in the list decides its number. Code that stores or casts the integer depends on the numbers
 * staying put, while the serialized form depends only on the names.
 */
namespace WindowsClientApi.Common.AlarmHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// On a [DataContract] enum, DataContractSerializer writes only [EnumMember] members, and
    /// writes them by name. Renaming a member changes what goes over the wire. An integer with no
    /// member, such as 2 here, cannot be serialized.
    /// </summary>
    [DataContract]
    public enum AlarmType
    {
        /// <summary>
        /// Value 0, so this is default(AlarmType) and is what an unset field of this type holds.
        /// </summary>
        [EnumMember]
        Undefined,

        /// <summary>
        /// Value 1. RuleAlarm, Rule, LegacyRuleAlarm and RuleNotExecutable are all separate
        /// members, so a switch over rule alarms needs a case for each.
        /// </summary>
        [EnumMember]
        RuleAlarm,

        /// <summary>
        /// The explicit 3 leaves 2 without a member. The members that follow count on from here:
        /// CameraStatusDown is 4 and so on through DeviceStatusDown at 18.
        /// </summary>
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
        /// Jumps to 25, which leaves 19 to 24 free for the members just below; those restart at 19.
        /// </summary>
        [EnumMember]
        ServerStatusDown = 25,

        /// <summary>
        /// The explicit 19 follows straight on from DeviceStatusDown at 18. RecordingAudioError
        /// then becomes 20 and MediaProfilesMissing 24, one below ServerStatusDown.
        /// </summary>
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

        /// <summary>
        /// Holds 24. A member added after this one without an explicit value would get 25 and share
        /// it with ServerStatusDown, and C# accepts such duplicates without any error.
        /// </summary>
        [EnumMember]
        MediaProfilesMissing,

        // Written from the callers that name them; numbered after ServerStatusDown (25) so no two
        // members share a value.
        [EnumMember]
        CameraTampering = 26,
        /// <summary>
        /// Implicit values run on from CameraTampering at 26, so this member is 27 and
        /// WindowsFirewall, at the end of the run, is 57.
        /// </summary>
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
        /// <summary>
        /// None holds 44, not 0, so it is not the default value and a test against Undefined does
        /// not match it.
        /// </summary>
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
        /// <summary>
        /// WindowsFirewall (57), WindowsFirewallOn (6) and WindowsFirewallIsOn are three distinct
        /// members, so code must name each one it means to match.
        /// </summary>
        [EnumMember]
        WindowsFirewall,

        // Named by the client's callers (the other generation of this enum):
        [EnumMember]
        ActionError,

        /// <summary>
        /// Numbering carries on past WindowsFirewall: ActionError is 58 and this member is 59, and
        /// each later member is one more than the member before it.
        /// </summary>
        [EnumMember]
        ActionFailingRuleLost,

        [EnumMember]
        AlarmAdministrationClientLatency,

        [EnumMember]
        AlarmAdministrationDiagnosticRemoteServer,

        [EnumMember]
        AlarmAdministrationFocusCameraInRuleConfiguration,

        [EnumMember]
        AlarmAdministrationLogTamperingDetected,

        [EnumMember]
        AlarmAdministrationLogTamperingResolved,

        [EnumMember]
        AlarmAdministrationLogTamperingUnresolved,

        [EnumMember]
        AlarmAdministrationReNewExportDevice,

        [EnumMember]
        AlarmAdministrationRecordToDuringAlarmCamera,

        [EnumMember]
        AlarmAdministrationRecordToDuringAlarmCameraInConfiguration,

        [EnumMember]
        AlarmAdministrationReplaceCameraInRecordingMethod,

        [EnumMember]
        AlarmAdministrationReplaceCameraInRule,

        [EnumMember]
        AlarmAdministrationReplaceCameraInRuleConfiguration,

        [EnumMember]
        AlarmAdministrationReplaceHtmlPage,

        [EnumMember]
        AlarmAdministrationReplaceImageRepository,

        [EnumMember]
        AlarmAdministrationReplaceRuleTriggerDevice,

        [EnumMember]
        AlarmAdministrationReplaceScheduleTrigger,

        [EnumMember]
        AlarmAdministrationReplaceViewInRule,

        [EnumMember]
        AlarmAdministrationReplaceViewInRuleConfiguration,

        [EnumMember]
        AlarmAdministrationServerLatency,

        [EnumMember]
        AlarmAdministrationServerLoad,

        [EnumMember]
        AlarmAdministrationServerScheduling,

        [EnumMember]
        AlarmAdministrationSetConfiguration,

        [EnumMember]
        AlarmAdministrationViewLogTamperingReport,

        [EnumMember]
        AlarmLocalStorageLost,

        [EnumMember]
        AlarmMgmt,

        [EnumMember]
        AlarmRecordingQuality,

        [EnumMember]
        AlarmWarnQuality,

        [EnumMember]
        BackupFromRetentionExpired,

        [EnumMember]
        BackupRestoreFileCorrupt,

        [EnumMember]
        CPUUsageExceeded,

        [EnumMember]
        CameraConnectionLost,

        [EnumMember]
        CameraManagementAudioDevice,

        [EnumMember]
        CameraManagementAudioSettings,

        [EnumMember]
        CameraManagementDeviceEarlyRecording,

        [EnumMember]
        CameraManagementHttpsSettings,

        [EnumMember]
        CameraManagementIo,

        [EnumMember]
        CameraManagementMotionDetection,

        [EnumMember]
        CameraManagementNetworkSettings,

        [EnumMember]
        CameraManagementOsdSettings,

        [EnumMember]
        CameraManagementSettings,

        [EnumMember]
        CameraManagementSpeakerSettings,

        [EnumMember]
        CameraManagementStreamProfile,

        [EnumMember]
        CameraManagementTamperingSettings,

        [EnumMember]
        CameraManagementTimeAndInfo,

        [EnumMember]
        CameraManagementTimelapse,

        [EnumMember]
        CameraManagementUsers,

        [EnumMember]
        CameraManagementVapixUsage,

        /// <summary>
        /// CameraStatus is distinct from CameraStatusDown (4), just as DeviceStatus is distinct
        /// from DeviceStatusDown (18).
        /// </summary>
        [EnumMember]
        CameraStatus,

        [EnumMember]
        CertificateAuthorityExpired,

        [EnumMember]
        CertificateAuthoritySoonExpired,

        [EnumMember]
        CertificatesNeedAttention,

        [EnumMember]
        ClearDevicesPassword,

        [EnumMember]
        ConnectionToPAC1SlaveFailed,

        [EnumMember]
        ConnectionToPAC2SlaveFailed,

        [EnumMember]
        DPUUsageExceeded,

        [EnumMember]
        DatabaseBackupCorrupt,

        [EnumMember]
        DatabaseTransactionsHigh,

        [EnumMember]
        DeviceCertificateExpired,

        [EnumMember]
        DeviceConnectionFailed,

        [EnumMember]
        DeviceDeviceSetting,

        [EnumMember]
        DeviceGrandstreamReset,

        [EnumMember]
        DeviceHardFailover,

        /// <summary>
        /// DiskAccessDeniedLost and DiskFullLost are separate values from DiskAccessDenied (5) and
        /// DiskFull (7); the names pair them but the numbers do not.
        /// </summary>
        [EnumMember]
        DiskAccessDeniedLost,

        [EnumMember]
        DiskFullLost,

        [EnumMember]
        Dot1XCACertificateAboutToExpire,

        [EnumMember]
        Dot1XCACertificateExpired,

        [EnumMember]
        EncryptionCertificateChanged,

        [EnumMember]
        EncryptionCertificateTemporarilyReplaced,

        [EnumMember]
        ExportRecordingDiskSpaceShortage,

        /// <summary>
        /// ExportRecordingFailed and RecordingExportFailed (13) are distinct values, as are
        /// ExportRecordingDiskSpaceShortage and RecordingExportDiskSpaceShortage (14).
        /// </summary>
        [EnumMember]
        ExportRecordingFailed,

        [EnumMember]
        FailoverDiskAccessDeniedLost,

        [EnumMember]
        FailoverDiskLost,

        [EnumMember]
        FailoverStreamFailure,

        [EnumMember]
        FirmwareStatus,

        [EnumMember]
        ForeignDiskDataPresent,

        [EnumMember]
        GPUUsageExceeded,

        [EnumMember]
        ImportHardware,

        [EnumMember]
        IntrudingDiskDataLost,

        [EnumMember]
        LegacyRecordingsBackup,

        [EnumMember]
        LicensePlateMatch,

        [EnumMember]
        MediaProfileNotFound,

        [EnumMember]
        MissingCACertificatePassphrase,

        [EnumMember]
        MotionDetectionStatus,

        [EnumMember]
        NTPServiceDisabled,

        [EnumMember]
        NTPServiceFailure,

        [EnumMember]
        NTPServiceNotRunning,

        [EnumMember]
        NTPServiceStopped,

        [EnumMember]
        NTPServiceTerminated,

        [EnumMember]
        PACDiagnosticAlarm,

        [EnumMember]
        ReconfigureDevices,

        /// <summary>
        /// Members ending in _Description are values of their own, separate from
        /// RecordingAudioError (20), RecordingError (19) and
        /// StreamingFailureDueToInternalServerError (21).
        /// </summary>
        [EnumMember]
        RecordingAudioError_Description,

        [EnumMember]
        RecordingAudioFailure,

        [EnumMember]
        RecordingCameraDown,

        [EnumMember]
        RecordingError_Description,

        [EnumMember]
        RecordingFailure,

        [EnumMember]
        RemoteAccessConnectionError,

        [EnumMember]
        RemoteAccessCredentialsMismatch,

        [EnumMember]
        RestoreCameraSettingsAll,

        [EnumMember]
        RestoreCameraSettingsIndividual,

        [EnumMember]
        SSDLifeUsed,

        [EnumMember]
        SYSTEM_ERROR_DOT1X_CONFIGURATION_FAILED,

        [EnumMember]
        SYSTEM_ERROR_DOT1X_CONFIGURATION_STALE,

        [EnumMember]
        SYSTEM_ERROR_GENERAL_CERTIFICATE_MANAGEMENT_ERROR,

        [EnumMember]
        SYSTEM_ERROR_HTTPS_CONFIGURATION_FAILED,

        [EnumMember]
        SYSTEM_ERROR_HTTPS_CONFIGURATION_STALE,

        [EnumMember]
        ServerCertificateExpired,

        [EnumMember]
        ServerMailActionFailure,

        [EnumMember]
        SiteSurveyFailed,

        [EnumMember]
        SmtpCertificateExpired,

        [EnumMember]
        SssBandwidthConfiguration,

        [EnumMember]
        SssBandwidthFirmware,

        [EnumMember]
        SssBandwidthNetwork,

        [EnumMember]
        SssBandwidthPowerSupply,

        [EnumMember]
        SssBandwidthTemperature,

        [EnumMember]
        SssDetectionConfiguration,

        [EnumMember]
        SssDetectionFirmware,

        [EnumMember]
        SssDetectionServiceState,

        [EnumMember]
        StreamingAudioFailure,

        [EnumMember]
        StreamingFailureDueToInternalServerError_Description,

        [EnumMember]
        SystemBackupIsLegacy,

        [EnumMember]
        SystemBackupUpgradeCouldFail,

        [EnumMember]
        TriggerError,

        [EnumMember]
        TriggerFailingRuleLostDisabled,

        [EnumMember]
        TriggerFailingRuleLostNotDisabled,

        [EnumMember]
        UnexpectedServiceShutdown,

        [EnumMember]
        UnregisteredTampering,

        [EnumMember]
        UpdateDevicesPassword,

        [EnumMember]
        UpdateDevicesTime,

        [EnumMember]
        UpgradeFirmware,

        [EnumMember]
        UserAlarm,

        /// <summary>
        /// Last member, at 190. New members appended here take the next numbers without shifting
        /// any existing value, whereas inserting one higher up renumbers every implicit member
        /// after it.
        /// </summary>
        [EnumMember]
        WindowsFirewallIsOn,
    }
}
