namespace Client.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // The rest of the strings of Client.Properties.Resources (the other Resources.*.Designer.cs parts hold the others),
    // written from the names the client reads.
    public partial class Resources {

        public static string AboutDialogViewModel_ClientVersion {
            get {
                return ResourceManager.GetString("AboutDialogViewModel_ClientVersion", resourceCulture);
            }
        }

        public static string AcrEncryptionViewModel_Title {
            get {
                return ResourceManager.GetString("AcrEncryptionViewModel_Title", resourceCulture);
            }
        }

        public static string AddBookmarkCommand_ErrorMessage {
            get {
                return ResourceManager.GetString("AddBookmarkCommand_ErrorMessage", resourceCulture);
            }
        }

        public static string AddBookmarkCommand_NoPlaybackErrorMessage {
            get {
                return ResourceManager.GetString("AddBookmarkCommand_NoPlaybackErrorMessage", resourceCulture);
            }
        }

        public static string AddDeviceCommand_Add_Failed {
            get {
                return ResourceManager.GetString("AddDeviceCommand_Add_Failed", resourceCulture);
            }
        }

        public static string AddEditServerCommand_Failed {
            get {
                return ResourceManager.GetString("AddEditServerCommand_Failed", resourceCulture);
            }
        }

        public static string AddEditServerCommand_ProtocolVersion {
            get {
                return ResourceManager.GetString("AddEditServerCommand_ProtocolVersion", resourceCulture);
            }
        }

        public static string AddEditServerCommand_ServerAlreadyExists {
            get {
                return ResourceManager.GetString("AddEditServerCommand_ServerAlreadyExists", resourceCulture);
            }
        }

        public static string AddEditServerCommand_ServerIdMismatch {
            get {
                return ResourceManager.GetString("AddEditServerCommand_ServerIdMismatch", resourceCulture);
            }
        }

        public static string AddEditServerCommand_ServerMissing {
            get {
                return ResourceManager.GetString("AddEditServerCommand_ServerMissing", resourceCulture);
            }
        }

        public static string AddManually_Failed_InvalidCredentials {
            get {
                return ResourceManager.GetString("AddManually_Failed_InvalidCredentials", resourceCulture);
            }
        }

        public static string AddManually_Title {
            get {
                return ResourceManager.GetString("AddManually_Title", resourceCulture);
            }
        }

        public static string AddRecordingDiskViewModel_Title_Add_new_recording_disk {
            get {
                return ResourceManager.GetString("AddRecordingDiskViewModel_Title_Add_new_recording_disk", resourceCulture);
            }
        }

        public static string AddScheduleException {
            get {
                return ResourceManager.GetString("AddScheduleException", resourceCulture);
            }
        }

        public static string AddServerCommand_Description {
            get {
                return ResourceManager.GetString("AddServerCommand_Description", resourceCulture);
            }
        }

        public static string AddServerCommand_Failed {
            get {
                return ResourceManager.GetString("AddServerCommand_Failed", resourceCulture);
            }
        }

        public static string AddServerCommand_Title {
            get {
                return ResourceManager.GetString("AddServerCommand_Title", resourceCulture);
            }
        }

        public static string AddTimeRange {
            get {
                return ResourceManager.GetString("AddTimeRange", resourceCulture);
            }
        }

        public static string AlarmExportDefaultName {
            get {
                return ResourceManager.GetString("AlarmExportDefaultName", resourceCulture);
            }
        }

        public static string AlarmLog_Displayed {
            get {
                return ResourceManager.GetString("AlarmLog_Displayed", resourceCulture);
            }
        }

        public static string AlarmType_DiskAccessDenied {
            get {
                return ResourceManager.GetString("AlarmType_DiskAccessDenied", resourceCulture);
            }
        }

        public static string AlarmType_DiskFull {
            get {
                return ResourceManager.GetString("AlarmType_DiskFull", resourceCulture);
            }
        }

        public static string AlarmType_FailingRule {
            get {
                return ResourceManager.GetString("AlarmType_FailingRule", resourceCulture);
            }
        }

        public static string AlarmType_FailoverDiskAccessError {
            get {
                return ResourceManager.GetString("AlarmType_FailoverDiskAccessError", resourceCulture);
            }
        }

        public static string AlarmType_FailoverDiskFull {
            get {
                return ResourceManager.GetString("AlarmType_FailoverDiskFull", resourceCulture);
            }
        }

        public static string AlarmType_IntrudingDiskData {
            get {
                return ResourceManager.GetString("AlarmType_IntrudingDiskData", resourceCulture);
            }
        }

        public static string AlarmType_MailNotSent {
            get {
                return ResourceManager.GetString("AlarmType_MailNotSent", resourceCulture);
            }
        }

        public static string AlarmType_PredefinedMD {
            get {
                return ResourceManager.GetString("AlarmType_PredefinedMD", resourceCulture);
            }
        }

        public static string AlarmType_RecordingExportDiskSpaceShortage {
            get {
                return ResourceManager.GetString("AlarmType_RecordingExportDiskSpaceShortage", resourceCulture);
            }
        }

        public static string AlarmType_RecordingExportFailed {
            get {
                return ResourceManager.GetString("AlarmType_RecordingExportFailed", resourceCulture);
            }
        }

        public static string AlarmType_WindowsFirewallOn {
            get {
                return ResourceManager.GetString("AlarmType_WindowsFirewallOn", resourceCulture);
            }
        }

        public static string Alarm_ActionFailingRule {
            get {
                return ResourceManager.GetString("Alarm_ActionFailingRule", resourceCulture);
            }
        }

        public static string Alarm_AuxDeviceStatusDown_Description {
            get {
                return ResourceManager.GetString("Alarm_AuxDeviceStatusDown_Description", resourceCulture);
            }
        }

        public static string Alarm_CameraStatusDown {
            get {
                return ResourceManager.GetString("Alarm_CameraStatusDown", resourceCulture);
            }
        }

        public static string Alarm_CameraStatusDown_Description {
            get {
                return ResourceManager.GetString("Alarm_CameraStatusDown_Description", resourceCulture);
            }
        }

        public static string Alarm_CertificateAuthorityAboutToExpire {
            get {
                return ResourceManager.GetString("Alarm_CertificateAuthorityAboutToExpire", resourceCulture);
            }
        }

        public static string Alarm_CertificateAuthorityExpired {
            get {
                return ResourceManager.GetString("Alarm_CertificateAuthorityExpired", resourceCulture);
            }
        }

        public static string Alarm_DatabaseBackupCorrupt {
            get {
                return ResourceManager.GetString("Alarm_DatabaseBackupCorrupt", resourceCulture);
            }
        }

        public static string Alarm_DatabaseTransactionsHigh {
            get {
                return ResourceManager.GetString("Alarm_DatabaseTransactionsHigh", resourceCulture);
            }
        }

        public static string Alarm_DeviceStatusDown_Description {
            get {
                return ResourceManager.GetString("Alarm_DeviceStatusDown_Description", resourceCulture);
            }
        }

        public static string Alarm_DiskAccessDenied {
            get {
                return ResourceManager.GetString("Alarm_DiskAccessDenied", resourceCulture);
            }
        }

        public static string Alarm_DiskFull {
            get {
                return ResourceManager.GetString("Alarm_DiskFull", resourceCulture);
            }
        }

        public static string Alarm_Dot1XCACertificateAboutToExpire {
            get {
                return ResourceManager.GetString("Alarm_Dot1XCACertificateAboutToExpire", resourceCulture);
            }
        }

        public static string Alarm_Dot1XCACertificateExpired {
            get {
                return ResourceManager.GetString("Alarm_Dot1XCACertificateExpired", resourceCulture);
            }
        }

        public static string Alarm_FailoverDiskAccessError {
            get {
                return ResourceManager.GetString("Alarm_FailoverDiskAccessError", resourceCulture);
            }
        }

        public static string Alarm_FailoverDiskFull {
            get {
                return ResourceManager.GetString("Alarm_FailoverDiskFull", resourceCulture);
            }
        }

        public static string Alarm_IntrudingDiskData {
            get {
                return ResourceManager.GetString("Alarm_IntrudingDiskData", resourceCulture);
            }
        }

        public static string Alarm_MailNotSent {
            get {
                return ResourceManager.GetString("Alarm_MailNotSent", resourceCulture);
            }
        }

        public static string Alarm_MediaProfilesMissing {
            get {
                return ResourceManager.GetString("Alarm_MediaProfilesMissing", resourceCulture);
            }
        }

        public static string Alarm_RecordingAudioError_Description {
            get {
                return ResourceManager.GetString("Alarm_RecordingAudioError_Description", resourceCulture);
            }
        }

        public static string Alarm_RecordingError_Description {
            get {
                return ResourceManager.GetString("Alarm_RecordingError_Description", resourceCulture);
            }
        }

        public static string Alarm_RecordingExportDiskSpaceShortage {
            get {
                return ResourceManager.GetString("Alarm_RecordingExportDiskSpaceShortage", resourceCulture);
            }
        }

        public static string Alarm_RecordingExportFailed {
            get {
                return ResourceManager.GetString("Alarm_RecordingExportFailed", resourceCulture);
            }
        }

        public static string Alarm_RemoteAccessConnectionError {
            get {
                return ResourceManager.GetString("Alarm_RemoteAccessConnectionError", resourceCulture);
            }
        }

        public static string Alarm_RemoteAccessCredentialsMismatch {
            get {
                return ResourceManager.GetString("Alarm_RemoteAccessCredentialsMismatch", resourceCulture);
            }
        }

        public static string Alarm_RuleNotExecutable {
            get {
                return ResourceManager.GetString("Alarm_RuleNotExecutable", resourceCulture);
            }
        }

        public static string Alarm_ServerStatusDown {
            get {
                return ResourceManager.GetString("Alarm_ServerStatusDown", resourceCulture);
            }
        }

        public static string Alarm_StreamingFailureDueToInternalServerError_Description {
            get {
                return ResourceManager.GetString("Alarm_StreamingFailureDueToInternalServerError_Description", resourceCulture);
            }
        }

        public static string Alarm_TriggerFailingRule {
            get {
                return ResourceManager.GetString("Alarm_TriggerFailingRule", resourceCulture);
            }
        }

        public static string Alarm_TriggerFailingRuleDisable {
            get {
                return ResourceManager.GetString("Alarm_TriggerFailingRuleDisable", resourceCulture);
            }
        }

        public static string Alarm_TriggerFailingRuleNoDisable {
            get {
                return ResourceManager.GetString("Alarm_TriggerFailingRuleNoDisable", resourceCulture);
            }
        }

        public static string Alarm_UnexpectedServerShutdown {
            get {
                return ResourceManager.GetString("Alarm_UnexpectedServerShutdown", resourceCulture);
            }
        }

        public static string Alarm_UnexpectedServiceShutdown {
            get {
                return ResourceManager.GetString("Alarm_UnexpectedServiceShutdown", resourceCulture);
            }
        }

        public static string Alarm_WindowsFirewallOn_Description {
            get {
                return ResourceManager.GetString("Alarm_WindowsFirewallOn_Description", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModel_LogOffAll {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModel_LogOffAll", resourceCulture);
            }
        }

        public static string Audio {
            get {
                return ResourceManager.GetString("Audio", resourceCulture);
            }
        }

        public static string AuditExportDefaultName {
            get {
                return ResourceManager.GetString("AuditExportDefaultName", resourceCulture);
            }
        }

        public static string AuditLogModel_LogGroupType {
            get {
                return ResourceManager.GetString("AuditLogModel_LogGroupType", resourceCulture);
            }
        }

        public static string AuditLogTabViewModel_Name_Audit_Logs {
            get {
                return ResourceManager.GetString("AuditLogTabViewModel_Name_Audit_Logs", resourceCulture);
            }
        }

        public static string AuditLog_Displayed {
            get {
                return ResourceManager.GetString("AuditLog_Displayed", resourceCulture);
            }
        }

        public static string AuthenticationDialogViewModel_Message {
            get {
                return ResourceManager.GetString("AuthenticationDialogViewModel_Message", resourceCulture);
            }
        }

        public static string AuthenticationDialogViewModel_WebProxyMessage {
            get {
                return ResourceManager.GetString("AuthenticationDialogViewModel_WebProxyMessage", resourceCulture);
            }
        }

        public static string AutoViewFrame_Name_split {
            get {
                return ResourceManager.GetString("AutoViewFrame_Name_split", resourceCulture);
            }
        }

        public static string Automatic {
            get {
                return ResourceManager.GetString("Automatic", resourceCulture);
            }
        }

        public static string AutomaticRestorePointDescription {
            get {
                return ResourceManager.GetString("AutomaticRestorePointDescription", resourceCulture);
            }
        }

        public static string Autotracking_SetTarget {
            get {
                return ResourceManager.GetString("Autotracking_SetTarget", resourceCulture);
            }
        }

        public static string Autotracking_StartObjectTrackingFailed {
            get {
                return ResourceManager.GetString("Autotracking_StartObjectTrackingFailed", resourceCulture);
            }
        }

        public static string Autotracking_StopObjectTrackingFailed {
            get {
                return ResourceManager.GetString("Autotracking_StopObjectTrackingFailed", resourceCulture);
            }
        }

        public static string Autotracking_ToggleAutotracking_Disabling_Tooltip {
            get {
                return ResourceManager.GetString("Autotracking_ToggleAutotracking_Disabling_Tooltip", resourceCulture);
            }
        }

        public static string Autotracking_ToggleAutotracking_Enabling_Tooltip {
            get {
                return ResourceManager.GetString("Autotracking_ToggleAutotracking_Enabling_Tooltip", resourceCulture);
            }
        }

        public static string AuxDeviceNavigationTabName {
            get {
                return ResourceManager.GetString("AuxDeviceNavigationTabName", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Add {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Add", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Add_Failed {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Add_Failed", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Add_Title {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Add_Title", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_DeviceCountChecked {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_DeviceCountChecked", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_DeviceCountFound {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_DeviceCountFound", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Discovery {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Discovery", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Discovery_Failed {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Discovery_Failed", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Discovery_Title {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Discovery_Title", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_GetAll {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_GetAll", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_GetAll_Failed {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_GetAll_Failed", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_GetAll_Title {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_GetAll_Title", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Remove {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Remove", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Remove_Failed {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Remove_Failed", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Remove_Title {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Remove_Title", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Update {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Update", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Update_Failed {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Update_Failed", resourceCulture);
            }
        }

        public static string AuxiliaryDevices_Update_Title {
            get {
                return ResourceManager.GetString("AuxiliaryDevices_Update_Title", resourceCulture);
            }
        }

        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        public static string BackgroundEnumToStringConverter_Black {
            get {
                return ResourceManager.GetString("BackgroundEnumToStringConverter_Black", resourceCulture);
            }
        }

        public static string BackgroundEnumToStringConverter_Clear {
            get {
                return ResourceManager.GetString("BackgroundEnumToStringConverter_Clear", resourceCulture);
            }
        }

        public static string BackgroundEnumToStringConverter_None {
            get {
                return ResourceManager.GetString("BackgroundEnumToStringConverter_None", resourceCulture);
            }
        }

        public static string BackgroundEnumToStringConverter_Pixelated {
            get {
                return ResourceManager.GetString("BackgroundEnumToStringConverter_Pixelated", resourceCulture);
            }
        }

        public static string Beta {
            get {
                return ResourceManager.GetString("Beta", resourceCulture);
            }
        }

        public static string BodyWornSettingsView_Title {
            get {
                return ResourceManager.GetString("BodyWornSettingsView_Title", resourceCulture);
            }
        }

        public static string BodyWornStorageSelectionViewModel_SetDefaultRecordingStorageLocationText {
            get {
                return ResourceManager.GetString("BodyWornStorageSelectionViewModel_SetDefaultRecordingStorageLocationText", resourceCulture);
            }
        }

        public static string BodyWorn_Category {
            get {
                return ResourceManager.GetString("BodyWorn_Category", resourceCulture);
            }
        }

        public static string BodyWorn_LocationAtActivation {
            get {
                return ResourceManager.GetString("BodyWorn_LocationAtActivation", resourceCulture);
            }
        }

        public static string BodyWorn_LocationAtDeactivation {
            get {
                return ResourceManager.GetString("BodyWorn_LocationAtDeactivation", resourceCulture);
            }
        }

        public static string BodyWorn_MethodOfActivation {
            get {
                return ResourceManager.GetString("BodyWorn_MethodOfActivation", resourceCulture);
            }
        }

        public static string BodywornMetadataControlView_EditEvent {
            get {
                return ResourceManager.GetString("BodywornMetadataControlView_EditEvent", resourceCulture);
            }
        }

        public static string BookmarkActionDO_Description_AddBookmarkToCamera {
            get {
                return ResourceManager.GetString("BookmarkActionDO_Description_AddBookmarkToCamera", resourceCulture);
            }
        }

        public static string Bookmark_Add {
            get {
                return ResourceManager.GetString("Bookmark_Add", resourceCulture);
            }
        }

        public static string Bookmark_Add_Failed {
            get {
                return ResourceManager.GetString("Bookmark_Add_Failed", resourceCulture);
            }
        }

        public static string Bookmark_Add_Title {
            get {
                return ResourceManager.GetString("Bookmark_Add_Title", resourceCulture);
            }
        }

        public static string Bookmark_DeleteWarning {
            get {
                return ResourceManager.GetString("Bookmark_DeleteWarning", resourceCulture);
            }
        }

        public static string Bookmark_DeleteWarning_Single {
            get {
                return ResourceManager.GetString("Bookmark_DeleteWarning_Single", resourceCulture);
            }
        }

        public static string Bookmark_Edit_MultipleEditWarning {
            get {
                return ResourceManager.GetString("Bookmark_Edit_MultipleEditWarning", resourceCulture);
            }
        }

        public static string Bookmark_Edit_Title {
            get {
                return ResourceManager.GetString("Bookmark_Edit_Title", resourceCulture);
            }
        }

        public static string Bookmark_Remove {
            get {
                return ResourceManager.GetString("Bookmark_Remove", resourceCulture);
            }
        }

        public static string Bookmark_Remove_Failed {
            get {
                return ResourceManager.GetString("Bookmark_Remove_Failed", resourceCulture);
            }
        }

        public static string Bookmark_Title {
            get {
                return ResourceManager.GetString("Bookmark_Title", resourceCulture);
            }
        }

        public static string Bookmark_Update {
            get {
                return ResourceManager.GetString("Bookmark_Update", resourceCulture);
            }
        }

        public static string Bookmark_Update_Failed {
            get {
                return ResourceManager.GetString("Bookmark_Update_Failed", resourceCulture);
            }
        }

        public static string Bookmark_Validate_Name {
            get {
                return ResourceManager.GetString("Bookmark_Validate_Name", resourceCulture);
            }
        }

        public static string BrowseDevice_NoDeviceSelected {
            get {
                return ResourceManager.GetString("BrowseDevice_NoDeviceSelected", resourceCulture);
            }
        }

        public static string BruteForceProtectionTriggered_Description {
            get {
                return ResourceManager.GetString("BruteForceProtectionTriggered_Description", resourceCulture);
            }
        }

        public static string BruteForceProtectionTriggered_Status {
            get {
                return ResourceManager.GetString("BruteForceProtectionTriggered_Status", resourceCulture);
            }
        }

        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }

        public static string Button_Search {
            get {
                return ResourceManager.GetString("Button_Search", resourceCulture);
            }
        }

        public static string Button_Stop {
            get {
                return ResourceManager.GetString("Button_Stop", resourceCulture);
            }
        }

        public static string Cache_RetrieveErrorTitle {
            get {
                return ResourceManager.GetString("Cache_RetrieveErrorTitle", resourceCulture);
            }
        }

        public static string Cache_RetrieveLicenseError {
            get {
                return ResourceManager.GetString("Cache_RetrieveLicenseError", resourceCulture);
            }
        }

        public static string Camera {
            get {
                return ResourceManager.GetString("Camera", resourceCulture);
            }
        }

        public static string CameraAudiService_CameraMicrophone {
            get {
                return ResourceManager.GetString("CameraAudiService_CameraMicrophone", resourceCulture);
            }
        }

        public static string CameraAudiService_CameraSpeaker {
            get {
                return ResourceManager.GetString("CameraAudiService_CameraSpeaker", resourceCulture);
            }
        }

        public static string CameraDialog_ChannelNotSelected {
            get {
                return ResourceManager.GetString("CameraDialog_ChannelNotSelected", resourceCulture);
            }
        }

        public static string CameraDialog_EditTitle {
            get {
                return ResourceManager.GetString("CameraDialog_EditTitle", resourceCulture);
            }
        }

        public static string CameraDialog_NonUniqueName {
            get {
                return ResourceManager.GetString("CameraDialog_NonUniqueName", resourceCulture);
            }
        }

        public static string CameraManagementFlyoutProvider_Tooltip_Tag_tooltip {
            get {
                return ResourceManager.GetString("CameraManagementFlyoutProvider_Tooltip_Tag_tooltip", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIPLocatingDevice {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIPLocatingDevice", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIPLocatingDevices {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIPLocatingDevices", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIPWarnDevicesFromMultipleServers {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIPWarnDevicesFromMultipleServers", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIPWarnNonLocalDevices {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIPWarnNonLocalDevices", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP_AddressAlreadyInList {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP_AddressAlreadyInList", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP_FailedAddressAvailable {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP_FailedAddressAvailable", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP_FailedFind {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP_FailedFind", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP_FailedFindDiscoverable {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP_FailedFindDiscoverable", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP_FailedStart {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP_FailedStart", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP_RetrievingIPSettingsFromServer {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP_RetrievingIPSettingsFromServer", resourceCulture);
            }
        }

        public static string CameraManagement_AssignIP_Title {
            get {
                return ResourceManager.GetString("CameraManagement_AssignIP_Title", resourceCulture);
            }
        }

        public static string CameraManagement_AssingIP_FailedToGetIPSettings {
            get {
                return ResourceManager.GetString("CameraManagement_AssingIP_FailedToGetIPSettings", resourceCulture);
            }
        }

        public static string CameraManagement_CheckingIfAddressIsAvailable {
            get {
                return ResourceManager.GetString("CameraManagement_CheckingIfAddressIsAvailable", resourceCulture);
            }
        }

        public static string CameraManagement_DateTimeSettings_SameAsServer {
            get {
                return ResourceManager.GetString("CameraManagement_DateTimeSettings_SameAsServer", resourceCulture);
            }
        }

        public static string CameraManagement_DateTime_FailedSet {
            get {
                return ResourceManager.GetString("CameraManagement_DateTime_FailedSet", resourceCulture);
            }
        }

        public static string CameraManagement_DateTime_FailedToGetDateTimeSettings {
            get {
                return ResourceManager.GetString("CameraManagement_DateTime_FailedToGetDateTimeSettings", resourceCulture);
            }
        }

        public static string CameraManagement_DateTime_NotWithinDateTimeOfTelvonexDevice {
            get {
                return ResourceManager.GetString("CameraManagement_DateTime_NotWithinDateTimeOfTelvonexDevice", resourceCulture);
            }
        }

        public static string CameraManagement_DateTime_Title {
            get {
                return ResourceManager.GetString("CameraManagement_DateTime_Title", resourceCulture);
            }
        }

        public static string CameraManagement_FactoryResetCamera_Warning {
            get {
                return ResourceManager.GetString("CameraManagement_FactoryResetCamera_Warning", resourceCulture);
            }
        }

        public static string CameraManagement_GetImageConfiguration {
            get {
                return ResourceManager.GetString("CameraManagement_GetImageConfiguration", resourceCulture);
            }
        }

        public static string CameraManagement_GetImageConfiguration_Failed {
            get {
                return ResourceManager.GetString("CameraManagement_GetImageConfiguration_Failed", resourceCulture);
            }
        }

        public static string CameraManagement_GetImageConfiguration_NotSupported {
            get {
                return ResourceManager.GetString("CameraManagement_GetImageConfiguration_NotSupported", resourceCulture);
            }
        }

        public static string CameraManagement_HasTelvonexIdentity {
            get {
                return ResourceManager.GetString("CameraManagement_HasTelvonexIdentity", resourceCulture);
            }
        }

        public static string CameraManagement_HasTelvonexIdentity_Failed {
            get {
                return ResourceManager.GetString("CameraManagement_HasTelvonexIdentity_Failed", resourceCulture);
            }
        }

        public static string CameraManagement_HasTelvonexIdentity_Title {
            get {
                return ResourceManager.GetString("CameraManagement_HasTelvonexIdentity_Title", resourceCulture);
            }
        }

        public static string CameraManagement_HttpsEnable_Warning_Message {
            get {
                return ResourceManager.GetString("CameraManagement_HttpsEnable_Warning_Message", resourceCulture);
            }
        }

        public static string CameraManagement_HttpsEnable_Warning_Message_Progress {
            get {
                return ResourceManager.GetString("CameraManagement_HttpsEnable_Warning_Message_Progress", resourceCulture);
            }
        }

        public static string CameraManagement_HttpsEnable_Warning_Message_Progress_Failed {
            get {
                return ResourceManager.GetString("CameraManagement_HttpsEnable_Warning_Message_Progress_Failed", resourceCulture);
            }
        }

        public static string CameraManagement_HttpsEnable_Warning_Message_Single {
            get {
                return ResourceManager.GetString("CameraManagement_HttpsEnable_Warning_Message_Single", resourceCulture);
            }
        }

        public static string CameraManagement_HttpsEnable_Warning_Title {
            get {
                return ResourceManager.GetString("CameraManagement_HttpsEnable_Warning_Title", resourceCulture);
            }
        }

        public static string CameraManagement_IPAddressAlreadyInUse {
            get {
                return ResourceManager.GetString("CameraManagement_IPAddressAlreadyInUse", resourceCulture);
            }
        }

        public static string CameraManagement_ImageConfiguration_ObsoleteFirmware {
            get {
                return ResourceManager.GetString("CameraManagement_ImageConfiguration_ObsoleteFirmware", resourceCulture);
            }
        }

        public static string CameraManagement_ImageConfiguration_Title {
            get {
                return ResourceManager.GetString("CameraManagement_ImageConfiguration_Title", resourceCulture);
            }
        }

        public static string CameraManagement_Maintenance_Title {
            get {
                return ResourceManager.GetString("CameraManagement_Maintenance_Title", resourceCulture);
            }
        }

        public static string CameraManagement_Maintenance_Warning {
            get {
                return ResourceManager.GetString("CameraManagement_Maintenance_Warning", resourceCulture);
            }
        }

        public static string CameraManagement_Maintenance_Warning_Single {
            get {
                return ResourceManager.GetString("CameraManagement_Maintenance_Warning_Single", resourceCulture);
            }
        }

        public static string CameraManagement_NotEnoughFreeAddressesInRange {
            get {
                return ResourceManager.GetString("CameraManagement_NotEnoughFreeAddressesInRange", resourceCulture);
            }
        }

        public static string CameraManagement_RetrievingTimeSettingsFromServer {
            get {
                return ResourceManager.GetString("CameraManagement_RetrievingTimeSettingsFromServer", resourceCulture);
            }
        }

        public static string CameraManagement_RevertImageConfiguration {
            get {
                return ResourceManager.GetString("CameraManagement_RevertImageConfiguration", resourceCulture);
            }
        }

        public static string CameraManagement_RevertImageConfiguration_Failed {
            get {
                return ResourceManager.GetString("CameraManagement_RevertImageConfiguration_Failed", resourceCulture);
            }
        }

        public static string CameraManagement_RevertImageConfiguration_Title {
            get {
                return ResourceManager.GetString("CameraManagement_RevertImageConfiguration_Title", resourceCulture);
            }
        }

        public static string CameraManagement_SavingTimeSettings {
            get {
                return ResourceManager.GetString("CameraManagement_SavingTimeSettings", resourceCulture);
            }
        }

        public static string CameraManagement_SearchingForAvailableAddresses {
            get {
                return ResourceManager.GetString("CameraManagement_SearchingForAvailableAddresses", resourceCulture);
            }
        }

        public static string CameraManagement_SetImageConfiguration {
            get {
                return ResourceManager.GetString("CameraManagement_SetImageConfiguration", resourceCulture);
            }
        }

        public static string CameraManagement_SetImageConfiguration_Failed {
            get {
                return ResourceManager.GetString("CameraManagement_SetImageConfiguration_Failed", resourceCulture);
            }
        }

        public static string CameraManagement_SetImageConfiguration_Title {
            get {
                return ResourceManager.GetString("CameraManagement_SetImageConfiguration_Title", resourceCulture);
            }
        }

        public static string CameraManagement_SetPassword_Mismatch {
            get {
                return ResourceManager.GetString("CameraManagement_SetPassword_Mismatch", resourceCulture);
            }
        }

        public static string CameraManagement_StartAssignIP {
            get {
                return ResourceManager.GetString("CameraManagement_StartAssignIP", resourceCulture);
            }
        }

        public static string CameraManagement_UnsupportedFirmware {
            get {
                return ResourceManager.GetString("CameraManagement_UnsupportedFirmware", resourceCulture);
            }
        }

        public static string CameraManagement_UnsupportedOperation {
            get {
                return ResourceManager.GetString("CameraManagement_UnsupportedOperation", resourceCulture);
            }
        }

        public static string CameraNotFound {
            get {
                return ResourceManager.GetString("CameraNotFound", resourceCulture);
            }
        }

        public static string CameraStatus_CommunicationError {
            get {
                return ResourceManager.GetString("CameraStatus_CommunicationError", resourceCulture);
            }
        }

        public static string CameraStatus_FaultyDevice {
            get {
                return ResourceManager.GetString("CameraStatus_FaultyDevice", resourceCulture);
            }
        }

        public static string CameraStatus_IncompatibleDevice {
            get {
                return ResourceManager.GetString("CameraStatus_IncompatibleDevice", resourceCulture);
            }
        }

        public static string CameraStatus_ModelNotSupported {
            get {
                return ResourceManager.GetString("CameraStatus_ModelNotSupported", resourceCulture);
            }
        }

        public static string CameraStatus_ObsoleteFirmware {
            get {
                return ResourceManager.GetString("CameraStatus_ObsoleteFirmware", resourceCulture);
            }
        }

        public static string CameraStatus_UnauthorizedError {
            get {
                return ResourceManager.GetString("CameraStatus_UnauthorizedError", resourceCulture);
            }
        }

        public static string CameraStatus_Unknown {
            get {
                return ResourceManager.GetString("CameraStatus_Unknown", resourceCulture);
            }
        }

        public static string CameraStatus_UnsupportedAudioCodec {
            get {
                return ResourceManager.GetString("CameraStatus_UnsupportedAudioCodec", resourceCulture);
            }
        }

        public static string CameraStatus_UnsupportedOnvifDevice {
            get {
                return ResourceManager.GetString("CameraStatus_UnsupportedOnvifDevice", resourceCulture);
            }
        }

        public static string CameraStatus_UnsupportedVideoCodec {
            get {
                return ResourceManager.GetString("CameraStatus_UnsupportedVideoCodec", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_Camera_recording_storage_settings {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_Camera_recording_storage_settings", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_FailedToRemoveStorage {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_FailedToRemoveStorage", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_FailedToRetrieveCameraRecordingStorageSettings {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_FailedToRetrieveCameraRecordingStorageSettings", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_FailedToRetrieveRecordingLocations {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_FailedToRetrieveRecordingLocations", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_Failed_to_retrieve_camera_recording_storage_settings {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_Failed_to_retrieve_camera_recording_storage_settings", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_Failed_to_retrieve_recording_disks {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_Failed_to_retrieve_recording_disks", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_Failover_Capabilities {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_Failover_Capabilities", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_RecordingLocations {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_RecordingLocations", resourceCulture);
            }
        }

        public static string CameraStorageViewModel_Recording_disks {
            get {
                return ResourceManager.GetString("CameraStorageViewModel_Recording_disks", resourceCulture);
            }
        }

        public static string CameraVideoControl_AuthenticationFailed {
            get {
                return ResourceManager.GetString("CameraVideoControl_AuthenticationFailed", resourceCulture);
            }
        }

        public static string CameraVideoControl_Connecting {
            get {
                return ResourceManager.GetString("CameraVideoControl_Connecting", resourceCulture);
            }
        }

        public static string CameraVideoControl_Inaccessible {
            get {
                return ResourceManager.GetString("CameraVideoControl_Inaccessible", resourceCulture);
            }
        }

        public static string CameraVideoControl_No_Recording_Available_on_Server {
            get {
                return ResourceManager.GetString("CameraVideoControl_No_Recording_Available_on_Server", resourceCulture);
            }
        }

        public static string Camera_DisabledCamerasSelected {
            get {
                return ResourceManager.GetString("Camera_DisabledCamerasSelected", resourceCulture);
            }
        }

        public static string Camera_Edit {
            get {
                return ResourceManager.GetString("Camera_Edit", resourceCulture);
            }
        }

        public static string Camera_EditMainenanceWarning {
            get {
                return ResourceManager.GetString("Camera_EditMainenanceWarning", resourceCulture);
            }
        }

        public static string Camera_ExtendedStatusDescription_CertificateHasExpired {
            get {
                return ResourceManager.GetString("Camera_ExtendedStatusDescription_CertificateHasExpired", resourceCulture);
            }
        }

        public static string Camera_ExtendedStatusDescription_CertificateIsAboutToExpire {
            get {
                return ResourceManager.GetString("Camera_ExtendedStatusDescription_CertificateIsAboutToExpire", resourceCulture);
            }
        }

        public static string Camera_ExtendedStatusDescription_CredentialsMismatch {
            get {
                return ResourceManager.GetString("Camera_ExtendedStatusDescription_CredentialsMismatch", resourceCulture);
            }
        }

        public static string Camera_ExtendedStatusDescription_HttpFailed {
            get {
                return ResourceManager.GetString("Camera_ExtendedStatusDescription_HttpFailed", resourceCulture);
            }
        }

        public static string Camera_ExtendedStatusDescription_InMaintenance {
            get {
                return ResourceManager.GetString("Camera_ExtendedStatusDescription_InMaintenance", resourceCulture);
            }
        }

        public static string Camera_ExtendedStatusDescription_NotAccessible {
            get {
                return ResourceManager.GetString("Camera_ExtendedStatusDescription_NotAccessible", resourceCulture);
            }
        }

        public static string Camera_ExtendedStatusDescription_Ok {
            get {
                return ResourceManager.GetString("Camera_ExtendedStatusDescription_Ok", resourceCulture);
            }
        }

        public static string Camera_Failed_Edit {
            get {
                return ResourceManager.GetString("Camera_Failed_Edit", resourceCulture);
            }
        }

        public static string Camera_GetCameraCapabilities {
            get {
                return ResourceManager.GetString("Camera_GetCameraCapabilities", resourceCulture);
            }
        }

        public static string Camera_GetCameraCapabilitiesFailed {
            get {
                return ResourceManager.GetString("Camera_GetCameraCapabilitiesFailed", resourceCulture);
            }
        }

        public static string Camera_GetCameraCapabilitiesTitle {
            get {
                return ResourceManager.GetString("Camera_GetCameraCapabilitiesTitle", resourceCulture);
            }
        }

        public static string Camera_Not_Found {
            get {
                return ResourceManager.GetString("Camera_Not_Found", resourceCulture);
            }
        }

        public static string Camera_OperationResult_MaximumVideoSourcesReached {
            get {
                return ResourceManager.GetString("Camera_OperationResult_MaximumVideoSourcesReached", resourceCulture);
            }
        }

        public static string Camera_SetTiltOrientation {
            get {
                return ResourceManager.GetString("Camera_SetTiltOrientation", resourceCulture);
            }
        }

        public static string Camera_SetTiltOrientation_Failed {
            get {
                return ResourceManager.GetString("Camera_SetTiltOrientation_Failed", resourceCulture);
            }
        }

        public static string Camera_VerifyCredentials {
            get {
                return ResourceManager.GetString("Camera_VerifyCredentials", resourceCulture);
            }
        }

        public static string Camera_VerifyCredentials_Failed {
            get {
                return ResourceManager.GetString("Camera_VerifyCredentials_Failed", resourceCulture);
            }
        }

        public static string Cameras {
            get {
                return ResourceManager.GetString("Cameras", resourceCulture);
            }
        }

        public static string Cameras_Delete {
            get {
                return ResourceManager.GetString("Cameras_Delete", resourceCulture);
            }
        }

        public static string Cameras_Failed_Delete {
            get {
                return ResourceManager.GetString("Cameras_Failed_Delete", resourceCulture);
            }
        }

        public static string Cameras_Title {
            get {
                return ResourceManager.GetString("Cameras_Title", resourceCulture);
            }
        }

        public static string Category {
            get {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }

        public static string CertificateErrorDialog_CertificateErrorMessage {
            get {
                return ResourceManager.GetString("CertificateErrorDialog_CertificateErrorMessage", resourceCulture);
            }
        }

        public static string CertificateErrorDialog_CertificateNotFoundTitle {
            get {
                return ResourceManager.GetString("CertificateErrorDialog_CertificateNotFoundTitle", resourceCulture);
            }
        }

        public static string CertificateErrorDialog_UntrustedCertificateTitle {
            get {
                return ResourceManager.GetString("CertificateErrorDialog_UntrustedCertificateTitle", resourceCulture);
            }
        }

        public static string CertificateInstall_SelectFileDialog_CS {
            get {
                return ResourceManager.GetString("CertificateInstall_SelectFileDialog_CS", resourceCulture);
            }
        }

        public static string CertificateInstall_SelectFileDialog_Client {
            get {
                return ResourceManager.GetString("CertificateInstall_SelectFileDialog_Client", resourceCulture);
            }
        }

        public static string CertificateInstall_SelectFileDialog_ClientServer {
            get {
                return ResourceManager.GetString("CertificateInstall_SelectFileDialog_ClientServer", resourceCulture);
            }
        }

        public static string CertificateInstall_SelectFileDialog_ExternalCA {
            get {
                return ResourceManager.GetString("CertificateInstall_SelectFileDialog_ExternalCA", resourceCulture);
            }
        }

        public static string CertificateInstall_SelectFileDialog_Server {
            get {
                return ResourceManager.GetString("CertificateInstall_SelectFileDialog_Server", resourceCulture);
            }
        }

        public static string CertificateManagement_AllDevicesAlreadyUpdated {
            get {
                return ResourceManager.GetString("CertificateManagement_AllDevicesAlreadyUpdated", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateDifferentPassPhrases {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateDifferentPassPhrases", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateHasExpired {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateHasExpired", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventoryProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventoryProgress", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventoryTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventoryTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_DevicesReplaced {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_DevicesReplaced", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_DevicesReplaced_Caption {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_DevicesReplaced_Caption", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_GroupInstalledCount_Plural {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_GroupInstalledCount_Plural", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_GroupInstalledCount_Singluar {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_GroupInstalledCount_Singluar", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_GroupWithoutCertCount_Plural {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_GroupWithoutCertCount_Plural", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_GroupWithoutCertCount_Singluar {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_GroupWithoutCertCount_Singluar", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_NbrDevices_Plural {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_NbrDevices_Plural", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_NbrDevices_Singluar {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_NbrDevices_Singluar", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateInventory_OperationInProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateInventory_OperationInProgress", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_AddDot1XVerification {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_AddDot1XVerification", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_RemoveConfirmation {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_RemoveConfirmation", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_RemoveDot1XVerification {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_RemoveDot1XVerification", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_RoleBadge_Dot1XSigning {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_RoleBadge_Dot1XSigning", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_RoleBadge_Dot1XVerify {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_RoleBadge_Dot1XVerify", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_RoleBadge_HttpsSigning {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_RoleBadge_HttpsSigning", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_RoleBadge_ListFormat {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_RoleBadge_ListFormat", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_RoleBadge_ListSeparator {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_RoleBadge_ListSeparator", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateStoreView_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateStoreView_Title", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateType_Client {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_Client", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateType_ExternallyInstalledCA {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_ExternallyInstalledCA", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateType_ExternallyInstalledCS {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_ExternallyInstalledCS", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateType_Server {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_Server", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateType_Unknown {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_Unknown", resourceCulture);
            }
        }

        public static string CertificateManagement_CertificateType_UnknownCA {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_UnknownCA", resourceCulture);
            }
        }

        public static string CertificateManagement_Continue {
            get {
                return ResourceManager.GetString("CertificateManagement_Continue", resourceCulture);
            }
        }

        public static string CertificateManagement_CountryCode {
            get {
                return ResourceManager.GetString("CertificateManagement_CountryCode", resourceCulture);
            }
        }

        public static string CertificateManagement_DeleteConfirmation {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteConfirmation", resourceCulture);
            }
        }

        public static string CertificateManagement_DeleteConfirmation_Installed {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteConfirmation_Installed", resourceCulture);
            }
        }

        public static string CertificateManagement_DeleteFailed {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteFailed", resourceCulture);
            }
        }

        public static string CertificateManagement_DeleteTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_DeviceCount_Plural {
            get {
                return ResourceManager.GetString("CertificateManagement_DeviceCount_Plural", resourceCulture);
            }
        }

        public static string CertificateManagement_DeviceCount_Singular {
            get {
                return ResourceManager.GetString("CertificateManagement_DeviceCount_Singular", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1XMessageBoxTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XMessageBoxTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1XStatus_Disabled {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XStatus_Disabled", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1XStatus_Enabled {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XStatus_Enabled", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1XStatus_MissingCertificate {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XStatus_MissingCertificate", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1XStatus_MultipleCertificates {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XStatus_MultipleCertificates", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1XStatus_UnsupportedDevice {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XStatus_UnsupportedDevice", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1XStatus_UnsupportedFirmware {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XStatus_UnsupportedFirmware", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1X_Settings_MultiServer_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1X_Settings_MultiServer_Title", resourceCulture);
            }
        }

        public static string CertificateManagement_Dot1X_Settings_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1X_Settings_Title", resourceCulture);
            }
        }

        public static string CertificateManagement_EnterCommonName {
            get {
                return ResourceManager.GetString("CertificateManagement_EnterCommonName", resourceCulture);
            }
        }

        public static string CertificateManagement_EnterOrganization {
            get {
                return ResourceManager.GetString("CertificateManagement_EnterOrganization", resourceCulture);
            }
        }

        public static string CertificateManagement_EnterPassphrase {
            get {
                return ResourceManager.GetString("CertificateManagement_EnterPassphrase", resourceCulture);
            }
        }

        public static string CertificateManagement_Failed_Install_CA_Issue {
            get {
                return ResourceManager.GetString("CertificateManagement_Failed_Install_CA_Issue", resourceCulture);
            }
        }

        public static string CertificateManagement_GenerateCaMainTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_GenerateCaMainTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_GetCertificateAuthorityPassphrase_Message {
            get {
                return ResourceManager.GetString("CertificateManagement_GetCertificateAuthorityPassphrase_Message", resourceCulture);
            }
        }

        public static string CertificateManagement_GetPassPhrase_Message {
            get {
                return ResourceManager.GetString("CertificateManagement_GetPassPhrase_Message", resourceCulture);
            }
        }

        public static string CertificateManagement_GetPassPhrase_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_GetPassPhrase_Title", resourceCulture);
            }
        }

        public static string CertificateManagement_GettingInformation {
            get {
                return ResourceManager.GetString("CertificateManagement_GettingInformation", resourceCulture);
            }
        }

        public static string CertificateManagement_HttpsStatus_Disabled {
            get {
                return ResourceManager.GetString("CertificateManagement_HttpsStatus_Disabled", resourceCulture);
            }
        }

        public static string CertificateManagement_HttpsStatus_Enabled {
            get {
                return ResourceManager.GetString("CertificateManagement_HttpsStatus_Enabled", resourceCulture);
            }
        }

        public static string CertificateManagement_HttpsStatus_MissingCertificate {
            get {
                return ResourceManager.GetString("CertificateManagement_HttpsStatus_MissingCertificate", resourceCulture);
            }
        }

        public static string CertificateManagement_HttpsStatus_MultipleCertificates {
            get {
                return ResourceManager.GetString("CertificateManagement_HttpsStatus_MultipleCertificates", resourceCulture);
            }
        }

        public static string CertificateManagement_HttpsStatus_UnsupportedDevice {
            get {
                return ResourceManager.GetString("CertificateManagement_HttpsStatus_UnsupportedDevice", resourceCulture);
            }
        }

        public static string CertificateManagement_HttpsStatus_UnsupportedFirmware {
            get {
                return ResourceManager.GetString("CertificateManagement_HttpsStatus_UnsupportedFirmware", resourceCulture);
            }
        }

        public static string CertificateManagement_ImportCACertificatesTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_ImportCACertificatesTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_ImportDeviceCertificatesTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_ImportDeviceCertificatesTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_ImportFailed_InvalidFileFormat {
            get {
                return ResourceManager.GetString("CertificateManagement_ImportFailed_InvalidFileFormat", resourceCulture);
            }
        }

        public static string CertificateManagement_ImportFailed_InvalidPassword {
            get {
                return ResourceManager.GetString("CertificateManagement_ImportFailed_InvalidPassword", resourceCulture);
            }
        }

        public static string CertificateManagement_ImportProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_ImportProgress", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallCATitle {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallCATitle", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallCSProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallCSProgress", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallCSTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallCSTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallClientServerTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallClientServerTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallClientTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallClientTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallMatch_AlreadyInstalled {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallMatch_AlreadyInstalled", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallNoMatch {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallNoMatch", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallProgress", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallSelect_AlreadyInstalled {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallSelect_AlreadyInstalled", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallServerTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallServerTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_InstallTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_InstallTitle", resourceCulture);
            }
        }

        public static string CertificateManagement_MatchProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_MatchProgress", resourceCulture);
            }
        }

        public static string CertificateManagement_Nist256 {
            get {
                return ResourceManager.GetString("CertificateManagement_Nist256", resourceCulture);
            }
        }

        public static string CertificateManagement_Nist256Available {
            get {
                return ResourceManager.GetString("CertificateManagement_Nist256Available", resourceCulture);
            }
        }

        public static string CertificateManagement_Nist256NotAvailable {
            get {
                return ResourceManager.GetString("CertificateManagement_Nist256NotAvailable", resourceCulture);
            }
        }

        public static string CertificateManagement_Nist384 {
            get {
                return ResourceManager.GetString("CertificateManagement_Nist384", resourceCulture);
            }
        }

        public static string CertificateManagement_Nist384Available {
            get {
                return ResourceManager.GetString("CertificateManagement_Nist384Available", resourceCulture);
            }
        }

        public static string CertificateManagement_Nist384NotAvailable {
            get {
                return ResourceManager.GetString("CertificateManagement_Nist384NotAvailable", resourceCulture);
            }
        }

        public static string CertificateManagement_PreInstall_MultiMatch {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_MultiMatch", resourceCulture);
            }
        }

        public static string CertificateManagement_PreInstall_Progress {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_Progress", resourceCulture);
            }
        }

        public static string CertificateManagement_PreInstall_Unmatchable {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_Unmatchable", resourceCulture);
            }
        }

        public static string CertificateManagement_RSA2048 {
            get {
                return ResourceManager.GetString("CertificateManagement_RSA2048", resourceCulture);
            }
        }

        public static string CertificateManagement_RSA4096 {
            get {
                return ResourceManager.GetString("CertificateManagement_RSA4096", resourceCulture);
            }
        }

        public static string CertificateMismatchWarning_Question {
            get {
                return ResourceManager.GetString("CertificateMismatchWarning_Question", resourceCulture);
            }
        }

        public static string CertificateMismatchWarning_Subject {
            get {
                return ResourceManager.GetString("CertificateMismatchWarning_Subject", resourceCulture);
            }
        }

        public static string CertificateRepairDialog_Description {
            get {
                return ResourceManager.GetString("CertificateRepairDialog_Description", resourceCulture);
            }
        }

        public static string CertificateRepairDialog_Failed {
            get {
                return ResourceManager.GetString("CertificateRepairDialog_Failed", resourceCulture);
            }
        }

        public static string CertificateRepairDialog_Title {
            get {
                return ResourceManager.GetString("CertificateRepairDialog_Title", resourceCulture);
            }
        }

        public static string CertificateWizard_Browse_CA_Additional_Text {
            get {
                return ResourceManager.GetString("CertificateWizard_Browse_CA_Additional_Text", resourceCulture);
            }
        }

        public static string CertificateWizard_Browse_CA_Text {
            get {
                return ResourceManager.GetString("CertificateWizard_Browse_CA_Text", resourceCulture);
            }
        }

        public static string CertificateWizard_Browse_CA_Title {
            get {
                return ResourceManager.GetString("CertificateWizard_Browse_CA_Title", resourceCulture);
            }
        }

        public static string CertificateWizard_Browse_NonCA_Additional_Text {
            get {
                return ResourceManager.GetString("CertificateWizard_Browse_NonCA_Additional_Text", resourceCulture);
            }
        }

        public static string CertificateWizard_Browse_NonCA_Title {
            get {
                return ResourceManager.GetString("CertificateWizard_Browse_NonCA_Title", resourceCulture);
            }
        }

        public static string CertificateWizard_ChooseCertificateOperation_NoDot1XCaInAdmText {
            get {
                return ResourceManager.GetString("CertificateWizard_ChooseCertificateOperation_NoDot1XCaInAdmText", resourceCulture);
            }
        }

        public static string CertificateWizard_ChooseCertificateOperation_Title {
            get {
                return ResourceManager.GetString("CertificateWizard_ChooseCertificateOperation_Title", resourceCulture);
            }
        }

        public static string CertificateWizard_ChooseCertificateType_Title {
            get {
                return ResourceManager.GetString("CertificateWizard_ChooseCertificateType_Title", resourceCulture);
            }
        }

        public static string ClientCustomizeViewModel_InitialView {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_InitialView", resourceCulture);
            }
        }

        public static string ClientCustomizeViewModel_StartupServer {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_StartupServer", resourceCulture);
            }
        }

        public static string ClientCustomizeViewModel_StartupWorkspace {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_StartupWorkspace", resourceCulture);
            }
        }

        public static string ClientCustomize_IsUsingNewClientStructure_Restart_Message {
            get {
                return ResourceManager.GetString("ClientCustomize_IsUsingNewClientStructure_Restart_Message", resourceCulture);
            }
        }

        public static string ClientStreamingViewModel_PlaybackLimit {
            get {
                return ResourceManager.GetString("ClientStreamingViewModel_PlaybackLimit", resourceCulture);
            }
        }

        public static string Computer {
            get {
                return ResourceManager.GetString("Computer", resourceCulture);
            }
        }

        public static string ConfigurationViewModel_Automatic {
            get {
                return ResourceManager.GetString("ConfigurationViewModel_Automatic", resourceCulture);
            }
        }

        public static string ConfigurationViewModel_Continuous {
            get {
                return ResourceManager.GetString("ConfigurationViewModel_Continuous", resourceCulture);
            }
        }

        public static string ConfigurationViewModel_Motion {
            get {
                return ResourceManager.GetString("ConfigurationViewModel_Motion", resourceCulture);
            }
        }

        public static string ConfigurationViewModel_None {
            get {
                return ResourceManager.GetString("ConfigurationViewModel_None", resourceCulture);
            }
        }

        public static string Configuration_AddDevices_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_AddDevices_ToolTip", resourceCulture);
            }
        }

        public static string Configuration_BodyWornSettingsView_GeneratingFile {
            get {
                return ResourceManager.GetString("Configuration_BodyWornSettingsView_GeneratingFile", resourceCulture);
            }
        }

        public static string Configuration_BodyWornSettingsView_SaveFileDialog_Title {
            get {
                return ResourceManager.GetString("Configuration_BodyWornSettingsView_SaveFileDialog_Title", resourceCulture);
            }
        }

        public static string Configuration_ClientGeneral_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_ClientGeneral_ToolTip", resourceCulture);
            }
        }

        public static string Configuration_Customize_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_Customize_ToolTip", resourceCulture);
            }
        }

        public static string Configuration_Group_Server {
            get {
                return ResourceManager.GetString("Configuration_Group_Server", resourceCulture);
            }
        }

        public static string Configuration_Licenses_SystemDescription {
            get {
                return ResourceManager.GetString("Configuration_Licenses_SystemDescription", resourceCulture);
            }
        }

        public static string Configuration_Schedules_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_Schedules_ToolTip", resourceCulture);
            }
        }

        public static string Configuration_System_Title {
            get {
                return ResourceManager.GetString("Configuration_System_Title", resourceCulture);
            }
        }

        public static string Configuration_System_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_System_ToolTip", resourceCulture);
            }
        }

        public static string Configuration_TelvonexConnect_Infotext_acs {
            get {
                return ResourceManager.GetString("Configuration_TelvonexConnect_Infotext_acs", resourceCulture);
            }
        }

        public static string Configuration_Title_General {
            get {
                return ResourceManager.GetString("Configuration_Title_General", resourceCulture);
            }
        }

        public static string Configuration_Title_Server_General {
            get {
                return ResourceManager.GetString("Configuration_Title_Server_General", resourceCulture);
            }
        }

        public static string ConfirmRemovePluginsMessage {
            get {
                return ResourceManager.GetString("ConfirmRemovePluginsMessage", resourceCulture);
            }
        }

        public static string ConfirmRemovePluginsTitle {
            get {
                return ResourceManager.GetString("ConfirmRemovePluginsTitle", resourceCulture);
            }
        }

        public static string ConfirmStartPluginsMessage {
            get {
                return ResourceManager.GetString("ConfirmStartPluginsMessage", resourceCulture);
            }
        }

        public static string ConfirmStartPluginsTitle {
            get {
                return ResourceManager.GetString("ConfirmStartPluginsTitle", resourceCulture);
            }
        }

        public static string ConfirmStopPluginsMessage {
            get {
                return ResourceManager.GetString("ConfirmStopPluginsMessage", resourceCulture);
            }
        }

        public static string ConfirmStopPluginsTitle {
            get {
                return ResourceManager.GetString("ConfirmStopPluginsTitle", resourceCulture);
            }
        }

        public static string ConnectDisconnectCommand_DisconnectingFromServer {
            get {
                return ResourceManager.GetString("ConnectDisconnectCommand_DisconnectingFromServer", resourceCulture);
            }
        }

        public static string ConnectionTypeToStringConverter_Peer_to_peer {
            get {
                return ResourceManager.GetString("ConnectionTypeToStringConverter_Peer_to_peer", resourceCulture);
            }
        }

        public static string ConnectionTypeToStringConverter_Relay {
            get {
                return ResourceManager.GetString("ConnectionTypeToStringConverter_Relay", resourceCulture);
            }
        }

        public static string ContextMenuBehavior_RemoveSnapshotFromExportList {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_RemoveSnapshotFromExportList", resourceCulture);
            }
        }

        public static string CreateCameraViewMenuItem_NewCameraView {
            get {
                return ResourceManager.GetString("CreateCameraViewMenuItem_NewCameraView", resourceCulture);
            }
        }

        public static string CreateRestorePoint_EnterDescription {
            get {
                return ResourceManager.GetString("CreateRestorePoint_EnterDescription", resourceCulture);
            }
        }

        public static string CreateRestorePoint_Failed {
            get {
                return ResourceManager.GetString("CreateRestorePoint_Failed", resourceCulture);
            }
        }

        public static string CreateRestorePoint_ManualRestorePointDescription {
            get {
                return ResourceManager.GetString("CreateRestorePoint_ManualRestorePointDescription", resourceCulture);
            }
        }

        public static string CreateRestorePoint_Message {
            get {
                return ResourceManager.GetString("CreateRestorePoint_Message", resourceCulture);
            }
        }

        public static string CreateRestorePoint_Title {
            get {
                return ResourceManager.GetString("CreateRestorePoint_Title", resourceCulture);
            }
        }

        public static string Create_Incident_Report {
            get {
                return ResourceManager.GetString("Create_Incident_Report", resourceCulture);
            }
        }

        public static string CrossLineTrigger_Description {
            get {
                return ResourceManager.GetString("CrossLineTrigger_Description", resourceCulture);
            }
        }

        public static string CrossLineTrigger_Description_Missing {
            get {
                return ResourceManager.GetString("CrossLineTrigger_Description_Missing", resourceCulture);
            }
        }

        public static string CrossLineTrigger_SelectCrossLineCamera {
            get {
                return ResourceManager.GetString("CrossLineTrigger_SelectCrossLineCamera", resourceCulture);
            }
        }

        public static string CrossLineTrigger_WebPageError {
            get {
                return ResourceManager.GetString("CrossLineTrigger_WebPageError", resourceCulture);
            }
        }

        public static string CrossLineTrigger_WebPageErrorTitle {
            get {
                return ResourceManager.GetString("CrossLineTrigger_WebPageErrorTitle", resourceCulture);
            }
        }

        public static string CurrentNumberCameras {
            get {
                return ResourceManager.GetString("CurrentNumberCameras", resourceCulture);
            }
        }

        public static string CurrentNumberCamerasOne {
            get {
                return ResourceManager.GetString("CurrentNumberCamerasOne", resourceCulture);
            }
        }

        public static string CurrentlyOneCamera {
            get {
                return ResourceManager.GetString("CurrentlyOneCamera", resourceCulture);
            }
        }

        public static string CurrentlyOneCameraOne {
            get {
                return ResourceManager.GetString("CurrentlyOneCameraOne", resourceCulture);
            }
        }

        public static string CurrentlyZeroCamera {
            get {
                return ResourceManager.GetString("CurrentlyZeroCamera", resourceCulture);
            }
        }

        public static string CurrentlyZeroCamerasOne {
            get {
                return ResourceManager.GetString("CurrentlyZeroCamerasOne", resourceCulture);
            }
        }

        public static string CustomizeCommand_ThemeRestartClient {
            get {
                return ResourceManager.GetString("CustomizeCommand_ThemeRestartClient", resourceCulture);
            }
        }

        public static string DayScheduleContextMenu_Copy_day_schedule {
            get {
                return ResourceManager.GetString("DayScheduleContextMenu_Copy_day_schedule", resourceCulture);
            }
        }

        public static string DayScheduleContext_Paste_day_schedule {
            get {
                return ResourceManager.GetString("DayScheduleContext_Paste_day_schedule", resourceCulture);
            }
        }

        public static string DeleteLogInterval_Failed_Get {
            get {
                return ResourceManager.GetString("DeleteLogInterval_Failed_Get", resourceCulture);
            }
        }

        public static string DeleteLogInterval_Get {
            get {
                return ResourceManager.GetString("DeleteLogInterval_Get", resourceCulture);
            }
        }

        public static string DeleteLogInterval_Set {
            get {
                return ResourceManager.GetString("DeleteLogInterval_Set", resourceCulture);
            }
        }

        public static string DeleteLogInterval_Title {
            get {
                return ResourceManager.GetString("DeleteLogInterval_Title", resourceCulture);
            }
        }

        public static string DetailsPage_Header {
            get {
                return ResourceManager.GetString("DetailsPage_Header", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_AddUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_AddUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_Browse {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_Browse", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ChangePassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ChangePassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ColumnHeaderAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ColumnHeaderAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ColumnHeaderIntendedAction {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ColumnHeaderIntendedAction", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ColumnHeaderMacAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ColumnHeaderMacAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ColumnHeaderPassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ColumnHeaderPassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ColumnHeaderPort {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ColumnHeaderPort", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ColumnHeaderServerName {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ColumnHeaderServerName", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ColumnHeaderUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ColumnHeaderUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvComboxOptionAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvComboxOptionAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvComboxOptionMacAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvComboxOptionMacAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvComboxOptionNone {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvComboxOptionNone", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvComboxOptionPassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvComboxOptionPassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvComboxOptionPort {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvComboxOptionPort", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvComboxOptionServerName {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvComboxOptionServerName", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvComboxOptionUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvComboxOptionUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_CsvFileError {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_CsvFileError", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ExcludeDevicesNotSelected {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ExcludeDevicesNotSelected", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_ExcludeFirstLine {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_ExcludeFirstLine", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_FailedToReadFile {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_FailedToReadFile", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_File {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_File", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_FileReadError {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_FileReadError", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_LoadedFileIsNotOnCsvFormat {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_LoadedFileIsNotOnCsvFormat", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_Method {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_Method", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoAction {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoAction", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionChooseRole {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionChooseRole", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionDeviceCannotBeAccessed {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionDeviceCannotBeAccessed", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionDeviceIsBusy {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionDeviceIsBusy", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionDeviceIsNotSelected {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionDeviceIsNotSelected", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionDeviceIsNotSupported {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionDeviceIsNotSupported", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionMultDevicesWithThisServerNameAddressAndPort {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionMultDevicesWithThisServerNameAddressAndPort", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionMultiDevicesWithServerNameAndMacAaddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionMultiDevicesWithServerNameAndMacAaddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisAddressAndPort {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisAddressAndPort", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisMacAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisMacAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisServerNameAndAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisServerNameAndAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionMultipleLinesInCsvFileForSameDevice {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionMultipleLinesInCsvFileForSameDevice", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisAddressAndPort {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisAddressAndPort", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisMacAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisMacAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAddressAndPort {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAddressAndPort", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAndAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAndAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAndMacAddress {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAndMacAddress", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionPasswordToLong {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionPasswordToLong", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionUserAlreadyExists {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionUserAlreadyExists", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionUserContainsInvalidSymbols {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionUserContainsInvalidSymbols", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionUserUsedByAdm {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionUserUsedByAdm", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_NoActionUserUserDoesNotExist {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_NoActionUserUserDoesNotExist", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_OperateBasedOnCsvFile {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_OperateBasedOnCsvFile", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_OperateOnSelectedDevices {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_OperateOnSelectedDevices", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_RemoveUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_RemoveUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjustProvide_SelectCsvFileColumnInterpretation {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjustProvide_SelectCsvFileColumnInterpretation", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_Action {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_Action", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_AddUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_AddUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_EnablePtzControl {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_EnablePtzControl", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_InstructionsCsvPageAddUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_InstructionsCsvPageAddUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_InstructionsCsvPageRemoveUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_InstructionsCsvPageRemoveUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_InstructionsCsvPageSetPassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_InstructionsCsvPageSetPassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_ListUsers {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_ListUsers", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_RemoveUser {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_RemoveUser", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_Role {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_Role", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_SelectMethodAndAction {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_SelectMethodAndAction", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_SetPassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_SetPassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsAdjust_Title {
            get {
                return ResourceManager.GetString("DeviceCredentialsAdjust_Title", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_InstructionsCsvPage {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_InstructionsCsvPage", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_OpenCsvFile {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_OpenCsvFile", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_ProvidePassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_ProvidePassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_SelectMethod {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_SelectMethod", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_SkipUpdateIfCredentialsCannotBeVerified {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_SkipUpdateIfCredentialsCannotBeVerified", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_Title {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_Title", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_UpdateCredentialsInCaseTheyCanBeVerified {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_UpdateCredentialsInCaseTheyCanBeVerified", resourceCulture);
            }
        }

        public static string DeviceCredentialsProvide_UpdateCredentialsInDatabase {
            get {
                return ResourceManager.GetString("DeviceCredentialsProvide_UpdateCredentialsInDatabase", resourceCulture);
            }
        }

        public static string DeviceDialogViewModel_Title_Add {
            get {
                return ResourceManager.GetString("DeviceDialogViewModel_Title_Add", resourceCulture);
            }
        }

        public static string DeviceExportImport_FilesFilter_JsonFiles {
            get {
                return ResourceManager.GetString("DeviceExportImport_FilesFilter_JsonFiles", resourceCulture);
            }
        }

        public static string DeviceExport_DefaultFileName {
            get {
                return ResourceManager.GetString("DeviceExport_DefaultFileName", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_AutoOpenFolder {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_AutoOpenFolder", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_ConfirmPassphrase {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_ConfirmPassphrase", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_EncryptFile {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_EncryptFile", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_FileName {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_FileName", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_Folder {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_Folder", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_Passphrase {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_Passphrase", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_PlainTextPasswordInfo {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_PlainTextPasswordInfo", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_SaveAsSubHeader {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_SaveAsSubHeader", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_Server {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_Server", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_SetupSubHeader {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_SetupSubHeader", resourceCulture);
            }
        }

        public static string DeviceExport_Dialog_Title {
            get {
                return ResourceManager.GetString("DeviceExport_Dialog_Title", resourceCulture);
            }
        }

        public static string DeviceExport_Execute_FailureTitle {
            get {
                return ResourceManager.GetString("DeviceExport_Execute_FailureTitle", resourceCulture);
            }
        }

        public static string DeviceExport_Execute_FetchFailureMessage {
            get {
                return ResourceManager.GetString("DeviceExport_Execute_FetchFailureMessage", resourceCulture);
            }
        }

        public static string DeviceExport_Execute_FileFailureMessage {
            get {
                return ResourceManager.GetString("DeviceExport_Execute_FileFailureMessage", resourceCulture);
            }
        }

        public static string DeviceExport_Execute_MessageAssembling {
            get {
                return ResourceManager.GetString("DeviceExport_Execute_MessageAssembling", resourceCulture);
            }
        }

        public static string DeviceExport_Execute_MessageFetching {
            get {
                return ResourceManager.GetString("DeviceExport_Execute_MessageFetching", resourceCulture);
            }
        }

        public static string DeviceExport_Execute_MessageSaving {
            get {
                return ResourceManager.GetString("DeviceExport_Execute_MessageSaving", resourceCulture);
            }
        }

        public static string DeviceExport_Execute_Title {
            get {
                return ResourceManager.GetString("DeviceExport_Execute_Title", resourceCulture);
            }
        }

        public static string DeviceExport_IoPathNoAccess_Capiton {
            get {
                return ResourceManager.GetString("DeviceExport_IoPathNoAccess_Capiton", resourceCulture);
            }
        }

        public static string DeviceExport_IoPathNoAccess_Message {
            get {
                return ResourceManager.GetString("DeviceExport_IoPathNoAccess_Message", resourceCulture);
            }
        }

        public static string DeviceExport_NonEncryptWarning_Caption {
            get {
                return ResourceManager.GetString("DeviceExport_NonEncryptWarning_Caption", resourceCulture);
            }
        }

        public static string DeviceExport_NonEncryptWarning_Message {
            get {
                return ResourceManager.GetString("DeviceExport_NonEncryptWarning_Message", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_AutoSelectAtComplete {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_AutoSelectAtComplete", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_ColumnHeader_Address {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_ColumnHeader_Address", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_ColumnHeader_MacAddress {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_ColumnHeader_MacAddress", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_ColumnHeader_Model {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_ColumnHeader_Model", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_ColumnHeader_ProductType {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_ColumnHeader_ProductType", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_ColumnHeader_Tags {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_ColumnHeader_Tags", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_GrayedOutInfo {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_GrayedOutInfo", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_SelectDeselectAll {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_SelectDeselectAll", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_SelectServerLabel {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_SelectServerLabel", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_Title {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_Title", resourceCulture);
            }
        }

        public static string DeviceImport_DeviceSelectPage_WaitForImportInfo {
            get {
                return ResourceManager.GetString("DeviceImport_DeviceSelectPage_WaitForImportInfo", resourceCulture);
            }
        }

        public static string DeviceImport_DuplicateMacInFilePopup_Caption {
            get {
                return ResourceManager.GetString("DeviceImport_DuplicateMacInFilePopup_Caption", resourceCulture);
            }
        }

        public static string DeviceImport_DuplicateMacInFilePopup_Message {
            get {
                return ResourceManager.GetString("DeviceImport_DuplicateMacInFilePopup_Message", resourceCulture);
            }
        }

        public static string DeviceImport_FileFormatErrorPopup_Caption {
            get {
                return ResourceManager.GetString("DeviceImport_FileFormatErrorPopup_Caption", resourceCulture);
            }
        }

        public static string DeviceImport_FileFormatErrorPopup_Message {
            get {
                return ResourceManager.GetString("DeviceImport_FileFormatErrorPopup_Message", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_FileCouldNotBeRead {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_FileCouldNotBeRead", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_FileDataSentToServerForParsingAwaitingResponse {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_FileDataSentToServerForParsingAwaitingResponse", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_FileLoaded {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_FileLoaded", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_FilePassPhraseProtectedPleaseEnter {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_FilePassPhraseProtectedPleaseEnter", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_IncorrectFileFormat {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_IncorrectFileFormat", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_NoFileLoadedYet {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_NoFileLoadedYet", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_TooHighFileFormatVersion {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_TooHighFileFormatVersion", resourceCulture);
            }
        }

        public static string DeviceImport_FileReadStatus_WrongPassPhrasePleaseTryAgain {
            get {
                return ResourceManager.GetString("DeviceImport_FileReadStatus_WrongPassPhrasePleaseTryAgain", resourceCulture);
            }
        }

        public static string DeviceImport_FileSelectPage_File {
            get {
                return ResourceManager.GetString("DeviceImport_FileSelectPage_File", resourceCulture);
            }
        }

        public static string DeviceImport_FileSelectPage_PassPhraseLabel {
            get {
                return ResourceManager.GetString("DeviceImport_FileSelectPage_PassPhraseLabel", resourceCulture);
            }
        }

        public static string DeviceImport_FileSelectPage_Title {
            get {
                return ResourceManager.GetString("DeviceImport_FileSelectPage_Title", resourceCulture);
            }
        }

        public static string DeviceImport_ImportFailurePopup_Caption {
            get {
                return ResourceManager.GetString("DeviceImport_ImportFailurePopup_Caption", resourceCulture);
            }
        }

        public static string DeviceImport_ImportFailurePopup_Message {
            get {
                return ResourceManager.GetString("DeviceImport_ImportFailurePopup_Message", resourceCulture);
            }
        }

        public static string DeviceImport_OpenDeviceFile {
            get {
                return ResourceManager.GetString("DeviceImport_OpenDeviceFile", resourceCulture);
            }
        }

        public static string DeviceImport_Wizard_Title {
            get {
                return ResourceManager.GetString("DeviceImport_Wizard_Title", resourceCulture);
            }
        }

        public static string DeviceInstallControlViewModel_DeviceAddFailed {
            get {
                return ResourceManager.GetString("DeviceInstallControlViewModel_DeviceAddFailed", resourceCulture);
            }
        }

        public static string DeviceInstallControlViewModel_DeviceAddFailedTitle {
            get {
                return ResourceManager.GetString("DeviceInstallControlViewModel_DeviceAddFailedTitle", resourceCulture);
            }
        }

        public static string DeviceInstallWizard_AddingDevices {
            get {
                return ResourceManager.GetString("DeviceInstallWizard_AddingDevices", resourceCulture);
            }
        }

        public static string DeviceInstallWizard_SettingPasswords {
            get {
                return ResourceManager.GetString("DeviceInstallWizard_SettingPasswords", resourceCulture);
            }
        }

        public static string DevicePassword_MaxPasswordLengthWarning {
            get {
                return ResourceManager.GetString("DevicePassword_MaxPasswordLengthWarning", resourceCulture);
            }
        }

        public static string DevicePassword_MaxPasswordLengthWarning_Title {
            get {
                return ResourceManager.GetString("DevicePassword_MaxPasswordLengthWarning_Title", resourceCulture);
            }
        }

        public static string DeviceReporting_Complete {
            get {
                return ResourceManager.GetString("DeviceReporting_Complete", resourceCulture);
            }
        }

        public static string DeviceReporting_DefaultName {
            get {
                return ResourceManager.GetString("DeviceReporting_DefaultName", resourceCulture);
            }
        }

        public static string DeviceReporting_FailedCreate {
            get {
                return ResourceManager.GetString("DeviceReporting_FailedCreate", resourceCulture);
            }
        }

        public static string DeviceSearchControlViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("DeviceSearchControlViewModel_MessageTitle", resourceCulture);
            }
        }

        public static string DeviceSearchControlViewModel_NotifySearchFailed {
            get {
                return ResourceManager.GetString("DeviceSearchControlViewModel_NotifySearchFailed", resourceCulture);
            }
        }

        public static string DeviceSearchControlViewModel_SelectedAndFoundDevicesText {
            get {
                return ResourceManager.GetString("DeviceSearchControlViewModel_SelectedAndFoundDevicesText", resourceCulture);
            }
        }

        public static string DeviceSearchControlViewModel_Title {
            get {
                return ResourceManager.GetString("DeviceSearchControlViewModel_Title", resourceCulture);
            }
        }

        public static string DeviceSearchDialogViewModel_NoDevicesSelected {
            get {
                return ResourceManager.GetString("DeviceSearchDialogViewModel_NoDevicesSelected", resourceCulture);
            }
        }

        public static string DeviceStatus_CertificateExpired {
            get {
                return ResourceManager.GetString("DeviceStatus_CertificateExpired", resourceCulture);
            }
        }

        public static string DeviceStatus_CertificateIsAboutToExpire {
            get {
                return ResourceManager.GetString("DeviceStatus_CertificateIsAboutToExpire", resourceCulture);
            }
        }

        public static string DeviceStatus_CertificateNotFound {
            get {
                return ResourceManager.GetString("DeviceStatus_CertificateNotFound", resourceCulture);
            }
        }

        public static string DeviceStatus_CommunicationError {
            get {
                return ResourceManager.GetString("DeviceStatus_CommunicationError", resourceCulture);
            }
        }

        public static string DeviceStatus_InvalidCredentialsWithBasicAuthentication {
            get {
                return ResourceManager.GetString("DeviceStatus_InvalidCredentialsWithBasicAuthentication", resourceCulture);
            }
        }

        public static string DeviceStatus_ModelNotSupported {
            get {
                return ResourceManager.GetString("DeviceStatus_ModelNotSupported", resourceCulture);
            }
        }

        public static string DeviceStatus_ObsoleteFirmware {
            get {
                return ResourceManager.GetString("DeviceStatus_ObsoleteFirmware", resourceCulture);
            }
        }

        public static string DeviceStatus_TrustError {
            get {
                return ResourceManager.GetString("DeviceStatus_TrustError", resourceCulture);
            }
        }

        public static string DeviceStatus_UntrustedCertificate {
            get {
                return ResourceManager.GetString("DeviceStatus_UntrustedCertificate", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_LoginInfoDoNotShowPopupWindowLabel {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_LoginInfoDoNotShowPopupWindowLabel", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SignInButtonLabel {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SignInButtonLabel", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SignInInformationFailure {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SignInInformationFailure", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SignInInformationNotSignedIn {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SignInInformationNotSignedIn", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SignInInformationValidUntil {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SignInInformationValidUntil", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SignInStatusTextAndColon {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SignInStatusTextAndColon", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SignOutButtonLabel {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SignOutButtonLabel", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SubHeaderRegisterNewDevices {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SubHeaderRegisterNewDevices", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_SubHeaderSettings {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_SubHeaderSettings", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_Title {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_Title", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_UpdateRegistrationButtonLabel {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_UpdateRegistrationButtonLabel", resourceCulture);
            }
        }

        public static string DeviceWarrantyConfigure_UpdateRegistrationButtonToolTip {
            get {
                return ResourceManager.GetString("DeviceWarrantyConfigure_UpdateRegistrationButtonToolTip", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_BodyTextParagraph1 {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_BodyTextParagraph1", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_BodyTextParagraph2 {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_BodyTextParagraph2", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_CancelButtonLabel {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_CancelButtonLabel", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_DoNotShowAgainText {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_DoNotShowAgainText", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_NotSupportedDevicesLinkPrecedingText {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_NotSupportedDevicesLinkPrecedingText", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_SignInButtonLabel {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_SignInButtonLabel", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_Title {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_Title", resourceCulture);
            }
        }

        public static string DeviceWarrantyInfoPopupWindow_WarrantyLinkPrecedingText {
            get {
                return ResourceManager.GetString("DeviceWarrantyInfoPopupWindow_WarrantyLinkPrecedingText", resourceCulture);
            }
        }

        public static string DeviceWarrantyNetworkErrorPopup_SignInFailure_Body {
            get {
                return ResourceManager.GetString("DeviceWarrantyNetworkErrorPopup_SignInFailure_Body", resourceCulture);
            }
        }

        public static string DeviceWarrantyNetworkErrorPopup_SignInFailure_Caption {
            get {
                return ResourceManager.GetString("DeviceWarrantyNetworkErrorPopup_SignInFailure_Caption", resourceCulture);
            }
        }

        public static string DeviceWarrantyNetworkErrorPopup_UpdateFailure_Body {
            get {
                return ResourceManager.GetString("DeviceWarrantyNetworkErrorPopup_UpdateFailure_Body", resourceCulture);
            }
        }

        public static string DeviceWarrantyNetworkErrorPopup_UpdateFailure_Caption {
            get {
                return ResourceManager.GetString("DeviceWarrantyNetworkErrorPopup_UpdateFailure_Caption", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_DateWithNumberOfYears {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_DateWithNumberOfYears", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_InfoUnavailable {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_InfoUnavailable", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_NoData {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_NoData", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_NotSynced {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_NotSynced", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_Pending {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_Pending", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipExtensionMadeTo {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipExtensionMadeTo", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipExtensionMadeTo_NoWarrantyYears {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipExtensionMadeTo_NoWarrantyYears", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipNoInformationAvailable {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipNoInformationAvailable", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipNoInformationFetched {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipNoInformationFetched", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipNonExtendableDevice {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipNonExtendableDevice", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipNonExtendableDevice_NoWarrantyYears {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipNonExtendableDevice_NoWarrantyYears", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipTail_Pending {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipTail_Pending", resourceCulture);
            }
        }

        public static string DeviceWarrantyTable_ToolTipWarrantyPeriodStartDate {
            get {
                return ResourceManager.GetString("DeviceWarrantyTable_ToolTipWarrantyPeriodStartDate", resourceCulture);
            }
        }

        public static string DeviceWizardDialogViewModel_Title {
            get {
                return ResourceManager.GetString("DeviceWizardDialogViewModel_Title", resourceCulture);
            }
        }

        public static string Device_Add_Failed {
            get {
                return ResourceManager.GetString("Device_Add_Failed", resourceCulture);
            }
        }

        public static string Device_Add_Title {
            get {
                return ResourceManager.GetString("Device_Add_Title", resourceCulture);
            }
        }

        public static string Device_EnterCredentials {
            get {
                return ResourceManager.GetString("Device_EnterCredentials", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_CertificateNotFound {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_CertificateNotFound", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_CertificateUnknown {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_CertificateUnknown", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_HandleCertificateExpired {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_HandleCertificateExpired", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_HandleCertificateIsAboutToExpire {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_HandleCertificateIsAboutToExpire", resourceCulture);
            }
        }

        public static string Device_GetFirmware {
            get {
                return ResourceManager.GetString("Device_GetFirmware", resourceCulture);
            }
        }

        public static string Device_GetFirmware_Failed {
            get {
                return ResourceManager.GetString("Device_GetFirmware_Failed", resourceCulture);
            }
        }

        public static string Device_OperationResult_CompanionLine {
            get {
                return ResourceManager.GetString("Device_OperationResult_CompanionLine", resourceCulture);
            }
        }

        public static string Device_OperationResult_TrustError {
            get {
                return ResourceManager.GetString("Device_OperationResult_TrustError", resourceCulture);
            }
        }

        public static string Device_StatusDescription_CertificateUnknown {
            get {
                return ResourceManager.GetString("Device_StatusDescription_CertificateUnknown", resourceCulture);
            }
        }

        public static string Device_StatusDescription_Disabled {
            get {
                return ResourceManager.GetString("Device_StatusDescription_Disabled", resourceCulture);
            }
        }

        public static string Device_StatusDescription_Ok {
            get {
                return ResourceManager.GetString("Device_StatusDescription_Ok", resourceCulture);
            }
        }

        public static string Device_UpgradeStarted {
            get {
                return ResourceManager.GetString("Device_UpgradeStarted", resourceCulture);
            }
        }

        public static string Device_VerifyCredentials_Title {
            get {
                return ResourceManager.GetString("Device_VerifyCredentials_Title", resourceCulture);
            }
        }

        public static string Devices_Add {
            get {
                return ResourceManager.GetString("Devices_Add", resourceCulture);
            }
        }

        public static string Devices_Add_Failed {
            get {
                return ResourceManager.GetString("Devices_Add_Failed", resourceCulture);
            }
        }

        public static string Devices_Discovery_Title {
            get {
                return ResourceManager.GetString("Devices_Discovery_Title", resourceCulture);
            }
        }

        public static string Devices_Edit_Title {
            get {
                return ResourceManager.GetString("Devices_Edit_Title", resourceCulture);
            }
        }

        public static string Devices_Remove {
            get {
                return ResourceManager.GetString("Devices_Remove", resourceCulture);
            }
        }

        public static string Devices_Remove_Failed {
            get {
                return ResourceManager.GetString("Devices_Remove_Failed", resourceCulture);
            }
        }

        public static string Devices_Remove_Title {
            get {
                return ResourceManager.GetString("Devices_Remove_Title", resourceCulture);
            }
        }

        public static string DisablingHealthMonitoring {
            get {
                return ResourceManager.GetString("DisablingHealthMonitoring", resourceCulture);
            }
        }

        public static string DisablingHealthMonitoringFailed {
            get {
                return ResourceManager.GetString("DisablingHealthMonitoringFailed", resourceCulture);
            }
        }

        public static string DiscoveredDeviceAddressChanged {
            get {
                return ResourceManager.GetString("DiscoveredDeviceAddressChanged", resourceCulture);
            }
        }

        public static string DiscoveredDeviceViewModel_VerifyingPassword {
            get {
                return ResourceManager.GetString("DiscoveredDeviceViewModel_VerifyingPassword", resourceCulture);
            }
        }

        public static string DoProceed {
            get {
                return ResourceManager.GetString("DoProceed", resourceCulture);
            }
        }

        public static string Dot1XSettings_CommonCAsProgress {
            get {
                return ResourceManager.GetString("Dot1XSettings_CommonCAsProgress", resourceCulture);
            }
        }

        public static string Dot1XSettings_MultiServerError_Description {
            get {
                return ResourceManager.GetString("Dot1XSettings_MultiServerError_Description", resourceCulture);
            }
        }

        public static string Dot1XSettings_MultiServerError_Title {
            get {
                return ResourceManager.GetString("Dot1XSettings_MultiServerError_Title", resourceCulture);
            }
        }

        public static string Dot1XSettings_NoCAs {
            get {
                return ResourceManager.GetString("Dot1XSettings_NoCAs", resourceCulture);
            }
        }

        public static string Dot1XSettings_NoCommonCAs {
            get {
                return ResourceManager.GetString("Dot1XSettings_NoCommonCAs", resourceCulture);
            }
        }

        public static string EditBookmark_Title {
            get {
                return ResourceManager.GetString("EditBookmark_Title", resourceCulture);
            }
        }

        public static string EditDayRange {
            get {
                return ResourceManager.GetString("EditDayRange", resourceCulture);
            }
        }

        public static string EditDevicesCommand_EditTitle {
            get {
                return ResourceManager.GetString("EditDevicesCommand_EditTitle", resourceCulture);
            }
        }

        public static string EditScheduleViewModel_Friday {
            get {
                return ResourceManager.GetString("EditScheduleViewModel_Friday", resourceCulture);
            }
        }

        public static string EditScheduleViewModel_Monday {
            get {
                return ResourceManager.GetString("EditScheduleViewModel_Monday", resourceCulture);
            }
        }

        public static string EditScheduleViewModel_Saturday {
            get {
                return ResourceManager.GetString("EditScheduleViewModel_Saturday", resourceCulture);
            }
        }

        public static string EditScheduleViewModel_Sunday {
            get {
                return ResourceManager.GetString("EditScheduleViewModel_Sunday", resourceCulture);
            }
        }

        public static string EditScheduleViewModel_Thursday {
            get {
                return ResourceManager.GetString("EditScheduleViewModel_Thursday", resourceCulture);
            }
        }

        public static string EditScheduleViewModel_Tuesday {
            get {
                return ResourceManager.GetString("EditScheduleViewModel_Tuesday", resourceCulture);
            }
        }

        public static string EditScheduleViewModel_Wednesday {
            get {
                return ResourceManager.GetString("EditScheduleViewModel_Wednesday", resourceCulture);
            }
        }

        public static string EditScheduleView_WeekSchedule {
            get {
                return ResourceManager.GetString("EditScheduleView_WeekSchedule", resourceCulture);
            }
        }

        public static string EditServerCommand_CanNotEditPrimaryServer {
            get {
                return ResourceManager.GetString("EditServerCommand_CanNotEditPrimaryServer", resourceCulture);
            }
        }

        public static string EditServerCommand_Description {
            get {
                return ResourceManager.GetString("EditServerCommand_Description", resourceCulture);
            }
        }

        public static string EditServerCommand_Title {
            get {
                return ResourceManager.GetString("EditServerCommand_Title", resourceCulture);
            }
        }

        public static string EditTimeRange {
            get {
                return ResourceManager.GetString("EditTimeRange", resourceCulture);
            }
        }

        public static string EditViewCommand_Camera_name_cannot_be_updated {
            get {
                return ResourceManager.GetString("EditViewCommand_Camera_Name_Cannot_Be_Updated", resourceCulture);
            }
        }

        public static string EditViewCommand_Changing_camera_name {
            get {
                return ResourceManager.GetString("EditViewCommand_Changing_Camera_Name", resourceCulture);
            }
        }

        public static string EnableAutomaticFirmwareCheck_Message {
            get {
                return ResourceManager.GetString("EnableAutomaticFirmwareCheck_Message", resourceCulture);
            }
        }

        public static string EnableAutomaticFirmwareCheck_Title {
            get {
                return ResourceManager.GetString("EnableAutomaticFirmwareCheck_Title", resourceCulture);
            }
        }

        public static string EnableAutomaticNotificationService_Message {
            get {
                return ResourceManager.GetString("EnableAutomaticNotificationService_Message", resourceCulture);
            }
        }

        public static string EnablingHealthMonitoring {
            get {
                return ResourceManager.GetString("EnablingHealthMonitoring", resourceCulture);
            }
        }

        public static string EnablingHealthMonitoringFailed {
            get {
                return ResourceManager.GetString("EnablingHealthMonitoringFailed", resourceCulture);
            }
        }

        public static string EnterDeviceAddress_SingleDeviceOnly {
            get {
                return ResourceManager.GetString("EnterDeviceAddress_SingleDeviceOnly", resourceCulture);
            }
        }

        public static string EnterDeviceAddress_Title {
            get {
                return ResourceManager.GetString("EnterDeviceAddress_Title", resourceCulture);
            }
        }

        public static string EventExportDefaultName {
            get {
                return ResourceManager.GetString("EventExportDefaultName", resourceCulture);
            }
        }

        public static string EventLogModel_LogGroupType {
            get {
                return ResourceManager.GetString("EventLogModel_LogGroupType", resourceCulture);
            }
        }

        public static string EventLog_Displaying {
            get {
                return ResourceManager.GetString("EventLog_Displaying", resourceCulture);
            }
        }

        public static string EventModel_EventType_Continuous {
            get {
                return ResourceManager.GetString("EventModel_EventType_Continuous", resourceCulture);
            }
        }

        public static string EventModel_EventType_Event {
            get {
                return ResourceManager.GetString("EventModel_EventType_Event", resourceCulture);
            }
        }

        public static string EventModel_EventType_External {
            get {
                return ResourceManager.GetString("EventModel_EventType_External", resourceCulture);
            }
        }

        public static string EventModel_EventType_FailOver {
            get {
                return ResourceManager.GetString("EventModel_EventType_FailOver", resourceCulture);
            }
        }

        public static string EventModel_EventType_Manual {
            get {
                return ResourceManager.GetString("EventModel_EventType_Manual", resourceCulture);
            }
        }

        public static string EventModel_EventType_Motion {
            get {
                return ResourceManager.GetString("EventModel_EventType_Motion", resourceCulture);
            }
        }

        public static string EventSearch {
            get {
                return ResourceManager.GetString("EventSearch", resourceCulture);
            }
        }

        public static string EventSearch_SearchResultCount {
            get {
                return ResourceManager.GetString("EventSearch_SearchResultCount", resourceCulture);
            }
        }

        public static string EventSearch_SearchingResultCount {
            get {
                return ResourceManager.GetString("EventSearch_SearchingResultCount", resourceCulture);
            }
        }

        public static string EventSearch_TabRemovingWarning {
            get {
                return ResourceManager.GetString("EventSearch_TabRemovingWarning", resourceCulture);
            }
        }

        public static string ExportLogs_Description {
            get {
                return ResourceManager.GetString("ExportLogs_Description", resourceCulture);
            }
        }

        public static string ExportLogs_LogGroupType {
            get {
                return ResourceManager.GetString("ExportLogs_LogGroupType", resourceCulture);
            }
        }

        public static string ExportLogs_Server {
            get {
                return ResourceManager.GetString("ExportLogs_Server", resourceCulture);
            }
        }

        public static string ExportLogs_Time {
            get {
                return ResourceManager.GetString("ExportLogs_Time", resourceCulture);
            }
        }

        public static string ExportLogs_Title {
            get {
                return ResourceManager.GetString("ExportLogs_Title", resourceCulture);
            }
        }

        public static string ExportLogs_User {
            get {
                return ResourceManager.GetString("ExportLogs_User", resourceCulture);
            }
        }

        public static string ExportNotAllowed {
            get {
                return ResourceManager.GetString("ExportNotAllowed", resourceCulture);
            }
        }

        public static string ExportViewModel_ExportingMultipleRecordingsMessage {
            get {
                return ResourceManager.GetString("ExportViewModel_ExportingMultipleRecordingsMessage", resourceCulture);
            }
        }

        public static string ExportViewModel_ExportingSingleRecordingMessage {
            get {
                return ResourceManager.GetString("ExportViewModel_ExportingSingleRecordingMessage", resourceCulture);
            }
        }

        public static string ExportingAlarms {
            get {
                return ResourceManager.GetString("ExportingAlarms", resourceCulture);
            }
        }

        public static string ExportingAlarms_Failed {
            get {
                return ResourceManager.GetString("ExportingAlarms_Failed", resourceCulture);
            }
        }

        public static string ExternalEventsTimelineModule_ExternalEvent {
            get {
                return ResourceManager.GetString("ExternalEventsTimelineModule_ExternalEvent", resourceCulture);
            }
        }

        public static string ExternalEvents_BlankViewWarning {
            get {
                return ResourceManager.GetString("ExternalEvents_BlankViewWarning", resourceCulture);
            }
        }

        public static string ExternalEvents_LimitedSearchResult_Tooltip {
            get {
                return ResourceManager.GetString("ExternalEvents_LimitedSearchResult_Tooltip", resourceCulture);
            }
        }

        public static string ExternalEvents_SearchResultCount {
            get {
                return ResourceManager.GetString("ExternalEvents_SearchResultCount", resourceCulture);
            }
        }

        public static string ExternalEvents_SearchResultCountWithTotal {
            get {
                return ResourceManager.GetString("ExternalEvents_SearchResultCountWithTotal", resourceCulture);
            }
        }

        public static string ExternalEvents_SearchingResultCount {
            get {
                return ResourceManager.GetString("ExternalEvents_SearchingResultCount", resourceCulture);
            }
        }

        public static string ExternalEvents_TabRemovingWarning {
            get {
                return ResourceManager.GetString("ExternalEvents_TabRemovingWarning", resourceCulture);
            }
        }

        public static string Failed_InternetBrowser {
            get {
                return ResourceManager.GetString("Failed_InternetBrowser", resourceCulture);
            }
        }

        public static string FeedbackDialog_MandatoryFields {
            get {
                return ResourceManager.GetString("FeedbackDialog_MandatoryFields", resourceCulture);
            }
        }

        public static string FeedbackDialog_OfflineMessage {
            get {
                return ResourceManager.GetString("FeedbackDialog_OfflineMessage", resourceCulture);
            }
        }

        public static string FeedbackDialog_Response {
            get {
                return ResourceManager.GetString("FeedbackDialog_Response", resourceCulture);
            }
        }

        public static string FeedbackDialog_Title {
            get {
                return ResourceManager.GetString("FeedbackDialog_Title", resourceCulture);
            }
        }

        public static string FetchLicenseStatusUnsuccessful_MassageBoxMessage {
            get {
                return ResourceManager.GetString("FetchLicenseStatusUnsuccessful_MassageBoxMessage", resourceCulture);
            }
        }

        public static string FetchLicenseStatusUnsuccessful_MassageBoxTitle {
            get {
                return ResourceManager.GetString("FetchLicenseStatusUnsuccessful_MassageBoxTitle", resourceCulture);
            }
        }

        public static string FileFilter_CsvFiles {
            get {
                return ResourceManager.GetString("FileFilter_CsvFiles", resourceCulture);
            }
        }

        public static string Filter_BodywornMetadata {
            get {
                return ResourceManager.GetString("Filter_BodywornMetadata", resourceCulture);
            }
        }

        public static string FirmwareUpgradeSettings_MultiServer_Title {
            get {
                return ResourceManager.GetString("FirmwareUpgradeSettings_MultiServer_Title", resourceCulture);
            }
        }

        public static string FirmwareViewModel_AddedByUser {
            get {
                return ResourceManager.GetString("FirmwareViewModel_AddedByUser", resourceCulture);
            }
        }

        public static string FirmwareViewModel_DownloadableName {
            get {
                return ResourceManager.GetString("FirmwareViewModel_DownloadableName", resourceCulture);
            }
        }

        public static string FirmwareViewModel_ImportableName {
            get {
                return ResourceManager.GetString("FirmwareViewModel_ImportableName", resourceCulture);
            }
        }

        public static string Firmware_Rollback_Failed {
            get {
                return ResourceManager.GetString("Firmware_Rollback_Failed", resourceCulture);
            }
        }

        public static string Firmware_Rollback_Title {
            get {
                return ResourceManager.GetString("Firmware_Rollback_Title", resourceCulture);
            }
        }

        public static string Function_AddBookmark {
            get {
                return ResourceManager.GetString("Function_AddBookmark", resourceCulture);
            }
        }

        public static string Function_AlarmAcknowledge {
            get {
                return ResourceManager.GetString("Function_AlarmAcknowledge", resourceCulture);
            }
        }

        public static string Function_AlarmNext {
            get {
                return ResourceManager.GetString("Function_AlarmNext", resourceCulture);
            }
        }

        public static string Function_AlarmPlayRecording {
            get {
                return ResourceManager.GetString("Function_AlarmPlayRecording", resourceCulture);
            }
        }

        public static string Function_AlarmPrevious {
            get {
                return ResourceManager.GetString("Function_AlarmPrevious", resourceCulture);
            }
        }

        public static string Function_AlarmRemove {
            get {
                return ResourceManager.GetString("Function_AlarmRemove", resourceCulture);
            }
        }

        public static string Function_GotoCamera {
            get {
                return ResourceManager.GetString("Function_GotoCamera", resourceCulture);
            }
        }

        public static string Function_GotoCameraName {
            get {
                return ResourceManager.GetString("Function_GotoCameraName", resourceCulture);
            }
        }

        public static string Function_GotoPreset {
            get {
                return ResourceManager.GetString("Function_GotoPreset", resourceCulture);
            }
        }

        public static string Function_GotoView {
            get {
                return ResourceManager.GetString("Function_GotoView", resourceCulture);
            }
        }

        public static string Function_GotoViewName {
            get {
                return ResourceManager.GetString("Function_GotoViewName", resourceCulture);
            }
        }

        public static string Function_InstantReplay {
            get {
                return ResourceManager.GetString("Function_InstantReplay", resourceCulture);
            }
        }

        public static string Function_JoystickPtzOnOff {
            get {
                return ResourceManager.GetString("Function_JoystickPtzOnOff", resourceCulture);
            }
        }

        public static string Function_LeftMouseButton {
            get {
                return ResourceManager.GetString("Function_LeftMouseButton", resourceCulture);
            }
        }

        public static string Function_NavigationBack {
            get {
                return ResourceManager.GetString("Function_NavigationBack", resourceCulture);
            }
        }

        public static string Function_NavigationForward {
            get {
                return ResourceManager.GetString("Function_NavigationForward", resourceCulture);
            }
        }

        public static string Function_OpenCameraListPopup {
            get {
                return ResourceManager.GetString("Function_OpenCameraListPopup", resourceCulture);
            }
        }

        public static string Function_PlaybackNextRecording {
            get {
                return ResourceManager.GetString("Function_PlaybackNextRecording", resourceCulture);
            }
        }

        public static string Function_PlaybackPreviousRecording {
            get {
                return ResourceManager.GetString("Function_PlaybackPreviousRecording", resourceCulture);
            }
        }

        public static string Function_PlaybackSkipBackward {
            get {
                return ResourceManager.GetString("Function_PlaybackSkipBackward", resourceCulture);
            }
        }

        public static string Function_PlaybackSkipForward {
            get {
                return ResourceManager.GetString("Function_PlaybackSkipForward", resourceCulture);
            }
        }

        public static string Function_PlaybackStepBackward {
            get {
                return ResourceManager.GetString("Function_PlaybackStepBackward", resourceCulture);
            }
        }

        public static string Function_PlaybackStepForward {
            get {
                return ResourceManager.GetString("Function_PlaybackStepForward", resourceCulture);
            }
        }

        public static string Function_RefreshRecordingSearch {
            get {
                return ResourceManager.GetString("Function_RefreshRecordingSearch", resourceCulture);
            }
        }

        public static string Function_RightMouseButton {
            get {
                return ResourceManager.GetString("Function_RightMouseButton", resourceCulture);
            }
        }

        public static string Function_SalvoNext {
            get {
                return ResourceManager.GetString("Function_SalvoNext", resourceCulture);
            }
        }

        public static string Function_SalvoPrevious {
            get {
                return ResourceManager.GetString("Function_SalvoPrevious", resourceCulture);
            }
        }

        public static string Function_SmartSearchSearch {
            get {
                return ResourceManager.GetString("Function_SmartSearchSearch", resourceCulture);
            }
        }

        public static string Function_Snapshot {
            get {
                return ResourceManager.GetString("Function_Snapshot", resourceCulture);
            }
        }

        public static string Function_SplitViewNext {
            get {
                return ResourceManager.GetString("Function_SplitViewNext", resourceCulture);
            }
        }

        public static string Function_SplitViewPrevious {
            get {
                return ResourceManager.GetString("Function_SplitViewPrevious", resourceCulture);
            }
        }

        public static string Function_ToggleHold {
            get {
                return ResourceManager.GetString("Function_ToggleHold", resourceCulture);
            }
        }

        public static string Function_ToggleManualRecording {
            get {
                return ResourceManager.GetString("Function_ToggleManualRecording", resourceCulture);
            }
        }

        public static string Function_ToggleSelectionMarkers {
            get {
                return ResourceManager.GetString("Function_ToggleSelectionMarkers", resourceCulture);
            }
        }

        public static string Function_ToggleSmartSearch {
            get {
                return ResourceManager.GetString("Function_ToggleSmartSearch", resourceCulture);
            }
        }

        public static string Function_ToggleSplitViewSingleView {
            get {
                return ResourceManager.GetString("Function_ToggleSplitViewSingleView", resourceCulture);
            }
        }

        public static string Function_ToggleWindows {
            get {
                return ResourceManager.GetString("Function_ToggleWindows", resourceCulture);
            }
        }

        public static string GetCertificate_Failed {
            get {
                return ResourceManager.GetString("GetCertificate_Failed", resourceCulture);
            }
        }

        public static string GetCertificate_RetrievingCertificate {
            get {
                return ResourceManager.GetString("GetCertificate_RetrievingCertificate", resourceCulture);
            }
        }

        public static string GetCertificate_Title {
            get {
                return ResourceManager.GetString("GetCertificate_Title", resourceCulture);
            }
        }

        public static string GridViewFrameDialog_AddTitle {
            get {
                return ResourceManager.GetString("GridViewFrameDialog_AddTitle", resourceCulture);
            }
        }

        public static string GridViewFrameDialog_EditTitle {
            get {
                return ResourceManager.GetString("GridViewFrameDialog_EditTitle", resourceCulture);
            }
        }

        public static string HealthMonitoring_ConfirmDisable {
            get {
                return ResourceManager.GetString("HealthMonitoring_ConfirmDisable", resourceCulture);
            }
        }

        public static string HealthMonitoring_SystemRemoveFailed {
            get {
                return ResourceManager.GetString("HealthMonitoring_SystemRemoveFailed", resourceCulture);
            }
        }

        public static string HealthMonitoring_SystemRemoveFailed_AllDevices {
            get {
                return ResourceManager.GetString("HealthMonitoring_SystemRemoveFailed_AllDevices", resourceCulture);
            }
        }

        public static string HealthMonitoring_SystemRemoveFailed_And {
            get {
                return ResourceManager.GetString("HealthMonitoring_SystemRemoveFailed_And", resourceCulture);
            }
        }

        public static string HealthMonitoring_SystemRemoveFailed_Devices {
            get {
                return ResourceManager.GetString("HealthMonitoring_SystemRemoveFailed_Devices", resourceCulture);
            }
        }

        public static string HealthMonitoring_SystemRemoveFailed_Folder {
            get {
                return ResourceManager.GetString("HealthMonitoring_SystemRemoveFailed_Folder", resourceCulture);
            }
        }

        public static string HealthMonitoring_SystemRemoveNoResponse {
            get {
                return ResourceManager.GetString("HealthMonitoring_SystemRemoveNoResponse", resourceCulture);
            }
        }

        public static string HealthMonitoring_SystemRemovedSuccessfully {
            get {
                return ResourceManager.GetString("HealthMonitoring_SystemRemovedSuccessfully", resourceCulture);
            }
        }

        public static string HealthMonitoring_ToolTip {
            get {
                return ResourceManager.GetString("HealthMonitoring_ToolTip", resourceCulture);
            }
        }

        public static string HealthMonitoringView_AcceptTermsOfUse {
            get {
                return ResourceManager.GetString("HealthMonitoringView_AcceptTermsOfUse", resourceCulture);
            }
        }

        public static string HealthMonitoringView_AdditionalTermsOfUse {
            get {
                return ResourceManager.GetString("HealthMonitoringView_AdditionalTermsOfUse", resourceCulture);
            }
        }

        public static string HealthMonitoringView_CompleteActivation {
            get {
                return ResourceManager.GetString("HealthMonitoringView_CompleteActivation", resourceCulture);
            }
        }

        public static string HealthMonitoringView_Disable {
            get {
                return ResourceManager.GetString("HealthMonitoringView_Disable", resourceCulture);
            }
        }

        public static string HealthMonitoringView_Enable {
            get {
                return ResourceManager.GetString("HealthMonitoringView_Enable", resourceCulture);
            }
        }

        public static string HealthMonitoringView_GeneralTermsOfUse {
            get {
                return ResourceManager.GetString("HealthMonitoringView_GeneralTermsOfUse", resourceCulture);
            }
        }

        public static string HealthMonitoringView_GoToTelvonexConnect {
            get {
                return ResourceManager.GetString("HealthMonitoringView_GoToTelvonexConnect", resourceCulture);
            }
        }

        public static string Help_Title {
            get {
                return ResourceManager.GetString("Help_Title", resourceCulture);
            }
        }

        public static string Hotkeys_AllWorkspaces {
            get {
                return ResourceManager.GetString("Hotkeys_AllWorkspaces", resourceCulture);
            }
        }

        public static string Hotkeys_Button {
            get {
                return ResourceManager.GetString("Hotkeys_Button", resourceCulture);
            }
        }

        public static string Hotkeys_Function_SelectAllItems {
            get {
                return ResourceManager.GetString("Hotkeys_Function_SelectAllItems", resourceCulture);
            }
        }

        public static string Hotkeys_Function_ToggleTreeBasicNavigation {
            get {
                return ResourceManager.GetString("Hotkeys_Function_ToggleTreeBasicNavigation", resourceCulture);
            }
        }

        public static string Hotkeys_JogShuttleButton {
            get {
                return ResourceManager.GetString("Hotkeys_JogShuttleButton", resourceCulture);
            }
        }

        public static string Hotkeys_JogShuttle_Configuration_Title {
            get {
                return ResourceManager.GetString("Hotkeys_JogShuttle_Configuration_Title", resourceCulture);
            }
        }

        public static string Hotkeys_JogShuttle_Edit_Title {
            get {
                return ResourceManager.GetString("Hotkeys_JogShuttle_Edit_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Joystick_Configuration_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Joystick_Configuration_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Joystick_Edit_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Joystick_Edit_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Keyboard_Configuration_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Keyboard_Configuration_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Keyboard_Edit_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Keyboard_Edit_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Keypad_Configuration_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Keypad_Configuration_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Keypad_Edit_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Keypad_Edit_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Remove {
            get {
                return ResourceManager.GetString("Hotkeys_Remove", resourceCulture);
            }
        }

        public static string Hotkeys_Remove_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Remove_Title", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_Assigned {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_Assigned", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_AssignedPart {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_AssignedPart", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_Incomplete_JogDial {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_Incomplete_JogDial", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_Incomplete_Joystick {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_Incomplete_Joystick", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_Incomplete_Keyboard {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_Incomplete_Keyboard", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_Incomplete_Keypad {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_Incomplete_Keypad", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_NoAction {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_NoAction", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_NoParameter {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_NoParameter", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_NullEmpty_Keyboard {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_NullEmpty_Keyboard", resourceCulture);
            }
        }

        public static string Hotkeys_Validation_NullEmpty_Keypad {
            get {
                return ResourceManager.GetString("Hotkeys_Validation_NullEmpty_Keypad", resourceCulture);
            }
        }

        public static string HttpNotificationDialog_AdvancedButtonDisplayedText {
            get {
                return ResourceManager.GetString("HttpNotificationDialog_AdvancedButtonDisplayedText", resourceCulture);
            }
        }

        public static string HttpNotificationDialog_AdvancedButtonHiddenText {
            get {
                return ResourceManager.GetString("HttpNotificationDialog_AdvancedButtonHiddenText", resourceCulture);
            }
        }

        public static string HttpsRepairCommand_FailedCaExpired {
            get {
                return ResourceManager.GetString("HttpsRepairCommand_FailedCaExpired", resourceCulture);
            }
        }

        public static string HttpsRepairDialog_Description {
            get {
                return ResourceManager.GetString("HttpsRepairDialog_Description", resourceCulture);
            }
        }

        public static string HttpsRepairDialog_Title {
            get {
                return ResourceManager.GetString("HttpsRepairDialog_Title", resourceCulture);
            }
        }

        public static string HttpsRepairProgress_Failure {
            get {
                return ResourceManager.GetString("HttpsRepairProgress_Failure", resourceCulture);
            }
        }

        public static string HttpsRepairProgress_Message {
            get {
                return ResourceManager.GetString("HttpsRepairProgress_Message", resourceCulture);
            }
        }

        public static string HttpsRepairProgress_Title {
            get {
                return ResourceManager.GetString("HttpsRepairProgress_Title", resourceCulture);
            }
        }

        public static string IPRangeControlViewModel_Title {
            get {
                return ResourceManager.GetString("IPRangeControlViewModel_Title", resourceCulture);
            }
        }

        public static string IPRangeControl_ManyEndpointsWarning {
            get {
                return ResourceManager.GetString("IPRangeControl_ManyEndpointsWarning", resourceCulture);
            }
        }

        public static string IPRangeControl_ManyEndpointsWarning_Title {
            get {
                return ResourceManager.GetString("IPRangeControl_ManyEndpointsWarning_Title", resourceCulture);
            }
        }

        public static string IPRangeControl_MaxNumberOfEndpointsWarning {
            get {
                return ResourceManager.GetString("IPRangeControl_MaxNumberOfEndpointsWarning", resourceCulture);
            }
        }

        public static string ImageConfigurationDialog_ChangeSettingsWarning {
            get {
                return ResourceManager.GetString("ImageConfigurationDialog_ChangeSettingsWarning", resourceCulture);
            }
        }

        public static string ImportProjectPageViewModel_No_TELVONEX_camera_to_apply_the_project_on {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_No_TELVONEX_camera_to_apply_the_project_on", resourceCulture);
            }
        }

        public static string ImportProjectPageViewModel_No_cameras_in_imported_project {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_No_cameras_in_imported_project", resourceCulture);
            }
        }

        public static string InstallDeviceControlViewModel_Adding {
            get {
                return ResourceManager.GetString("InstallDeviceControlViewModel_Adding", resourceCulture);
            }
        }

        public static string InstallDeviceControlViewModel_Failed {
            get {
                return ResourceManager.GetString("InstallDeviceControlViewModel_Failed", resourceCulture);
            }
        }

        public static string InstallSeveralClientCertOnSingleDevice_MessageboxText {
            get {
                return ResourceManager.GetString("InstallSeveralClientCertOnSingleDevice_MessageboxText", resourceCulture);
            }
        }

        public static string InstallSeveralClientCertOnSingleDevice_MessageboxTitle {
            get {
                return ResourceManager.GetString("InstallSeveralClientCertOnSingleDevice_MessageboxTitle", resourceCulture);
            }
        }

        public static string InstallSeveralServerCertOnSingleDevice_MessageboxText {
            get {
                return ResourceManager.GetString("InstallSeveralServerCertOnSingleDevice_MessageboxText", resourceCulture);
            }
        }

        public static string InstallSeveralServerCertOnSingleDevice_MessageboxTitle {
            get {
                return ResourceManager.GetString("InstallSeveralServerCertOnSingleDevice_MessageboxTitle", resourceCulture);
            }
        }

        public static string JobResultCode_AcapAnotherApplicationRunningError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapAnotherApplicationRunningError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapApplicationNotStartedError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapApplicationNotStartedError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapClientServerUploadFilesError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapClientServerUploadFilesError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapCorruptApplicationError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapCorruptApplicationError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapInstallPackageNotValidError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapInstallPackageNotValidError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapInstallPackageTooLarge {
            get {
                return ResourceManager.GetString("JobResultCode_AcapInstallPackageTooLarge", resourceCulture);
            }
        }

        public static string JobResultCode_AcapLicenseKeyUploadAppIdNotMatchingError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapLicenseKeyUploadAppIdNotMatchingError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapLicenseKeyUploadAppVersionNotInSpanError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapLicenseKeyUploadAppVersionNotInSpanError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapLicenseKeyUploadBadAppConfigError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapLicenseKeyUploadBadAppConfigError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapLicenseKeyUploadError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapLicenseKeyUploadError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapLicenseKeyUploadIncorrectSerialNoError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapLicenseKeyUploadIncorrectSerialNoError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapLicenseKeyUploadInvalidKeyError {
            get {
                return ResourceManager.GetString("JobResultCode_AcapLicenseKeyUploadInvalidKeyError", resourceCulture);
            }
        }

        public static string JobResultCode_AcapNoFileWithMatchingArchitecture {
            get {
                return ResourceManager.GetString("JobResultCode_AcapNoFileWithMatchingArchitecture", resourceCulture);
            }
        }

        public static string JobResultCode_AcapTooLowEmbeddedDevelopmentVersion {
            get {
                return ResourceManager.GetString("JobResultCode_AcapTooLowEmbeddedDevelopmentVersion", resourceCulture);
            }
        }

        public static string JobResultCode_AssignIPError {
            get {
                return ResourceManager.GetString("JobResultCode_AssignIPError", resourceCulture);
            }
        }

        public static string JobResultCode_AssignIPRediscoveryFailed {
            get {
                return ResourceManager.GetString("JobResultCode_AssignIPRediscoveryFailed", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallAlreadyLoaded {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallAlreadyLoaded", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallCommunicationError {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallCommunicationError", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallFailed {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallFailed", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallFailedNotUniqueSerialNumber {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallFailedNotUniqueSerialNumber", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallIncompatibleFirmware {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallIncompatibleFirmware", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallWrongPassword {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallWrongPassword", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallationClientCertificateAlreadyInstalled {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallationClientCertificateAlreadyInstalled", resourceCulture);
            }
        }

        public static string JobResultCode_CertificateInstallationServerCertificateAlreadyInstalled {
            get {
                return ResourceManager.GetString("JobResultCode_CertificateInstallationServerCertificateAlreadyInstalled", resourceCulture);
            }
        }

        public static string JobResultCode_DeleteCertificatesFailed {
            get {
                return ResourceManager.GetString("JobResultCode_DeleteCertificatesFailed", resourceCulture);
            }
        }

        public static string JobResultCode_DeleteCertificatesInUse {
            get {
                return ResourceManager.GetString("JobResultCode_DeleteCertificatesInUse", resourceCulture);
            }
        }

        public static string JobResultCode_DeleteCertificatesIncompatibleFirmware {
            get {
                return ResourceManager.GetString("JobResultCode_DeleteCertificatesIncompatibleFirmware", resourceCulture);
            }
        }

        public static string JobResultCode_DeviceConfigurationError {
            get {
                return ResourceManager.GetString("JobResultCode_DeviceConfigurationError", resourceCulture);
            }
        }

        public static string JobResultCode_DeviceMaintenanceError {
            get {
                return ResourceManager.GetString("JobResultCode_DeviceMaintenanceError", resourceCulture);
            }
        }

        public static string JobResultCode_DisableDot1X_Failed {
            get {
                return ResourceManager.GetString("JobResultCode_DisableDot1X_Failed", resourceCulture);
            }
        }

        public static string JobResultCode_DisableDot1X_IncompatibleFirmware {
            get {
                return ResourceManager.GetString("JobResultCode_DisableDot1X_IncompatibleFirmware", resourceCulture);
            }
        }

        public static string JobResultCode_DownloadFirmwareError {
            get {
                return ResourceManager.GetString("JobResultCode_DownloadFirmwareError", resourceCulture);
            }
        }

        public static string JobResultCode_EnableDot1X_CACertificateBeforeValidityPeriod {
            get {
                return ResourceManager.GetString("JobResultCode_EnableDot1X_CACertificateBeforeValidityPeriod", resourceCulture);
            }
        }

        public static string JobResultCode_EnableDot1X_CACertificateExpired {
            get {
                return ResourceManager.GetString("JobResultCode_EnableDot1X_CACertificateExpired", resourceCulture);
            }
        }

        public static string JobResultCode_EnableDot1X_CACertificateMissing {
            get {
                return ResourceManager.GetString("JobResultCode_EnableDot1X_CACertificateMissing", resourceCulture);
            }
        }

        public static string JobResultCode_EnableDot1X_Failed {
            get {
                return ResourceManager.GetString("JobResultCode_EnableDot1X_Failed", resourceCulture);
            }
        }

        public static string JobResultCode_EnableDot1X_IncompatibleFirmare {
            get {
                return ResourceManager.GetString("JobResultCode_EnableDot1X_IncompatibleFirmare", resourceCulture);
            }
        }

        public static string JobResultCode_EnableDot1X_NoCSCertificateInstalled {
            get {
                return ResourceManager.GetString("JobResultCode_EnableDot1X_NoCSCertificateInstalled", resourceCulture);
            }
        }

        public static string JobResultCode_EnableDot1X_SeveralCSCertificatesInstalled {
            get {
                return ResourceManager.GetString("JobResultCode_EnableDot1X_SeveralCSCertificatesInstalled", resourceCulture);
            }
        }

        public static string JobResultCode_ExportFirmwareClientFileAccessError {
            get {
                return ResourceManager.GetString("JobResultCode_ExportFirmwareClientFileAccessError", resourceCulture);
            }
        }

        public static string JobResultCode_ExportFirmwareServerError {
            get {
                return ResourceManager.GetString("JobResultCode_ExportFirmwareServerError", resourceCulture);
            }
        }

        public static string JobResultCode_GenerateCertificateCAValidityShorterThanRequestValidDays {
            get {
                return ResourceManager.GetString("JobResultCode_GenerateCertificateCAValidityShorterThanRequestValidDays", resourceCulture);
            }
        }

        public static string JobResultCode_GenerateCertificate_CertificateAuthorityBeforeValidityPeriod {
            get {
                return ResourceManager.GetString("JobResultCode_GenerateCertificate_CertificateAuthorityBeforeValidityPeriod", resourceCulture);
            }
        }

        public static string JobResultCode_GenerateCertificate_CertificateAuthorityExpired {
            get {
                return ResourceManager.GetString("JobResultCode_GenerateCertificate_CertificateAuthorityExpired", resourceCulture);
            }
        }

        public static string JobResultCode_HttpsDisableFailed {
            get {
                return ResourceManager.GetString("JobResultCode_HttpsDisableFailed", resourceCulture);
            }
        }

        public static string JobResultCode_HttpsEnableFailed {
            get {
                return ResourceManager.GetString("JobResultCode_HttpsEnableFailed", resourceCulture);
            }
        }

        public static string JobResultCode_HttpsLostconnection {
            get {
                return ResourceManager.GetString("JobResultCode_HttpsLostconnection", resourceCulture);
            }
        }

        public static string JobResultCode_ImportJobCouldNotAccessFirmwareFileInClient {
            get {
                return ResourceManager.GetString("JobResultCode_ImportJobCouldNotAccessFirmwareFileInClient", resourceCulture);
            }
        }

        public static string JobResultCode_ImportUnrecognizedFirmwareFileError {
            get {
                return ResourceManager.GetString("JobResultCode_ImportUnrecognizedFirmwareFileError", resourceCulture);
            }
        }

        public static string JobResultCode_IncompatibleFirmware {
            get {
                return ResourceManager.GetString("JobResultCode_IncompatibleFirmware", resourceCulture);
            }
        }

        public static string JobResultCode_InstallationVerifierTestsWithError {
            get {
                return ResourceManager.GetString("JobResultCode_InstallationVerifierTestsWithError", resourceCulture);
            }
        }

        public static string JobResultCode_NoServerCertificateInstalled {
            get {
                return ResourceManager.GetString("JobResultCode_NoServerCertificateInstalled", resourceCulture);
            }
        }

        public static string JobResultCode_PackageNotCompatible {
            get {
                return ResourceManager.GetString("JobResultCode_PackageNotCompatible", resourceCulture);
            }
        }

        public static string JobResultCode_RemoveDeviceUserError {
            get {
                return ResourceManager.GetString("JobResultCode_RemoveDeviceUserError", resourceCulture);
            }
        }

        public static string JobResultCode_RenewCertificatesDeviceCanceled {
            get {
                return ResourceManager.GetString("JobResultCode_RenewCertificatesDeviceCanceled", resourceCulture);
            }
        }

        public static string JobResultCode_RenewCertificatesDeviceCommunicationError {
            get {
                return ResourceManager.GetString("JobResultCode_RenewCertificatesDeviceCommunicationError", resourceCulture);
            }
        }

        public static string JobResultCode_RenewCertificatesDeviceFailed {
            get {
                return ResourceManager.GetString("JobResultCode_RenewCertificatesDeviceFailed", resourceCulture);
            }
        }

        public static string JobResultCode_RenewCertificatesDeviceOk {
            get {
                return ResourceManager.GetString("JobResultCode_RenewCertificatesDeviceOk", resourceCulture);
            }
        }

        public static string JobResultCode_SetDateTimeError {
            get {
                return ResourceManager.GetString("JobResultCode_SetDateTimeError", resourceCulture);
            }
        }

        public static string JobResultCode_SetDevicePasswordError {
            get {
                return ResourceManager.GetString("JobResultCode_SetDevicePasswordError", resourceCulture);
            }
        }

        public static string JobResultCode_SetDeviceUserError {
            get {
                return ResourceManager.GetString("JobResultCode_SetDeviceUserError", resourceCulture);
            }
        }

        public static string JobResultCode_SetDeviceUserPasswordError {
            get {
                return ResourceManager.GetString("JobResultCode_SetDeviceUserPasswordError", resourceCulture);
            }
        }

        public static string JobResultCode_SeveralServerCertificateInstalled {
            get {
                return ResourceManager.GetString("JobResultCode_SeveralServerCertificateInstalled", resourceCulture);
            }
        }

        public static string JobResultCode_SystemReportError {
            get {
                return ResourceManager.GetString("JobResultCode_SystemReportError", resourceCulture);
            }
        }

        public static string JobResultCode_UpgradeDeviceDownloadError {
            get {
                return ResourceManager.GetString("JobResultCode_UpgradeDeviceDownloadError", resourceCulture);
            }
        }

        public static string JobResultCode_UpgradeDeviceError {
            get {
                return ResourceManager.GetString("JobResultCode_UpgradeDeviceError", resourceCulture);
            }
        }

        public static string JobResultCode_UpgradeDeviceFileReadError {
            get {
                return ResourceManager.GetString("JobResultCode_UpgradeDeviceFileReadError", resourceCulture);
            }
        }

        public static string JobResultCode_UpgradeDeviceImportError {
            get {
                return ResourceManager.GetString("JobResultCode_UpgradeDeviceImportError", resourceCulture);
            }
        }

        public static string JobResultDetails_DeviceCommunicationError {
            get {
                return ResourceManager.GetString("JobResultDetails_DeviceCommunicationError", resourceCulture);
            }
        }

        public static string JobResultDetails_DeviceNotSupported {
            get {
                return ResourceManager.GetString("JobResultDetails_DeviceNotSupported", resourceCulture);
            }
        }

        public static string JobResultDetails_EndpointNotSupported {
            get {
                return ResourceManager.GetString("JobResultDetails_EndpointNotSupported", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportCommunicationFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportCommunicationFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportCreateAccessFolderFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportCreateAccessFolderFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportCreateZipFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportCreateZipFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportDirectoryNotFound {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportDirectoryNotFound", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportEndOfMediaStreamingFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportEndOfMediaStreamingFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportFilePlayerFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportFilePlayerFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportIncidentReportDirectoryNotFound {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportIncidentReportDirectoryNotFound", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportIncidentReportIOException {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportIncidentReportIOException", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportIncidentReportSuccess {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportIncidentReportSuccess", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportIncidentReportUnauthorizedAccess {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportIncidentReportUnauthorizedAccess", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportIncidentReportUnknownError {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportIncidentReportUnknownError", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportMediaStreamingFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportMediaStreamingFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportPlaylistFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportPlaylistFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportRecordingCanceled {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportRecordingCanceled", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportSnapshotCanceled {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportSnapshotCanceled", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportSuccess {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportSuccess", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportUnknownError {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportUnknownError", resourceCulture);
            }
        }

        public static string JobResultDetails_ExportWriteToFileFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportWriteToFileFailed", resourceCulture);
            }
        }

        public static string JobResultDetails_FailedActionRulesDescription {
            get {
                return ResourceManager.GetString("JobResultDetails_FailedActionRulesDescription", resourceCulture);
            }
        }

        public static string JobResultDetails_FailedParametersDescription {
            get {
                return ResourceManager.GetString("JobResultDetails_FailedParametersDescription", resourceCulture);
            }
        }

        public static string JobResultDetails_FailedPrivacyMasksDescription {
            get {
                return ResourceManager.GetString("JobResultDetails_FailedPrivacyMasksDescription", resourceCulture);
            }
        }

        public static string JobResultDetails_FailedStreamProfilesDescription {
            get {
                return ResourceManager.GetString("JobResultDetails_FailedStreamProfilesDescription", resourceCulture);
            }
        }

        public static string JobResultDetails_FailedVmdWindowsDescription {
            get {
                return ResourceManager.GetString("JobResultDetails_FailedVmdWindowsDescription", resourceCulture);
            }
        }

        public static string JobResultDetails_IncorrectPassword {
            get {
                return ResourceManager.GetString("JobResultDetails_IncorrectPassword", resourceCulture);
            }
        }

        public static string JobResultDetails_UnexpectedError {
            get {
                return ResourceManager.GetString("JobResultDetails_UnexpectedError", resourceCulture);
            }
        }

        public static string JobResultSummary_AcapInstall_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_AcapInstall_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_AcapInstall_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_AcapInstall_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_AcapInstall_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_AcapInstall_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_AddUser_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_AddUser_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_AddUser_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_AddUser_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_AddUser_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_AddUser_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_AssignIP_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_AssignIP_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_AssignIP_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_AssignIP_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_AssignIP_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_AssignIP_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_CollectData_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_CollectData_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_CollectData_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_CollectData_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_CollectData_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_CollectData_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_CollectNonIndexedFiles_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_CollectNonIndexedFiles_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_CollectNonIndexedFiles_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_CollectNonIndexedFiles_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_CollectNonIndexedFiles_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_CollectNonIndexedFiles_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_DeleteCertificates_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_DeleteCertificates_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_DeleteCertificates_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_DeleteCertificates_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_DeleteCertificates_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_DeleteCertificates_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_DeviceConfiguration_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_DeviceConfiguration_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_DeviceConfiguration_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_DeviceConfiguration_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_DeviceConfiguration_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_DeviceConfiguration_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_DisableDot1X_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_DisableDot1X_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_DisableDot1X_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_DisableDot1X_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_DisableDot1X_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_DisableDot1X_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_EnableDot1X_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_EnableDot1X_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_EnableDot1X_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_EnableDot1X_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_EnableDot1X_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_EnableDot1X_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_ExportFirmware_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_ExportFirmware_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_ExportFirmware_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_ExportFirmware_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_ExportFirmware_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_ExportFirmware_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_FactoryReset_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_FactoryReset_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_FactoryReset_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_FactoryReset_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_FactoryReset_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_FactoryReset_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_HttpsDisableAllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_HttpsDisableAllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_HttpsDisableAllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_HttpsDisableAllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_HttpsDisableSomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_HttpsDisableSomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_HttpsEnableAllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_HttpsEnableAllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_HttpsEnableAllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_HttpsEnableAllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_HttpsEnableSomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_HttpsEnableSomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_InstallCertificate_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_InstallCertificate_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_InstallCertificate_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_InstallCertificate_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_InstallCertificate_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_InstallCertificate_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_InstallationVerifier_Failed {
            get {
                return ResourceManager.GetString("JobResultSummary_InstallationVerifier_Failed", resourceCulture);
            }
        }

        public static string JobResultSummary_InstallationVerifier_Successful {
            get {
                return ResourceManager.GetString("JobResultSummary_InstallationVerifier_Successful", resourceCulture);
            }
        }

        public static string JobResultSummary_ManualExportRecordingsAllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_ManualExportRecordingsAllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_ManualExportRecordingsAllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_ManualExportRecordingsAllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_ManualExportRecordingsSomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_ManualExportRecordingsSomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_RemoveUser_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_RemoveUser_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_RemoveUser_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_RemoveUser_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_RemoveUser_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_RemoveUser_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_RenewCertificates_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_RenewCertificates_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_RenewCertificates_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_RenewCertificates_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_RenewCertificates_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_RenewCertificates_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_Restart_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_Restart_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_Restart_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_Restart_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_Restart_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_Restart_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_SetDateTime_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_SetDateTime_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_SetDateTime_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_SetDateTime_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_SetDateTime_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_SetDateTime_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_SetPassword_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_SetPassword_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_SetPassword_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_SetPassword_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_SetPassword_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_SetPassword_SomeSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_SystemReport_Cancelled {
            get {
                return ResourceManager.GetString("JobResultSummary_SystemReport_Cancelled", resourceCulture);
            }
        }

        public static string JobResultSummary_SystemReport_Failed {
            get {
                return ResourceManager.GetString("JobResultSummary_SystemReport_Failed", resourceCulture);
            }
        }

        public static string JobResultSummary_SystemReport_Successful {
            get {
                return ResourceManager.GetString("JobResultSummary_SystemReport_Successful", resourceCulture);
            }
        }

        public static string JobResultSummary_Task_Successfully_Canceled {
            get {
                return ResourceManager.GetString("JobResultSummary_Task_Successfully_Canceled", resourceCulture);
            }
        }

        public static string JobResultSummary_Upgrade_AllFailed {
            get {
                return ResourceManager.GetString("JobResultSummary_Upgrade_AllFailed", resourceCulture);
            }
        }

        public static string JobResultSummary_Upgrade_AllSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_Upgrade_AllSuccessful", resourceCulture);
            }
        }

        public static string JobResultSummary_Upgrade_SomeSuccessful {
            get {
                return ResourceManager.GetString("JobResultSummary_Upgrade_SomeSuccessful", resourceCulture);
            }
        }

        public static string LicenseRegistrationDialog_Title {
            get {
                return ResourceManager.GetString("LicenseRegistrationDialog_Title", resourceCulture);
            }
        }

        public static string License_Add {
            get {
                return ResourceManager.GetString("License_Add", resourceCulture);
            }
        }

        public static string License_AddAlreadyRegisteredMaxTimesError {
            get {
                return ResourceManager.GetString("License_AddAlreadyRegisteredMaxTimesError", resourceCulture);
            }
        }

        public static string License_AddDuplicateLicenseError {
            get {
                return ResourceManager.GetString("License_AddDuplicateLicenseError", resourceCulture);
            }
        }

        public static string License_AddFailed {
            get {
                return ResourceManager.GetString("License_AddFailed", resourceCulture);
            }
        }

        public static string License_AddGrace {
            get {
                return ResourceManager.GetString("License_AddGrace", resourceCulture);
            }
        }

        public static string License_AddGraceAlreadyRegisteredMaxTimesError {
            get {
                return ResourceManager.GetString("License_AddGraceAlreadyRegisteredMaxTimesError", resourceCulture);
            }
        }

        public static string License_AddGraceDuplicateLicenseError {
            get {
                return ResourceManager.GetString("License_AddGraceDuplicateLicenseError", resourceCulture);
            }
        }

        public static string License_AddGraceFailed {
            get {
                return ResourceManager.GetString("License_AddGraceFailed", resourceCulture);
            }
        }

        public static string License_AddGraceInvalidLicenseCodeError {
            get {
                return ResourceManager.GetString("License_AddGraceInvalidLicenseCodeError", resourceCulture);
            }
        }

        public static string License_AddGraceSuccess {
            get {
                return ResourceManager.GetString("License_AddGraceSuccess", resourceCulture);
            }
        }

        public static string License_AddGraceUnknownError {
            get {
                return ResourceManager.GetString("License_AddGraceUnknownError", resourceCulture);
            }
        }

        public static string License_AddInvalidLicenseCodeError {
            get {
                return ResourceManager.GetString("License_AddInvalidLicenseCodeError", resourceCulture);
            }
        }

        public static string License_AddInvalidLicenseModeError {
            get {
                return ResourceManager.GetString("License_AddInvalidLicenseModeError", resourceCulture);
            }
        }

        public static string License_AddInvalidLicenseModeErrorSuggestion {
            get {
                return ResourceManager.GetString("License_AddInvalidLicenseModeErrorSuggestion", resourceCulture);
            }
        }

        public static string License_AddSuccess {
            get {
                return ResourceManager.GetString("License_AddSuccess", resourceCulture);
            }
        }

        public static string License_AddUnknownError {
            get {
                return ResourceManager.GetString("License_AddUnknownError", resourceCulture);
            }
        }

        public static string License_AddUserPrivilegesError {
            get {
                return ResourceManager.GetString("License_AddUserPrivilegesError", resourceCulture);
            }
        }

        public static string License_AddWebServerError {
            get {
                return ResourceManager.GetString("License_AddWebServerError", resourceCulture);
            }
        }

        public static string License_ConvertFailed {
            get {
                return ResourceManager.GetString("License_ConvertFailed", resourceCulture);
            }
        }

        public static string License_ConvertGraceToLicensed {
            get {
                return ResourceManager.GetString("License_ConvertGraceToLicensed", resourceCulture);
            }
        }

        public static string License_ConvertInvalidLicenseCodeError {
            get {
                return ResourceManager.GetString("License_ConvertInvalidLicenseCodeError", resourceCulture);
            }
        }

        public static string License_ConvertSuccess {
            get {
                return ResourceManager.GetString("License_ConvertSuccess", resourceCulture);
            }
        }

        public static string License_ConvertUnknownError {
            get {
                return ResourceManager.GetString("License_ConvertUnknownError", resourceCulture);
            }
        }

        public static string License_DemoEndDate {
            get {
                return ResourceManager.GetString("License_DemoEndDate", resourceCulture);
            }
        }

        public static string License_DemoEndDateFailed {
            get {
                return ResourceManager.GetString("License_DemoEndDateFailed", resourceCulture);
            }
        }

        public static string License_DemoExpired {
            get {
                return ResourceManager.GetString("License_DemoExpired", resourceCulture);
            }
        }

        public static string License_ExceededMaximumNumberOfCameras {
            get {
                return ResourceManager.GetString("License_ExceededMaximumNumberOfCameras", resourceCulture);
            }
        }

        public static string License_GetPersonalInfoForm {
            get {
                return ResourceManager.GetString("License_GetPersonalInfoForm", resourceCulture);
            }
        }

        public static string License_GraceAllExpired {
            get {
                return ResourceManager.GetString("License_GraceAllExpired", resourceCulture);
            }
        }

        public static string License_GraceExpiresSoon {
            get {
                return ResourceManager.GetString("License_GraceExpiresSoon", resourceCulture);
            }
        }

        public static string License_GraceHasExpired {
            get {
                return ResourceManager.GetString("License_GraceHasExpired", resourceCulture);
            }
        }

        public static string License_GroupGrace {
            get {
                return ResourceManager.GetString("License_GroupGrace", resourceCulture);
            }
        }

        public static string License_LicenseStatus {
            get {
                return ResourceManager.GetString("License_LicenseStatus", resourceCulture);
            }
        }

        public static string License_LicenseStatusFailed {
            get {
                return ResourceManager.GetString("License_LicenseStatusFailed", resourceCulture);
            }
        }

        public static string License_LicensedCamerasText {
            get {
                return ResourceManager.GetString("License_LicensedCamerasText", resourceCulture);
            }
        }

        public static string License_LicensedCamerasTextExcess {
            get {
                return ResourceManager.GetString("License_LicensedCamerasTextExcess", resourceCulture);
            }
        }

        public static string License_LicensesInGraceMode {
            get {
                return ResourceManager.GetString("License_LicensesInGraceMode", resourceCulture);
            }
        }

        public static string License_NoPrivilege {
            get {
                return ResourceManager.GetString("License_NoPrivilege", resourceCulture);
            }
        }

        public static string License_Nvr_HardwareLicense {
            get {
                return ResourceManager.GetString("License_Nvr_HardwareLicense", resourceCulture);
            }
        }

        public static string License_RegistrationTitle {
            get {
                return ResourceManager.GetString("License_RegistrationTitle", resourceCulture);
            }
        }

        public static string License_ServerProxy {
            get {
                return ResourceManager.GetString("License_ServerProxy", resourceCulture);
            }
        }

        public static string License_StartDemoMode {
            get {
                return ResourceManager.GetString("License_StartDemoMode", resourceCulture);
            }
        }

        public static string License_StartOneMode {
            get {
                return ResourceManager.GetString("License_StartOneMode", resourceCulture);
            }
        }

        public static string License_SupportInformation {
            get {
                return ResourceManager.GetString("License_SupportInformation", resourceCulture);
            }
        }

        public static string License_SupportInformationFailed {
            get {
                return ResourceManager.GetString("License_SupportInformationFailed", resourceCulture);
            }
        }

        public static string License_Title {
            get {
                return ResourceManager.GetString("License_Title", resourceCulture);
            }
        }

        public static string LiveViewRemoteService_AddViewFrameAsync_Add_view {
            get {
                return ResourceManager.GetString("LiveViewRemoteService_AddViewFrameAsync_Add_view", resourceCulture);
            }
        }

        public static string LogOnCredentials_ErrorMessage {
            get {
                return ResourceManager.GetString("LogOnCredentials_ErrorMessage", resourceCulture);
            }
        }

        public static string LogOnErrorMessage_PrimaryCommunicationFailure {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_PrimaryCommunicationFailure", resourceCulture);
            }
        }

        public static string LogTabViewModel_Name_Alarm_Logs {
            get {
                return ResourceManager.GetString("LogTabViewModel_Name_Alarm_Logs", resourceCulture);
            }
        }

        public static string LogTranslator_CreateRestorePointsCanceled {
            get {
                return ResourceManager.GetString("LogTranslator_CreateRestorePointsCanceled", resourceCulture);
            }
        }

        public static string LogTranslator_CreateRestorePointsError {
            get {
                return ResourceManager.GetString("LogTranslator_CreateRestorePointsError", resourceCulture);
            }
        }

        public static string LogTranslator_CreateRestorePointsFinished {
            get {
                return ResourceManager.GetString("LogTranslator_CreateRestorePointsFinished", resourceCulture);
            }
        }

        public static string LogTranslator_CreateRestorePointsWasStarted {
            get {
                return ResourceManager.GetString("LogTranslator_CreateRestorePointsWasStarted", resourceCulture);
            }
        }

        public static string Log_AcapInstallationCanceled {
            get {
                return ResourceManager.GetString("Log_AcapInstallationCanceled", resourceCulture);
            }
        }

        public static string Log_AcapInstallationError {
            get {
                return ResourceManager.GetString("Log_AcapInstallationError", resourceCulture);
            }
        }

        public static string Log_AcapInstallationFinished {
            get {
                return ResourceManager.GetString("Log_AcapInstallationFinished", resourceCulture);
            }
        }

        public static string Log_AcapInstallationStarted {
            get {
                return ResourceManager.GetString("Log_AcapInstallationStarted", resourceCulture);
            }
        }

        public static string Log_AcapInstallationWasStarted {
            get {
                return ResourceManager.GetString("Log_AcapInstallationWasStarted", resourceCulture);
            }
        }

        public static string Log_AccessPointInEventDetectedOff {
            get {
                return ResourceManager.GetString("Log_AccessPointInEventDetectedOff", resourceCulture);
            }
        }

        public static string Log_AccessPointInEventDetectedOn {
            get {
                return ResourceManager.GetString("Log_AccessPointInEventDetectedOn", resourceCulture);
            }
        }

        public static string Log_AccessPointOutEventDetectedOff {
            get {
                return ResourceManager.GetString("Log_AccessPointOutEventDetectedOff", resourceCulture);
            }
        }

        public static string Log_AccessPointOutEventDetectedOn {
            get {
                return ResourceManager.GetString("Log_AccessPointOutEventDetectedOn", resourceCulture);
            }
        }

        public static string Log_ActionAccessDoor {
            get {
                return ResourceManager.GetString("Log_ActionAccessDoor", resourceCulture);
            }
        }

        public static string Log_ActionLockDoor {
            get {
                return ResourceManager.GetString("Log_ActionLockDoor", resourceCulture);
            }
        }

        public static string Log_ActionNotActivated {
            get {
                return ResourceManager.GetString("Log_ActionNotActivated", resourceCulture);
            }
        }

        public static string Log_ActionNotDeactivated {
            get {
                return ResourceManager.GetString("Log_ActionNotDeactivated", resourceCulture);
            }
        }

        public static string Log_ActionNotStarted {
            get {
                return ResourceManager.GetString("Log_ActionNotStarted", resourceCulture);
            }
        }

        public static string Log_ActionNotStopped {
            get {
                return ResourceManager.GetString("Log_ActionNotStopped", resourceCulture);
            }
        }

        public static string Log_ActionUnlockDoor {
            get {
                return ResourceManager.GetString("Log_ActionUnlockDoor", resourceCulture);
            }
        }

        public static string Log_AdvancedServiceSettingsChanged {
            get {
                return ResourceManager.GetString("Log_AdvancedServiceSettingsChanged", resourceCulture);
            }
        }

        public static string Log_AlarmAcknowledged {
            get {
                return ResourceManager.GetString("Log_AlarmAcknowledged", resourceCulture);
            }
        }

        public static string Log_AssignIPDhcp {
            get {
                return ResourceManager.GetString("Log_AssignIPDhcp", resourceCulture);
            }
        }

        public static string Log_AssignIPDhcpEventLog {
            get {
                return ResourceManager.GetString("Log_AssignIPDhcpEventLog", resourceCulture);
            }
        }

        public static string Log_AssignIPDhcpStarted {
            get {
                return ResourceManager.GetString("Log_AssignIPDhcpStarted", resourceCulture);
            }
        }

        public static string Log_AssignIPFailed {
            get {
                return ResourceManager.GetString("Log_AssignIPFailed", resourceCulture);
            }
        }

        public static string Log_AssignIPStatic {
            get {
                return ResourceManager.GetString("Log_AssignIPStatic", resourceCulture);
            }
        }

        public static string Log_AssignIPStaticEventLog {
            get {
                return ResourceManager.GetString("Log_AssignIPStaticEventLog", resourceCulture);
            }
        }

        public static string Log_AssignIPStaticStarted {
            get {
                return ResourceManager.GetString("Log_AssignIPStaticStarted", resourceCulture);
            }
        }

        public static string Log_AssignIpCanceled {
            get {
                return ResourceManager.GetString("Log_AssignIpCanceled", resourceCulture);
            }
        }

        public static string Log_AutomaticRestorePointsDisabled {
            get {
                return ResourceManager.GetString("Log_AutomaticRestorePointsDisabled", resourceCulture);
            }
        }

        public static string Log_AutomaticRestorePointsEnabled {
            get {
                return ResourceManager.GetString("Log_AutomaticRestorePointsEnabled", resourceCulture);
            }
        }

        public static string Log_AutomaticRestorePointsRemoved {
            get {
                return ResourceManager.GetString("Log_AutomaticRestorePointsRemoved", resourceCulture);
            }
        }

        public static string Log_AuxDeviceStatusDown {
            get {
                return ResourceManager.GetString("Log_AuxDeviceStatusDown", resourceCulture);
            }
        }

        public static string Log_AuxDeviceStatusUp {
            get {
                return ResourceManager.GetString("Log_AuxDeviceStatusUp", resourceCulture);
            }
        }

        public static string Log_BookmarkAdded {
            get {
                return ResourceManager.GetString("Log_BookmarkAdded", resourceCulture);
            }
        }

        public static string Log_BookmarkDeleted {
            get {
                return ResourceManager.GetString("Log_BookmarkDeleted", resourceCulture);
            }
        }

        public static string Log_BookmarkEdited {
            get {
                return ResourceManager.GetString("Log_BookmarkEdited", resourceCulture);
            }
        }

        public static string Log_CASettingsUpdated {
            get {
                return ResourceManager.GetString("Log_CASettingsUpdated", resourceCulture);
            }
        }

        public static string Log_CASettingsWasUpdated {
            get {
                return ResourceManager.GetString("Log_CASettingsWasUpdated", resourceCulture);
            }
        }

        public static string Log_CallAnswer {
            get {
                return ResourceManager.GetString("Log_CallAnswer", resourceCulture);
            }
        }

        public static string Log_CallDecline {
            get {
                return ResourceManager.GetString("Log_CallDecline", resourceCulture);
            }
        }

        public static string Log_CallEnd {
            get {
                return ResourceManager.GetString("Log_CallEnd", resourceCulture);
            }
        }

        public static string Log_CameraAdded {
            get {
                return ResourceManager.GetString("Log_CameraAdded", resourceCulture);
            }
        }

        public static string Log_CameraDisabled {
            get {
                return ResourceManager.GetString("Log_CameraDisabled", resourceCulture);
            }
        }

        public static string Log_CameraEdited {
            get {
                return ResourceManager.GetString("Log_CameraEdited", resourceCulture);
            }
        }

        public static string Log_CameraEnabled {
            get {
                return ResourceManager.GetString("Log_CameraEnabled", resourceCulture);
            }
        }

        public static string Log_CameraMotionDetectionEdited {
            get {
                return ResourceManager.GetString("Log_CameraMotionDetectionEdited", resourceCulture);
            }
        }

        public static string Log_CameraReloadFailed {
            get {
                return ResourceManager.GetString("Log_CameraReloadFailed", resourceCulture);
            }
        }

        public static string Log_CameraReloaded {
            get {
                return ResourceManager.GetString("Log_CameraReloaded", resourceCulture);
            }
        }

        public static string Log_CameraRemoved {
            get {
                return ResourceManager.GetString("Log_CameraRemoved", resourceCulture);
            }
        }

        public static string Log_CameraStatusDown {
            get {
                return ResourceManager.GetString("Log_CameraStatusDown", resourceCulture);
            }
        }

        public static string Log_CameraStatusUp {
            get {
                return ResourceManager.GetString("Log_CameraStatusUp", resourceCulture);
            }
        }

        public static string Log_CancelingStartedTask {
            get {
                return ResourceManager.GetString("Log_CancelingStartedTask", resourceCulture);
            }
        }

        public static string Log_CancelingWaitingTask {
            get {
                return ResourceManager.GetString("Log_CancelingWaitingTask", resourceCulture);
            }
        }

        public static string Log_CertificateSettingsUpdated {
            get {
                return ResourceManager.GetString("Log_CertificateSettingsUpdated", resourceCulture);
            }
        }

        public static string Log_CertificateSettingsWasUpdated {
            get {
                return ResourceManager.GetString("Log_CertificateSettingsWasUpdated", resourceCulture);
            }
        }

        public static string Log_CertificateWasSaved {
            get {
                return ResourceManager.GetString("Log_CertificateWasSaved", resourceCulture);
            }
        }

        public static string Log_CertificateWasSavedWithKey {
            get {
                return ResourceManager.GetString("Log_CertificateWasSavedWithKey", resourceCulture);
            }
        }

        public static string Log_CollectDataCanceled {
            get {
                return ResourceManager.GetString("Log_CollectDataCanceled", resourceCulture);
            }
        }

        public static string Log_CollectDataError {
            get {
                return ResourceManager.GetString("Log_CollectDataError", resourceCulture);
            }
        }

        public static string Log_CollectDataFinished {
            get {
                return ResourceManager.GetString("Log_CollectDataFinished", resourceCulture);
            }
        }

        public static string Log_CollectDataStarted {
            get {
                return ResourceManager.GetString("Log_CollectDataStarted", resourceCulture);
            }
        }

        public static string Log_CollectDataWasStarted {
            get {
                return ResourceManager.GetString("Log_CollectDataWasStarted", resourceCulture);
            }
        }

        public static string Log_ConfigurationSheetGenerated {
            get {
                return ResourceManager.GetString("Log_ConfigurationSheetGenerated", resourceCulture);
            }
        }

        public static string Log_ContinuousRecordingEdited {
            get {
                return ResourceManager.GetString("Log_ContinuousRecordingEdited", resourceCulture);
            }
        }

        public static string Log_CreateRestorePointStarted {
            get {
                return ResourceManager.GetString("Log_CreateRestorePointStarted", resourceCulture);
            }
        }

        public static string Log_CrossLineDetectedOff {
            get {
                return ResourceManager.GetString("Log_CrossLineDetectedOff", resourceCulture);
            }
        }

        public static string Log_CrossLineDetectedOn {
            get {
                return ResourceManager.GetString("Log_CrossLineDetectedOn", resourceCulture);
            }
        }

        public static string Log_DaysToKeepLogsChanged {
            get {
                return ResourceManager.GetString("Log_DaysToKeepLogsChanged", resourceCulture);
            }
        }

        public static string Log_DeleteCertificatesCanceled {
            get {
                return ResourceManager.GetString("Log_DeleteCertificatesCanceled", resourceCulture);
            }
        }

        public static string Log_DeleteCertificatesFailed {
            get {
                return ResourceManager.GetString("Log_DeleteCertificatesFailed", resourceCulture);
            }
        }

        public static string Log_DeleteCertificatesStarted {
            get {
                return ResourceManager.GetString("Log_DeleteCertificatesStarted", resourceCulture);
            }
        }

        public static string Log_DeleteCertificatesSuccessful {
            get {
                return ResourceManager.GetString("Log_DeleteCertificatesSuccessful", resourceCulture);
            }
        }

        public static string Log_DeleteCertificatesWasStarted {
            get {
                return ResourceManager.GetString("Log_DeleteCertificatesWasStarted", resourceCulture);
            }
        }

        public static string Log_DeletionLocked {
            get {
                return ResourceManager.GetString("Log_DeletionLocked", resourceCulture);
            }
        }

        public static string Log_DeletionUnlocked {
            get {
                return ResourceManager.GetString("Log_DeletionUnlocked", resourceCulture);
            }
        }

        public static string Log_DeviceAddChangeUserCanceled {
            get {
                return ResourceManager.GetString("Log_DeviceAddChangeUserCanceled", resourceCulture);
            }
        }

        public static string Log_DeviceAdded {
            get {
                return ResourceManager.GetString("Log_DeviceAdded", resourceCulture);
            }
        }

        public static string Log_DeviceAddressUpdated {
            get {
                return ResourceManager.GetString("Log_DeviceAddressUpdated", resourceCulture);
            }
        }

        public static string Log_DeviceEdited {
            get {
                return ResourceManager.GetString("Log_DeviceEdited", resourceCulture);
            }
        }

        public static string Log_DeviceEnteringMaintenanceMode {
            get {
                return ResourceManager.GetString("Log_DeviceEnteringMaintenanceMode", resourceCulture);
            }
        }

        public static string Log_DeviceEventDetectedOff {
            get {
                return ResourceManager.GetString("Log_DeviceEventDetectedOff", resourceCulture);
            }
        }

        public static string Log_DeviceEventDetectedOn {
            get {
                return ResourceManager.GetString("Log_DeviceEventDetectedOn", resourceCulture);
            }
        }

        public static string Log_DeviceExitingMaintenanceMode {
            get {
                return ResourceManager.GetString("Log_DeviceExitingMaintenanceMode", resourceCulture);
            }
        }

        public static string Log_DeviceReloadFailed {
            get {
                return ResourceManager.GetString("Log_DeviceReloadFailed", resourceCulture);
            }
        }

        public static string Log_DeviceReloadFinished {
            get {
                return ResourceManager.GetString("Log_DeviceReloadFinished", resourceCulture);
            }
        }

        public static string Log_DeviceReloadStarted {
            get {
                return ResourceManager.GetString("Log_DeviceReloadStarted", resourceCulture);
            }
        }

        public static string Log_DeviceReloadWasStarted {
            get {
                return ResourceManager.GetString("Log_DeviceReloadWasStarted", resourceCulture);
            }
        }

        public static string Log_DeviceRemoved {
            get {
                return ResourceManager.GetString("Log_DeviceRemoved", resourceCulture);
            }
        }

        public static string Log_DeviceRestartStarted {
            get {
                return ResourceManager.GetString("Log_DeviceRestartStarted", resourceCulture);
            }
        }

        public static string Log_DeviceSettingPassword {
            get {
                return ResourceManager.GetString("Log_DeviceSettingPassword", resourceCulture);
            }
        }

        public static string Log_DeviceStatusDown {
            get {
                return ResourceManager.GetString("Log_DeviceStatusDown", resourceCulture);
            }
        }

        public static string Log_DeviceStatusUp {
            get {
                return ResourceManager.GetString("Log_DeviceStatusUp", resourceCulture);
            }
        }

        public static string Log_DeviceTagAddedDevice {
            get {
                return ResourceManager.GetString("Log_DeviceTagAddedDevice", resourceCulture);
            }
        }

        public static string Log_DeviceTagCreated {
            get {
                return ResourceManager.GetString("Log_DeviceTagCreated", resourceCulture);
            }
        }

        public static string Log_DeviceTagRemoved {
            get {
                return ResourceManager.GetString("Log_DeviceTagRemoved", resourceCulture);
            }
        }

        public static string Log_DeviceTagRemovedDevice {
            get {
                return ResourceManager.GetString("Log_DeviceTagRemovedDevice", resourceCulture);
            }
        }

        public static string Log_DeviceTagRenamed {
            get {
                return ResourceManager.GetString("Log_DeviceTagRenamed", resourceCulture);
            }
        }

        public static string Log_DeviceUpgradeCanceled {
            get {
                return ResourceManager.GetString("Log_DeviceUpgradeCanceled", resourceCulture);
            }
        }

        public static string Log_DeviceUpgradeFailed {
            get {
                return ResourceManager.GetString("Log_DeviceUpgradeFailed", resourceCulture);
            }
        }

        public static string Log_DeviceUpgradeStartedEventLog {
            get {
                return ResourceManager.GetString("Log_DeviceUpgradeStartedEventLog", resourceCulture);
            }
        }

        public static string Log_DeviceUpgraded {
            get {
                return ResourceManager.GetString("Log_DeviceUpgraded", resourceCulture);
            }
        }

        public static string Log_DeviceUserOperationStarted {
            get {
                return ResourceManager.GetString("Log_DeviceUserOperationStarted", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetFailed {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetFailed", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetPasswordCanceled {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetPasswordCanceled", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetPasswordFailed {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetPasswordFailed", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetPasswordStarted {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetPasswordStarted", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetPasswordSuccess {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetPasswordSuccess", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetPasswordWasStarted {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetPasswordWasStarted", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetStarted {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetStarted", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetSuccess {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetSuccess", resourceCulture);
            }
        }

        public static string Log_DeviceUserSetWasStarted {
            get {
                return ResourceManager.GetString("Log_DeviceUserSetWasStarted", resourceCulture);
            }
        }

        public static string Log_DisableDot1XCanceled {
            get {
                return ResourceManager.GetString("Log_DisableDot1XCanceled", resourceCulture);
            }
        }

        public static string Log_DisableDot1XFailed {
            get {
                return ResourceManager.GetString("Log_DisableDot1XFailed", resourceCulture);
            }
        }

        public static string Log_DisableDot1XStarted {
            get {
                return ResourceManager.GetString("Log_DisableDot1XStarted", resourceCulture);
            }
        }

        public static string Log_DisableDot1XSuccessful {
            get {
                return ResourceManager.GetString("Log_DisableDot1XSuccessful", resourceCulture);
            }
        }

        public static string Log_DisableDot1XWasStarted {
            get {
                return ResourceManager.GetString("Log_DisableDot1XWasStarted", resourceCulture);
            }
        }

        public static string Log_DisablingRemoteAccess {
            get {
                return ResourceManager.GetString("Log_DisablingRemoteAccess", resourceCulture);
            }
        }

        public static string Log_DiskAccessDenied {
            get {
                return ResourceManager.GetString("Log_DiskAccessDenied", resourceCulture);
            }
        }

        public static string Log_DiskFull {
            get {
                return ResourceManager.GetString("Log_DiskFull", resourceCulture);
            }
        }

        public static string Log_DiskNotFound {
            get {
                return ResourceManager.GetString("Log_DiskNotFound", resourceCulture);
            }
        }

        public static string Log_DoorEventDetectedOff {
            get {
                return ResourceManager.GetString("Log_DoorEventDetectedOff", resourceCulture);
            }
        }

        public static string Log_DoorEventDetectedOn {
            get {
                return ResourceManager.GetString("Log_DoorEventDetectedOn", resourceCulture);
            }
        }

        public static string Log_Dot1XSettingsUpdated {
            get {
                return ResourceManager.GetString("Log_Dot1XSettingsUpdated", resourceCulture);
            }
        }

        public static string Log_Dot1XSettingsWasUpdated {
            get {
                return ResourceManager.GetString("Log_Dot1XSettingsWasUpdated", resourceCulture);
            }
        }

        public static string Log_DownloadFirmwareStarted {
            get {
                return ResourceManager.GetString("Log_DownloadFirmwareStarted", resourceCulture);
            }
        }

        public static string Log_DownloadedFirmware {
            get {
                return ResourceManager.GetString("Log_DownloadedFirmware", resourceCulture);
            }
        }

        public static string Log_EnableDot1XCanceled {
            get {
                return ResourceManager.GetString("Log_EnableDot1XCanceled", resourceCulture);
            }
        }

        public static string Log_EnableDot1XFailed {
            get {
                return ResourceManager.GetString("Log_EnableDot1XFailed", resourceCulture);
            }
        }

        public static string Log_EnableDot1XStarted {
            get {
                return ResourceManager.GetString("Log_EnableDot1XStarted", resourceCulture);
            }
        }

        public static string Log_EnableDot1XSuccessful {
            get {
                return ResourceManager.GetString("Log_EnableDot1XSuccessful", resourceCulture);
            }
        }

        public static string Log_EnableDot1XWasStarted {
            get {
                return ResourceManager.GetString("Log_EnableDot1XWasStarted", resourceCulture);
            }
        }

        public static string Log_EnablingRemoteAccess {
            get {
                return ResourceManager.GetString("Log_EnablingRemoteAccess", resourceCulture);
            }
        }

        public static string Log_Error {
            get {
                return ResourceManager.GetString("Log_Error", resourceCulture);
            }
        }

        public static string Log_EstablishedConnectionToServer {
            get {
                return ResourceManager.GetString("Log_EstablishedConnectionToServer", resourceCulture);
            }
        }

        public static string Log_ExternalLiveStreamStarted {
            get {
                return ResourceManager.GetString("Log_ExternalLiveStreamStarted", resourceCulture);
            }
        }

        public static string Log_ExternalPlaybackStarted {
            get {
                return ResourceManager.GetString("Log_ExternalPlaybackStarted", resourceCulture);
            }
        }

        public static string Log_ExternalRecordingEdited {
            get {
                return ResourceManager.GetString("Log_ExternalRecordingEdited", resourceCulture);
            }
        }

        public static string Log_ExternalRecordingExport {
            get {
                return ResourceManager.GetString("Log_ExternalRecordingExport", resourceCulture);
            }
        }

        public static string Log_ExternalRecordingStarted {
            get {
                return ResourceManager.GetString("Log_ExternalRecordingStarted", resourceCulture);
            }
        }

        public static string Log_ExternalRecordingStopped {
            get {
                return ResourceManager.GetString("Log_ExternalRecordingStopped", resourceCulture);
            }
        }

        public static string Log_FactoryResetCanceled {
            get {
                return ResourceManager.GetString("Log_FactoryResetCanceled", resourceCulture);
            }
        }

        public static string Log_FactoryResetFailed {
            get {
                return ResourceManager.GetString("Log_FactoryResetFailed", resourceCulture);
            }
        }

        public static string Log_FactoryResetFinished {
            get {
                return ResourceManager.GetString("Log_FactoryResetFinished", resourceCulture);
            }
        }

        public static string Log_FactoryResetStarted {
            get {
                return ResourceManager.GetString("Log_FactoryResetStarted", resourceCulture);
            }
        }

        public static string Log_FactoryResetWasStarted {
            get {
                return ResourceManager.GetString("Log_FactoryResetWasStarted", resourceCulture);
            }
        }

        public static string Log_FailedLogOn {
            get {
                return ResourceManager.GetString("Log_FailedLogOn", resourceCulture);
            }
        }

        public static string Log_FirmwareDeleting {
            get {
                return ResourceManager.GetString("Log_FirmwareDeleting", resourceCulture);
            }
        }

        public static string Log_FirmwareDownloading {
            get {
                return ResourceManager.GetString("Log_FirmwareDownloading", resourceCulture);
            }
        }

        public static string Log_FirmwareExporting {
            get {
                return ResourceManager.GetString("Log_FirmwareExporting", resourceCulture);
            }
        }

        public static string Log_FirmwareImporting {
            get {
                return ResourceManager.GetString("Log_FirmwareImporting", resourceCulture);
            }
        }

        public static string Log_FirmwareListUpdated {
            get {
                return ResourceManager.GetString("Log_FirmwareListUpdated", resourceCulture);
            }
        }

        public static string Log_FirmwareUpdatesCheckIntervalChangedToEveryStartup {
            get {
                return ResourceManager.GetString("Log_FirmwareUpdatesCheckIntervalChangedToEveryStartup", resourceCulture);
            }
        }

        public static string Log_FirmwareUpdatesCheckIntervalChangedToNever {
            get {
                return ResourceManager.GetString("Log_FirmwareUpdatesCheckIntervalChangedToNever", resourceCulture);
            }
        }

        public static string Log_HealthMonitoringDisabled {
            get {
                return ResourceManager.GetString("Log_HealthMonitoringDisabled", resourceCulture);
            }
        }

        public static string Log_HealthMonitoringEnabled {
            get {
                return ResourceManager.GetString("Log_HealthMonitoringEnabled", resourceCulture);
            }
        }

        public static string Log_HttpRequestFailed {
            get {
                return ResourceManager.GetString("Log_HttpRequestFailed", resourceCulture);
            }
        }

        public static string Log_HttpRequestSucceeded {
            get {
                return ResourceManager.GetString("Log_HttpRequestSucceeded", resourceCulture);
            }
        }

        public static string Log_HttpsDisableCanceled {
            get {
                return ResourceManager.GetString("Log_HttpsDisableCanceled", resourceCulture);
            }
        }

        public static string Log_HttpsDisableFailed {
            get {
                return ResourceManager.GetString("Log_HttpsDisableFailed", resourceCulture);
            }
        }

        public static string Log_HttpsDisableStarted {
            get {
                return ResourceManager.GetString("Log_HttpsDisableStarted", resourceCulture);
            }
        }

        public static string Log_HttpsDisableSuccessful {
            get {
                return ResourceManager.GetString("Log_HttpsDisableSuccessful", resourceCulture);
            }
        }

        public static string Log_HttpsDisableWasStarted {
            get {
                return ResourceManager.GetString("Log_HttpsDisableWasStarted", resourceCulture);
            }
        }

        public static string Log_HttpsEnableCanceled {
            get {
                return ResourceManager.GetString("Log_HttpsEnableCanceled", resourceCulture);
            }
        }

        public static string Log_HttpsEnableFailed {
            get {
                return ResourceManager.GetString("Log_HttpsEnableFailed", resourceCulture);
            }
        }

        public static string Log_HttpsEnableStarted {
            get {
                return ResourceManager.GetString("Log_HttpsEnableStarted", resourceCulture);
            }
        }

        public static string Log_HttpsEnableSuccessful {
            get {
                return ResourceManager.GetString("Log_HttpsEnableSuccessful", resourceCulture);
            }
        }

        public static string Log_HttpsEnableWasStarted {
            get {
                return ResourceManager.GetString("Log_HttpsEnableWasStarted", resourceCulture);
            }
        }

        public static string Log_HttpsLostConnection {
            get {
                return ResourceManager.GetString("Log_HttpsLostConnection", resourceCulture);
            }
        }

        public static string Log_HttpsSettingsUpdated {
            get {
                return ResourceManager.GetString("Log_HttpsSettingsUpdated", resourceCulture);
            }
        }

        public static string Log_HttpsSettingsWasUpdated {
            get {
                return ResourceManager.GetString("Log_HttpsSettingsWasUpdated", resourceCulture);
            }
        }

        public static string Log_HttpsTriggerOff {
            get {
                return ResourceManager.GetString("Log_HttpsTriggerOff", resourceCulture);
            }
        }

        public static string Log_HttpsTriggerOn {
            get {
                return ResourceManager.GetString("Log_HttpsTriggerOn", resourceCulture);
            }
        }

        public static string Log_IOPortActive {
            get {
                return ResourceManager.GetString("Log_IOPortActive", resourceCulture);
            }
        }

        public static string Log_IOPortAdded {
            get {
                return ResourceManager.GetString("Log_IOPortAdded", resourceCulture);
            }
        }

        public static string Log_IOPortEdited {
            get {
                return ResourceManager.GetString("Log_IOPortEdited", resourceCulture);
            }
        }

        public static string Log_IOPortInactive {
            get {
                return ResourceManager.GetString("Log_IOPortInactive", resourceCulture);
            }
        }

        public static string Log_IOPortRemoved {
            get {
                return ResourceManager.GetString("Log_IOPortRemoved", resourceCulture);
            }
        }

        public static string Log_IOResetActive {
            get {
                return ResourceManager.GetString("Log_IOResetActive", resourceCulture);
            }
        }

        public static string Log_IOResetInactive {
            get {
                return ResourceManager.GetString("Log_IOResetInactive", resourceCulture);
            }
        }

        public static string Log_ImageSettingsChanged {
            get {
                return ResourceManager.GetString("Log_ImageSettingsChanged", resourceCulture);
            }
        }

        public static string Log_Info {
            get {
                return ResourceManager.GetString("Log_Info", resourceCulture);
            }
        }

        public static string Log_InstallCertificatesCanceled {
            get {
                return ResourceManager.GetString("Log_InstallCertificatesCanceled", resourceCulture);
            }
        }

        public static string Log_InstallCertificatesFailed {
            get {
                return ResourceManager.GetString("Log_InstallCertificatesFailed", resourceCulture);
            }
        }

        public static string Log_InstallCertificatesStarted {
            get {
                return ResourceManager.GetString("Log_InstallCertificatesStarted", resourceCulture);
            }
        }

        public static string Log_InstallCertificatesSuccessful {
            get {
                return ResourceManager.GetString("Log_InstallCertificatesSuccessful", resourceCulture);
            }
        }

        public static string Log_InstallCertificatesWasStarted {
            get {
                return ResourceManager.GetString("Log_InstallCertificatesWasStarted", resourceCulture);
            }
        }

        public static string Log_InstallationVerifierCancelled {
            get {
                return ResourceManager.GetString("Log_InstallationVerifierCancelled", resourceCulture);
            }
        }

        public static string Log_InstallationVerifierFailed {
            get {
                return ResourceManager.GetString("Log_InstallationVerifierFailed", resourceCulture);
            }
        }

        public static string Log_InstallationVerifierFinished {
            get {
                return ResourceManager.GetString("Log_InstallationVerifierFinished", resourceCulture);
            }
        }

        public static string Log_InstallationVerifierStarted {
            get {
                return ResourceManager.GetString("Log_InstallationVerifierStarted", resourceCulture);
            }
        }

        public static string Log_IntrudingDiskData {
            get {
                return ResourceManager.GetString("Log_IntrudingDiskData", resourceCulture);
            }
        }

        public static string Log_LicenseAdded {
            get {
                return ResourceManager.GetString("Log_LicenseAdded", resourceCulture);
            }
        }

        public static string Log_LicenseAddedGrace {
            get {
                return ResourceManager.GetString("Log_LicenseAddedGrace", resourceCulture);
            }
        }

        public static string Log_LicenseGraceConversion {
            get {
                return ResourceManager.GetString("Log_LicenseGraceConversion", resourceCulture);
            }
        }

        public static string Log_LicenseMode {
            get {
                return ResourceManager.GetString("Log_LicenseMode", resourceCulture);
            }
        }

        public static string Log_LicensedModeOption {
            get {
                return ResourceManager.GetString("Log_LicensedModeOption", resourceCulture);
            }
        }

        public static string Log_LiveStreamingStarted {
            get {
                return ResourceManager.GetString("Log_LiveStreamingStarted", resourceCulture);
            }
        }

        public static string Log_LiveStreamingStartedPrirorioApi {
            get {
                return ResourceManager.GetString("Log_LiveStreamingStartedPrirorioApi", resourceCulture);
            }
        }

        public static string Log_LiveStreamingStopped {
            get {
                return ResourceManager.GetString("Log_LiveStreamingStopped", resourceCulture);
            }
        }

        public static string Log_LiveViewSettingsEdited {
            get {
                return ResourceManager.GetString("Log_LiveViewSettingsEdited", resourceCulture);
            }
        }

        public static string Log_LocalSecurityDisabled {
            get {
                return ResourceManager.GetString("Log_LocalSecurityDisabled", resourceCulture);
            }
        }

        public static string Log_LocalSecurityEnabled {
            get {
                return ResourceManager.GetString("Log_LocalSecurityEnabled", resourceCulture);
            }
        }

        public static string Log_LogSearchPerformed {
            get {
                return ResourceManager.GetString("Log_LogSearchPerformed", resourceCulture);
            }
        }

        public static string Log_LostConnectionToServer {
            get {
                return ResourceManager.GetString("Log_LostConnectionToServer", resourceCulture);
            }
        }

        public static string Log_MailNotSent {
            get {
                return ResourceManager.GetString("Log_MailNotSent", resourceCulture);
            }
        }

        public static string Log_MailRetry {
            get {
                return ResourceManager.GetString("Log_MailRetry", resourceCulture);
            }
        }

        public static string Log_MailSent {
            get {
                return ResourceManager.GetString("Log_MailSent", resourceCulture);
            }
        }

        public static string Log_ManualButtonClicked {
            get {
                return ResourceManager.GetString("Log_ManualButtonClicked", resourceCulture);
            }
        }

        public static string Log_ManualButtonClickedNonExistent {
            get {
                return ResourceManager.GetString("Log_ManualButtonClickedNonExistent", resourceCulture);
            }
        }

        public static string Log_ManualButtonsUpdatedInMap {
            get {
                return ResourceManager.GetString("Log_ManualButtonsUpdatedInMap", resourceCulture);
            }
        }

        public static string Log_ManualOff {
            get {
                return ResourceManager.GetString("Log_ManualOff", resourceCulture);
            }
        }

        public static string Log_ManualOn {
            get {
                return ResourceManager.GetString("Log_ManualOn", resourceCulture);
            }
        }

        public static string Log_ManualRecordingEdited {
            get {
                return ResourceManager.GetString("Log_ManualRecordingEdited", resourceCulture);
            }
        }

        public static string Log_ManualRecordingStarted {
            get {
                return ResourceManager.GetString("Log_ManualRecordingStarted", resourceCulture);
            }
        }

        public static string Log_ManualRecordingStopped {
            get {
                return ResourceManager.GetString("Log_ManualRecordingStopped", resourceCulture);
            }
        }

        public static string Log_MasterCredentialsEdited {
            get {
                return ResourceManager.GetString("Log_MasterCredentialsEdited", resourceCulture);
            }
        }

        public static string Log_MaxNumberOfAutomaticRestorePointsChanged {
            get {
                return ResourceManager.GetString("Log_MaxNumberOfAutomaticRestorePointsChanged", resourceCulture);
            }
        }

        public static string Log_MediaProfilesEdited {
            get {
                return ResourceManager.GetString("Log_MediaProfilesEdited", resourceCulture);
            }
        }

        public static string Log_MotionDetectionEdited {
            get {
                return ResourceManager.GetString("Log_MotionDetectionEdited", resourceCulture);
            }
        }

        public static string Log_MotionDetectionInstalled {
            get {
                return ResourceManager.GetString("Log_MotionDetectionInstalled", resourceCulture);
            }
        }

        public static string Log_MotionDetectionOff {
            get {
                return ResourceManager.GetString("Log_MotionDetectionOff", resourceCulture);
            }
        }

        public static string Log_MotionDetectionOn {
            get {
                return ResourceManager.GetString("Log_MotionDetectionOn", resourceCulture);
            }
        }

        public static string Log_MotionDetectionWasInstalled {
            get {
                return ResourceManager.GetString("Log_MotionDetectionWasInstalled", resourceCulture);
            }
        }

        public static string Log_MotionWindowsNotFound {
            get {
                return ResourceManager.GetString("Log_MotionWindowsNotFound", resourceCulture);
            }
        }

        public static string Log_MyTelvonexCredentialsEdited {
            get {
                return ResourceManager.GetString("Log_MyTelvonexCredentialsEdited", resourceCulture);
            }
        }

        public static string Log_NightlyRestorePointCanceled {
            get {
                return ResourceManager.GetString("Log_NightlyRestorePointCanceled", resourceCulture);
            }
        }

        public static string Log_NightlyRestorePointFinished {
            get {
                return ResourceManager.GetString("Log_NightlyRestorePointFinished", resourceCulture);
            }
        }

        public static string Log_NightlyRestorePointNoChanges {
            get {
                return ResourceManager.GetString("Log_NightlyRestorePointNoChanges", resourceCulture);
            }
        }

        public static string Log_NightlyRestorePointStarted {
            get {
                return ResourceManager.GetString("Log_NightlyRestorePointStarted", resourceCulture);
            }
        }

        public static string Log_NightlyRestorePointsError {
            get {
                return ResourceManager.GetString("Log_NightlyRestorePointsError", resourceCulture);
            }
        }

        public static string Log_NoAutomaticRestorePointsRemoved {
            get {
                return ResourceManager.GetString("Log_NoAutomaticRestorePointsRemoved", resourceCulture);
            }
        }

        public static string Log_OutputActivated {
            get {
                return ResourceManager.GetString("Log_OutputActivated", resourceCulture);
            }
        }

        public static string Log_OutputInactivated {
            get {
                return ResourceManager.GetString("Log_OutputInactivated", resourceCulture);
            }
        }

        public static string Log_PlaybackChanged {
            get {
                return ResourceManager.GetString("Log_PlaybackChanged", resourceCulture);
            }
        }

        public static string Log_PlaybackStarted {
            get {
                return ResourceManager.GetString("Log_PlaybackStarted", resourceCulture);
            }
        }

        public static string Log_PlaybackStartedPrirorioApi {
            get {
                return ResourceManager.GetString("Log_PlaybackStartedPrirorioApi", resourceCulture);
            }
        }

        public static string Log_PlaybackStopped {
            get {
                return ResourceManager.GetString("Log_PlaybackStopped", resourceCulture);
            }
        }

        public static string Log_PtzCommandPerformed {
            get {
                return ResourceManager.GetString("Log_PtzCommandPerformed", resourceCulture);
            }
        }

        public static string Log_PtzPresetAdded {
            get {
                return ResourceManager.GetString("Log_PtzPresetAdded", resourceCulture);
            }
        }

        public static string Log_PtzPresetRemoved {
            get {
                return ResourceManager.GetString("Log_PtzPresetRemoved", resourceCulture);
            }
        }

        public static string Log_RecordingAudioFailure {
            get {
                return ResourceManager.GetString("Log_RecordingAudioFailure", resourceCulture);
            }
        }

        public static string Log_RecordingDirectoryAccessible {
            get {
                return ResourceManager.GetString("Log_RecordingDirectoryAccessible", resourceCulture);
            }
        }

        public static string Log_RecordingDirectoryInAccessible {
            get {
                return ResourceManager.GetString("Log_RecordingDirectoryInAccessible", resourceCulture);
            }
        }

        public static string Log_RecordingExportAlreadyStarted {
            get {
                return ResourceManager.GetString("Log_RecordingExportAlreadyStarted", resourceCulture);
            }
        }

        public static string Log_RecordingExportCompleted {
            get {
                return ResourceManager.GetString("Log_RecordingExportCompleted", resourceCulture);
            }
        }

        public static string Log_RecordingExportCompletedNoRecordings {
            get {
                return ResourceManager.GetString("Log_RecordingExportCompletedNoRecordings", resourceCulture);
            }
        }

        public static string Log_RecordingExportConfigurationEdited {
            get {
                return ResourceManager.GetString("Log_RecordingExportConfigurationEdited", resourceCulture);
            }
        }

        public static string Log_RecordingExportDiskSpaceShortage {
            get {
                return ResourceManager.GetString("Log_RecordingExportDiskSpaceShortage", resourceCulture);
            }
        }

        public static string Log_RecordingExportFailed {
            get {
                return ResourceManager.GetString("Log_RecordingExportFailed", resourceCulture);
            }
        }

        public static string Log_RecordingExportStarted {
            get {
                return ResourceManager.GetString("Log_RecordingExportStarted", resourceCulture);
            }
        }

        public static string Log_RecordingFailCameraAccess {
            get {
                return ResourceManager.GetString("Log_RecordingFailCameraAccess", resourceCulture);
            }
        }

        public static string Log_RecordingFailure {
            get {
                return ResourceManager.GetString("Log_RecordingFailure", resourceCulture);
            }
        }

        public static string Log_RecordingSearchPerformed {
            get {
                return ResourceManager.GetString("Log_RecordingSearchPerformed", resourceCulture);
            }
        }

        public static string Log_RecordingSearchPerformedPrirorioApi {
            get {
                return ResourceManager.GetString("Log_RecordingSearchPerformedPrirorioApi", resourceCulture);
            }
        }

        public static string Log_RecordingStarted {
            get {
                return ResourceManager.GetString("Log_RecordingStarted", resourceCulture);
            }
        }

        public static string Log_RecordingStopped {
            get {
                return ResourceManager.GetString("Log_RecordingStopped", resourceCulture);
            }
        }

        public static string Log_RecordingStorageSettingsEdited {
            get {
                return ResourceManager.GetString("Log_RecordingStorageSettingsEdited", resourceCulture);
            }
        }

        public static string Log_RecordingsExported {
            get {
                return ResourceManager.GetString("Log_RecordingsExported", resourceCulture);
            }
        }

        public static string Log_RemoteAccessConnectionStarted {
            get {
                return ResourceManager.GetString("Log_RemoteAccessConnectionStarted", resourceCulture);
            }
        }

        public static string Log_RemoteAccessDisabled {
            get {
                return ResourceManager.GetString("Log_RemoteAccessDisabled", resourceCulture);
            }
        }

        public static string Log_RemoteAccessDisabledEvent {
            get {
                return ResourceManager.GetString("Log_RemoteAccessDisabledEvent", resourceCulture);
            }
        }

        public static string Log_RemoteAccessDisablingFailed {
            get {
                return ResourceManager.GetString("Log_RemoteAccessDisablingFailed", resourceCulture);
            }
        }

        public static string Log_RemoteAccessEnabled {
            get {
                return ResourceManager.GetString("Log_RemoteAccessEnabled", resourceCulture);
            }
        }

        public static string Log_RemoteAccessEnabledEvent {
            get {
                return ResourceManager.GetString("Log_RemoteAccessEnabledEvent", resourceCulture);
            }
        }

        public static string Log_RemoteAccessEnabledFailed {
            get {
                return ResourceManager.GetString("Log_RemoteAccessEnabledFailed", resourceCulture);
            }
        }

        public static string Log_RemoteAccessPeerToPeerConnection {
            get {
                return ResourceManager.GetString("Log_RemoteAccessPeerToPeerConnection", resourceCulture);
            }
        }

        public static string Log_RemoteAccessPeerToPeerConnectionReuse {
            get {
                return ResourceManager.GetString("Log_RemoteAccessPeerToPeerConnectionReuse", resourceCulture);
            }
        }

        public static string Log_RemoteAccessRelayConnection {
            get {
                return ResourceManager.GetString("Log_RemoteAccessRelayConnection", resourceCulture);
            }
        }

        public static string Log_RemoteAccessRelayConnectionReuse {
            get {
                return ResourceManager.GetString("Log_RemoteAccessRelayConnectionReuse", resourceCulture);
            }
        }

        public static string Log_RemoveDeviceUserCanceled {
            get {
                return ResourceManager.GetString("Log_RemoveDeviceUserCanceled", resourceCulture);
            }
        }

        public static string Log_RemoveDeviceUserFailed {
            get {
                return ResourceManager.GetString("Log_RemoveDeviceUserFailed", resourceCulture);
            }
        }

        public static string Log_RemoveDeviceUserStarted {
            get {
                return ResourceManager.GetString("Log_RemoveDeviceUserStarted", resourceCulture);
            }
        }

        public static string Log_RemoveDeviceUserSuccess {
            get {
                return ResourceManager.GetString("Log_RemoveDeviceUserSuccess", resourceCulture);
            }
        }

        public static string Log_RemoveDeviceUserWasStarted {
            get {
                return ResourceManager.GetString("Log_RemoveDeviceUserWasStarted", resourceCulture);
            }
        }

        public static string Log_RenewCertificatesCommunicationError {
            get {
                return ResourceManager.GetString("Log_RenewCertificatesCommunicationError", resourceCulture);
            }
        }

        public static string Log_RenewCertificatesFailed {
            get {
                return ResourceManager.GetString("Log_RenewCertificatesFailed", resourceCulture);
            }
        }

        public static string Log_RenewCertificatesSuccesful {
            get {
                return ResourceManager.GetString("Log_RenewCertificatesSuccesful", resourceCulture);
            }
        }

        public static string Log_ReplaceDeviceCanceled {
            get {
                return ResourceManager.GetString("Log_ReplaceDeviceCanceled", resourceCulture);
            }
        }

        public static string Log_ReplaceDeviceError {
            get {
                return ResourceManager.GetString("Log_ReplaceDeviceError", resourceCulture);
            }
        }

        public static string Log_ReplaceDeviceFinished {
            get {
                return ResourceManager.GetString("Log_ReplaceDeviceFinished", resourceCulture);
            }
        }

        public static string Log_ReplaceDeviceStarted {
            get {
                return ResourceManager.GetString("Log_ReplaceDeviceStarted", resourceCulture);
            }
        }

        public static string Log_ReplaceDeviceWasStarted {
            get {
                return ResourceManager.GetString("Log_ReplaceDeviceWasStarted", resourceCulture);
            }
        }

        public static string Log_RestartDevice {
            get {
                return ResourceManager.GetString("Log_RestartDevice", resourceCulture);
            }
        }

        public static string Log_RestartDeviceCanceled {
            get {
                return ResourceManager.GetString("Log_RestartDeviceCanceled", resourceCulture);
            }
        }

        public static string Log_RestartDeviceError {
            get {
                return ResourceManager.GetString("Log_RestartDeviceError", resourceCulture);
            }
        }

        public static string Log_RestartDeviceFinished {
            get {
                return ResourceManager.GetString("Log_RestartDeviceFinished", resourceCulture);
            }
        }

        public static string Log_RestartDeviceStarted {
            get {
                return ResourceManager.GetString("Log_RestartDeviceStarted", resourceCulture);
            }
        }

        public static string Log_RestoreDevicesCanceled {
            get {
                return ResourceManager.GetString("Log_RestoreDevicesCanceled", resourceCulture);
            }
        }

        public static string Log_RestoreDevicesError {
            get {
                return ResourceManager.GetString("Log_RestoreDevicesError", resourceCulture);
            }
        }

        public static string Log_RestoreDevicesFinished {
            get {
                return ResourceManager.GetString("Log_RestoreDevicesFinished", resourceCulture);
            }
        }

        public static string Log_RestoreDevicesStarted {
            get {
                return ResourceManager.GetString("Log_RestoreDevicesStarted", resourceCulture);
            }
        }

        public static string Log_RestoreDevicesWasStarted {
            get {
                return ResourceManager.GetString("Log_RestoreDevicesWasStarted", resourceCulture);
            }
        }

        public static string Log_RetrieveDeviceConfiguration {
            get {
                return ResourceManager.GetString("Log_RetrieveDeviceConfiguration", resourceCulture);
            }
        }

        public static string Log_RuleCreated {
            get {
                return ResourceManager.GetString("Log_RuleCreated", resourceCulture);
            }
        }

        public static string Log_RuleDeleted {
            get {
                return ResourceManager.GetString("Log_RuleDeleted", resourceCulture);
            }
        }

        public static string Log_RuleEdited {
            get {
                return ResourceManager.GetString("Log_RuleEdited", resourceCulture);
            }
        }

        public static string Log_RuleNotExecutable {
            get {
                return ResourceManager.GetString("Log_RuleNotExecutable", resourceCulture);
            }
        }

        public static string Log_RuleStoppedUnexpectedly {
            get {
                return ResourceManager.GetString("Log_RuleStoppedUnexpectedly", resourceCulture);
            }
        }

        public static string Log_ScheduleCreated {
            get {
                return ResourceManager.GetString("Log_ScheduleCreated", resourceCulture);
            }
        }

        public static string Log_ScheduleDeleted {
            get {
                return ResourceManager.GetString("Log_ScheduleDeleted", resourceCulture);
            }
        }

        public static string Log_ScheduleEdited {
            get {
                return ResourceManager.GetString("Log_ScheduleEdited", resourceCulture);
            }
        }

        public static string Log_SentToExternalDecoder {
            get {
                return ResourceManager.GetString("Log_SentToExternalDecoder", resourceCulture);
            }
        }

        public static string Log_ServerAdded {
            get {
                return ResourceManager.GetString("Log_ServerAdded", resourceCulture);
            }
        }

        public static string Log_ServerRemoved {
            get {
                return ResourceManager.GetString("Log_ServerRemoved", resourceCulture);
            }
        }

        public static string Log_ServerStarted {
            get {
                return ResourceManager.GetString("Log_ServerStarted", resourceCulture);
            }
        }

        public static string Log_ServerStopped {
            get {
                return ResourceManager.GetString("Log_ServerStopped", resourceCulture);
            }
        }

        public static string Log_SetDateTime {
            get {
                return ResourceManager.GetString("Log_SetDateTime", resourceCulture);
            }
        }

        public static string Log_SetDateTimeCanceled {
            get {
                return ResourceManager.GetString("Log_SetDateTimeCanceled", resourceCulture);
            }
        }

        public static string Log_SetDateTimeEventLog {
            get {
                return ResourceManager.GetString("Log_SetDateTimeEventLog", resourceCulture);
            }
        }

        public static string Log_SetDateTimeFailed {
            get {
                return ResourceManager.GetString("Log_SetDateTimeFailed", resourceCulture);
            }
        }

        public static string Log_SetDateTimeStartedEventLog {
            get {
                return ResourceManager.GetString("Log_SetDateTimeStartedEventLog", resourceCulture);
            }
        }

        public static string Log_SetDeviceConfigurationCanceled {
            get {
                return ResourceManager.GetString("Log_SetDeviceConfigurationCanceled", resourceCulture);
            }
        }

        public static string Log_SetDeviceConfigurationError {
            get {
                return ResourceManager.GetString("Log_SetDeviceConfigurationError", resourceCulture);
            }
        }

        public static string Log_SetDeviceConfigurationStarted {
            get {
                return ResourceManager.GetString("Log_SetDeviceConfigurationStarted", resourceCulture);
            }
        }

        public static string Log_SetDeviceConfigurationSuccess {
            get {
                return ResourceManager.GetString("Log_SetDeviceConfigurationSuccess", resourceCulture);
            }
        }

        public static string Log_SetDeviceConfigurationWasStarted {
            get {
                return ResourceManager.GetString("Log_SetDeviceConfigurationWasStarted", resourceCulture);
            }
        }

        public static string Log_SetDevicePasswordFailed {
            get {
                return ResourceManager.GetString("Log_SetDevicePasswordFailed", resourceCulture);
            }
        }

        public static string Log_SetDevicePasswordStarted {
            get {
                return ResourceManager.GetString("Log_SetDevicePasswordStarted", resourceCulture);
            }
        }

        public static string Log_SetDevicePasswordSuccess {
            get {
                return ResourceManager.GetString("Log_SetDevicePasswordSuccess", resourceCulture);
            }
        }

        public static string Log_SmartSearchPerformed {
            get {
                return ResourceManager.GetString("Log_SmartSearchPerformed", resourceCulture);
            }
        }

        public static string Log_SmtpServersEdited {
            get {
                return ResourceManager.GetString("Log_SmtpServersEdited", resourceCulture);
            }
        }

        public static string Log_Snapshot {
            get {
                return ResourceManager.GetString("Log_Snapshot", resourceCulture);
            }
        }

        public static string Log_SnapshotPrirorioApi {
            get {
                return ResourceManager.GetString("Log_SnapshotPrirorioApi", resourceCulture);
            }
        }

        public static string Log_SoftwareUpgradeCheckIntervalChangedToEveryStartup {
            get {
                return ResourceManager.GetString("Log_SoftwareUpgradeCheckIntervalChangedToEveryStartup", resourceCulture);
            }
        }

        public static string Log_SoftwareUpgradeCheckIntervalChangedToNever {
            get {
                return ResourceManager.GetString("Log_SoftwareUpgradeCheckIntervalChangedToNever", resourceCulture);
            }
        }

        public static string Log_SoftwareUpgradeCheckPerformed {
            get {
                return ResourceManager.GetString("Log_SoftwareUpgradeCheckPerformed", resourceCulture);
            }
        }

        public static string Log_SpeakStarted {
            get {
                return ResourceManager.GetString("Log_SpeakStarted", resourceCulture);
            }
        }

        public static string Log_SpeakStopped {
            get {
                return ResourceManager.GetString("Log_SpeakStopped", resourceCulture);
            }
        }

        public static string Log_SystemAlarmAcknowledged {
            get {
                return ResourceManager.GetString("Log_SystemAlarmAcknowledged", resourceCulture);
            }
        }

        public static string Log_SystemDescriptionExported {
            get {
                return ResourceManager.GetString("Log_SystemDescriptionExported", resourceCulture);
            }
        }

        public static string Log_SystemEventTriggerOff {
            get {
                return ResourceManager.GetString("Log_SystemEventTriggerOff", resourceCulture);
            }
        }

        public static string Log_SystemEventTriggerOn {
            get {
                return ResourceManager.GetString("Log_SystemEventTriggerOn", resourceCulture);
            }
        }

        public static string Log_SystemEvent_Combined {
            get {
                return ResourceManager.GetString("Log_SystemEvent_Combined", resourceCulture);
            }
        }

        public static string Log_SystemEvent_DiskAccessDenied {
            get {
                return ResourceManager.GetString("Log_SystemEvent_DiskAccessDenied", resourceCulture);
            }
        }

        public static string Log_SystemEvent_DiskAccessDenied_With_Directory_Off {
            get {
                return ResourceManager.GetString("Log_SystemEvent_DiskAccessDenied_With_Directory_Off", resourceCulture);
            }
        }

        public static string Log_SystemEvent_DiskAccessDenied_With_Directory_On {
            get {
                return ResourceManager.GetString("Log_SystemEvent_DiskAccessDenied_With_Directory_On", resourceCulture);
            }
        }

        public static string Log_SystemEvent_DiskFull {
            get {
                return ResourceManager.GetString("Log_SystemEvent_DiskFull", resourceCulture);
            }
        }

        public static string Log_SystemEvent_LostConnection {
            get {
                return ResourceManager.GetString("Log_SystemEvent_LostConnection", resourceCulture);
            }
        }

        public static string Log_SystemEvent_RecordingAudioError {
            get {
                return ResourceManager.GetString("Log_SystemEvent_RecordingAudioError", resourceCulture);
            }
        }

        public static string Log_SystemEvent_RecordingError {
            get {
                return ResourceManager.GetString("Log_SystemEvent_RecordingError", resourceCulture);
            }
        }

        public static string Log_SystemEvent_Unknown {
            get {
                return ResourceManager.GetString("Log_SystemEvent_Unknown", resourceCulture);
            }
        }

        public static string Log_SystemReportGenerated {
            get {
                return ResourceManager.GetString("Log_SystemReportGenerated", resourceCulture);
            }
        }

        public static string Log_SystemSettingsEdited {
            get {
                return ResourceManager.GetString("Log_SystemSettingsEdited", resourceCulture);
            }
        }

        public static string Log_TamperingDetectedOff {
            get {
                return ResourceManager.GetString("Log_TamperingDetectedOff", resourceCulture);
            }
        }

        public static string Log_TamperingDetectedOn {
            get {
                return ResourceManager.GetString("Log_TamperingDetectedOn", resourceCulture);
            }
        }

        public static string Log_TriggerNotStarted {
            get {
                return ResourceManager.GetString("Log_TriggerNotStarted", resourceCulture);
            }
        }

        public static string Log_TriggerNotStopped {
            get {
                return ResourceManager.GetString("Log_TriggerNotStopped", resourceCulture);
            }
        }

        public static string Log_UnspecifiedEnd {
            get {
                return ResourceManager.GetString("Log_UnspecifiedEnd", resourceCulture);
            }
        }

        public static string Log_UnspecifiedStart {
            get {
                return ResourceManager.GetString("Log_UnspecifiedStart", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsAutomaticDisabled {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsAutomaticDisabled", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsAutomaticEnabled {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsAutomaticEnabled", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsCancelOnErrorDisabled {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsCancelOnErrorDisabled", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsCancelOnErrorEnabled {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsCancelOnErrorEnabled", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsExecutionOrderParallell {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsExecutionOrderParallell", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsExecutionOrderSequence {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsExecutionOrderSequence", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsOnlineModeDisabled {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsOnlineModeDisabled", resourceCulture);
            }
        }

        public static string Log_UpgradeFirmwareSettingsOnlineModeEnabled {
            get {
                return ResourceManager.GetString("Log_UpgradeFirmwareSettingsOnlineModeEnabled", resourceCulture);
            }
        }

        public static string Log_UserAccessRightsEdited {
            get {
                return ResourceManager.GetString("Log_UserAccessRightsEdited", resourceCulture);
            }
        }

        public static string Log_UserAdded {
            get {
                return ResourceManager.GetString("Log_UserAdded", resourceCulture);
            }
        }

        public static string Log_UserDataEdited {
            get {
                return ResourceManager.GetString("Log_UserDataEdited", resourceCulture);
            }
        }

        public static string Log_UserLoggedOff {
            get {
                return ResourceManager.GetString("Log_UserLoggedOff", resourceCulture);
            }
        }

        public static string Log_UserLoggedOn {
            get {
                return ResourceManager.GetString("Log_UserLoggedOn", resourceCulture);
            }
        }

        public static string Log_UserRemoved {
            get {
                return ResourceManager.GetString("Log_UserRemoved", resourceCulture);
            }
        }

        public static string Log_ViewCreated {
            get {
                return ResourceManager.GetString("Log_ViewCreated", resourceCulture);
            }
        }

        public static string Log_ViewDeleted {
            get {
                return ResourceManager.GetString("Log_ViewDeleted", resourceCulture);
            }
        }

        public static string Log_ViewEdited {
            get {
                return ResourceManager.GetString("Log_ViewEdited", resourceCulture);
            }
        }

        public static string Log_ViewMoved {
            get {
                return ResourceManager.GetString("Log_ViewMoved", resourceCulture);
            }
        }

        public static string LongRunningJob_Cancel_Title {
            get {
                return ResourceManager.GetString("LongRunningJob_Cancel_Title", resourceCulture);
            }
        }

        public static string MainMenuViewModel_ADMHelp {
            get {
                return ResourceManager.GetString("MainMenuViewModel_ADMHelp", resourceCulture);
            }
        }

        public static string ManageLicenseDialogProgressBar_CheckOnlineStatusMessage {
            get {
                return ResourceManager.GetString("ManageLicenseDialogProgressBar_CheckOnlineStatusMessage", resourceCulture);
            }
        }

        public static string ManageLicenseDialogProgressBar_CheckOnlineStatusTitle {
            get {
                return ResourceManager.GetString("ManageLicenseDialogProgressBar_CheckOnlineStatusTitle", resourceCulture);
            }
        }

        public static string ManageLicenseDialogViewModel_HandleServerException_Header {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_HandleServerException_Header", resourceCulture);
            }
        }

        public static string ManageLicenseDialogViewModel_HandleServerException_Message {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_HandleServerException_Message", resourceCulture);
            }
        }

        public static string ManageLicenseDialogViewModel_LicenseDialogTitle {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_LicenseDialogTitle", resourceCulture);
            }
        }

        public static string ManageLicenseDialogViewModel_PribeVo_Core {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_PribeVo_Core", resourceCulture);
            }
        }

        public static string ManageLicenseDialogViewModel_PribeVo_Universal {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_PribeVo_Universal", resourceCulture);
            }
        }

        public static string ManualRecordingTriggerDescription {
            get {
                return ResourceManager.GetString("ManualRecordingTriggerDescription", resourceCulture);
            }
        }

        public static string MapViewFrameDialog_AddTitle {
            get {
                return ResourceManager.GetString("MapViewFrameDialog_AddTitle", resourceCulture);
            }
        }

        public static string MapViewFrameDialog_EditTitle {
            get {
                return ResourceManager.GetString("MapViewFrameDialog_EditTitle", resourceCulture);
            }
        }

        public static string MapViewFrameDialog_NoMapSelected {
            get {
                return ResourceManager.GetString("MapViewFrameDialog_NoMapSelected", resourceCulture);
            }
        }

        public static string MapView_ItemAlreadyPresent {
            get {
                return ResourceManager.GetString("MapView_ItemAlreadyPresent", resourceCulture);
            }
        }

        public static string MapView_ItemEmpty {
            get {
                return ResourceManager.GetString("MapView_ItemEmpty", resourceCulture);
            }
        }

        public static string MediaProfiles_VideoFormatToStringConverter_None {
            get {
                return ResourceManager.GetString("MediaProfiles_VideoFormatToStringConverter_None", resourceCulture);
            }
        }

        public static string MediaProfiles_VideoFormatToStringConverter_Unknown {
            get {
                return ResourceManager.GetString("MediaProfiles_VideoFormatToStringConverter_Unknown", resourceCulture);
            }
        }

        public static string Metadata {
            get {
                return ResourceManager.GetString("Metadata", resourceCulture);
            }
        }

        public static string MissingPart {
            get {
                return ResourceManager.GetString("MissingPart", resourceCulture);
            }
        }

        public static string MotionDetectionSettings_OnlySingleCamera {
            get {
                return ResourceManager.GetString("MotionDetectionSettings_OnlySingleCamera", resourceCulture);
            }
        }

        public static string MotionDetection_Title {
            get {
                return ResourceManager.GetString("MotionDetection_Title", resourceCulture);
            }
        }

        public static string MoveView_NoAccessToFolder {
            get {
                return ResourceManager.GetString("MoveView_NoAccessToFolder", resourceCulture);
            }
        }

        public static string MoveView_Title {
            get {
                return ResourceManager.GetString("MoveView_Title", resourceCulture);
            }
        }

        public static string MyTelvonexAccountDialog_Info {
            get {
                return ResourceManager.GetString("MyTelvonexAccountDialog_Info", resourceCulture);
            }
        }

        public static string MyTelvonexAccountDialog_Info_UpgradeFirmware {
            get {
                return ResourceManager.GetString("MyTelvonexAccountDialog_Info_UpgradeFirmware", resourceCulture);
            }
        }

        public static string MyTelvonexAccountDialog_Title {
            get {
                return ResourceManager.GetString("MyTelvonexAccountDialog_Title", resourceCulture);
            }
        }

        public static string MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit {
            get {
                return ResourceManager.GetString("MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit", resourceCulture);
            }
        }

        public static string MyTelvonex_CredentialsError {
            get {
                return ResourceManager.GetString("MyTelvonex_CredentialsError", resourceCulture);
            }
        }

        public static string MyTelvonex_Failed {
            get {
                return ResourceManager.GetString("MyTelvonex_Failed", resourceCulture);
            }
        }

        public static string MyTelvonex_Failed_Get {
            get {
                return ResourceManager.GetString("MyTelvonex_Failed_Get", resourceCulture);
            }
        }

        public static string MyTelvonex_Failed_Set {
            get {
                return ResourceManager.GetString("MyTelvonex_Failed_Set", resourceCulture);
            }
        }

        public static string MyTelvonex_Get {
            get {
                return ResourceManager.GetString("MyTelvonex_Get", resourceCulture);
            }
        }

        public static string MyTelvonex_InvalidCredentials {
            get {
                return ResourceManager.GetString("MyTelvonex_InvalidCredentials", resourceCulture);
            }
        }

        public static string MyTelvonex_NoContact {
            get {
                return ResourceManager.GetString("MyTelvonex_NoContact", resourceCulture);
            }
        }

        public static string MyTelvonex_Set {
            get {
                return ResourceManager.GetString("MyTelvonex_Set", resourceCulture);
            }
        }

        public static string MyTelvonex_Title {
            get {
                return ResourceManager.GetString("MyTelvonex_Title", resourceCulture);
            }
        }

        public static string Navigation_ToolTip_0_in_1 {
            get {
                return ResourceManager.GetString("Navigation_ToolTip_0_in_1", resourceCulture);
            }
        }

        public static string NewProgramVersionAvailable {
            get {
                return ResourceManager.GetString("NewProgramVersionAvailable", resourceCulture);
            }
        }

        public static string NewSoftwareVersionAvailable {
            get {
                return ResourceManager.GetString("NewSoftwareVersionAvailable", resourceCulture);
            }
        }

        public static string NewTabItem_LicensePlate {
            get {
                return ResourceManager.GetString("NewTabItem_LicensePlate", resourceCulture);
            }
        }

        public static string NewTabItem_NewTabItem_Event_Logs {
            get {
                return ResourceManager.GetString("NewTabItem_NewTabItem_Event_Logs", resourceCulture);
            }
        }

        public static string NewTabItem_OpenViews {
            get {
                return ResourceManager.GetString("NewTabItem_OpenViews", resourceCulture);
            }
        }

        public static string NewVersionAlertDialogViewModel_DontShowAgainUntil {
            get {
                return ResourceManager.GetString("NewVersionAlertDialogViewModel_DontShowAgainUntil", resourceCulture);
            }
        }

        public static string NewVersionAlertDialogViewModel_NewVersionAvailable {
            get {
                return ResourceManager.GetString("NewVersionAlertDialogViewModel_NewVersionAvailable", resourceCulture);
            }
        }

        public static string NewVersionAlertDialogViewModel_NewVersionCanBeDownloadedAt {
            get {
                return ResourceManager.GetString("NewVersionAlertDialogViewModel_NewVersionCanBeDownloadedAt", resourceCulture);
            }
        }

        public static string NewVersionAlertDialogViewModel_YouAreCurrentlyRunningVersion {
            get {
                return ResourceManager.GetString("NewVersionAlertDialogViewModel_YouAreCurrentlyRunningVersion", resourceCulture);
            }
        }

        public static string New_schedule {
            get {
                return ResourceManager.GetString("New_schedule", resourceCulture);
            }
        }

        public static string NoPermissionToDeleteOneOrMoreViews {
            get {
                return ResourceManager.GetString("NoPermissionToDeleteOneOrMoreViews", resourceCulture);
            }
        }

        public static string NoPermissionToDeleteView {
            get {
                return ResourceManager.GetString("NoPermissionToDeleteView", resourceCulture);
            }
        }

        public static string NoPermissionToEditFolder {
            get {
                return ResourceManager.GetString("NoPermissionToEditFolder", resourceCulture);
            }
        }

        public static string NoRecordingsSelected {
            get {
                return ResourceManager.GetString("NoRecordingsSelected", resourceCulture);
            }
        }

        public static string No_PribeVo_Pro_Update_Text {
            get {
                return ResourceManager.GetString("No_PribeVo_Pro_Update_Text", resourceCulture);
            }
        }

        public static string No_PribeVo_Update_Text {
            get {
                return ResourceManager.GetString("No_PribeVo_Update_Text", resourceCulture);
            }
        }

        public static string ObjectInAreaDetection_Description {
            get {
                return ResourceManager.GetString("ObjectInAreaDetection_Description", resourceCulture);
            }
        }

        public static string ObjectInAreaTrigger_Description_MissingInformation {
            get {
                return ResourceManager.GetString("ObjectInAreaTrigger_Description_MissingInformation", resourceCulture);
            }
        }

        public static string OfflineRegistrationDialogViewModel_WriteFileToDisk {
            get {
                return ResourceManager.GetString("OfflineRegistrationDialogViewModel_WriteFileToDisk", resourceCulture);
            }
        }

        public static string OfflineRegistrationDialogViewModel_WriteFileToDiskFailed {
            get {
                return ResourceManager.GetString("OfflineRegistrationDialogViewModel_WriteFileToDiskFailed", resourceCulture);
            }
        }

        public static string OpenProductHomepageError {
            get {
                return ResourceManager.GetString("OpenProductHomepageError", resourceCulture);
            }
        }

        public static string OverrideDialog_ClearAll {
            get {
                return ResourceManager.GetString("OverrideDialog_ClearAll", resourceCulture);
            }
        }

        public static string OverrideDialog_ClearAll_Confirm {
            get {
                return ResourceManager.GetString("OverrideDialog_ClearAll_Confirm", resourceCulture);
            }
        }

        public static string PasswordWarning_Camera_MessageText {
            get {
                return ResourceManager.GetString("PasswordWarning_Camera_MessageText", resourceCulture);
            }
        }

        public static string PasswordWarning_Camera_MessageTitle {
            get {
                return ResourceManager.GetString("PasswordWarning_Camera_MessageTitle", resourceCulture);
            }
        }

        public static string PasswordWarning_Device_MessageText {
            get {
                return ResourceManager.GetString("PasswordWarning_Device_MessageText", resourceCulture);
            }
        }

        public static string PasswordWarning_Device_MessageTitle {
            get {
                return ResourceManager.GetString("PasswordWarning_Device_MessageTitle", resourceCulture);
            }
        }

        public static string PlayList {
            get {
                return ResourceManager.GetString("PlayList", resourceCulture);
            }
        }

        public static string PlaybackTitle {
            get {
                return ResourceManager.GetString("PlaybackTitle", resourceCulture);
            }
        }

        public static string Playback_NoPermission {
            get {
                return ResourceManager.GetString("Playback_NoPermission", resourceCulture);
            }
        }

        public static string Playback_OnlyNPlayback {
            get {
                return ResourceManager.GetString("Playback_OnlyNPlayback", resourceCulture);
            }
        }

        public static string PluginInstallDialogViewModel_PluginFiles {
            get {
                return ResourceManager.GetString("PluginInstallDialogViewModel_PluginFiles", resourceCulture);
            }
        }

        public static string PluginInstallDialogViewModel_SelectPluginFileTitle {
            get {
                return ResourceManager.GetString("PluginInstallDialogViewModel_SelectPluginFileTitle", resourceCulture);
            }
        }

        public static string PluginInstallDialog_Error {
            get {
                return ResourceManager.GetString("PluginInstallDialog_Error", resourceCulture);
            }
        }

        public static string PluginInstallDialog_Header {
            get {
                return ResourceManager.GetString("PluginInstallDialog_Header", resourceCulture);
            }
        }

        public static string PluginNavigationViewModel_PluginViews {
            get {
                return ResourceManager.GetString("PluginNavigationViewModel_PluginViews", resourceCulture);
            }
        }

        public static string PluginStatus_Adding {
            get {
                return ResourceManager.GetString("PluginStatus_Adding", resourceCulture);
            }
        }

        public static string PluginStatus_Corrupted {
            get {
                return ResourceManager.GetString("PluginStatus_Corrupted", resourceCulture);
            }
        }

        public static string PluginStatus_Removed {
            get {
                return ResourceManager.GetString("PluginStatus_Removed", resourceCulture);
            }
        }

        public static string PluginStatus_Removing {
            get {
                return ResourceManager.GetString("PluginStatus_Removing", resourceCulture);
            }
        }

        public static string PluginStatus_Running {
            get {
                return ResourceManager.GetString("PluginStatus_Running", resourceCulture);
            }
        }

        public static string PluginStatus_Starting {
            get {
                return ResourceManager.GetString("PluginStatus_Starting", resourceCulture);
            }
        }

        public static string PluginStatus_Stopping {
            get {
                return ResourceManager.GetString("PluginStatus_Stopping", resourceCulture);
            }
        }

        public static string PluginStatus_Updating {
            get {
                return ResourceManager.GetString("PluginStatus_Updating", resourceCulture);
            }
        }

        public static string PluginUpdateDialog_Error {
            get {
                return ResourceManager.GetString("PluginUpdateDialog_Error", resourceCulture);
            }
        }

        public static string PluginUpdateDialog_Header {
            get {
                return ResourceManager.GetString("PluginUpdateDialog_Header", resourceCulture);
            }
        }

        public static string Plugins {
            get {
                return ResourceManager.GetString("Plugins", resourceCulture);
            }
        }

        public static string PribeVoManualUpdateCheck {
            get {
                return ResourceManager.GetString("PribeVoManualUpdateCheck", resourceCulture);
            }
        }

        public static string PribeVoManualUpdateCheck_Pro {
            get {
                return ResourceManager.GetString("PribeVoManualUpdateCheck_Pro", resourceCulture);
            }
        }

        public static string PribeVo_Update {
            get {
                return ResourceManager.GetString("PribeVo_Update", resourceCulture);
            }
        }

        public static string PribeVo_Update_Message {
            get {
                return ResourceManager.GetString("PribeVo_Update_Message", resourceCulture);
            }
        }

        public static string PribeVo_Update_Message_Pro {
            get {
                return ResourceManager.GetString("PribeVo_Update_Message_Pro", resourceCulture);
            }
        }

        public static string PribeVo_Update_Pro {
            get {
                return ResourceManager.GetString("PribeVo_Update_Pro", resourceCulture);
            }
        }

        public static string PrivilegeDialog_AdvancedMode {
            get {
                return ResourceManager.GetString("PrivilegeDialog_AdvancedMode", resourceCulture);
            }
        }

        public static string PrivilegeDialog_SimpleMode {
            get {
                return ResourceManager.GetString("PrivilegeDialog_SimpleMode", resourceCulture);
            }
        }

        public static string ProgramUpgradeCheck_ToolTip {
            get {
                return ResourceManager.GetString("ProgramUpgradeCheck_ToolTip", resourceCulture);
            }
        }

        public static string ProgramUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction {
            get {
                return ResourceManager.GetString("ProgramUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction", resourceCulture);
            }
        }

        public static string ProgramUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime {
            get {
                return ResourceManager.GetString("ProgramUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime", resourceCulture);
            }
        }

        public static string ProgramUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed {
            get {
                return ResourceManager.GetString("ProgramUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed", resourceCulture);
            }
        }

        public static string ProgramUpgradeCheckerSettings_Retrieving_Failed {
            get {
                return ResourceManager.GetString("ProgramUpgradeCheckerSettings_Retrieving_Failed", resourceCulture);
            }
        }

        public static string ProgramUpgradeCheckerSettings_Retrieving_Message {
            get {
                return ResourceManager.GetString("ProgramUpgradeCheckerSettings_Retrieving_Message", resourceCulture);
            }
        }

        public static string ProgramUpgradeCheckerSettings_SettingFailed {
            get {
                return ResourceManager.GetString("ProgramUpgradeCheckerSettings_SettingFailed", resourceCulture);
            }
        }

        public static string ProgramUpgradeChecker_EveryStartUp {
            get {
                return ResourceManager.GetString("ProgramUpgradeChecker_EveryStartUp", resourceCulture);
            }
        }

        public static string ProgramUpgradeChecker_Never {
            get {
                return ResourceManager.GetString("ProgramUpgradeChecker_Never", resourceCulture);
            }
        }

        public static string ProgramUpgradeChecker_Title {
            get {
                return ResourceManager.GetString("ProgramUpgradeChecker_Title", resourceCulture);
            }
        }

        public static string ProgressErrorMessage_CommunicationError {
            get {
                return ResourceManager.GetString("ProgressErrorMessage_CommunicationError", resourceCulture);
            }
        }

        public static string Quality_Automatic {
            get {
                return ResourceManager.GetString("Quality_Automatic", resourceCulture);
            }
        }

        public static string RamEncryptionValidatePassword_FailedToVerify {
            get {
                return ResourceManager.GetString("RamEncryptionValidatePassword_FailedToVerify", resourceCulture);
            }
        }

        public static string RamEncryptionValidatePassword_NotValid {
            get {
                return ResourceManager.GetString("RamEncryptionValidatePassword_NotValid", resourceCulture);
            }
        }

        public static string RamEncryptionValidatePassword_PasswordErrorTitle {
            get {
                return ResourceManager.GetString("RamEncryptionValidatePassword_PasswordErrorTitle", resourceCulture);
            }
        }

        public static string RamEncryptionValidatePassword_PasswordsDontMatch {
            get {
                return ResourceManager.GetString("RamEncryptionValidatePassword_PasswordsDontMatch", resourceCulture);
            }
        }

        public static string ReadyToInstallControlViewModel_NoDevices_Title {
            get {
                return ResourceManager.GetString("ReadyToInstallControlViewModel_NoDevices_Title", resourceCulture);
            }
        }

        public static string ReadyToInstallControlViewModel_Title {
            get {
                return ResourceManager.GetString("ReadyToInstallControlViewModel_Title", resourceCulture);
            }
        }

        public static string RecordingSearchTitle {
            get {
                return ResourceManager.GetString("RecordingSearchTitle", resourceCulture);
            }
        }

        public static string RecordingSearch_OverlappingDateTimeInterval {
            get {
                return ResourceManager.GetString("RecordingSearch_OverlappingDateTimeInterval", resourceCulture);
            }
        }

        public static string RecordingSearch_SearchError {
            get {
                return ResourceManager.GetString("RecordingSearch_SearchError", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_DiskAlreadyAdded {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_DiskAlreadyAdded", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_DiskFull {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_DiskFull", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_DiskOK {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_DiskOK", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_DiskUnavailable {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_DiskUnavailable", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_Failed_DiskAccessPermissions {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_DiskAccessPermissions", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_Failed_DiskNotAccessible {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_DiskNotAccessible", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_Failed_GetDiskInfo {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_GetDiskInfo", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_Failed_RemoveDiskCameraReference {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_RemoveDiskCameraReference", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_Failed_Update {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_Update", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_GetDiskInfo {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_GetDiskInfo", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_RemoveDisk_Progress {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_RemoveDisk_Progress", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_RemoveDisk_Title {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_RemoveDisk_Title", resourceCulture);
            }
        }

        public static string RecordingStorageSettings_Warning_RemoveDiskWithRecordings {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Warning_RemoveDiskWithRecordings", resourceCulture);
            }
        }

        public static string RecordingStorage_Failed_NasCancellation {
            get {
                return ResourceManager.GetString("RecordingStorage_Failed_NasCancellation", resourceCulture);
            }
        }

        public static string Recording_Unauthorized_Access {
            get {
                return ResourceManager.GetString("Recording_Unauthorized_Access", resourceCulture);
            }
        }

        public static string RegisterActivateFormDialog_WebPage_Error_Message {
            get {
                return ResourceManager.GetString("RegisterActivateFormDialog_WebPage_Error_Message", resourceCulture);
            }
        }

        public static string RegisterActivateFormDialog_WebPage_Error_Title {
            get {
                return ResourceManager.GetString("RegisterActivateFormDialog_WebPage_Error_Title", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_CurrentSettingsProgress {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_CurrentSettingsProgress", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_DisableFailed {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_DisableFailed", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_DisableProgress {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_DisableProgress", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_EnableFailed {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_EnableFailed", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_EnableProgress {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_EnableProgress", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_ExpiredSession {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_ExpiredSession", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_InvalidCredentials {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_InvalidCredentials", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_MyTelvonexAccountHasChanged {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_MyTelvonexAccountHasChanged", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_MyTelvonexAccount_CannotChange {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_MyTelvonexAccount_CannotChange", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_NoContact {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_NoContact", resourceCulture);
            }
        }

        public static string RemoteAccessDialog_NoContact_Pro {
            get {
                return ResourceManager.GetString("RemoteAccessDialog_NoContact_Pro", resourceCulture);
            }
        }

        public static string RemoteAccessUsageStatusViewModel_GB {
            get {
                return ResourceManager.GetString("RemoteAccessUsageStatusViewModel_GB", resourceCulture);
            }
        }

        public static string RemoteAccessUsageStatusViewModel_Overage {
            get {
                return ResourceManager.GetString("RemoteAccessUsageStatusViewModel_Overage", resourceCulture);
            }
        }

        public static string RemoteAccessUsageStatusViewModel_Unlimited_data {
            get {
                return ResourceManager.GetString("RemoteAccessUsageStatusViewModel_Unlimited_data", resourceCulture);
            }
        }

        public static string RemoveCommand_Warning_Untag {
            get {
                return ResourceManager.GetString("RemoveCommand_Warning_Untag", resourceCulture);
            }
        }

        public static string RemoveScheduleException {
            get {
                return ResourceManager.GetString("RemoveScheduleException", resourceCulture);
            }
        }

        public static string RemoveServerCommand_CanNotRemovePrimaryServer {
            get {
                return ResourceManager.GetString("RemoveServerCommand_CanNotRemovePrimaryServer", resourceCulture);
            }
        }

        public static string RemoveServerCommand_Confirm_Multi {
            get {
                return ResourceManager.GetString("RemoveServerCommand_Confirm_Multi", resourceCulture);
            }
        }

        public static string RemoveServerCommand_Confirm_Single {
            get {
                return ResourceManager.GetString("RemoveServerCommand_Confirm_Single", resourceCulture);
            }
        }

        public static string RemoveServerCommand_Description {
            get {
                return ResourceManager.GetString("RemoveServerCommand_Description", resourceCulture);
            }
        }

        public static string RemoveServerCommand_Failed {
            get {
                return ResourceManager.GetString("RemoveServerCommand_Failed", resourceCulture);
            }
        }

        public static string RemoveServerCommand_Title {
            get {
                return ResourceManager.GetString("RemoveServerCommand_Title", resourceCulture);
            }
        }

        public static string ReplaceDeviceControlViewModel_DeviceNotReplaced {
            get {
                return ResourceManager.GetString("ReplaceDeviceControlViewModel_DeviceNotReplaced", resourceCulture);
            }
        }

        public static string ReplaceDeviceControlViewModel_DeviceReplaced {
            get {
                return ResourceManager.GetString("ReplaceDeviceControlViewModel_DeviceReplaced", resourceCulture);
            }
        }

        public static string ReplaceDevice_Failed {
            get {
                return ResourceManager.GetString("ReplaceDevice_Failed", resourceCulture);
            }
        }

        public static string ReplaceDevice_FailedToRetrieveLatestRestorePoint {
            get {
                return ResourceManager.GetString("ReplaceDevice_FailedToRetrieveLatestRestorePoint", resourceCulture);
            }
        }

        public static string ReplaceDevice_NeedTwoDevices {
            get {
                return ResourceManager.GetString("ReplaceDevice_NeedTwoDevices", resourceCulture);
            }
        }

        public static string ReplaceDevice_NoRestorePoints {
            get {
                return ResourceManager.GetString("ReplaceDevice_NoRestorePoints", resourceCulture);
            }
        }

        public static string ReplaceDevice_NoSuitableReplacements {
            get {
                return ResourceManager.GetString("ReplaceDevice_NoSuitableReplacements", resourceCulture);
            }
        }

        public static string ReplaceDevice_NoSuitableSource {
            get {
                return ResourceManager.GetString("ReplaceDevice_NoSuitableSource", resourceCulture);
            }
        }

        public static string ReplaceDevice_Replacing {
            get {
                return ResourceManager.GetString("ReplaceDevice_Replacing", resourceCulture);
            }
        }

        public static string ReplaceDevice_RetrievingLatestRestorePoint {
            get {
                return ResourceManager.GetString("ReplaceDevice_RetrievingLatestRestorePoint", resourceCulture);
            }
        }

        public static string ReplaceDevice_Title {
            get {
                return ResourceManager.GetString("ReplaceDevice_Title", resourceCulture);
            }
        }

        public static string ReplaceWizard_ModelFirmwareWarningMessage_Device {
            get {
                return ResourceManager.GetString("ReplaceWizard_ModelFirmwareWarningMessage_Device", resourceCulture);
            }
        }

        public static string ReplaceWizard_SelectConfiguration_Title {
            get {
                return ResourceManager.GetString("ReplaceWizard_SelectConfiguration_Title", resourceCulture);
            }
        }

        public static string ReplaceWizard_SelectDevices_SelectDevice {
            get {
                return ResourceManager.GetString("ReplaceWizard_SelectDevices_SelectDevice", resourceCulture);
            }
        }

        public static string ReplaceWizard_SelectDevices_Title {
            get {
                return ResourceManager.GetString("ReplaceWizard_SelectDevices_Title", resourceCulture);
            }
        }

        public static string ReplaceWizard_SelectSourceDevice_Title {
            get {
                return ResourceManager.GetString("ReplaceWizard_SelectSourceDevice_Title", resourceCulture);
            }
        }

        public static string ReplaceWizard_SelectTargetDevice_Title {
            get {
                return ResourceManager.GetString("ReplaceWizard_SelectTargetDevice_Title", resourceCulture);
            }
        }

        public static string RestoreDeviceCommand_FailedToRetrieveRestorePoints {
            get {
                return ResourceManager.GetString("RestoreDeviceCommand_FailedToRetrieveRestorePoints", resourceCulture);
            }
        }

        public static string RestoreDeviceCommand_NoRestorePointsMessage {
            get {
                return ResourceManager.GetString("RestoreDeviceCommand_NoRestorePointsMessage", resourceCulture);
            }
        }

        public static string RestoreDeviceCommand_RetrievingRestorePoints {
            get {
                return ResourceManager.GetString("RestoreDeviceCommand_RetrievingRestorePoints", resourceCulture);
            }
        }

        public static string RestoreDevice_Failed {
            get {
                return ResourceManager.GetString("RestoreDevice_Failed", resourceCulture);
            }
        }

        public static string RestoreDevice_RestoringDevices {
            get {
                return ResourceManager.GetString("RestoreDevice_RestoringDevices", resourceCulture);
            }
        }

        public static string RestoreDevice_SelectedTime_SubTitle {
            get {
                return ResourceManager.GetString("RestoreDevice_SelectedTime_SubTitle", resourceCulture);
            }
        }

        public static string RestoreDevice_SelectedTime_Title_No_Incorrect {
            get {
                return ResourceManager.GetString("RestoreDevice_SelectedTime_Title_No_Incorrect", resourceCulture);
            }
        }

        public static string RestoreDevice_SelectedTime_Title_With_Incorrect {
            get {
                return ResourceManager.GetString("RestoreDevice_SelectedTime_Title_With_Incorrect", resourceCulture);
            }
        }

        public static string RestoreDevice_Title {
            get {
                return ResourceManager.GetString("RestoreDevice_Title", resourceCulture);
            }
        }

        public static string RestoreDevice_Title_OneDevice {
            get {
                return ResourceManager.GetString("RestoreDevice_Title_OneDevice", resourceCulture);
            }
        }

        public static string RestorePointItemViewModel_EmptyName {
            get {
                return ResourceManager.GetString("RestorePointItemViewModel_EmptyName", resourceCulture);
            }
        }

        public static string RestorePointSettingsDialog_MultiServer_Title {
            get {
                return ResourceManager.GetString("RestorePointSettingsDialog_MultiServer_Title", resourceCulture);
            }
        }

        public static string RestorePointSettingsDialog_Title {
            get {
                return ResourceManager.GetString("RestorePointSettingsDialog_Title", resourceCulture);
            }
        }

        public static string RestorePointSettings_Retrieving {
            get {
                return ResourceManager.GetString("RestorePointSettings_Retrieving", resourceCulture);
            }
        }

        public static string RestorePointSettings_RetrievingFailed {
            get {
                return ResourceManager.GetString("RestorePointSettings_RetrievingFailed", resourceCulture);
            }
        }

        public static string RestorePointSettings_Saving {
            get {
                return ResourceManager.GetString("RestorePointSettings_Saving", resourceCulture);
            }
        }

        public static string RestorePointSettings_SavingFailed {
            get {
                return ResourceManager.GetString("RestorePointSettings_SavingFailed", resourceCulture);
            }
        }

        public static string RestorePointSettings_Title {
            get {
                return ResourceManager.GetString("RestorePointSettings_Title", resourceCulture);
            }
        }

        public static string RestoreWizard_Summary_CommunicationError {
            get {
                return ResourceManager.GetString("RestoreWizard_Summary_CommunicationError", resourceCulture);
            }
        }

        public static string RestoreWizard_Summary_Error {
            get {
                return ResourceManager.GetString("RestoreWizard_Summary_Error", resourceCulture);
            }
        }

        public static string RestoreWizard_Summary_InvalidCredentials {
            get {
                return ResourceManager.GetString("RestoreWizard_Summary_InvalidCredentials", resourceCulture);
            }
        }

        public static string RestoreWizard_Summary_NoRestore {
            get {
                return ResourceManager.GetString("RestoreWizard_Summary_NoRestore", resourceCulture);
            }
        }

        public static string RestoreWizard_Summary_Title_ManyDevices {
            get {
                return ResourceManager.GetString("RestoreWizard_Summary_Title_ManyDevices", resourceCulture);
            }
        }

        public static string RestoreWizard_Summary_Title_OneDevice {
            get {
                return ResourceManager.GetString("RestoreWizard_Summary_Title_OneDevice", resourceCulture);
            }
        }

        public static string RubicError_CommunicationError {
            get {
                return ResourceManager.GetString("RubicError_CommunicationError", resourceCulture);
            }
        }

        public static string RubicError_FailedToFindCamera {
            get {
                return ResourceManager.GetString("RubicError_FailedToFindCamera", resourceCulture);
            }
        }

        public static string RubicError_InternalError {
            get {
                return ResourceManager.GetString("RubicError_InternalError", resourceCulture);
            }
        }

        public static string RubicError_Title {
            get {
                return ResourceManager.GetString("RubicError_Title", resourceCulture);
            }
        }

        public static string Rubic_DecoderIsNotAccessible {
            get {
                return ResourceManager.GetString("Rubic_DecoderIsNotAccessible", resourceCulture);
            }
        }

        public static string Rubic_MultiServerSplitView {
            get {
                return ResourceManager.GetString("Rubic_MultiServerSplitView", resourceCulture);
            }
        }

        public static string Rubic_ViewExceedsMaximumStreams {
            get {
                return ResourceManager.GetString("Rubic_ViewExceedsMaximumStreams", resourceCulture);
            }
        }

        public static string RubikError_CouldNotFindSupportedResolution {
            get {
                return ResourceManager.GetString("RubikError_CouldNotFindSupportedResolution", resourceCulture);
            }
        }

        public static string RuleInfo_Continuous {
            get {
                return ResourceManager.GetString("RuleInfo_Continuous", resourceCulture);
            }
        }

        public static string RuleInfo_External {
            get {
                return ResourceManager.GetString("RuleInfo_External", resourceCulture);
            }
        }

        public static string RuleInfo_Failover {
            get {
                return ResourceManager.GetString("RuleInfo_Failover", resourceCulture);
            }
        }

        public static string RuleInfo_Manual {
            get {
                return ResourceManager.GetString("RuleInfo_Manual", resourceCulture);
            }
        }

        public static string RuleInfo_MotionDetection {
            get {
                return ResourceManager.GetString("RuleInfo_MotionDetection", resourceCulture);
            }
        }

        public static string RuleInfo_Unknown {
            get {
                return ResourceManager.GetString("RuleInfo_Unknown", resourceCulture);
            }
        }

        public static string RulesListDialog_Title_Edit {
            get {
                return ResourceManager.GetString("RulesListDialog_Title_Edit", resourceCulture);
            }
        }

        public static string RulesListDialog_Title_New {
            get {
                return ResourceManager.GetString("RulesListDialog_Title_New", resourceCulture);
            }
        }

        public static string Rules_Failed_Get {
            get {
                return ResourceManager.GetString("Rules_Failed_Get", resourceCulture);
            }
        }

        public static string Rules_Get {
            get {
                return ResourceManager.GetString("Rules_Get", resourceCulture);
            }
        }

        public static string SRAv2_SignIn_IssueReasonAppearsOffline {
            get {
                return ResourceManager.GetString("SRAv2_SignIn_IssueReasonAppearsOffline", resourceCulture);
            }
        }

        public static string SRAv2_SignIn_IssueReasonClouldNotStoreSignInData {
            get {
                return ResourceManager.GetString("SRAv2_SignIn_IssueReasonClouldNotStoreSignInData", resourceCulture);
            }
        }

        public static string SRAv2_SignIn_IssueReasonInternalError {
            get {
                return ResourceManager.GetString("SRAv2_SignIn_IssueReasonInternalError", resourceCulture);
            }
        }

        public static string SRAv2_SignIn_IssueReasonNoAccessToken {
            get {
                return ResourceManager.GetString("SRAv2_SignIn_IssueReasonNoAccessToken", resourceCulture);
            }
        }

        public static string SRAv2_SignIn_IssueReasonNoCookie {
            get {
                return ResourceManager.GetString("SRAv2_SignIn_IssueReasonNoCookie", resourceCulture);
            }
        }

        public static string SRAv2_SignIn_IssueReasonNoOrganizations {
            get {
                return ResourceManager.GetString("SRAv2_SignIn_IssueReasonNoOrganizations", resourceCulture);
            }
        }

        public static string SRAv2_SignOut_IssueReasonClouldNotEraseSignInData {
            get {
                return ResourceManager.GetString("SRAv2_SignOut_IssueReasonClouldNotEraseSignInData", resourceCulture);
            }
        }

        public static string SRAv2_Title {
            get {
                return ResourceManager.GetString("SRAv2_Title", resourceCulture);
            }
        }

        public static string SalvoViewFrameControl_Continue {
            get {
                return ResourceManager.GetString("SalvoViewFrameControl_Continue", resourceCulture);
            }
        }

        public static string SalvoViewFrameDialog_AddTitle {
            get {
                return ResourceManager.GetString("SalvoViewFrameDialog_AddTitle", resourceCulture);
            }
        }

        public static string SalvoViewFrameDialog_EditTitle {
            get {
                return ResourceManager.GetString("SalvoViewFrameDialog_EditTitle", resourceCulture);
            }
        }

        public static string SalvoViewFrameDialog_NotEnoughViews {
            get {
                return ResourceManager.GetString("SalvoViewFrameDialog_NotEnoughViews", resourceCulture);
            }
        }

        public static string Salvo_Properties_CameraDeleted {
            get {
                return ResourceManager.GetString("Salvo_Properties_CameraDeleted", resourceCulture);
            }
        }

        public static string Salvo_UnauthorizedOperationMessage_SequenceInSequence {
            get {
                return ResourceManager.GetString("Salvo_UnauthorizedOperationMessage_SequenceInSequence", resourceCulture);
            }
        }

        public static string Salvo_UnauthorizedOperationMessage_ViewContainASequence {
            get {
                return ResourceManager.GetString("Salvo_UnauthorizedOperationMessage_ViewContainASequence", resourceCulture);
            }
        }

        public static string ScheduleConfigurationModel_Always {
            get {
                return ResourceManager.GetString("ScheduleConfigurationModel_Always", resourceCulture);
            }
        }

        public static string ScheduleConfigurationViewModel_Title {
            get {
                return ResourceManager.GetString("ScheduleConfigurationViewModel_Title", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Add {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Add", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_AlwaysScheduleText {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_AlwaysScheduleText", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Failed_Add {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Failed_Add", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Failed_GetAll {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Failed_GetAll", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Failed_Remove {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Failed_Remove", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Failed_Update {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Failed_Update", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_GetAll {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_GetAll", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_NeverScheduleText {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_NeverScheduleText", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Remove {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Remove", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Title {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Title", resourceCulture);
            }
        }

        public static string ScheduleConfigurations_Update {
            get {
                return ResourceManager.GetString("ScheduleConfigurations_Update", resourceCulture);
            }
        }

        public static string Schedule_Editor_ScheduleOn {
            get {
                return ResourceManager.GetString("Schedule_Editor_ScheduleOn", resourceCulture);
            }
        }

        public static string ScheduledExport_AddAtLeastOneCamera {
            get {
                return ResourceManager.GetString("ScheduledExport_AddAtLeastOneCamera", resourceCulture);
            }
        }

        public static string ScheduledExport_MayResultInUnexportedRecordings {
            get {
                return ResourceManager.GetString("ScheduledExport_MayResultInUnexportedRecordings", resourceCulture);
            }
        }

        public static string ScheduledExport_SelectCamerasDescription {
            get {
                return ResourceManager.GetString("ScheduledExport_SelectCamerasDescription", resourceCulture);
            }
        }

        public static string SchedulesDialog_Delete_Confirm {
            get {
                return ResourceManager.GetString("SchedulesDialog_Delete_Confirm", resourceCulture);
            }
        }

        public static string SchedulesDialog_Delete_Schedule_In_Use_Error {
            get {
                return ResourceManager.GetString("SchedulesDialog_Delete_Schedule_In_Use_Error", resourceCulture);
            }
        }

        public static string SearchError {
            get {
                return ResourceManager.GetString("SearchError", resourceCulture);
            }
        }

        public static string SearchFinished {
            get {
                return ResourceManager.GetString("SearchFinished", resourceCulture);
            }
        }

        public static string SearchStopped {
            get {
                return ResourceManager.GetString("SearchStopped", resourceCulture);
            }
        }

        public static string Searching {
            get {
                return ResourceManager.GetString("Searching", resourceCulture);
            }
        }

        public static string SecuritySettings_MultiServer_Title {
            get {
                return ResourceManager.GetString("SecuritySettings_MultiServer_Title", resourceCulture);
            }
        }

        public static string SecuritySettings_Title {
            get {
                return ResourceManager.GetString("SecuritySettings_Title", resourceCulture);
            }
        }

        public static string SelectConfiguration_AdditionalSettings_ActionRuleCheckBoxText {
            get {
                return ResourceManager.GetString("SelectConfiguration_AdditionalSettings_ActionRuleCheckBoxText", resourceCulture);
            }
        }

        public static string SelectConfiguration_AdditionalSettings_Incompatible {
            get {
                return ResourceManager.GetString("SelectConfiguration_AdditionalSettings_Incompatible", resourceCulture);
            }
        }

        public static string SelectConfiguration_AdditionalSettings_NotSupported {
            get {
                return ResourceManager.GetString("SelectConfiguration_AdditionalSettings_NotSupported", resourceCulture);
            }
        }

        public static string SelectConfiguration_AdditionalSettings_PrivacyMasksCheckBoxText {
            get {
                return ResourceManager.GetString("SelectConfiguration_AdditionalSettings_PrivacyMasksCheckBoxText", resourceCulture);
            }
        }

        public static string SelectConfiguration_AdditionalSettings_StreamProfilesCheckBoxText {
            get {
                return ResourceManager.GetString("SelectConfiguration_AdditionalSettings_StreamProfilesCheckBoxText", resourceCulture);
            }
        }

        public static string SelectConfiguration_AdditionalSettings_VmdWindowsCheckBoxText {
            get {
                return ResourceManager.GetString("SelectConfiguration_AdditionalSettings_VmdWindowsCheckBoxText", resourceCulture);
            }
        }

        public static string SelectParameterListDiffControll_SelectionText {
            get {
                return ResourceManager.GetString("SelectParameterListDiffControll_SelectionText", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_RestorePointTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_RestorePointTitle", resourceCulture);
            }
        }

        public static string ServerCount_OneServer {
            get {
                return ResourceManager.GetString("ServerCount_OneServer", resourceCulture);
            }
        }

        public static string ServerCount_Servers {
            get {
                return ResourceManager.GetString("ServerCount_Servers", resourceCulture);
            }
        }

        public static string ServerDialogTitle {
            get {
                return ResourceManager.GetString("ServerDialogTitle", resourceCulture);
            }
        }

        public static string ServerReportDialog_Title {
            get {
                return ResourceManager.GetString("ServerReportDialog_Title", resourceCulture);
            }
        }

        public static string ServerReport_GetConfigurationSheet_Error_Message {
            get {
                return ResourceManager.GetString("ServerReport_GetConfigurationSheet_Error_Message", resourceCulture);
            }
        }

        public static string ServerReport_GetConfigurationSheet_Error_Title {
            get {
                return ResourceManager.GetString("ServerReport_GetConfigurationSheet_Error_Title", resourceCulture);
            }
        }

        public static string ServerStatus_AccessDenied {
            get {
                return ResourceManager.GetString("ServerStatus_AccessDenied", resourceCulture);
            }
        }

        public static string ServerStatus_CommunicationError {
            get {
                return ResourceManager.GetString("ServerStatus_CommunicationError", resourceCulture);
            }
        }

        public static string ServerStatus_Disconnected {
            get {
                return ResourceManager.GetString("ServerStatus_Disconnected", resourceCulture);
            }
        }

        public static string ServerStatus_NoContact {
            get {
                return ResourceManager.GetString("ServerStatus_NoContact", resourceCulture);
            }
        }

        public static string ServerStatus_NoServerResponse {
            get {
                return ResourceManager.GetString("ServerStatus_NoServerResponse", resourceCulture);
            }
        }

        public static string ServerStatus_ProtocolVersionError {
            get {
                return ResourceManager.GetString("ServerStatus_ProtocolVersionError", resourceCulture);
            }
        }

        public static string ServerStatus_ResolveHostNameFailure {
            get {
                return ResourceManager.GetString("ServerStatus_ResolveHostNameFailure", resourceCulture);
            }
        }

        public static string ServerStatus_SecurityVerificationFailed {
            get {
                return ResourceManager.GetString("ServerStatus_SecurityVerificationFailed", resourceCulture);
            }
        }

        public static string ServerStatus_ServerIdMismatchError {
            get {
                return ResourceManager.GetString("ServerStatus_ServerIdMismatchError", resourceCulture);
            }
        }

        public static string ServerStatus_ServerTooBusy {
            get {
                return ResourceManager.GetString("ServerStatus_ServerTooBusy", resourceCulture);
            }
        }

        public static string SetConfigurationDialog_Title {
            get {
                return ResourceManager.GetString("SetConfigurationDialog_Title", resourceCulture);
            }
        }

        public static string SetPasswordControlViewModel_DescripionText {
            get {
                return ResourceManager.GetString("SetPasswordControlViewModel_DescripionText", resourceCulture);
            }
        }

        public static string SetPasswordControlViewModel_Title {
            get {
                return ResourceManager.GetString("SetPasswordControlViewModel_Title", resourceCulture);
            }
        }

        public static string Set_Configuration_Failed {
            get {
                return ResourceManager.GetString("Set_Configuration_Failed", resourceCulture);
            }
        }

        public static string Set_Configuration_Title {
            get {
                return ResourceManager.GetString("Set_Configuration_Title", resourceCulture);
            }
        }

        public static string SetupWizard_AddCamera_AlreadyAdded_Title {
            get {
                return ResourceManager.GetString("SetupWizard_AddCamera_AlreadyAdded_Title", resourceCulture);
            }
        }

        public static string SetupWizard_AddCamera_AlreadyDiscovered {
            get {
                return ResourceManager.GetString("SetupWizard_AddCamera_AlreadyDiscovered", resourceCulture);
            }
        }

        public static string SetupWizard_AddCamera_AlreadyDiscovered_Title {
            get {
                return ResourceManager.GetString("SetupWizard_AddCamera_AlreadyDiscovered_Title", resourceCulture);
            }
        }

        public static string SetupWizard_CancelInformationMessage {
            get {
                return ResourceManager.GetString("SetupWizard_CancelInformationMessage", resourceCulture);
            }
        }

        public static string SetupWizard_DefaultCameraName {
            get {
                return ResourceManager.GetString("SetupWizard_DefaultCameraName", resourceCulture);
            }
        }

        public static string SetupWizard_DefaultDeviceName {
            get {
                return ResourceManager.GetString("SetupWizard_DefaultDeviceName", resourceCulture);
            }
        }

        public static string SetupWizard_DefaultViewAreaName {
            get {
                return ResourceManager.GetString("SetupWizard_DefaultViewAreaName", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_CameraAlreadyAdded {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_CameraAlreadyAdded", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_CameraNotAdded {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_CameraNotAdded", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_CameraNotConnectedToDrive {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_CameraNotConnectedToDrive", resourceCulture);
            }
        }

        public static string SetupWizard_InstallationFinished {
            get {
                return ResourceManager.GetString("SetupWizard_InstallationFinished", resourceCulture);
            }
        }

        public static string SetupWizard_Installing {
            get {
                return ResourceManager.GetString("SetupWizard_Installing", resourceCulture);
            }
        }

        public static string SetupWizard_InvalidPassword {
            get {
                return ResourceManager.GetString("SetupWizard_InvalidPassword", resourceCulture);
            }
        }

        public static string SetupWizard_OneDeviceWasInstalled {
            get {
                return ResourceManager.GetString("SetupWizard_OneDeviceWasInstalled", resourceCulture);
            }
        }

        public static string SetupWizard_OneLicenseNeed {
            get {
                return ResourceManager.GetString("SetupWizard_OneLicenseNeed", resourceCulture);
            }
        }

        public static string SetupWizard_RegistrationNeeded {
            get {
                return ResourceManager.GetString("SetupWizard_RegistrationNeeded", resourceCulture);
            }
        }

        public static string SetupWizard_SetMasterPassword {
            get {
                return ResourceManager.GetString("SetupWizard_SetMasterPassword", resourceCulture);
            }
        }

        public static string SetupWizard_SeveralDevicesWasInstalled {
            get {
                return ResourceManager.GetString("SetupWizard_SeveralDevicesWasInstalled", resourceCulture);
            }
        }

        public static string SetupWizard_SeveralLicensesNeeded {
            get {
                return ResourceManager.GetString("SetupWizard_SeveralLicensesNeeded", resourceCulture);
            }
        }

        public static string SetupWizard_Upgrade_RegistrationNeeded {
            get {
                return ResourceManager.GetString("SetupWizard_Upgrade_RegistrationNeeded", resourceCulture);
            }
        }

        public static string SidebarNavigationViewModel_SidebarNavigationViewModel_Views {
            get {
                return ResourceManager.GetString("SidebarNavigationViewModel_SidebarNavigationViewModel_Views", resourceCulture);
            }
        }

        public static string SignInViewModel_Failed_to_contact_MyTelvonex {
            get {
                return ResourceManager.GetString("SignInViewModel_Failed_to_contact_MyTelvonex", resourceCulture);
            }
        }

        public static string Sip_ActionPlanColumnHeader_IpOrHostAddress {
            get {
                return ResourceManager.GetString("Sip_ActionPlanColumnHeader_IpOrHostAddress", resourceCulture);
            }
        }

        public static string Sip_ActionPlanColumnHeader_MacAddress {
            get {
                return ResourceManager.GetString("Sip_ActionPlanColumnHeader_MacAddress", resourceCulture);
            }
        }

        public static string Sip_ActionPlanColumnHeader_Port {
            get {
                return ResourceManager.GetString("Sip_ActionPlanColumnHeader_Port", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_ActionPlan_AddAccountWithUserIdX {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_ActionPlan_AddAccountWithUserIdX", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_ActionPlan_AddXAccounts {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_ActionPlan_AddXAccounts", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_ActionPlan_NoAction {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_ActionPlan_NoAction", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_ActionPlan_Title {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_ActionPlan_Title", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_BrowseButtonLabel {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_BrowseButtonLabel", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_CellCouldNotBeParsed {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_CellCouldNotBeParsed", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_ColumnXMissing {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_ColumnXMissing", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_FailedToLoadFile {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_FailedToLoadFile", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_FailedToSaveTemplate {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_FailedToSaveTemplate", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_FileIsNotCsv {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_FileIsNotCsv", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_FilePathLabel {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_FilePathLabel", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_GenerateTemplateButtonLabel {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_GenerateTemplateButtonLabel", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_SaveTemplateTitle {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_SaveTemplateTitle", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_TemplateWasSavedTo {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_TemplateWasSavedTo", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_LoadCsvFile_Title {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_LoadCsvFile_Title", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_OpenCsvFileDialog_Title {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_OpenCsvFileDialog_Title", resourceCulture);
            }
        }

        public static string Sip_AddAccounts_Title {
            get {
                return ResourceManager.GetString("Sip_AddAccounts_Title", resourceCulture);
            }
        }

        public static string Sip_ColumnHeader_Address {
            get {
                return ResourceManager.GetString("Sip_ColumnHeader_Address", resourceCulture);
            }
        }

        public static string Sip_ColumnHeader_IntendedAction {
            get {
                return ResourceManager.GetString("Sip_ColumnHeader_IntendedAction", resourceCulture);
            }
        }

        public static string Sip_ColumnHeader_MacAddress {
            get {
                return ResourceManager.GetString("Sip_ColumnHeader_MacAddress", resourceCulture);
            }
        }

        public static string Sip_ComboBoxItem_False {
            get {
                return ResourceManager.GetString("Sip_ComboBoxItem_False", resourceCulture);
            }
        }

        public static string Sip_ComboBoxItem_True {
            get {
                return ResourceManager.GetString("Sip_ComboBoxItem_True", resourceCulture);
            }
        }

        public static string Sip_ContentOfCsvRowAndColCannotBeUsed {
            get {
                return ResourceManager.GetString("Sip_ContentOfCsvRowAndColCannotBeUsed", resourceCulture);
            }
        }

        public static string Sip_CsvDeviceMappingOption_IpOrHostAddress {
            get {
                return ResourceManager.GetString("Sip_CsvDeviceMappingOption_IpOrHostAddress", resourceCulture);
            }
        }

        public static string Sip_CsvDeviceMappingOption_MacAddress {
            get {
                return ResourceManager.GetString("Sip_CsvDeviceMappingOption_MacAddress", resourceCulture);
            }
        }

        public static string Sip_CsvDeviceMappingOption_Port {
            get {
                return ResourceManager.GetString("Sip_CsvDeviceMappingOption_Port", resourceCulture);
            }
        }

        public static string Sip_Csv_SpecifyHowToReferToColumns {
            get {
                return ResourceManager.GetString("Sip_Csv_SpecifyHowToReferToColumns", resourceCulture);
            }
        }

        public static string Sip_Csv_UseColumnNumbers {
            get {
                return ResourceManager.GetString("Sip_Csv_UseColumnNumbers", resourceCulture);
            }
        }

        public static string Sip_Csv_UseFirstRowOfTheCsvFile {
            get {
                return ResourceManager.GetString("Sip_Csv_UseFirstRowOfTheCsvFile", resourceCulture);
            }
        }

        public static string Sip_Csv_UseLettersAsInPopularSpreadsheetSoftware {
            get {
                return ResourceManager.GetString("Sip_Csv_UseLettersAsInPopularSpreadsheetSoftware", resourceCulture);
            }
        }

        public static string Sip_NoActionDeviceIsNotSelected {
            get {
                return ResourceManager.GetString("Sip_NoActionDeviceIsNotSelected", resourceCulture);
            }
        }

        public static string Sip_NoActionMultipleCsvRowsMatchesThisDevice {
            get {
                return ResourceManager.GetString("Sip_NoActionMultipleCsvRowsMatchesThisDevice", resourceCulture);
            }
        }

        public static string Sip_NoActionMultipleDevicesMatchesThisCsvRow {
            get {
                return ResourceManager.GetString("Sip_NoActionMultipleDevicesMatchesThisCsvRow", resourceCulture);
            }
        }

        public static string Sip_NoActionNoDeviceMatchesThisCsvRow {
            get {
                return ResourceManager.GetString("Sip_NoActionNoDeviceMatchesThisCsvRow", resourceCulture);
            }
        }

        public static string Sip_NoActionOtherError {
            get {
                return ResourceManager.GetString("Sip_NoActionOtherError", resourceCulture);
            }
        }

        public static string Sip_NothingChosenToBeUpdated {
            get {
                return ResourceManager.GetString("Sip_NothingChosenToBeUpdated", resourceCulture);
            }
        }

        public static string Sip_ParameterInputPanel_AssignTheSameValueToTheDevices {
            get {
                return ResourceManager.GetString("Sip_ParameterInputPanel_AssignTheSameValueToTheDevices", resourceCulture);
            }
        }

        public static string Sip_ParameterInputPanel_AssignValuesFromCsvFile {
            get {
                return ResourceManager.GetString("Sip_ParameterInputPanel_AssignValuesFromCsvFile", resourceCulture);
            }
        }

        public static string Sip_ParameterInputPanel_KeepTheValuesOfTheDevices {
            get {
                return ResourceManager.GetString("Sip_ParameterInputPanel_KeepTheValuesOfTheDevices", resourceCulture);
            }
        }

        public static string Sip_RemoveAccounts_Title {
            get {
                return ResourceManager.GetString("Sip_RemoveAccounts_Title", resourceCulture);
            }
        }

        public static string Sip_RemoveAccounts_WizardPage_CheckBoxRemoveLabel {
            get {
                return ResourceManager.GetString("Sip_RemoveAccounts_WizardPage_CheckBoxRemoveLabel", resourceCulture);
            }
        }

        public static string Sip_RemoveAccounts_WizardPage_RemoveAllAccounts {
            get {
                return ResourceManager.GetString("Sip_RemoveAccounts_WizardPage_RemoveAllAccounts", resourceCulture);
            }
        }

        public static string Sip_RemoveAccounts_WizardPage_SelectedDevicesHeader {
            get {
                return ResourceManager.GetString("Sip_RemoveAccounts_WizardPage_SelectedDevicesHeader", resourceCulture);
            }
        }

        public static string Sip_RemoveAccounts_WizardPage_Title {
            get {
                return ResourceManager.GetString("Sip_RemoveAccounts_WizardPage_Title", resourceCulture);
            }
        }

        public static string Sip_SettingsParameterGroup_Ice {
            get {
                return ResourceManager.GetString("Sip_SettingsParameterGroup_Ice", resourceCulture);
            }
        }

        public static string Sip_SettingsParameterGroup_Stun {
            get {
                return ResourceManager.GetString("Sip_SettingsParameterGroup_Stun", resourceCulture);
            }
        }

        public static string Sip_SettingsParameterGroup_Turn {
            get {
                return ResourceManager.GetString("Sip_SettingsParameterGroup_Turn", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_AllowIncomingSipCalls {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_AllowIncomingSipCalls", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_AudioDirection {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_AudioDirection", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_CallingTimeout {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_CallingTimeout", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_DtmfPayloadType {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_DtmfPayloadType", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_EnableSip {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_EnableSip", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_EndCallsAfter {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_EndCallsAfter", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_IceEnable {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_IceEnable", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_IncomingCallTimeout {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_IncomingCallTimeout", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_InfiniteCallDuration {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_InfiniteCallDuration", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_RtpStartPort {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_RtpStartPort", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_SipPort {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_SipPort", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_StunEnable {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_StunEnable", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_StunServerAddress {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_StunServerAddress", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_TlsPort {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_TlsPort", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_TurnEnable {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_TurnEnable", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_TurnPassword {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_TurnPassword", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_TurnServerAddress {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_TurnServerAddress", resourceCulture);
            }
        }

        public static string Sip_SettingsParameter_TurnUsername {
            get {
                return ResourceManager.GetString("Sip_SettingsParameter_TurnUsername", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardHeader {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardHeader", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_Actions_IncludeOnlySelectedDevices {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_Actions_IncludeOnlySelectedDevices", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_Actions_Title {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_Actions_Title", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_Browse {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_Browse", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_CallAudio_Title {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_CallAudio_Title", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_CsvToDeviceMapping_Instructions {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_CsvToDeviceMapping_Instructions", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_CsvToDeviceMapping_Title {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_CsvToDeviceMapping_Title", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_EnablePorts_Title {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_EnablePorts_Title", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_File {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_File", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_LoadCsvFile_Title {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_LoadCsvFile_Title", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_NatTraversal_Title {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_NatTraversal_Title", resourceCulture);
            }
        }

        public static string Sip_SettingsWizardPage_UseCsvFile {
            get {
                return ResourceManager.GetString("Sip_SettingsWizardPage_UseCsvFile", resourceCulture);
            }
        }

        public static string Sip_Settings_CsvFileReadErrorPopup_Caption {
            get {
                return ResourceManager.GetString("Sip_Settings_CsvFileReadErrorPopup_Caption", resourceCulture);
            }
        }

        public static string Sip_Settings_CsvFileReadErrorPopup_Message {
            get {
                return ResourceManager.GetString("Sip_Settings_CsvFileReadErrorPopup_Message", resourceCulture);
            }
        }

        public static string Sip_Settings_CsvFormatErrorPopup_Caption {
            get {
                return ResourceManager.GetString("Sip_Settings_CsvFormatErrorPopup_Caption", resourceCulture);
            }
        }

        public static string Sip_Settings_CsvFormatErrorPopup_Message {
            get {
                return ResourceManager.GetString("Sip_Settings_CsvFormatErrorPopup_Message", resourceCulture);
            }
        }

        public static string Sip_Settings_OpenCsvFileDialog_Title {
            get {
                return ResourceManager.GetString("Sip_Settings_OpenCsvFileDialog_Title", resourceCulture);
            }
        }

        public static string Sip_SkipMapFirstRowInCsv {
            get {
                return ResourceManager.GetString("Sip_SkipMapFirstRowInCsv", resourceCulture);
            }
        }

        public static string Sip_StreamDirection_ReceiveOnly {
            get {
                return ResourceManager.GetString("Sip_StreamDirection_ReceiveOnly", resourceCulture);
            }
        }

        public static string Sip_StreamDirection_SendOnly {
            get {
                return ResourceManager.GetString("Sip_StreamDirection_SendOnly", resourceCulture);
            }
        }

        public static string Sip_StreamDirection_SendReceive {
            get {
                return ResourceManager.GetString("Sip_StreamDirection_SendReceive", resourceCulture);
            }
        }

        public static string Sip_UnitSeconds {
            get {
                return ResourceManager.GetString("Sip_UnitSeconds", resourceCulture);
            }
        }

        public static string Sip_UpdateXParameters {
            get {
                return ResourceManager.GetString("Sip_UpdateXParameters", resourceCulture);
            }
        }

        public static string SiteDesignerProjectParser_always {
            get {
                return ResourceManager.GetString("SiteDesignerProjectParser_always", resourceCulture);
            }
        }

        public static string SiteDesignerProjectParser_off {
            get {
                return ResourceManager.GetString("SiteDesignerProjectParser_off", resourceCulture);
            }
        }

        public static string SmartSearch_CameraDeletedMessage {
            get {
                return ResourceManager.GetString("SmartSearch_CameraDeletedMessage", resourceCulture);
            }
        }

        public static string SmartSearch_InvalidDetectionArea {
            get {
                return ResourceManager.GetString("SmartSearch_InvalidDetectionArea", resourceCulture);
            }
        }

        public static string SmartSearch_Searching {
            get {
                return ResourceManager.GetString("SmartSearch_Searching", resourceCulture);
            }
        }

        public static string SmtpServers_Failed_Get {
            get {
                return ResourceManager.GetString("SmtpServers_Failed_Get", resourceCulture);
            }
        }

        public static string SmtpServers_Get {
            get {
                return ResourceManager.GetString("SmtpServers_Get", resourceCulture);
            }
        }

        public static string SmtpServers_Set {
            get {
                return ResourceManager.GetString("SmtpServers_Set", resourceCulture);
            }
        }

        public static string SoftwareUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction {
            get {
                return ResourceManager.GetString("SoftwareUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction", resourceCulture);
            }
        }

        public static string SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime {
            get {
                return ResourceManager.GetString("SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime", resourceCulture);
            }
        }

        public static string SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed {
            get {
                return ResourceManager.GetString("SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed", resourceCulture);
            }
        }

        public static string SoftwareUpgradeCheckerSettings_Retrieving_Failed {
            get {
                return ResourceManager.GetString("SoftwareUpgradeCheckerSettings_Retrieving_Failed", resourceCulture);
            }
        }

        public static string SoftwareUpgradeCheckerSettings_Retrieving_Message {
            get {
                return ResourceManager.GetString("SoftwareUpgradeCheckerSettings_Retrieving_Message", resourceCulture);
            }
        }

        public static string SoftwareUpgradeCheckerSettings_SettingFailed {
            get {
                return ResourceManager.GetString("SoftwareUpgradeCheckerSettings_SettingFailed", resourceCulture);
            }
        }

        public static string SoftwareUpgradeChecker_EveryStartUp {
            get {
                return ResourceManager.GetString("SoftwareUpgradeChecker_EveryStartUp", resourceCulture);
            }
        }

        public static string SoftwareUpgradeChecker_Never {
            get {
                return ResourceManager.GetString("SoftwareUpgradeChecker_Never", resourceCulture);
            }
        }

        public static string SoftwareUpgradeChecker_PageTitle {
            get {
                return ResourceManager.GetString("SoftwareUpgradeChecker_PageTitle", resourceCulture);
            }
        }

        public static string SoftwareUpgradeChecker_Title {
            get {
                return ResourceManager.GetString("SoftwareUpgradeChecker_Title", resourceCulture);
            }
        }

        public static string StartDateMustBeBeforeEndDate {
            get {
                return ResourceManager.GetString("StartDateMustBeBeforeEndDate", resourceCulture);
            }
        }

        public static string StatusBar_Devices {
            get {
                return ResourceManager.GetString("StatusBar_Devices", resourceCulture);
            }
        }

        public static string StatusBar_Devices_Error {
            get {
                return ResourceManager.GetString("StatusBar_Devices_Error", resourceCulture);
            }
        }

        public static string StatusBar_Devices_Maintenance {
            get {
                return ResourceManager.GetString("StatusBar_Devices_Maintenance", resourceCulture);
            }
        }

        public static string StatusBar_One_Device {
            get {
                return ResourceManager.GetString("StatusBar_One_Device", resourceCulture);
            }
        }

        public static string StatusBar_One_Task {
            get {
                return ResourceManager.GetString("StatusBar_One_Task", resourceCulture);
            }
        }

        public static string StatusBar_Separator {
            get {
                return ResourceManager.GetString("StatusBar_Separator", resourceCulture);
            }
        }

        public static string StatusBar_Tasks {
            get {
                return ResourceManager.GetString("StatusBar_Tasks", resourceCulture);
            }
        }

        public static string StatusBar_Tasks_Waiting {
            get {
                return ResourceManager.GetString("StatusBar_Tasks_Waiting", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_Canceled {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_Canceled", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_Canceling {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_Canceling", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_Finished {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_Finished", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_FinishedDuringReconnect {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_FinishedDuringReconnect", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_FinishedWithError {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_FinishedWithError", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_NoContactWithServer {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_NoContactWithServer", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_Running {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_Running", resourceCulture);
            }
        }

        public static string StatusToDescriptiveTextConverter_Waiting {
            get {
                return ResourceManager.GetString("StatusToDescriptiveTextConverter_Waiting", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_Canceled {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_Canceled", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_Canceling {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_Canceling", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_Finished {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_Finished", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_FinishedDuringReconnect {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_FinishedDuringReconnect", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_FinishedWithError {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_FinishedWithError", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_NoContactWithServer {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_NoContactWithServer", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_Running {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_Running", resourceCulture);
            }
        }

        public static string StatusToTasklistTextConverter_Waiting {
            get {
                return ResourceManager.GetString("StatusToTasklistTextConverter_Waiting", resourceCulture);
            }
        }

        public static string Status_Reconnecting {
            get {
                return ResourceManager.GetString("Status_Reconnecting", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_AuthorizatonFailed {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_AuthorizatonFailed", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_BufferWriteError {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_BufferWriteError", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_CameraNotFound {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_CameraNotFound", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_CameraNotLicensed {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_CameraNotLicensed", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_CommunicationFailed {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_CommunicationFailed", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_NoRecording {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_NoRecording", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_OutOfMemory {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_OutOfMemory", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_RecordingNotFound {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_RecordingNotFound", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_Timeout {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_Timeout", resourceCulture);
            }
        }

        public static string Stream_AudioVideo_UnknownError {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_UnknownError", resourceCulture);
            }
        }

        public static string SummarySectionControlViewModel_NothingToAddText {
            get {
                return ResourceManager.GetString("SummarySectionControlViewModel_NothingToAddText", resourceCulture);
            }
        }

        public static string SummaryTableControlViewModel_SupportedTypes_PrivacyMasks {
            get {
                return ResourceManager.GetString("SummaryTableControlViewModel_SupportedTypes_PrivacyMasks", resourceCulture);
            }
        }

        public static string SystemDescriptionViewModel_Server_unaccessable {
            get {
                return ResourceManager.GetString("SystemDescriptionViewModel_Server_unaccessable", resourceCulture);
            }
        }

        public static string SystemDescriptionViewModel_Servers_unaccessable {
            get {
                return ResourceManager.GetString("SystemDescriptionViewModel_Servers_unaccessable", resourceCulture);
            }
        }

        public static string SystemDescription_Export_failed {
            get {
                return ResourceManager.GetString("SystemDescription_Export_failed", resourceCulture);
            }
        }

        public static string SystemDescription_Information {
            get {
                return ResourceManager.GetString("SystemDescription_Information", resourceCulture);
            }
        }

        public static string SystemHealthMonitoring {
            get {
                return ResourceManager.GetString("SystemHealthMonitoring", resourceCulture);
            }
        }

        public static string SystemTriggerDialog_All_Num_Devices {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_All_Num_Devices", resourceCulture);
            }
        }

        public static string SystemTrigger_OnFullDisk_Description {
            get {
                return ResourceManager.GetString("SystemTrigger_OnFullDisk_Description", resourceCulture);
            }
        }

        public static string SystemTrigger_OnNoContactWithNetworkDisk_Description {
            get {
                return ResourceManager.GetString("SystemTrigger_OnNoContactWithNetworkDisk_Description", resourceCulture);
            }
        }

        public static string TamperingTrigger_Description {
            get {
                return ResourceManager.GetString("TamperingTrigger_Description", resourceCulture);
            }
        }

        public static string TamperingTrigger_Description_Missing {
            get {
                return ResourceManager.GetString("TamperingTrigger_Description_Missing", resourceCulture);
            }
        }

        public static string TamperingTrigger_WebPageError {
            get {
                return ResourceManager.GetString("TamperingTrigger_WebPageError", resourceCulture);
            }
        }

        public static string TamperingTrigger_WebPageErrorTitle {
            get {
                return ResourceManager.GetString("TamperingTrigger_WebPageErrorTitle", resourceCulture);
            }
        }

        public static string TaskListControlViewModel_Export_OpenFolderQuestion {
            get {
                return ResourceManager.GetString("TaskListControlViewModel_Export_OpenFolderQuestion", resourceCulture);
            }
        }

        public static string TaskListControl_Cancel_Warn {
            get {
                return ResourceManager.GetString("TaskListControl_Cancel_Warn", resourceCulture);
            }
        }

        public static string TaskProgressControl_OperationCanceled {
            get {
                return ResourceManager.GetString("TaskProgressControl_OperationCanceled", resourceCulture);
            }
        }

        public static string TaskProgressControl_OperationTimedOut {
            get {
                return ResourceManager.GetString("TaskProgressControl_OperationTimedOut", resourceCulture);
            }
        }

        public static string TaskProgressControl_UnableToContactServer {
            get {
                return ResourceManager.GetString("TaskProgressControl_UnableToContactServer", resourceCulture);
            }
        }

        public static string TaskProgressControl_UnknownErrorOccurred {
            get {
                return ResourceManager.GetString("TaskProgressControl_UnknownErrorOccurred", resourceCulture);
            }
        }

        public static string TaskProgressDialog_Cancel_Warn {
            get {
                return ResourceManager.GetString("TaskProgressDialog_Cancel_Warn", resourceCulture);
            }
        }

        public static string TaskResultDialog_Title {
            get {
                return ResourceManager.GetString("TaskResultDialog_Title", resourceCulture);
            }
        }

        public static string TaskResult_SystemReport_Canceled {
            get {
                return ResourceManager.GetString("TaskResult_SystemReport_Canceled", resourceCulture);
            }
        }

        public static string TaskResult_SystemReport_Failed {
            get {
                return ResourceManager.GetString("TaskResult_SystemReport_Failed", resourceCulture);
            }
        }

        public static string TaskResult_SystemReport_Success {
            get {
                return ResourceManager.GetString("TaskResult_SystemReport_Success", resourceCulture);
            }
        }

        public static string TaskResult_SystemReport_Title {
            get {
                return ResourceManager.GetString("TaskResult_SystemReport_Title", resourceCulture);
            }
        }

        public static string TelvonexRecorderDiskFormattingView_Title {
            get {
                return ResourceManager.GetString("TelvonexRecorderDiskFormattingView_Title", resourceCulture);
            }
        }

        public static string TelvonexRecorderEncryptionViewModel_Title {
            get {
                return ResourceManager.GetString("TelvonexRecorderEncryptionViewModel_Title", resourceCulture);
            }
        }

        public static string Timeline_DragAndDropToShowInSplitView {
            get {
                return ResourceManager.GetString("Timeline_DragAndDropToShowInSplitView", resourceCulture);
            }
        }

        public static string Timeline_DragAndDropToolTipFormat {
            get {
                return ResourceManager.GetString("Timeline_DragAndDropToolTipFormat", resourceCulture);
            }
        }

        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        public static string TrustCertificate_Failed {
            get {
                return ResourceManager.GetString("TrustCertificate_Failed", resourceCulture);
            }
        }

        public static string TrustCertificate_Title {
            get {
                return ResourceManager.GetString("TrustCertificate_Title", resourceCulture);
            }
        }

        public static string TrustCertificate_Updating {
            get {
                return ResourceManager.GetString("TrustCertificate_Updating", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_AcapInstall {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_AcapInstall", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_AcapInstall_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_AcapInstall_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_AddUser {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_AddUser", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_AddUser_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_AddUser_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_AssignIP {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_AssignIP", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_AssignIP_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_AssignIP_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_CollectData {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_CollectData", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_CollectData_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_CollectData_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_CollectNonIndexedFiles {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_CollectNonIndexedFiles", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_CollectNonIndexedFiles_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_CollectNonIndexedFiles_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_DeleteCertificates {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_DeleteCertificates", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_DeleteCertificates_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_DeleteCertificates_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_DeviceConfiguration {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_DeviceConfiguration", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_DeviceConfiguration_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_DeviceConfiguration_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_DisableDot1X {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_DisableDot1X", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_DisableDot1X_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_DisableDot1X_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_EnableDot1X {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_EnableDot1X", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_EnableDot1X_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_EnableDot1X_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_ExportFirmware {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_ExportFirmware", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_ExportFirmware_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_ExportFirmware_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_ExportIncidentReport {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_ExportIncidentReport", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_ExportIncidentReport_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_ExportIncidentReport_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_ExportRecordings {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_ExportRecordings", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_ExportRecordings_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_ExportRecordings_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_FactoryReset {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_FactoryReset", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_Factory_Reset_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_Factory_Reset_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_HttpsDisable {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_HttpsDisable", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_HttpsDisable_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_HttpsDisable_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_HttpsEnable {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_HttpsEnable", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_HttpsEnable_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_HttpsEnable_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_InstallCertificates {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_InstallCertificates", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_InstallCertificates_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_InstallCertificates_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_InstallationVerifier {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_InstallationVerifier", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_InstallationVerifier_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_InstallationVerifier_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_RemoveUser {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_RemoveUser", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_RemoveUser_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_RemoveUser_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_RenewCertificates {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_RenewCertificates", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_RenewCertificates_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_RenewCertificates_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_Restart {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_Restart", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_Restart_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_Restart_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_SetDateTime {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_SetDateTime", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_SetDateTime_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_SetDateTime_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_SetPassword {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_SetPassword", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_SetPassword_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_SetPassword_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_SystemReport {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_SystemReport", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_SystemReport_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_SystemReport_Title", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_Upgrade {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_Upgrade", resourceCulture);
            }
        }

        public static string TypeToDescriptiveTextConverter_Upgrade_Title {
            get {
                return ResourceManager.GetString("TypeToDescriptiveTextConverter_Upgrade_Title", resourceCulture);
            }
        }

        public static string UpdateServiceAgentContainerView_CurrentVersion {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_CurrentVersion", resourceCulture);
            }
        }

        public static string UpdateServiceAgentContainerView_UpdateNowPrompt {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_UpdateNowPrompt", resourceCulture);
            }
        }

        public static string UpdateServiceContainerView_UpdateVersion {
            get {
                return ResourceManager.GetString("UpdateServiceContainerView_UpdateVersion", resourceCulture);
            }
        }

        public static string UpgradeFirmwareSettings_Setting {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettings_Setting", resourceCulture);
            }
        }

        public static string UploadClientCertText {
            get {
                return ResourceManager.GetString("UploadClientCertText", resourceCulture);
            }
        }

        public static string UploadCombinedCert {
            get {
                return ResourceManager.GetString("UploadCombinedCert", resourceCulture);
            }
        }

        public static string UploadServerCertText {
            get {
                return ResourceManager.GetString("UploadServerCertText", resourceCulture);
            }
        }

        public static string UserManagement_AdministratorLockoutPrevention {
            get {
                return ResourceManager.GetString("UserManagement_AdministratorLockoutPrevention", resourceCulture);
            }
        }

        public static string UserManagement_CannotEditAdminsWithOthers {
            get {
                return ResourceManager.GetString("UserManagement_CannotEditAdminsWithOthers", resourceCulture);
            }
        }

        public static string UserManagement_ProtectedIdentity {
            get {
                return ResourceManager.GetString("UserManagement_ProtectedIdentity", resourceCulture);
            }
        }

        public static string UserManagement_Warning_Remove {
            get {
                return ResourceManager.GetString("UserManagement_Warning_Remove", resourceCulture);
            }
        }

        public static string UserPrivileges_RoleTypeAdministratorTitle {
            get {
                return ResourceManager.GetString("UserPrivileges_RoleTypeAdministratorTitle", resourceCulture);
            }
        }

        public static string UserPrivileges_RoleTypeNone {
            get {
                return ResourceManager.GetString("UserPrivileges_RoleTypeNone", resourceCulture);
            }
        }

        public static string UserPrivileges_RoleTypeNoneTitle {
            get {
                return ResourceManager.GetString("UserPrivileges_RoleTypeNoneTitle", resourceCulture);
            }
        }

        public static string UserPrivileges_RoleTypeOperatorTitle {
            get {
                return ResourceManager.GetString("UserPrivileges_RoleTypeOperatorTitle", resourceCulture);
            }
        }

        public static string UserPrivileges_RoleTypeViewerTitle {
            get {
                return ResourceManager.GetString("UserPrivileges_RoleTypeViewerTitle", resourceCulture);
            }
        }

        public static string ValidationRuleMessage_EnterIntegerSmallerThanMax {
            get {
                return ResourceManager.GetString("ValidationRuleMessage_EnterIntegerSmallerThanMax", resourceCulture);
            }
        }

        public static string ValidationRuleMessage_EnterPositiveInteger {
            get {
                return ResourceManager.GetString("ValidationRuleMessage_EnterPositiveInteger", resourceCulture);
            }
        }

        public static string ValidationRuleMessage_NumberOfRestorePoints {
            get {
                return ResourceManager.GetString("ValidationRuleMessage_NumberOfRestorePoints", resourceCulture);
            }
        }

        public static string ValidationRules_EnterValidDateAndDateFormat {
            get {
                return ResourceManager.GetString("ValidationRules_EnterValidDateAndDateFormat", resourceCulture);
            }
        }

        public static string VerifyCredentialsCommand_SomeFailed {
            get {
                return ResourceManager.GetString("VerifyCredentialsCommand_SomeFailed", resourceCulture);
            }
        }

        public static string ViewFrameControl_CameraAtServer {
            get {
                return ResourceManager.GetString("ViewFrameControl_CameraAtServer", resourceCulture);
            }
        }

        public static string Views_Back {
            get {
                return ResourceManager.GetString("Views_Back", resourceCulture);
            }
        }

        public static string Views_CopyView_Failed {
            get {
                return ResourceManager.GetString("Views_CopyView_Failed", resourceCulture);
            }
        }

        public static string Views_CopyingView {
            get {
                return ResourceManager.GetString("Views_CopyingView", resourceCulture);
            }
        }

        public static string Views_DeviceNotFound {
            get {
                return ResourceManager.GetString("Views_DeviceNotFound", resourceCulture);
            }
        }

        public static string Views_Failed_Importing_MapImage {
            get {
                return ResourceManager.GetString("Views_Failed_Importing_MapImage", resourceCulture);
            }
        }

        public static string Views_Importing_MapImage {
            get {
                return ResourceManager.GetString("Views_Importing_MapImage", resourceCulture);
            }
        }

        public static string Views_PlaybackFailed {
            get {
                return ResourceManager.GetString("Views_PlaybackFailed", resourceCulture);
            }
        }

        public static string Views_RemoveGroupViewFrameMessage {
            get {
                return ResourceManager.GetString("Views_RemoveGroupViewFrameMessage", resourceCulture);
            }
        }

        public static string Views_RemoveGroupViewFrameMessage_IsViewsInUse {
            get {
                return ResourceManager.GetString("Views_RemoveGroupViewFrameMessage_IsViewsInUse", resourceCulture);
            }
        }

        public static string Views_RemoveViewFrameMessage {
            get {
                return ResourceManager.GetString("Views_RemoveViewFrameMessage", resourceCulture);
            }
        }

        public static string Views_RemoveViewFrameMessage_IsViewsInUse {
            get {
                return ResourceManager.GetString("Views_RemoveViewFrameMessage_IsViewsInUse", resourceCulture);
            }
        }

        public static string Views_RemoveViewsMessage_IsViewsInUse {
            get {
                return ResourceManager.GetString("Views_RemoveViewsMessage_IsViewsInUse", resourceCulture);
            }
        }

        public static string Views_Retrieving_MapImage {
            get {
                return ResourceManager.GetString("Views_Retrieving_MapImage", resourceCulture);
            }
        }

        public static string Views_Screen {
            get {
                return ResourceManager.GetString("Views_Screen", resourceCulture);
            }
        }

        public static string Views_ShowRecordings {
            get {
                return ResourceManager.GetString("Views_ShowRecordings", resourceCulture);
            }
        }

        public static string Views_UpdatingCameraView {
            get {
                return ResourceManager.GetString("Views_UpdatingCameraView", resourceCulture);
            }
        }

        public static string Views_UpdatingGroupView {
            get {
                return ResourceManager.GetString("Views_UpdatingGroupView", resourceCulture);
            }
        }

        public static string Views_UpdatingHtml {
            get {
                return ResourceManager.GetString("Views_UpdatingHtml", resourceCulture);
            }
        }

        public static string Vmd2ConfigDialog_AddExcludeArea {
            get {
                return ResourceManager.GetString("Vmd2ConfigDialog_AddExcludeArea", resourceCulture);
            }
        }

        public static string Vmd2ConfigDialog_MetadataSubscriptionFailed {
            get {
                return ResourceManager.GetString("Vmd2ConfigDialog_MetadataSubscriptionFailed", resourceCulture);
            }
        }

        public static string Vmd2ConfigDialog_MotionDisabled {
            get {
                return ResourceManager.GetString("Vmd2ConfigDialog_MotionDisabled", resourceCulture);
            }
        }

        public static string Vmd2ConfigDialog_ReachedMaxPointLimit {
            get {
                return ResourceManager.GetString("Vmd2ConfigDialog_ReachedMaxPointLimit", resourceCulture);
            }
        }

        public static string Vmd2ConfigDialog_ReachedMinPointLimit {
            get {
                return ResourceManager.GetString("Vmd2ConfigDialog_ReachedMinPointLimit", resourceCulture);
            }
        }

        public static string Vmd2ConfigDialog_RemoveExcludeArea {
            get {
                return ResourceManager.GetString("Vmd2ConfigDialog_RemoveExcludeArea", resourceCulture);
            }
        }

        public static string Vmd2_Failed_Update {
            get {
                return ResourceManager.GetString("Vmd2_Failed_Update", resourceCulture);
            }
        }

        public static string Windows_User {
            get {
                return ResourceManager.GetString("Windows_User", resourceCulture);
            }
        }

        public static string WorkspaceHeader_CameraManagement {
            get {
                return ResourceManager.GetString("WorkspaceHeader_CameraManagement", resourceCulture);
            }
        }

        public static string WorkspaceHeader_Configuration {
            get {
                return ResourceManager.GetString("WorkspaceHeader_Configuration", resourceCulture);
            }
        }

        public static string WorkspaceHeader_LiveView {
            get {
                return ResourceManager.GetString("WorkspaceHeader_LiveView", resourceCulture);
            }
        }

        public static string WorkspaceHeader_Logs {
            get {
                return ResourceManager.GetString("WorkspaceHeader_Logs", resourceCulture);
            }
        }

        public static string WorkspaceHeader_Recordings {
            get {
                return ResourceManager.GetString("WorkspaceHeader_Recordings", resourceCulture);
            }
        }

        public static string Workspace_CameraManagement {
            get {
                return ResourceManager.GetString("Workspace_CameraManagement", resourceCulture);
            }
        }

        public static string Workspace_LiveView {
            get {
                return ResourceManager.GetString("Workspace_LiveView", resourceCulture);
            }
        }

        public static string Workspace_Logs {
            get {
                return ResourceManager.GetString("Workspace_Logs", resourceCulture);
            }
        }

        public static string Workspace_NavigateToCameraManagement {
            get {
                return ResourceManager.GetString("Workspace_NavigateToCameraManagement", resourceCulture);
            }
        }

        public static string Workspace_NavigateToConfiguration {
            get {
                return ResourceManager.GetString("Workspace_NavigateToConfiguration", resourceCulture);
            }
        }

        public static string Workspace_NavigateToLiveView {
            get {
                return ResourceManager.GetString("Workspace_NavigateToLiveView", resourceCulture);
            }
        }

        public static string Workspace_NavigateToLogs {
            get {
                return ResourceManager.GetString("Workspace_NavigateToLogs", resourceCulture);
            }
        }

        public static string Workspace_NavigateToRecordings {
            get {
                return ResourceManager.GetString("Workspace_NavigateToRecordings", resourceCulture);
            }
        }

        public static string Workspace_Recordings {
            get {
                return ResourceManager.GetString("Workspace_Recordings", resourceCulture);
            }
        }

        public static string Xml_Load_UnauthorizedAccessExceptionTitle {
            get {
                return ResourceManager.GetString("Xml_Load_UnauthorizedAccessExceptionTitle", resourceCulture);
            }
        }
    }
}
