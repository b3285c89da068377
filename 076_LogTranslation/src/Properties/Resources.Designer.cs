namespace LogTranslation.Properties
{
    /// <summary>
    /// The localized strings of LogTranslation (Resources.resx; other languages are satellite assemblies).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("LogTranslation.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AlarmLogModel_LogGroupType
        {
            get { return ResourceManager.GetString("AlarmLogModel_LogGroupType", resourceCulture); }
        }

        internal static string AlarmType_CameraStatusDown
        {
            get { return ResourceManager.GetString("AlarmType_CameraStatusDown", resourceCulture); }
        }

        internal static string AlarmType_CameraTampering
        {
            get { return ResourceManager.GetString("AlarmType_CameraTampering", resourceCulture); }
        }

        internal static string AlarmType_DatabaseTransactions
        {
            get { return ResourceManager.GetString("AlarmType_DatabaseTransactions", resourceCulture); }
        }

        internal static string AlarmType_DeviceStatusDown
        {
            get { return ResourceManager.GetString("AlarmType_DeviceStatusDown", resourceCulture); }
        }

        internal static string AlarmType_DiskAccessDenied
        {
            get { return ResourceManager.GetString("AlarmType_DiskAccessDenied", resourceCulture); }
        }

        internal static string AlarmType_DiskFull
        {
            get { return ResourceManager.GetString("AlarmType_DiskFull", resourceCulture); }
        }

        internal static string AlarmType_FailoverDiskAccessError
        {
            get { return ResourceManager.GetString("AlarmType_FailoverDiskAccessError", resourceCulture); }
        }

        internal static string AlarmType_FailoverDiskFull
        {
            get { return ResourceManager.GetString("AlarmType_FailoverDiskFull", resourceCulture); }
        }

        internal static string AlarmType_MailNotSent
        {
            get { return ResourceManager.GetString("AlarmType_MailNotSent", resourceCulture); }
        }

        internal static string AlarmType_RecordingExportDiskSpaceShortage
        {
            get { return ResourceManager.GetString("AlarmType_RecordingExportDiskSpaceShortage", resourceCulture); }
        }

        internal static string AlarmType_RecordingExportFailed
        {
            get { return ResourceManager.GetString("AlarmType_RecordingExportFailed", resourceCulture); }
        }

        internal static string AlarmType_ServerStatusDown
        {
            get { return ResourceManager.GetString("AlarmType_ServerStatusDown", resourceCulture); }
        }

        internal static string AlarmType_StreamingInputFilterChainFailure
        {
            get { return ResourceManager.GetString("AlarmType_StreamingInputFilterChainFailure", resourceCulture); }
        }

        internal static string AlarmType_StreamingMediaFrameInterleaverBufferRemoved_Event
        {
            get { return ResourceManager.GetString("AlarmType_StreamingMediaFrameInterleaverBufferRemoved_Event", resourceCulture); }
        }

        internal static string AlarmType_StreamingMissingMedia
        {
            get { return ResourceManager.GetString("AlarmType_StreamingMissingMedia", resourceCulture); }
        }

        internal static string AlarmType_StreamingOutputFilterChainFailure_Event
        {
            get { return ResourceManager.GetString("AlarmType_StreamingOutputFilterChainFailure_Event", resourceCulture); }
        }

        internal static string AlarmType_StreamingOutputFilterChainFailure_Live
        {
            get { return ResourceManager.GetString("AlarmType_StreamingOutputFilterChainFailure_Live", resourceCulture); }
        }

        internal static string AlarmType_StreamingOutputFilterChainFailure_Recording
        {
            get { return ResourceManager.GetString("AlarmType_StreamingOutputFilterChainFailure_Recording", resourceCulture); }
        }

        internal static string AlarmType_UnexpectedServerShutdown
        {
            get { return ResourceManager.GetString("AlarmType_UnexpectedServerShutdown", resourceCulture); }
        }

        internal static string AlarmType_WindowsFirewallOn
        {
            get { return ResourceManager.GetString("AlarmType_WindowsFirewallOn", resourceCulture); }
        }

        internal static string Alarm_MaxRecordActionsReached
        {
            get { return ResourceManager.GetString("Alarm_MaxRecordActionsReached", resourceCulture); }
        }

        internal static string Alarm_SystemAlarm_Title
        {
            get { return ResourceManager.GetString("Alarm_SystemAlarm_Title", resourceCulture); }
        }

        internal static string AuditLogModel_LogGroupType
        {
            get { return ResourceManager.GetString("AuditLogModel_LogGroupType", resourceCulture); }
        }

        internal static string Closed_device_configuration_tab
        {
            get { return ResourceManager.GetString("Closed_device_configuration_tab", resourceCulture); }
        }

        internal static string EventLogModel_LogGroupType
        {
            get { return ResourceManager.GetString("EventLogModel_LogGroupType", resourceCulture); }
        }

        internal static string ExportedSystemDescription
        {
            get { return ResourceManager.GetString("ExportedSystemDescription", resourceCulture); }
        }

        internal static string High
        {
            get { return ResourceManager.GetString("High", resourceCulture); }
        }

        internal static string ImportedLicenseFile
        {
            get { return ResourceManager.GetString("ImportedLicenseFile", resourceCulture); }
        }

        internal static string InventorySyncToggledOff
        {
            get { return ResourceManager.GetString("InventorySyncToggledOff", resourceCulture); }
        }

        internal static string InventorySyncToggledOn
        {
            get { return ResourceManager.GetString("InventorySyncToggledOn", resourceCulture); }
        }

        internal static string LicenseStatusRefresh
        {
            get { return ResourceManager.GetString("LicenseStatusRefresh", resourceCulture); }
        }

        internal static string LogImportedNewCertificateAuthority
        {
            get { return ResourceManager.GetString("LogImportedNewCertificateAuthority", resourceCulture); }
        }

        internal static string LogTranslator_CreateRestorePointsCanceled
        {
            get { return ResourceManager.GetString("LogTranslator_CreateRestorePointsCanceled", resourceCulture); }
        }

        internal static string LogTranslator_CreateRestorePointsError
        {
            get { return ResourceManager.GetString("LogTranslator_CreateRestorePointsError", resourceCulture); }
        }

        internal static string LogTranslator_CreateRestorePointsFinished
        {
            get { return ResourceManager.GetString("LogTranslator_CreateRestorePointsFinished", resourceCulture); }
        }

        internal static string LogTranslator_CreateRestorePointsWasStarted
        {
            get { return ResourceManager.GetString("LogTranslator_CreateRestorePointsWasStarted", resourceCulture); }
        }

        internal static string LogTranslator_Recording_is_redacted
        {
            get { return ResourceManager.GetString("LogTranslator_Recording_is_redacted", resourceCulture); }
        }

        internal static string Log_AccessPointInEventDetectedOff
        {
            get { return ResourceManager.GetString("Log_AccessPointInEventDetectedOff", resourceCulture); }
        }

        internal static string Log_AccessPointInEventDetectedOn
        {
            get { return ResourceManager.GetString("Log_AccessPointInEventDetectedOn", resourceCulture); }
        }

        internal static string Log_AccessPointOutEventDetectedOff
        {
            get { return ResourceManager.GetString("Log_AccessPointOutEventDetectedOff", resourceCulture); }
        }

        internal static string Log_AccessPointOutEventDetectedOn
        {
            get { return ResourceManager.GetString("Log_AccessPointOutEventDetectedOn", resourceCulture); }
        }

        internal static string Log_ActionAccessDoor
        {
            get { return ResourceManager.GetString("Log_ActionAccessDoor", resourceCulture); }
        }

        internal static string Log_ActionLockDoor
        {
            get { return ResourceManager.GetString("Log_ActionLockDoor", resourceCulture); }
        }

        internal static string Log_ActionNotActivated
        {
            get { return ResourceManager.GetString("Log_ActionNotActivated", resourceCulture); }
        }

        internal static string Log_ActionNotDeactivated
        {
            get { return ResourceManager.GetString("Log_ActionNotDeactivated", resourceCulture); }
        }

        internal static string Log_ActionNotStarted
        {
            get { return ResourceManager.GetString("Log_ActionNotStarted", resourceCulture); }
        }

        internal static string Log_ActionNotStopped
        {
            get { return ResourceManager.GetString("Log_ActionNotStopped", resourceCulture); }
        }

        internal static string Log_ActionUnlockDoor
        {
            get { return ResourceManager.GetString("Log_ActionUnlockDoor", resourceCulture); }
        }

        internal static string Log_AddBookmark
        {
            get { return ResourceManager.GetString("Log_AddBookmark", resourceCulture); }
        }

        internal static string Log_AddCamera
        {
            get { return ResourceManager.GetString("Log_AddCamera", resourceCulture); }
        }

        internal static string Log_AudioTransmissionStartedAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_AudioTransmissionStartedAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_AutotrackingStarted
        {
            get { return ResourceManager.GetString("Log_AutotrackingStarted", resourceCulture); }
        }

        internal static string Log_AutotrackingStopped
        {
            get { return ResourceManager.GetString("Log_AutotrackingStopped", resourceCulture); }
        }

        internal static string Log_BodyWornCameraAdded
        {
            get { return ResourceManager.GetString("Log_BodyWornCameraAdded", resourceCulture); }
        }

        internal static string Log_BodyWornCameraRemoved
        {
            get { return ResourceManager.GetString("Log_BodyWornCameraRemoved", resourceCulture); }
        }

        internal static string Log_BodyWornCameraUpdated
        {
            get { return ResourceManager.GetString("Log_BodyWornCameraUpdated", resourceCulture); }
        }

        internal static string Log_BodyWornLiveStreamCanceled
        {
            get { return ResourceManager.GetString("Log_BodyWornLiveStreamCanceled", resourceCulture); }
        }

        internal static string Log_BodyWornLiveStreamTriggered
        {
            get { return ResourceManager.GetString("Log_BodyWornLiveStreamTriggered", resourceCulture); }
        }

        internal static string Log_BodyWornUploadLimitReached
        {
            get { return ResourceManager.GetString("Log_BodyWornUploadLimitReached", resourceCulture); }
        }

        internal static string Log_BodyWornUserAdded
        {
            get { return ResourceManager.GetString("Log_BodyWornUserAdded", resourceCulture); }
        }

        internal static string Log_BodyWornUserEdited
        {
            get { return ResourceManager.GetString("Log_BodyWornUserEdited", resourceCulture); }
        }

        internal static string Log_BookmarkAdded
        {
            get { return ResourceManager.GetString("Log_BookmarkAdded", resourceCulture); }
        }

        internal static string Log_BookmarkDeleted
        {
            get { return ResourceManager.GetString("Log_BookmarkDeleted", resourceCulture); }
        }

        internal static string Log_BookmarkEdited
        {
            get { return ResourceManager.GetString("Log_BookmarkEdited", resourceCulture); }
        }

        internal static string Log_BookmarkRecordingLocked
        {
            get { return ResourceManager.GetString("Log_BookmarkRecordingLocked", resourceCulture); }
        }

        internal static string Log_BookmarkRecordingUnlocked
        {
            get { return ResourceManager.GetString("Log_BookmarkRecordingUnlocked", resourceCulture); }
        }

        internal static string Log_CAIssuedCustomCertificate
        {
            get { return ResourceManager.GetString("Log_CAIssuedCustomCertificate", resourceCulture); }
        }

        internal static string Log_CASettingsUpdated
        {
            get { return ResourceManager.GetString("Log_CASettingsUpdated", resourceCulture); }
        }

        internal static string Log_CASettingsWasUpdated
        {
            get { return ResourceManager.GetString("Log_CASettingsWasUpdated", resourceCulture); }
        }

        internal static string Log_CallAnswer
        {
            get { return ResourceManager.GetString("Log_CallAnswer", resourceCulture); }
        }

        internal static string Log_CallEnd
        {
            get { return ResourceManager.GetString("Log_CallEnd", resourceCulture); }
        }

        internal static string Log_CallIgnore
        {
            get { return ResourceManager.GetString("Log_CallIgnore", resourceCulture); }
        }

        internal static string Log_CameraAdded
        {
            get { return ResourceManager.GetString("Log_CameraAdded", resourceCulture); }
        }

        internal static string Log_CameraDescriptionEdited
        {
            get { return ResourceManager.GetString("Log_CameraDescriptionEdited", resourceCulture); }
        }

        internal static string Log_CameraDisabled
        {
            get { return ResourceManager.GetString("Log_CameraDisabled", resourceCulture); }
        }

        internal static string Log_CameraEditRenamed
        {
            get { return ResourceManager.GetString("Log_CameraEditRenamed", resourceCulture); }
        }

        internal static string Log_CameraEdited
        {
            get { return ResourceManager.GetString("Log_CameraEdited", resourceCulture); }
        }

        internal static string Log_CameraEnabled
        {
            get { return ResourceManager.GetString("Log_CameraEnabled", resourceCulture); }
        }

        internal static string Log_CameraRemoved
        {
            get { return ResourceManager.GetString("Log_CameraRemoved", resourceCulture); }
        }

        internal static string Log_CameraStatusDown
        {
            get { return ResourceManager.GetString("Log_CameraStatusDown", resourceCulture); }
        }

        internal static string Log_CameraStatusUp
        {
            get { return ResourceManager.GetString("Log_CameraStatusUp", resourceCulture); }
        }

        internal static string Log_CertificateExported_Private
        {
            get { return ResourceManager.GetString("Log_CertificateExported_Private", resourceCulture); }
        }

        internal static string Log_CertificateExported_Public
        {
            get { return ResourceManager.GetString("Log_CertificateExported_Public", resourceCulture); }
        }

        internal static string Log_CertificateRequested_Private
        {
            get { return ResourceManager.GetString("Log_CertificateRequested_Private", resourceCulture); }
        }

        internal static string Log_CertificateRequested_Public
        {
            get { return ResourceManager.GetString("Log_CertificateRequested_Public", resourceCulture); }
        }

        internal static string Log_CertificateSettingsUpdated
        {
            get { return ResourceManager.GetString("Log_CertificateSettingsUpdated", resourceCulture); }
        }

        internal static string Log_CertificateSettingsWasUpdated
        {
            get { return ResourceManager.GetString("Log_CertificateSettingsWasUpdated", resourceCulture); }
        }

        internal static string Log_CertificateWasSaved
        {
            get { return ResourceManager.GetString("Log_CertificateWasSaved", resourceCulture); }
        }

        internal static string Log_CertificateWasSavedWithKey
        {
            get { return ResourceManager.GetString("Log_CertificateWasSavedWithKey", resourceCulture); }
        }

        internal static string Log_CollectDataCanceled
        {
            get { return ResourceManager.GetString("Log_CollectDataCanceled", resourceCulture); }
        }

        internal static string Log_CollectDataError
        {
            get { return ResourceManager.GetString("Log_CollectDataError", resourceCulture); }
        }

        internal static string Log_CollectDataFinished
        {
            get { return ResourceManager.GetString("Log_CollectDataFinished", resourceCulture); }
        }

        internal static string Log_CollectDataStarted
        {
            get { return ResourceManager.GetString("Log_CollectDataStarted", resourceCulture); }
        }

        internal static string Log_CollectDataWasStarted
        {
            get { return ResourceManager.GetString("Log_CollectDataWasStarted", resourceCulture); }
        }

        internal static string Log_ContinuousRecordingEdited
        {
            get { return ResourceManager.GetString("Log_ContinuousRecordingEdited", resourceCulture); }
        }

        internal static string Log_CreateRestorePointStarted
        {
            get { return ResourceManager.GetString("Log_CreateRestorePointStarted", resourceCulture); }
        }

        internal static string Log_DeleteBookmark
        {
            get { return ResourceManager.GetString("Log_DeleteBookmark", resourceCulture); }
        }

        internal static string Log_DeleteCamera
        {
            get { return ResourceManager.GetString("Log_DeleteCamera", resourceCulture); }
        }

        internal static string Log_DeleteCertificatesCanceled
        {
            get { return ResourceManager.GetString("Log_DeleteCertificatesCanceled", resourceCulture); }
        }

        internal static string Log_DeleteCertificatesFailed
        {
            get { return ResourceManager.GetString("Log_DeleteCertificatesFailed", resourceCulture); }
        }

        internal static string Log_DeleteCertificatesStarted
        {
            get { return ResourceManager.GetString("Log_DeleteCertificatesStarted", resourceCulture); }
        }

        internal static string Log_DeleteCertificatesSuccessful
        {
            get { return ResourceManager.GetString("Log_DeleteCertificatesSuccessful", resourceCulture); }
        }

        internal static string Log_DeleteCertificatesWasStarted
        {
            get { return ResourceManager.GetString("Log_DeleteCertificatesWasStarted", resourceCulture); }
        }

        internal static string Log_DeviceRestartStarted
        {
            get { return ResourceManager.GetString("Log_DeviceRestartStarted", resourceCulture); }
        }

        internal static string Log_DeviceUserOperationStarted
        {
            get { return ResourceManager.GetString("Log_DeviceUserOperationStarted", resourceCulture); }
        }

        internal static string Log_DirectoryEntrySearchPerformedAcsApi
        {
            get { return ResourceManager.GetString("Log_DirectoryEntrySearchPerformedAcsApi", resourceCulture); }
        }

        internal static string Log_DisableDot1XCanceled
        {
            get { return ResourceManager.GetString("Log_DisableDot1XCanceled", resourceCulture); }
        }

        internal static string Log_DisableDot1XFailed
        {
            get { return ResourceManager.GetString("Log_DisableDot1XFailed", resourceCulture); }
        }

        internal static string Log_DisableDot1XStarted
        {
            get { return ResourceManager.GetString("Log_DisableDot1XStarted", resourceCulture); }
        }

        internal static string Log_DisableDot1XSuccessful
        {
            get { return ResourceManager.GetString("Log_DisableDot1XSuccessful", resourceCulture); }
        }

        internal static string Log_DisableDot1XWasStarted
        {
            get { return ResourceManager.GetString("Log_DisableDot1XWasStarted", resourceCulture); }
        }

        internal static string Log_DiscoveredDeviceAddressChanged
        {
            get { return ResourceManager.GetString("Log_DiscoveredDeviceAddressChanged", resourceCulture); }
        }

        internal static string Log_DoorEventDetectedOff
        {
            get { return ResourceManager.GetString("Log_DoorEventDetectedOff", resourceCulture); }
        }

        internal static string Log_DoorEventDetectedOn
        {
            get { return ResourceManager.GetString("Log_DoorEventDetectedOn", resourceCulture); }
        }

        internal static string Log_Dot1XSettingsUpdated
        {
            get { return ResourceManager.GetString("Log_Dot1XSettingsUpdated", resourceCulture); }
        }

        internal static string Log_Dot1XSettingsWasUpdated
        {
            get { return ResourceManager.GetString("Log_Dot1XSettingsWasUpdated", resourceCulture); }
        }

        internal static string Log_EmptyViewsDeleted
        {
            get { return ResourceManager.GetString("Log_EmptyViewsDeleted", resourceCulture); }
        }

        internal static string Log_EnableDot1XCanceled
        {
            get { return ResourceManager.GetString("Log_EnableDot1XCanceled", resourceCulture); }
        }

        internal static string Log_EnableDot1XFailed
        {
            get { return ResourceManager.GetString("Log_EnableDot1XFailed", resourceCulture); }
        }

        internal static string Log_EnableDot1XStarted
        {
            get { return ResourceManager.GetString("Log_EnableDot1XStarted", resourceCulture); }
        }

        internal static string Log_EnableDot1XSuccessful
        {
            get { return ResourceManager.GetString("Log_EnableDot1XSuccessful", resourceCulture); }
        }

        internal static string Log_EnableDot1XWasStarted
        {
            get { return ResourceManager.GetString("Log_EnableDot1XWasStarted", resourceCulture); }
        }

        internal static string Log_Error
        {
            get { return ResourceManager.GetString("Log_Error", resourceCulture); }
        }

        internal static string Log_EventCategoryClearedColor
        {
            get { return ResourceManager.GetString("Log_EventCategoryClearedColor", resourceCulture); }
        }

        internal static string Log_EventCategoryClearedOverride
        {
            get { return ResourceManager.GetString("Log_EventCategoryClearedOverride", resourceCulture); }
        }

        internal static string Log_EventCategoryColorEdited
        {
            get { return ResourceManager.GetString("Log_EventCategoryColorEdited", resourceCulture); }
        }

        internal static string Log_EventCategoryCreated
        {
            get { return ResourceManager.GetString("Log_EventCategoryCreated", resourceCulture); }
        }

        internal static string Log_EventCategoryEdited
        {
            get { return ResourceManager.GetString("Log_EventCategoryEdited", resourceCulture); }
        }

        internal static string Log_EventCategoryNameEdited
        {
            get { return ResourceManager.GetString("Log_EventCategoryNameEdited", resourceCulture); }
        }

        internal static string Log_EventCategoryRemoved
        {
            get { return ResourceManager.GetString("Log_EventCategoryRemoved", resourceCulture); }
        }

        internal static string Log_EventClearedCategories
        {
            get { return ResourceManager.GetString("Log_EventClearedCategories", resourceCulture); }
        }

        internal static string Log_EventUpdatedCategories
        {
            get { return ResourceManager.GetString("Log_EventUpdatedCategories", resourceCulture); }
        }

        internal static string Log_ExportedRecording
        {
            get { return ResourceManager.GetString("Log_ExportedRecording", resourceCulture); }
        }

        internal static string Log_ExternalDataSourceAdded
        {
            get { return ResourceManager.GetString("Log_ExternalDataSourceAdded", resourceCulture); }
        }

        internal static string Log_ExternalDataSourceAddedAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_ExternalDataSourceAddedAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_ExternalDataSourceEdited
        {
            get { return ResourceManager.GetString("Log_ExternalDataSourceEdited", resourceCulture); }
        }

        internal static string Log_ExternalDataSourceKeyUpdatedAcsApi
        {
            get { return ResourceManager.GetString("Log_ExternalDataSourceKeyUpdatedAcsApi", resourceCulture); }
        }

        internal static string Log_ExternalDataSourceNameUpdatedAcsApi
        {
            get { return ResourceManager.GetString("Log_ExternalDataSourceNameUpdatedAcsApi", resourceCulture); }
        }

        internal static string Log_ExternalDataSourceRemoved
        {
            get { return ResourceManager.GetString("Log_ExternalDataSourceRemoved", resourceCulture); }
        }

        internal static string Log_ExternalDataSourceRemovedAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_ExternalDataSourceRemovedAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_ExternalLiveStreamStarted
        {
            get { return ResourceManager.GetString("Log_ExternalLiveStreamStarted", resourceCulture); }
        }

        internal static string Log_ExternalPlaybackStarted
        {
            get { return ResourceManager.GetString("Log_ExternalPlaybackStarted", resourceCulture); }
        }

        internal static string Log_ExternalRecordingExport
        {
            get { return ResourceManager.GetString("Log_ExternalRecordingExport", resourceCulture); }
        }

        internal static string Log_FactoryResetCanceled
        {
            get { return ResourceManager.GetString("Log_FactoryResetCanceled", resourceCulture); }
        }

        internal static string Log_FactoryResetFailed
        {
            get { return ResourceManager.GetString("Log_FactoryResetFailed", resourceCulture); }
        }

        internal static string Log_FactoryResetFinished
        {
            get { return ResourceManager.GetString("Log_FactoryResetFinished", resourceCulture); }
        }

        internal static string Log_FactoryResetStarted
        {
            get { return ResourceManager.GetString("Log_FactoryResetStarted", resourceCulture); }
        }

        internal static string Log_FactoryResetWasStarted
        {
            get { return ResourceManager.GetString("Log_FactoryResetWasStarted", resourceCulture); }
        }

        internal static string Log_FirmwareDownloading
        {
            get { return ResourceManager.GetString("Log_FirmwareDownloading", resourceCulture); }
        }

        internal static string Log_FirmwareImporting
        {
            get { return ResourceManager.GetString("Log_FirmwareImporting", resourceCulture); }
        }

        internal static string Log_GeneratedNewCertificateAuthority
        {
            get { return ResourceManager.GetString("Log_GeneratedNewCertificateAuthority", resourceCulture); }
        }

        internal static string Log_HttpsDisableCanceled
        {
            get { return ResourceManager.GetString("Log_HttpsDisableCanceled", resourceCulture); }
        }

        internal static string Log_HttpsDisableFailed
        {
            get { return ResourceManager.GetString("Log_HttpsDisableFailed", resourceCulture); }
        }

        internal static string Log_HttpsDisableStarted
        {
            get { return ResourceManager.GetString("Log_HttpsDisableStarted", resourceCulture); }
        }

        internal static string Log_HttpsDisableSuccessful
        {
            get { return ResourceManager.GetString("Log_HttpsDisableSuccessful", resourceCulture); }
        }

        internal static string Log_HttpsDisableWasStarted
        {
            get { return ResourceManager.GetString("Log_HttpsDisableWasStarted", resourceCulture); }
        }

        internal static string Log_HttpsEnableCanceled
        {
            get { return ResourceManager.GetString("Log_HttpsEnableCanceled", resourceCulture); }
        }

        internal static string Log_HttpsEnableFailed
        {
            get { return ResourceManager.GetString("Log_HttpsEnableFailed", resourceCulture); }
        }

        internal static string Log_HttpsEnableStarted
        {
            get { return ResourceManager.GetString("Log_HttpsEnableStarted", resourceCulture); }
        }

        internal static string Log_HttpsEnableSuccessful
        {
            get { return ResourceManager.GetString("Log_HttpsEnableSuccessful", resourceCulture); }
        }

        internal static string Log_HttpsEnableWasStarted
        {
            get { return ResourceManager.GetString("Log_HttpsEnableWasStarted", resourceCulture); }
        }

        internal static string Log_HttpsLostConnection
        {
            get { return ResourceManager.GetString("Log_HttpsLostConnection", resourceCulture); }
        }

        internal static string Log_HttpsSettingsUpdated
        {
            get { return ResourceManager.GetString("Log_HttpsSettingsUpdated", resourceCulture); }
        }

        internal static string Log_HttpsSettingsWasUpdated
        {
            get { return ResourceManager.GetString("Log_HttpsSettingsWasUpdated", resourceCulture); }
        }

        internal static string Log_IOPortActive
        {
            get { return ResourceManager.GetString("Log_IOPortActive", resourceCulture); }
        }

        internal static string Log_IOPortAdded
        {
            get { return ResourceManager.GetString("Log_IOPortAdded", resourceCulture); }
        }

        internal static string Log_IOPortEdited
        {
            get { return ResourceManager.GetString("Log_IOPortEdited", resourceCulture); }
        }

        internal static string Log_IOPortInactive
        {
            get { return ResourceManager.GetString("Log_IOPortInactive", resourceCulture); }
        }

        internal static string Log_IOPortRemoved
        {
            get { return ResourceManager.GetString("Log_IOPortRemoved", resourceCulture); }
        }

        internal static string Log_IOResetActive
        {
            get { return ResourceManager.GetString("Log_IOResetActive", resourceCulture); }
        }

        internal static string Log_IOResetInactive
        {
            get { return ResourceManager.GetString("Log_IOResetInactive", resourceCulture); }
        }

        internal static string Log_Info
        {
            get { return ResourceManager.GetString("Log_Info", resourceCulture); }
        }

        internal static string Log_InstallCertificatesCanceled
        {
            get { return ResourceManager.GetString("Log_InstallCertificatesCanceled", resourceCulture); }
        }

        internal static string Log_InstallCertificatesFailed
        {
            get { return ResourceManager.GetString("Log_InstallCertificatesFailed", resourceCulture); }
        }

        internal static string Log_InstallCertificatesStarted
        {
            get { return ResourceManager.GetString("Log_InstallCertificatesStarted", resourceCulture); }
        }

        internal static string Log_InstallCertificatesSuccessful
        {
            get { return ResourceManager.GetString("Log_InstallCertificatesSuccessful", resourceCulture); }
        }

        internal static string Log_InstallCertificatesWasStarted
        {
            get { return ResourceManager.GetString("Log_InstallCertificatesWasStarted", resourceCulture); }
        }

        internal static string Log_InstallationVerifierCancelled
        {
            get { return ResourceManager.GetString("Log_InstallationVerifierCancelled", resourceCulture); }
        }

        internal static string Log_InstallationVerifierFailed
        {
            get { return ResourceManager.GetString("Log_InstallationVerifierFailed", resourceCulture); }
        }

        internal static string Log_InstallationVerifierFinished
        {
            get { return ResourceManager.GetString("Log_InstallationVerifierFinished", resourceCulture); }
        }

        internal static string Log_InstallationVerifierStarted
        {
            get { return ResourceManager.GetString("Log_InstallationVerifierStarted", resourceCulture); }
        }

        internal static string Log_JobCanceled
        {
            get { return ResourceManager.GetString("Log_JobCanceled", resourceCulture); }
        }

        internal static string Log_JobCanceling
        {
            get { return ResourceManager.GetString("Log_JobCanceling", resourceCulture); }
        }

        internal static string Log_JobFailed
        {
            get { return ResourceManager.GetString("Log_JobFailed", resourceCulture); }
        }

        internal static string Log_JobFinished
        {
            get { return ResourceManager.GetString("Log_JobFinished", resourceCulture); }
        }

        internal static string Log_JobOngoing
        {
            get { return ResourceManager.GetString("Log_JobOngoing", resourceCulture); }
        }

        internal static string Log_JobPending
        {
            get { return ResourceManager.GetString("Log_JobPending", resourceCulture); }
        }

        internal static string Log_LicenseAdded
        {
            get { return ResourceManager.GetString("Log_LicenseAdded", resourceCulture); }
        }

        internal static string Log_LicenseAddedGrace
        {
            get { return ResourceManager.GetString("Log_LicenseAddedGrace", resourceCulture); }
        }

        internal static string Log_LicenseAutomaticLicensingDisabled
        {
            get { return ResourceManager.GetString("Log_LicenseAutomaticLicensingDisabled", resourceCulture); }
        }

        internal static string Log_LicenseAutomaticLicensingEnabled
        {
            get { return ResourceManager.GetString("Log_LicenseAutomaticLicensingEnabled", resourceCulture); }
        }

        internal static string Log_LicenseGraceConversion
        {
            get { return ResourceManager.GetString("Log_LicenseGraceConversion", resourceCulture); }
        }

        internal static string Log_LiveStreamingStarted
        {
            get { return ResourceManager.GetString("Log_LiveStreamingStarted", resourceCulture); }
        }

        internal static string Log_LiveStreamingStartedAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_LiveStreamingStartedAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_LiveStreamingStopped
        {
            get { return ResourceManager.GetString("Log_LiveStreamingStopped", resourceCulture); }
        }

        internal static string Log_LiveViewSettingsEdited
        {
            get { return ResourceManager.GetString("Log_LiveViewSettingsEdited", resourceCulture); }
        }

        internal static string Log_LogoffSuccessful
        {
            get { return ResourceManager.GetString("Log_LogoffSuccessful", resourceCulture); }
        }

        internal static string Log_LogonSuccessful
        {
            get { return ResourceManager.GetString("Log_LogonSuccessful", resourceCulture); }
        }

        internal static string Log_NightlyRestorePointCanceled
        {
            get { return ResourceManager.GetString("Log_NightlyRestorePointCanceled", resourceCulture); }
        }

        internal static string Log_NightlyRestorePointFinished
        {
            get { return ResourceManager.GetString("Log_NightlyRestorePointFinished", resourceCulture); }
        }

        internal static string Log_NightlyRestorePointNoChanges
        {
            get { return ResourceManager.GetString("Log_NightlyRestorePointNoChanges", resourceCulture); }
        }

        internal static string Log_NightlyRestorePointStarted
        {
            get { return ResourceManager.GetString("Log_NightlyRestorePointStarted", resourceCulture); }
        }

        internal static string Log_NightlyRestorePointsError
        {
            get { return ResourceManager.GetString("Log_NightlyRestorePointsError", resourceCulture); }
        }

        internal static string Log_OnScreenControlTriggeredAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_OnScreenControlTriggeredAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_OutputActivated
        {
            get { return ResourceManager.GetString("Log_OutputActivated", resourceCulture); }
        }

        internal static string Log_OutputInactivated
        {
            get { return ResourceManager.GetString("Log_OutputInactivated", resourceCulture); }
        }

        internal static string Log_PasswordChanged
        {
            get { return ResourceManager.GetString("Log_PasswordChanged", resourceCulture); }
        }

        internal static string Log_PlaybackChanged
        {
            get { return ResourceManager.GetString("Log_PlaybackChanged", resourceCulture); }
        }

        internal static string Log_PlaybackStart
        {
            get { return ResourceManager.GetString("Log_PlaybackStart", resourceCulture); }
        }

        internal static string Log_PlaybackStarted
        {
            get { return ResourceManager.GetString("Log_PlaybackStarted", resourceCulture); }
        }

        internal static string Log_PlaybackStartedAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_PlaybackStartedAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_PlaybackStopped
        {
            get { return ResourceManager.GetString("Log_PlaybackStopped", resourceCulture); }
        }

        internal static string Log_PlayingBackCamera
        {
            get { return ResourceManager.GetString("Log_PlayingBackCamera", resourceCulture); }
        }

        internal static string Log_ProxyPostBufferOverload
        {
            get { return ResourceManager.GetString("Log_ProxyPostBufferOverload", resourceCulture); }
        }

        internal static string Log_RecordingExport
        {
            get { return ResourceManager.GetString("Log_RecordingExport", resourceCulture); }
        }

        internal static string Log_RecordingExportAlreadyStarted
        {
            get { return ResourceManager.GetString("Log_RecordingExportAlreadyStarted", resourceCulture); }
        }

        internal static string Log_RecordingExportCompleted
        {
            get { return ResourceManager.GetString("Log_RecordingExportCompleted", resourceCulture); }
        }

        internal static string Log_RecordingExportCompletedNoRecordings
        {
            get { return ResourceManager.GetString("Log_RecordingExportCompletedNoRecordings", resourceCulture); }
        }

        internal static string Log_RecordingExportConfigurationEdited
        {
            get { return ResourceManager.GetString("Log_RecordingExportConfigurationEdited", resourceCulture); }
        }

        internal static string Log_RecordingExportDiskSpaceShortage
        {
            get { return ResourceManager.GetString("Log_RecordingExportDiskSpaceShortage", resourceCulture); }
        }

        internal static string Log_RecordingExportFailed
        {
            get { return ResourceManager.GetString("Log_RecordingExportFailed", resourceCulture); }
        }

        internal static string Log_RecordingExportStarted
        {
            get { return ResourceManager.GetString("Log_RecordingExportStarted", resourceCulture); }
        }

        internal static string Log_RecordingManuallyStarted
        {
            get { return ResourceManager.GetString("Log_RecordingManuallyStarted", resourceCulture); }
        }

        internal static string Log_RecordingManuallyStopped
        {
            get { return ResourceManager.GetString("Log_RecordingManuallyStopped", resourceCulture); }
        }

        internal static string Log_RecordingSearchPerformedAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_RecordingSearchPerformedAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_RecordingSnapshotAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_RecordingSnapshotAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_RemotingCertificateRenewFailed
        {
            get { return ResourceManager.GetString("Log_RemotingCertificateRenewFailed", resourceCulture); }
        }

        internal static string Log_RemotingCertificateRenewSuccess
        {
            get { return ResourceManager.GetString("Log_RemotingCertificateRenewSuccess", resourceCulture); }
        }

        internal static string Log_RenewCertificatesCommunicationError
        {
            get { return ResourceManager.GetString("Log_RenewCertificatesCommunicationError", resourceCulture); }
        }

        internal static string Log_RenewCertificatesFailed
        {
            get { return ResourceManager.GetString("Log_RenewCertificatesFailed", resourceCulture); }
        }

        internal static string Log_RenewCertificatesSuccesful
        {
            get { return ResourceManager.GetString("Log_RenewCertificatesSuccesful", resourceCulture); }
        }

        internal static string Log_RestartDevice
        {
            get { return ResourceManager.GetString("Log_RestartDevice", resourceCulture); }
        }

        internal static string Log_RestartDeviceCanceled
        {
            get { return ResourceManager.GetString("Log_RestartDeviceCanceled", resourceCulture); }
        }

        internal static string Log_RestartDeviceError
        {
            get { return ResourceManager.GetString("Log_RestartDeviceError", resourceCulture); }
        }

        internal static string Log_RestartDeviceFinished
        {
            get { return ResourceManager.GetString("Log_RestartDeviceFinished", resourceCulture); }
        }

        internal static string Log_RestartDeviceStarted
        {
            get { return ResourceManager.GetString("Log_RestartDeviceStarted", resourceCulture); }
        }

        internal static string Log_RestoreDevicesCanceled
        {
            get { return ResourceManager.GetString("Log_RestoreDevicesCanceled", resourceCulture); }
        }

        internal static string Log_RestoreDevicesError
        {
            get { return ResourceManager.GetString("Log_RestoreDevicesError", resourceCulture); }
        }

        internal static string Log_RestoreDevicesFinished
        {
            get { return ResourceManager.GetString("Log_RestoreDevicesFinished", resourceCulture); }
        }

        internal static string Log_RestoreDevicesStarted
        {
            get { return ResourceManager.GetString("Log_RestoreDevicesStarted", resourceCulture); }
        }

        internal static string Log_RestoreDevicesWasStarted
        {
            get { return ResourceManager.GetString("Log_RestoreDevicesWasStarted", resourceCulture); }
        }

        internal static string Log_RetrieveDeviceConfiguration
        {
            get { return ResourceManager.GetString("Log_RetrieveDeviceConfiguration", resourceCulture); }
        }

        internal static string Log_RuleCreated
        {
            get { return ResourceManager.GetString("Log_RuleCreated", resourceCulture); }
        }

        internal static string Log_RuleDeleted
        {
            get { return ResourceManager.GetString("Log_RuleDeleted", resourceCulture); }
        }

        internal static string Log_RuleEdited
        {
            get { return ResourceManager.GetString("Log_RuleEdited", resourceCulture); }
        }

        internal static string Log_RuleNotExecutable
        {
            get { return ResourceManager.GetString("Log_RuleNotExecutable", resourceCulture); }
        }

        internal static string Log_RuleStoppedUnexpectedly
        {
            get { return ResourceManager.GetString("Log_RuleStoppedUnexpectedly", resourceCulture); }
        }

        internal static string Log_ScheduleCreated
        {
            get { return ResourceManager.GetString("Log_ScheduleCreated", resourceCulture); }
        }

        internal static string Log_ScheduleDeleted
        {
            get { return ResourceManager.GetString("Log_ScheduleDeleted", resourceCulture); }
        }

        internal static string Log_ScheduleEdited
        {
            get { return ResourceManager.GetString("Log_ScheduleEdited", resourceCulture); }
        }

        internal static string Log_ScheduleSetUsedAcsApi
        {
            get { return ResourceManager.GetString("Log_ScheduleSetUsedAcsApi", resourceCulture); }
        }

        internal static string Log_ScheduleUnsetUsedAcsApi
        {
            get { return ResourceManager.GetString("Log_ScheduleUnsetUsedAcsApi", resourceCulture); }
        }

        internal static string Log_ServerLanguageChanged
        {
            get { return ResourceManager.GetString("Log_ServerLanguageChanged", resourceCulture); }
        }

        internal static string Log_SetConfigurationRequest
        {
            get { return ResourceManager.GetString("Log_SetConfigurationRequest", resourceCulture); }
        }

        internal static string Log_SetDateTime
        {
            get { return ResourceManager.GetString("Log_SetDateTime", resourceCulture); }
        }

        internal static string Log_SetDateTimeCanceled
        {
            get { return ResourceManager.GetString("Log_SetDateTimeCanceled", resourceCulture); }
        }

        internal static string Log_SetDateTimeEventLog
        {
            get { return ResourceManager.GetString("Log_SetDateTimeEventLog", resourceCulture); }
        }

        internal static string Log_SetDateTimeFailed
        {
            get { return ResourceManager.GetString("Log_SetDateTimeFailed", resourceCulture); }
        }

        internal static string Log_SetDateTimeStartedEventLog
        {
            get { return ResourceManager.GetString("Log_SetDateTimeStartedEventLog", resourceCulture); }
        }

        internal static string Log_SetDeviceConfigurationCanceled
        {
            get { return ResourceManager.GetString("Log_SetDeviceConfigurationCanceled", resourceCulture); }
        }

        internal static string Log_SetDeviceConfigurationError
        {
            get { return ResourceManager.GetString("Log_SetDeviceConfigurationError", resourceCulture); }
        }

        internal static string Log_SetDeviceConfigurationStarted
        {
            get { return ResourceManager.GetString("Log_SetDeviceConfigurationStarted", resourceCulture); }
        }

        internal static string Log_SetDeviceConfigurationSuccess
        {
            get { return ResourceManager.GetString("Log_SetDeviceConfigurationSuccess", resourceCulture); }
        }

        internal static string Log_SetDeviceConfigurationWasStarted
        {
            get { return ResourceManager.GetString("Log_SetDeviceConfigurationWasStarted", resourceCulture); }
        }

        internal static string Log_SnapshotAcsApi_Pro
        {
            get { return ResourceManager.GetString("Log_SnapshotAcsApi_Pro", resourceCulture); }
        }

        internal static string Log_SnapshotCreated
        {
            get { return ResourceManager.GetString("Log_SnapshotCreated", resourceCulture); }
        }

        internal static string Log_SoftwareUpgradeCheckIntervalChangedToEveryStartup
        {
            get { return ResourceManager.GetString("Log_SoftwareUpgradeCheckIntervalChangedToEveryStartup", resourceCulture); }
        }

        internal static string Log_SoftwareUpgradeCheckIntervalChangedToNever
        {
            get { return ResourceManager.GetString("Log_SoftwareUpgradeCheckIntervalChangedToNever", resourceCulture); }
        }

        internal static string Log_SoftwareUpgradeCheckPerformed_Pro
        {
            get { return ResourceManager.GetString("Log_SoftwareUpgradeCheckPerformed_Pro", resourceCulture); }
        }

        internal static string Log_SpeakStarted
        {
            get { return ResourceManager.GetString("Log_SpeakStarted", resourceCulture); }
        }

        internal static string Log_SpeakStopped
        {
            get { return ResourceManager.GetString("Log_SpeakStopped", resourceCulture); }
        }

        internal static string Log_StopPlayingBackCamera
        {
            get { return ResourceManager.GetString("Log_StopPlayingBackCamera", resourceCulture); }
        }

        internal static string Log_StreamURIRequested
        {
            get { return ResourceManager.GetString("Log_StreamURIRequested", resourceCulture); }
        }

        internal static string Log_SystemBackup_Started
        {
            get { return ResourceManager.GetString("Log_SystemBackup_Started", resourceCulture); }
        }

        internal static string Log_SystemEvent_Combined
        {
            get { return ResourceManager.GetString("Log_SystemEvent_Combined", resourceCulture); }
        }

        internal static string Log_SystemEvent_DiskAccessDenied
        {
            get { return ResourceManager.GetString("Log_SystemEvent_DiskAccessDenied", resourceCulture); }
        }

        internal static string Log_SystemEvent_DiskAccessDenied_With_Directory_Off
        {
            get { return ResourceManager.GetString("Log_SystemEvent_DiskAccessDenied_With_Directory_Off", resourceCulture); }
        }

        internal static string Log_SystemEvent_DiskAccessDenied_With_Directory_On
        {
            get { return ResourceManager.GetString("Log_SystemEvent_DiskAccessDenied_With_Directory_On", resourceCulture); }
        }

        internal static string Log_SystemEvent_DiskFull
        {
            get { return ResourceManager.GetString("Log_SystemEvent_DiskFull", resourceCulture); }
        }

        internal static string Log_SystemEvent_LostConnection
        {
            get { return ResourceManager.GetString("Log_SystemEvent_LostConnection", resourceCulture); }
        }

        internal static string Log_SystemEvent_RecordingAudioError
        {
            get { return ResourceManager.GetString("Log_SystemEvent_RecordingAudioError", resourceCulture); }
        }

        internal static string Log_SystemEvent_RecordingError
        {
            get { return ResourceManager.GetString("Log_SystemEvent_RecordingError", resourceCulture); }
        }

        internal static string Log_SystemEvent_Unknown
        {
            get { return ResourceManager.GetString("Log_SystemEvent_Unknown", resourceCulture); }
        }

        internal static string Log_TestHttpNotificationSent
        {
            get { return ResourceManager.GetString("Log_TestHttpNotificationSent", resourceCulture); }
        }

        internal static string Log_TriggerNotStarted
        {
            get { return ResourceManager.GetString("Log_TriggerNotStarted", resourceCulture); }
        }

        internal static string Log_TriggerNotStopped
        {
            get { return ResourceManager.GetString("Log_TriggerNotStopped", resourceCulture); }
        }

        internal static string Log_UpdateExternalRecordingSettings
        {
            get { return ResourceManager.GetString("Log_UpdateExternalRecordingSettings", resourceCulture); }
        }

        internal static string Log_UpdateServiceManualUpdate_Pro
        {
            get { return ResourceManager.GetString("Log_UpdateServiceManualUpdate_Pro", resourceCulture); }
        }

        internal static string Log_UpdateServiceScheduleDisabled
        {
            get { return ResourceManager.GetString("Log_UpdateServiceScheduleDisabled", resourceCulture); }
        }

        internal static string Log_UpdateServiceScheduleEnabled
        {
            get { return ResourceManager.GetString("Log_UpdateServiceScheduleEnabled", resourceCulture); }
        }

        internal static string Log_UpdateServiceScheduleModified
        {
            get { return ResourceManager.GetString("Log_UpdateServiceScheduleModified", resourceCulture); }
        }

        internal static string Log_UpdateStreamSettings
        {
            get { return ResourceManager.GetString("Log_UpdateStreamSettings", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_Base
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_Base", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_Compression
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_Compression", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_Encoder
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_Encoder", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_Encoding
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_Encoding", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_FrameRate
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_FrameRate", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_OptimizeForStorage
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_OptimizeForStorage", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_Resolution
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_Resolution", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_StreamParameters
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_StreamParameters", resourceCulture); }
        }

        internal static string Log_VideoStreamingProfileChange_ZipStreamStrength
        {
            get { return ResourceManager.GetString("Log_VideoStreamingProfileChange_ZipStreamStrength", resourceCulture); }
        }

        internal static string Log_ViewCreated
        {
            get { return ResourceManager.GetString("Log_ViewCreated", resourceCulture); }
        }

        internal static string Log_ViewDeleted
        {
            get { return ResourceManager.GetString("Log_ViewDeleted", resourceCulture); }
        }

        internal static string Log_ViewEdited
        {
            get { return ResourceManager.GetString("Log_ViewEdited", resourceCulture); }
        }

        internal static string Log_ViewEditedNameChanged
        {
            get { return ResourceManager.GetString("Log_ViewEditedNameChanged", resourceCulture); }
        }

        internal static string Log_ViewFolderCreated
        {
            get { return ResourceManager.GetString("Log_ViewFolderCreated", resourceCulture); }
        }

        internal static string Log_ViewFolderDeleted
        {
            get { return ResourceManager.GetString("Log_ViewFolderDeleted", resourceCulture); }
        }

        internal static string Log_ViewFolderEdited
        {
            get { return ResourceManager.GetString("Log_ViewFolderEdited", resourceCulture); }
        }

        internal static string Log_ViewFolderEditedNameChanged
        {
            get { return ResourceManager.GetString("Log_ViewFolderEditedNameChanged", resourceCulture); }
        }

        internal static string Log_ViewFolderMoved
        {
            get { return ResourceManager.GetString("Log_ViewFolderMoved", resourceCulture); }
        }

        internal static string Log_ViewMoved
        {
            get { return ResourceManager.GetString("Log_ViewMoved", resourceCulture); }
        }

        internal static string Low
        {
            get { return ResourceManager.GetString("Low", resourceCulture); }
        }

        internal static string ManualLicensingToggledOff
        {
            get { return ResourceManager.GetString("ManualLicensingToggledOff", resourceCulture); }
        }

        internal static string ManualLicensingToggledOn
        {
            get { return ResourceManager.GetString("ManualLicensingToggledOn", resourceCulture); }
        }

        internal static string Medium
        {
            get { return ResourceManager.GetString("Medium", resourceCulture); }
        }

        internal static string MotionDetection_Title
        {
            get { return ResourceManager.GetString("MotionDetection_Title", resourceCulture); }
        }

        internal static string ObjectDetection_Title
        {
            get { return ResourceManager.GetString("ObjectDetection_Title", resourceCulture); }
        }

        internal static string Off
        {
            get { return ResourceManager.GetString("Off", resourceCulture); }
        }

        internal static string On
        {
            get { return ResourceManager.GetString("On", resourceCulture); }
        }

        internal static string Opened_device_configuration_tab
        {
            get { return ResourceManager.GetString("Opened_device_configuration_tab", resourceCulture); }
        }

        internal static string RuleTurnedOff
        {
            get { return ResourceManager.GetString("RuleTurnedOff", resourceCulture); }
        }

        internal static string RuleTurnedOn
        {
            get { return ResourceManager.GetString("RuleTurnedOn", resourceCulture); }
        }

        internal static string Unknown
        {
            get { return ResourceManager.GetString("Unknown", resourceCulture); }
        }

        internal static string ZipStreamStrength_Default
        {
            get { return ResourceManager.GetString("ZipStreamStrength_Default", resourceCulture); }
        }

        internal static string ZipStreamStrength_Extreme
        {
            get { return ResourceManager.GetString("ZipStreamStrength_Extreme", resourceCulture); }
        }

        internal static string ZipStreamStrength_High
        {
            get { return ResourceManager.GetString("ZipStreamStrength_High", resourceCulture); }
        }

        internal static string ZipStreamStrength_Higher
        {
            get { return ResourceManager.GetString("ZipStreamStrength_Higher", resourceCulture); }
        }

        internal static string ZipStreamStrength_Low
        {
            get { return ResourceManager.GetString("ZipStreamStrength_Low", resourceCulture); }
        }

        internal static string ZipStreamStrength_Medium
        {
            get { return ResourceManager.GetString("ZipStreamStrength_Medium", resourceCulture); }
        }

        internal static string ZipStreamStrength_Off
        {
            get { return ResourceManager.GetString("ZipStreamStrength_Off", resourceCulture); }
        }
    }
}
