using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    /// <summary>
    /// Type of a log entry carried by the log DTOs; sent by name.
    /// </summary>
    [DataContract]
    public enum LogType
    {
        [EnumMember]
        AcapInstallationCanceled,

        [EnumMember]
        AcapInstallationError,

        [EnumMember]
        AcapInstallationFinished,

        [EnumMember]
        AcapInstallationInitStarted,

        [EnumMember]
        AcapInstallationStarted,

        [EnumMember]
        AccessPointInTriggerEnded,

        [EnumMember]
        AccessPointInTriggerStarted,

        [EnumMember]
        AccessPointOutTriggerEnded,

        [EnumMember]
        AccessPointOutTriggerStarted,

        [EnumMember]
        ActionAccessDoor,

        [EnumMember]
        ActionLockDoor,

        [EnumMember]
        ActionNotActivated,

        [EnumMember]
        ActionNotDeactivated,

        [EnumMember]
        ActionNotStarted,

        [EnumMember]
        ActionNotStopped,

        [EnumMember]
        ActionUnlockDoor,

        [EnumMember]
        AdvancedServiceSettingsChanged,

        [EnumMember]
        AlarmAcknowledged,

        [EnumMember]
        AssignIPOperationAssignDhcpMessage,

        [EnumMember]
        AssignIPOperationAssignFixedIPMessage,

        [EnumMember]
        AssignIPOperationCanceled,

        [EnumMember]
        AssignIPOperationFailed,

        [EnumMember]
        AssignIPOperationHasAssignedDhcp,

        [EnumMember]
        AssignIPOperationHasAssignedFixedIP,

        [EnumMember]
        AssignIPOperationSetDHCPStartedMessage,

        [EnumMember]
        AssignIPOperationSetIPAddressStartedMessage,

        [EnumMember]
        AutomaticRestorePointsDisabled,

        [EnumMember]
        AutomaticRestorePointsEnabled,

        [EnumMember]
        AutomaticRestorePointsRemoved,

        [EnumMember]
        AuxDeviceStatusDown,

        [EnumMember]
        AuxDeviceStatusUp,

        [EnumMember]
        BookmarkAdded,

        [EnumMember]
        BookmarkDeleted,

        [EnumMember]
        BookmarkEdited,

        [EnumMember]
        CASettingsUpdated,

        [EnumMember]
        CASettingsWasUpdated,

        [EnumMember]
        CallAnswer,

        [EnumMember]
        CallDecline,

        [EnumMember]
        CallEnd,

        [EnumMember]
        CameraAdd,

        [EnumMember]
        CameraDisabled,

        [EnumMember]
        CameraEdited,

        [EnumMember]
        CameraEnabled,

        [EnumMember]
        CameraMotionSettingsChange,

        [EnumMember]
        CameraReloadFailed,

        [EnumMember]
        CameraReloaded,

        [EnumMember]
        CameraRemove,

        [EnumMember]
        CameraStatusDown,

        [EnumMember]
        CameraStatusUp,

        [EnumMember]
        CancelOnErrorDisabled,

        [EnumMember]
        CancelOnErrorEnabled,

        [EnumMember]
        CancelingStartedTask,

        [EnumMember]
        CancelingWaitingTask,

        [EnumMember]
        CertificateSettingsUpdated,

        [EnumMember]
        CertificateSettingsWasUpdated,

        [EnumMember]
        CertificateWasSaved,

        [EnumMember]
        CertificateWasSavedWithKey,

        [EnumMember]
        CheckForFirmwareUpdatesIntervalChangedToEveryStartup,

        [EnumMember]
        CheckForFirmwareUpdatesIntervalChangedToNever,

        [EnumMember]
        CollectDataCanceled,

        [EnumMember]
        CollectDataError,

        [EnumMember]
        CollectDataFinished,

        [EnumMember]
        CollectDataStarted,

        [EnumMember]
        CollectDataWasStarted,

        [EnumMember]
        ConfigurationSheetGenerated,

        [EnumMember]
        ContinuousRecordingEdited,

        [EnumMember]
        CreateRestorePointStarted,

        [EnumMember]
        Created,

        [EnumMember]
        CrossLineTriggerEnded,

        [EnumMember]
        CrossLineTriggerStarted,

        [EnumMember]
        DatabaseBackupFailed,

        [EnumMember]
        DatabaseTransactionsHigh,

        [EnumMember]
        DeleteCertificatesCanceled,

        [EnumMember]
        DeleteCertificatesCommandWasStarted,

        [EnumMember]
        DeleteCertificatesFailed,

        [EnumMember]
        DeleteCertificatesOperationStarted,

        [EnumMember]
        DeleteCertificatesSuccessful,

        [EnumMember]
        DeletionLocked,

        [EnumMember]
        DeletionUnLocked,

        [EnumMember]
        DeviceAccess,

        [EnumMember]
        DeviceAdded,

        [EnumMember]
        DeviceAddressChanged,

        [EnumMember]
        DeviceAddressUpdated,

        [EnumMember]
        DeviceEdited,

        [EnumMember]
        DeviceMaintenanceModeStarted,

        [EnumMember]
        DeviceMaintenanceModeStopped,

        [EnumMember]
        DeviceReloadFailed,

        [EnumMember]
        DeviceReloadFinished,

        [EnumMember]
        DeviceReloadStarted,

        [EnumMember]
        DeviceReloadStartedWithoutDeviceReloading,

        [EnumMember]
        DeviceRemoved,

        [EnumMember]
        DeviceSettingsOperationCanceled,

        [EnumMember]
        DeviceSettingsOperationError,

        [EnumMember]
        DeviceSettingsOperationStated,

        [EnumMember]
        DeviceSettingsOperationSuccess,

        [EnumMember]
        DeviceSettingsStartedReadingMessage,

        [EnumMember]
        DeviceSettingsStartedWritingMessage,

        [EnumMember]
        DeviceStatusDown,

        [EnumMember]
        DeviceStatusUp,

        [EnumMember]
        DeviceTagAddedDevice,

        [EnumMember]
        DeviceTagCreated,

        [EnumMember]
        DeviceTagRemoved,

        [EnumMember]
        DeviceTagRemovedDevice,

        [EnumMember]
        DeviceTagRenamed,

        [EnumMember]
        DeviceUpgradeCanceled,

        [EnumMember]
        DeviceUpgradeFailed,

        [EnumMember]
        DeviceUpgradePort80Started,

        [EnumMember]
        DeviceUpgradeSuccess,

        [EnumMember]
        DeviceUserOperationStarted,

        [EnumMember]
        DeviceUserRemovalCanceled,

        [EnumMember]
        DeviceUserRemovalFailed,

        [EnumMember]
        DeviceUserRemovalOperationStarted,

        [EnumMember]
        DeviceUserRemovalStarted,

        [EnumMember]
        DeviceUserRemovalSuccess,

        [EnumMember]
        DeviceUserSetCanceled,

        [EnumMember]
        DeviceUserSetFailed,

        [EnumMember]
        DeviceUserSetOperationStarted,

        [EnumMember]
        DeviceUserSetPasswordCanceled,

        [EnumMember]
        DeviceUserSetPasswordFailed,

        [EnumMember]
        DeviceUserSetPasswordOperationStarted,

        [EnumMember]
        DeviceUserSetPasswordSuccess,

        [EnumMember]
        DeviceUserSetStarted,

        [EnumMember]
        DeviceUserSetSuccess,

        [EnumMember]
        DeviceUserWorkerSetPasswordStarted,

        [EnumMember]
        DisableDot1XCanceled,

        [EnumMember]
        DisableDot1XCommandWasStarted,

        [EnumMember]
        DisableDot1XFailed,

        [EnumMember]
        DisableDot1XOperationStarted,

        [EnumMember]
        DisableDot1XSuccessful,

        [EnumMember]
        DisableRemoteAccess,

        [EnumMember]
        DiskDataIntruder,

        [EnumMember]
        DiskError,

        [EnumMember]
        DiskFull,

        [EnumMember]
        DiskNotFoundError,

        [EnumMember]
        DoorTriggerEnded,

        [EnumMember]
        DoorTriggerStarted,

        [EnumMember]
        Dot1XSettingsUpdated,

        [EnumMember]
        Dot1XSettingsWasUpdated,

        [EnumMember]
        DownloadFirmwareDone,

        [EnumMember]
        DownloadFirmwareStarted,

        [EnumMember]
        EnableDot1XCanceled,

        [EnumMember]
        EnableDot1XCommandWasStarted,

        [EnumMember]
        EnableDot1XFailed,

        [EnumMember]
        EnableDot1XOperationStarted,

        [EnumMember]
        EnableDot1XSuccessful,

        [EnumMember]
        EnableRemoteAccess,

        [EnumMember]
        ExecutionOrderParallell,

        [EnumMember]
        ExecutionOrderSequence,

        [EnumMember]
        ExportGodView,

        [EnumMember]
        ExportRecordingsFromCameras,

        [EnumMember]
        ExportVideo,

        [EnumMember]
        ExportVideoCamera,

        [EnumMember]
        ExternalLiveStreamingStarted,

        [EnumMember]
        ExternalPlayback,

        [EnumMember]
        ExternalRecordingEdited,

        [EnumMember]
        ExternalRecordingExport,

        [EnumMember]
        ExternalRecordingStarted,

        [EnumMember]
        ExternalRecordingStopped,

        [EnumMember]
        FactoryResetCanceled,

        [EnumMember]
        FactoryResetFailed,

        [EnumMember]
        FactoryResetFinished,

        [EnumMember]
        FactoryResetStarted,

        [EnumMember]
        FactoryResetStartedWithoutReloadingDevice,

        [EnumMember]
        FailedLogOn,

        [EnumMember]
        FailoverConnected,

        [EnumMember]
        FailoverDisconnected,

        [EnumMember]
        FccAddServer,

        [EnumMember]
        FccRemoveServer,

        [EnumMember]
        FirmwareDeleting,

        [EnumMember]
        FirmwareDownloading,

        [EnumMember]
        FirmwareExporting,

        [EnumMember]
        FirmwareImporting,

        [EnumMember]
        FirmwareListUpdated,

        [EnumMember]
        FlcAddServer,

        [EnumMember]
        FlcRemoveServer,

        [EnumMember]
        HealthMonitoringDisabled,

        [EnumMember]
        HealthMonitoringEnabled,

        [EnumMember]
        HttpRequestFailed,

        [EnumMember]
        HttpRequestSucceeded,

        [EnumMember]
        HttpsDisableCanceled,

        [EnumMember]
        HttpsDisableFailed,

        [EnumMember]
        HttpsDisableOperationStarted,

        [EnumMember]
        HttpsDisableOperationWasStarted,

        [EnumMember]
        HttpsDisableSuccessful,

        [EnumMember]
        HttpsEnableCanceled,

        [EnumMember]
        HttpsEnableFailed,

        [EnumMember]
        HttpsEnableOperationStarted,

        [EnumMember]
        HttpsEnableOperationWasStarted,

        [EnumMember]
        HttpsEnableSuccessful,

        [EnumMember]
        HttpsLostConnection,

        [EnumMember]
        HttpsSettingsUpdated,

        [EnumMember]
        HttpsSettingsWasUpdated,

        [EnumMember]
        HttpsTriggerEnded,

        [EnumMember]
        HttpsTriggerStarted,

        [EnumMember]
        ImageSettingsEdited,

        [EnumMember]
        InstallCertificatesCanceled,

        [EnumMember]
        InstallCertificatesCommandWasStarted,

        [EnumMember]
        InstallCertificatesFailed,

        [EnumMember]
        InstallCertificatesOperationStarted,

        [EnumMember]
        InstallCertificatesSuccessful,

        [EnumMember]
        InstallationVerifierExecutionCancelled,

        [EnumMember]
        InstallationVerifierExecutionFailed,

        [EnumMember]
        InstallationVerifierExecutionFinished,

        [EnumMember]
        InstallationVerifierExecutionStarted,

        [EnumMember]
        IoPortAdded,

        [EnumMember]
        IoPortEdited,

        [EnumMember]
        IoPortRemoved,

        [EnumMember]
        IoTriggendEnd,

        [EnumMember]
        IoTrigger,

        [EnumMember]
        IoTriggerEndOk,

        [EnumMember]
        IoTriggerOk,

        [EnumMember]
        IoTriggerReset,

        [EnumMember]
        IoTriggerResetEnd,

        [EnumMember]
        JoystickManualButtonClicked,

        [EnumMember]
        JoystickManualButtonClickedButtonNonexistent,

        [EnumMember]
        JoystickManualButtonUpdated,

        [EnumMember]
        JoystickManualOff,

        [EnumMember]
        JoystickManualOn,

        [EnumMember]
        LicenseAdded,

        [EnumMember]
        LicenseAddedGrace,

        [EnumMember]
        LicenseGrace,

        [EnumMember]
        LicenseMode,

        [EnumMember]
        LicenseModeOption,

        [EnumMember]
        LiveStreamingStarted,

        [EnumMember]
        LiveStreamingStopped,

        [EnumMember]
        LiveViewSettingsEdited,

        [EnumMember]
        LocalSecurityDisabled,

        [EnumMember]
        LocalSecurityEnabled,

        [EnumMember]
        Log205_SavedScreenShot,

        [EnumMember]
        LogExpireTime,

        [EnumMember]
        LogSearchPerformed,

        [EnumMember]
        LogTranslator_CreateRestorePointsCanceled,

        [EnumMember]
        LogTranslator_CreateRestorePointsError,

        [EnumMember]
        LogTranslator_CreateRestorePointsFinished,

        [EnumMember]
        LogTranslator_CreateRestorePointsWasStarted,

        [EnumMember]
        LogTranslator_NightlyRestorePointFinished,

        [EnumMember]
        LogTranslator_NightlyRestorePointNoChanges,

        [EnumMember]
        LogTranslator_NightlyRestorePointStarted,

        [EnumMember]
        LogTranslator_NightlyRestorePointsCanceled,

        [EnumMember]
        LogTranslator_NightlyRestorePointsError,

        [EnumMember]
        ManualRecordingSettingsEdited,

        [EnumMember]
        ManualRecordingStarted,

        [EnumMember]
        ManualRecordingStopped,

        [EnumMember]
        MasterCredentialsEdited,

        [EnumMember]
        MaxNumberOfAutomaticRestorePointsChanged,

        [EnumMember]
        MediaProfilesEdited,

        [EnumMember]
        MotionDetectionSettingsEdited,

        [EnumMember]
        MotionTrigger,

        [EnumMember]
        MotionTriggerEnd,

        [EnumMember]
        MotionWindowsMissing,

        [EnumMember]
        MyaxisCredentialsEdited,

        [EnumMember]
        NoAutomaticRestorePointsRemoved,

        [EnumMember]
        OnlineModeDisabled,

        [EnumMember]
        OnlineModeEnabled,

        [EnumMember]
        OpenVpnTunnelInstalled,

        [EnumMember]
        OpenVpnTunnelWasInstalled,

        [EnumMember]
        PerformSoftwareUpgradeCheck,

        [EnumMember]
        Playback,

        [EnumMember]
        PlaybackChanged,

        [EnumMember]
        PlaybackEnd,

        [EnumMember]
        PlaybackIntervalChange,

        [EnumMember]
        PrirorioApiLiveStreamingStarted,

        [EnumMember]
        PrirorioApiPlaybackStarted,

        [EnumMember]
        PrirorioApiRecordingSearchPerformed,

        [EnumMember]
        PrirorioApiSnapshot,

        [EnumMember]
        PrirorioApiTriggerEnded,

        [EnumMember]
        PrirorioApiTriggerStarted,

        [EnumMember]
        PtzCommandIssued,

        [EnumMember]
        PtzPresetAdded,

        [EnumMember]
        PtzPresetRemoved,

        [EnumMember]
        RecordedVideoHidden,

        [EnumMember]
        RecordedVideoShown,

        [EnumMember]
        RecordingAudioFailure,

        [EnumMember]
        RecordingDirectoryAccessible,

        [EnumMember]
        RecordingDirectoryInaccessible,

        [EnumMember]
        RecordingExportAlreadyStarted,

        [EnumMember]
        RecordingExportCompleted,

        [EnumMember]
        RecordingExportCompletedNoRecordings,

        [EnumMember]
        RecordingExportConfigurationEdited,

        [EnumMember]
        RecordingExportDiskSpaceShortage,

        [EnumMember]
        RecordingExportFailed,

        [EnumMember]
        RecordingExportStarted,

        [EnumMember]
        RecordingFailCameraAccess,

        [EnumMember]
        RecordingFailure,

        [EnumMember]
        RecordingSearchPerformed,

        [EnumMember]
        RecordingStarted,

        [EnumMember]
        RecordingStopped,

        [EnumMember]
        RecordingsExported,

        [EnumMember]
        RemoteAccessConnectionStarted,

        [EnumMember]
        RemoteAccessDisabled,

        [EnumMember]
        RemoteAccessDisabledEvent,

        [EnumMember]
        RemoteAccessDisablingFailed,

        [EnumMember]
        RemoteAccessEnabled,

        [EnumMember]
        RemoteAccessEnabledEvent,

        [EnumMember]
        RemoteAccessEnabledFailed,

        [EnumMember]
        RemoteAccessPeerToPeerConnection,

        [EnumMember]
        RemoteAccessPeerToPeerConnectionReuse,

        [EnumMember]
        RemoteAccessRelayConnection,

        [EnumMember]
        RemoteAccessRelayConnectionReuse,

        [EnumMember]
        RenewCertificatesCommunicationError,

        [EnumMember]
        RenewCertificatesFailed,

        [EnumMember]
        RenewCertificatesSuccesful,

        [EnumMember]
        ReplaceDeviceCanceled,

        [EnumMember]
        ReplaceDeviceError,

        [EnumMember]
        ReplaceDeviceIsStarted,

        [EnumMember]
        ReplaceDeviceOperationStarted,

        [EnumMember]
        ReplaceDeviceSuccess,

        [EnumMember]
        RestartDeviceCanceled,

        [EnumMember]
        RestartDeviceError,

        [EnumMember]
        RestartDeviceOperationStarted,

        [EnumMember]
        RestartDeviceStarted,

        [EnumMember]
        RestartDeviceSuccess,

        [EnumMember]
        RestartStarted,

        [EnumMember]
        RestoreDevicesCanceled,

        [EnumMember]
        RestoreDevicesError,

        [EnumMember]
        RestoreDevicesFinished,

        [EnumMember]
        RestoreDevicesStarted,

        [EnumMember]
        RestoreDevicesStartedWithoutReloadingDevice,

        [EnumMember]
        RuleCreated,

        [EnumMember]
        RuleDeleted,

        [EnumMember]
        RuleEdited,

        [EnumMember]
        RuleNotExecutable,

        [EnumMember]
        ScheduleCreated,

        [EnumMember]
        ScheduleDeleted,

        [EnumMember]
        ScheduleEdited,

        [EnumMember]
        SentToExternalDecoder,

        [EnumMember]
        ServerStarted,

        [EnumMember]
        ServerStopped,

        [EnumMember]
        SetAutomaticFirmwareUpgradesDisabled,

        [EnumMember]
        SetAutomaticFirmwareUpgradesEnabled,

        [EnumMember]
        SetCancelUpgradesOnErrorDisabled,

        [EnumMember]
        SetCancelUpgradesOnErrorEnabled,

        [EnumMember]
        SetDateTimeCanceled,

        [EnumMember]
        SetDateTimeFailed,

        [EnumMember]
        SetDateTimeStarted,

        [EnumMember]
        SetExecutionOrderParallel,

        [EnumMember]
        SetExecutionOrderSequence,

        [EnumMember]
        SetOnlineModeDisabled,

        [EnumMember]
        SetOnlineModeEnabled,

        [EnumMember]
        SetPasswordOperationFailed,

        [EnumMember]
        SetPasswordOperationHasAssignedMessage,

        [EnumMember]
        SetPasswordOperationStarted,

        [EnumMember]
        SetPasswordOperationSuccess,

        [EnumMember]
        SmartSearchPerformed,

        [EnumMember]
        SmtpMailNotSent,

        [EnumMember]
        SmtpMailRetry,

        [EnumMember]
        SmtpMailSent,

        [EnumMember]
        SmtpServersEdited,

        [EnumMember]
        Snapshot,

        [EnumMember]
        SoftwareUpgradeCheckIntervalConnect,

        [EnumMember]
        SoftwareUpgradeCheckIntervalNever,

        [EnumMember]
        SpeakOperationStarted,

        [EnumMember]
        SpeakOperationStopped,

        [EnumMember]
        StorageSettingsEdited,

        [EnumMember]
        SystemAlarmAcknowledged,

        [EnumMember]
        SystemDescriptionExported,

        [EnumMember]
        SystemEvent,

        [EnumMember]
        SystemEventClosed,

        [EnumMember]
        SystemReportGenerated,

        [EnumMember]
        SystemSettingsEdited,

        [EnumMember]
        SystemTimeOperationHasAssignedMessage,

        [EnumMember]
        SystemTimeOperationHasAssignedNtp,

        [EnumMember]
        TamperingTriggerEnded,

        [EnumMember]
        TamperingTriggerStarted,

        [EnumMember]
        TriggerFailAction,

        [EnumMember]
        TriggerScheduleFail,

        [EnumMember]
        TriggerStopActionFail,

        [EnumMember]
        UpgradeDeviceStarted,

        [EnumMember]
        UserAccessRightsEdited,

        [EnumMember]
        UserAdded,

        [EnumMember]
        UserDataEdited,

        [EnumMember]
        UserLoggedOff,

        [EnumMember]
        UserLoggedOn,

        [EnumMember]
        UserRemoved,

        [EnumMember]
        ViewAdd,

        [EnumMember]
        ViewEdited,

        [EnumMember]
        ViewMoved,

        [EnumMember]
        ViewRemove,
    }
}
