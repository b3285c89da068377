using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    /// <summary>
    /// Kind of an entry in the server's audit and event log; sent by name.
    /// </summary>
    [DataContract]
    public enum DetailedLogType
    {
        [EnumMember]
        AccessPointInEventDetectedOff,

        [EnumMember]
        AccessPointInEventDetectedOn,

        [EnumMember]
        AccessPointOutEventDetectedOff,

        [EnumMember]
        AccessPointOutEventDetectedOn,

        [EnumMember]
        ActionAccessDoor,

        [EnumMember]
        ActionLockDoor,

        [EnumMember]
        ActionUnlockDoor,

        [EnumMember]
        AddBookmark,

        [EnumMember]
        AddCamera,

        [EnumMember]
        AudioTransmissionStartedAcsApi,

        [EnumMember]
        AutotrackingStarted,

        [EnumMember]
        AutotrackingStopped,

        [EnumMember]
        BodyWornCameraAdded,

        [EnumMember]
        BodyWornCameraRemoved,

        [EnumMember]
        BodyWornCameraUpdated,

        [EnumMember]
        BodyWornLiveStreamCanceled,

        [EnumMember]
        BodyWornLiveStreamTriggered,

        [EnumMember]
        BodyWornUploadLimitReached,

        [EnumMember]
        BodyWornUserAdded,

        [EnumMember]
        BodyWornUserEdited,

        [EnumMember]
        BookmarkAdded,

        [EnumMember]
        BookmarkDeleted,

        [EnumMember]
        BookmarkEdited,

        [EnumMember]
        BookmarkRecordingLocked,

        [EnumMember]
        BookmarkRecordingUnlocked,

        [EnumMember]
        CAIssuedCustomCertificate,

        [EnumMember]
        CASettingsUpdated,

        [EnumMember]
        CASettingsWasUpdated,

        [EnumMember]
        CaAutomatedImport,

        [EnumMember]
        CaAutomatedRegeneration,

        [EnumMember]
        CallAnswer,

        [EnumMember]
        CallEnd,

        [EnumMember]
        CallIgnore,

        [EnumMember]
        CameraAdded,

        [EnumMember]
        CameraDescriptionEdited,

        [EnumMember]
        CameraDisabled,

        [EnumMember]
        CameraEditRenamed,

        [EnumMember]
        CameraEdited,

        [EnumMember]
        CameraEnabled,

        [EnumMember]
        CameraRemoved,

        [EnumMember]
        CameraStatusDown,

        [EnumMember]
        CameraStatusUp,

        [EnumMember]
        CertificateSettingsUpdated,

        [EnumMember]
        CertificateSettingsWasUpdated,

        [EnumMember]
        CertificateWasSaved,

        [EnumMember]
        CertificateWasSavedWithKey,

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
        ComponentLogEvent,

        [EnumMember]
        ContinuousRecordingEdited,

        [EnumMember]
        CreateRestorePointCanceled,

        [EnumMember]
        CreateRestorePointError,

        [EnumMember]
        CreateRestorePointFinished,

        [EnumMember]
        CreateRestorePointStarted,

        [EnumMember]
        CreateRestorePointsWasStarted,

        [EnumMember]
        DeleteBookmark,

        [EnumMember]
        DeleteCamera,

        [EnumMember]
        DeleteCertificatesCanceled,

        [EnumMember]
        DeleteCertificatesFailed,

        [EnumMember]
        DeleteCertificatesStarted,

        [EnumMember]
        DeleteCertificatesSuccessful,

        [EnumMember]
        DeleteCertificatesWasStarted,

        [EnumMember]
        DeviceRestartStarted,

        [EnumMember]
        DeviceTabClosed,

        [EnumMember]
        DeviceTabOpened,

        [EnumMember]
        DeviceUserOperationStarted,

        [EnumMember]
        DirectoryEntrySearchPerformedAcsApi,

        [EnumMember]
        DisableDot1XCanceled,

        [EnumMember]
        DisableDot1XFailed,

        [EnumMember]
        DisableDot1XStarted,

        [EnumMember]
        DisableDot1XSuccessful,

        [EnumMember]
        DisableDot1XWasStarted,

        [EnumMember]
        DiscoveredDeviceAddressChanged,

        [EnumMember]
        DoorEventDetectedOff,

        [EnumMember]
        DoorEventDetectedOn,

        [EnumMember]
        Dot1XSettingsUpdated,

        [EnumMember]
        Dot1XSettingsWasUpdated,

        [EnumMember]
        E400_DeviceWebTab_Opened,

        [EnumMember]
        E401_DeviceWebTab_Closed,

        [EnumMember]
        EmptyViewsDeleted,

        [EnumMember]
        EnableDot1XCanceled,

        [EnumMember]
        EnableDot1XFailed,

        [EnumMember]
        EnableDot1XStarted,

        [EnumMember]
        EnableDot1XSuccessful,

        [EnumMember]
        EnableDot1XWasStarted,

        [EnumMember]
        ErrorSourceMissingMedia,

        [EnumMember]
        EventCategoryClearedColor,

        [EnumMember]
        EventCategoryClearedOverride,

        [EnumMember]
        EventCategoryColorEdited,

        [EnumMember]
        EventCategoryCreated,

        [EnumMember]
        EventCategoryEdited,

        [EnumMember]
        EventCategoryNameEdited,

        [EnumMember]
        EventCategoryRemoved,

        [EnumMember]
        EventClearedCategories,

        [EnumMember]
        EventUpdatedCategories,

        [EnumMember]
        ExportedRecording,

        [EnumMember]
        ExternalDataSourceAdded,

        [EnumMember]
        ExternalDataSourceAddedAcsApi,

        [EnumMember]
        ExternalDataSourceEdited,

        [EnumMember]
        ExternalDataSourceKeyUpdatedAcsApi,

        [EnumMember]
        ExternalDataSourceNameUpdatedAcsApi,

        [EnumMember]
        ExternalDataSourceRemoved,

        [EnumMember]
        ExternalDataSourceRemovedAcsApi,

        [EnumMember]
        ExternalLiveStreamStarted,

        [EnumMember]
        ExternalPlaybackStarted,

        [EnumMember]
        ExternalRecordingExport,

        [EnumMember]
        FactoryResetCanceled,

        [EnumMember]
        FactoryResetFailed,

        [EnumMember]
        FactoryResetFinished,

        [EnumMember]
        FactoryResetStarted,

        [EnumMember]
        FactoryResetWasStarted,

        [EnumMember]
        FirmwareDownloading,

        [EnumMember]
        FirmwareImporting,

        [EnumMember]
        HttpsDisableCanceled,

        [EnumMember]
        HttpsDisableFailed,

        [EnumMember]
        HttpsDisableStarted,

        [EnumMember]
        HttpsDisableSuccessful,

        [EnumMember]
        HttpsDisableWasStarted,

        [EnumMember]
        HttpsEnableCanceled,

        [EnumMember]
        HttpsEnableFailed,

        [EnumMember]
        HttpsEnableStarted,

        [EnumMember]
        HttpsEnableSuccessful,

        [EnumMember]
        HttpsEnableWasStarted,

        [EnumMember]
        HttpsReinitializeWasStarted,

        [EnumMember]
        HttpsSettingsUpdated,

        [EnumMember]
        HttpsSettingsWasUpdated,

        [EnumMember]
        IOPortActive,

        [EnumMember]
        IOPortAdded,

        [EnumMember]
        IOPortEdited,

        [EnumMember]
        IOPortInactive,

        [EnumMember]
        IOPortRemoved,

        [EnumMember]
        IOResetActive,

        [EnumMember]
        IOResetInactive,

        [EnumMember]
        ImportedLicenseFile,

        [EnumMember]
        InstallCertificatesCanceled,

        [EnumMember]
        InstallCertificatesFailed,

        [EnumMember]
        InstallCertificatesStarted,

        [EnumMember]
        InstallCertificatesSuccessful,

        [EnumMember]
        InstallCertificatesWasStarted,

        [EnumMember]
        InstallationVerifierCanceled,

        [EnumMember]
        InstallationVerifierFailed,

        [EnumMember]
        InstallationVerifierFinished,

        [EnumMember]
        InstallationVerifierStarted,

        [EnumMember]
        InventorySyncSettingDisabled,

        [EnumMember]
        InventorySyncSettingEnabled,

        [EnumMember]
        InventorySyncToggledOff,

        [EnumMember]
        InventorySyncToggledOn,

        [EnumMember]
        JobCanceled,

        [EnumMember]
        JobCanceling,

        [EnumMember]
        JobFailed,

        [EnumMember]
        JobFinished,

        [EnumMember]
        JobOngoing,

        [EnumMember]
        JobPending,

        [EnumMember]
        JpegDriverGenericError,

        [EnumMember]
        JpegDriverReceiveTimeout,

        [EnumMember]
        JpegDriverReceiveTimeoutMessage,

        [EnumMember]
        JpegDriverTcpConnectError,

        [EnumMember]
        JpegDriverUnrecoverableError,

        [EnumMember]
        LicenseAdded,

        [EnumMember]
        LicenseAddedGrace,

        [EnumMember]
        LicenseAutomaticLicensingDisabled,

        [EnumMember]
        LicenseAutomaticLicensingEnabled,

        [EnumMember]
        LicenseGraceConversion,

        [EnumMember]
        LicenseStatusRefresh,

        [EnumMember]
        LicenseSystemDescriptionExported,

        [EnumMember]
        LiveStreamingStarted,

        [EnumMember]
        LiveStreamingStartedAcsApi,

        [EnumMember]
        LiveStreamingStopped,

        [EnumMember]
        LiveViewSettingsEdited,

        [EnumMember]
        LogoffSuccessful,

        [EnumMember]
        LogonSuccsessful,

        [EnumMember]
        ManualLicensingToggledOff,

        [EnumMember]
        ManualLicensingToggledOn,

        [EnumMember]
        MediaBufferBackLogError,

        [EnumMember]
        NightlyRestorePointCanceled,

        [EnumMember]
        NightlyRestorePointError,

        [EnumMember]
        NightlyRestorePointFinished,

        [EnumMember]
        NightlyRestorePointNoChanges,

        [EnumMember]
        NightlyRestorePointStarted,

        [EnumMember]
        OnScreenControlTriggeredAcsApi,

        [EnumMember]
        OutputActivated,

        [EnumMember]
        OutputInactivated,

        [EnumMember]
        PasswordChanged,

        [EnumMember]
        PlaybackChanged,

        [EnumMember]
        PlaybackStart,

        [EnumMember]
        PlaybackStarted,

        [EnumMember]
        PlaybackStartedAcsApi,

        [EnumMember]
        PlaybackStopped,

        [EnumMember]
        PlayingBackCamera,

        [EnumMember]
        PrivateCertificateExported,

        [EnumMember]
        PrivateCertificateRequested,

        [EnumMember]
        ProxyPostBufferOverload,

        [EnumMember]
        PublicCertificateExported,

        [EnumMember]
        PublicCertificateRequested,

        [EnumMember]
        RecordingExport,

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
        RecordingExportStartedAlreadyStarted,

        [EnumMember]
        RecordingManuallyStarted,

        [EnumMember]
        RecordingManuallyStopped,

        [EnumMember]
        RecordingSearchPerformedAcsApi,

        [EnumMember]
        RecordingSnapshotAcsApi,

        [EnumMember]
        RemotingCertificateRenewFailed,

        [EnumMember]
        RemotingCertificateRenewSuccess,

        [EnumMember]
        RenewCertificatesCommunicationError,

        [EnumMember]
        RenewCertificatesFailed,

        [EnumMember]
        RenewCertificatesSuccessful,

        [EnumMember]
        RestartDevice,

        [EnumMember]
        RestartDeviceCanceled,

        [EnumMember]
        RestartDeviceError,

        [EnumMember]
        RestartDeviceFinished,

        [EnumMember]
        RestartDeviceStarted,

        [EnumMember]
        RestoreDevicesCanceled,

        [EnumMember]
        RestoreDevicesError,

        [EnumMember]
        RestoreDevicesFinished,

        [EnumMember]
        RestoreDevicesStarted,

        [EnumMember]
        RestoreDevicesWasStarted,

        [EnumMember]
        RetrieveDeviceConfiguration,

        [EnumMember]
        RuleAdded,

        [EnumMember]
        RuleEdited,

        [EnumMember]
        RuleNotExecutable,

        [EnumMember]
        RuleRemoved,

        [EnumMember]
        RuleStoppedUnexpectedly,

        [EnumMember]
        RuleTurnedOff,

        [EnumMember]
        RuleTurnedOn,

        [EnumMember]
        ScheduleAdded,

        [EnumMember]
        ScheduleEdited,

        [EnumMember]
        ScheduleRemoved,

        [EnumMember]
        ScheduleSetUsedAcsApi,

        [EnumMember]
        ScheduleUnsetUsedAcsApi,

        [EnumMember]
        ServerLanguageChanged,

        [EnumMember]
        SetConfigurationRequest,

        [EnumMember]
        SetDateTime,

        [EnumMember]
        SetDateTimeCanceled,

        [EnumMember]
        SetDateTimeEventLog,

        [EnumMember]
        SetDateTimeFailed,

        [EnumMember]
        SetDateTimeStartedEventLog,

        [EnumMember]
        SetDeviceConfigurationCanceled,

        [EnumMember]
        SetDeviceConfigurationError,

        [EnumMember]
        SetDeviceConfigurationStarted,

        [EnumMember]
        SetDeviceConfigurationSuccessful,

        [EnumMember]
        SetDeviceConfigurationWasStarted,

        [EnumMember]
        SnapshotAcsApi,

        [EnumMember]
        SnapshotCreatedForExport,

        [EnumMember]
        SnapshotCreatedForExternalRequest,

        [EnumMember]
        SnapshotCreatedNoAuditLogInfo,

        [EnumMember]
        SoftwareUpgradeCheckIntervalChangedToEveryStartup,

        [EnumMember]
        SoftwareUpgradeCheckIntervalChangedToNever,

        [EnumMember]
        SoftwareUpgradeCheckPerformedOnStartup,

        [EnumMember]
        SpeakStarted,

        [EnumMember]
        SpeakStopped,

        [EnumMember]
        StopPlayingBackCamera,

        [EnumMember]
        StreamURIRequested,

        [EnumMember]
        SystemBackupStarted,

        [EnumMember]
        TestHttpNotificationSent,

        [EnumMember]
        TriggerActionNotActivated,

        [EnumMember]
        TriggerActionNotDeactivated,

        [EnumMember]
        TriggerActionNotStarted,

        [EnumMember]
        TriggerActionNotStopped,

        [EnumMember]
        TriggerAlarmMaxRecordActionsReached,

        [EnumMember]
        TriggerRecordingNotStarted,

        [EnumMember]
        TriggerRecordingNotStopped,

        [EnumMember]
        UpdateExternalRecordingSettings,

        [EnumMember]
        UpdateServiceManualUpdate,

        [EnumMember]
        UpdateServiceScheduleDisabled,

        [EnumMember]
        UpdateServiceScheduleEnabled,

        [EnumMember]
        UpdateServiceScheduleModified,

        [EnumMember]
        UpdateStreamSettings,

        [EnumMember]
        VideoStreamingProfileChangeHigh,

        [EnumMember]
        VideoStreamingProfileChangeLow,

        [EnumMember]
        VideoStreamingProfileChangeMedium,

        [EnumMember]
        ViewCreated,

        [EnumMember]
        ViewDeleted,

        [EnumMember]
        ViewEdited,

        [EnumMember]
        ViewEditedNameChanged,

        [EnumMember]
        ViewFolderCreated,

        [EnumMember]
        ViewFolderDeleted,

        [EnumMember]
        ViewFolderEdited,

        [EnumMember]
        ViewFolderEditedNameChanged,

        [EnumMember]
        ViewFolderMoved,

        [EnumMember]
        ViewMoved,
    }
}
