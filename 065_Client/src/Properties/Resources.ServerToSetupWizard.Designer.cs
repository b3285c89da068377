namespace Client.Properties {
    
    
    public partial class Resources {

        public static string Server_Telemetry {
            get {
                return ResourceManager.GetString("Server_Telemetry", resourceCulture);
            }
        }

        public static string ServerBodyWornControl_Description {
            get {
                return ResourceManager.GetString("ServerBodyWornControl_Description", resourceCulture);
            }
        }

        public static string ServerBodyWornControl_Disk {
            get {
                return ResourceManager.GetString("ServerBodyWornControl_Disk", resourceCulture);
            }
        }

        public static string ServerBodyWornControl_Folder {
            get {
                return ResourceManager.GetString("ServerBodyWornControl_Folder", resourceCulture);
            }
        }

        public static string ServerBodyWornControl_NumberOfDaysToKeepCorruptRecordings {
            get {
                return ResourceManager.GetString("ServerBodyWornControl_NumberOfDaysToKeepCorruptRecordings", resourceCulture);
            }
        }

        public static string ServerBodyWornControl_NumberOfDaysToSaveCorruptBodyWornRecordingsValidation {
            get {
                return ResourceManager.GetString("ServerBodyWornControl_NumberOfDaysToSaveCorruptBodyWornRecordingsValidation", resourceCulture);
            }
        }

        public static string ServerBodyWornControl_Title {
            get {
                return ResourceManager.GetString("ServerBodyWornControl_Title", resourceCulture);
            }
        }

        public static string ServerBodyWornViewModel_ChangeRetentionTimeDialogTitle {
            get {
                return ResourceManager.GetString("ServerBodyWornViewModel_ChangeRetentionTimeDialogTitle", resourceCulture);
            }
        }

        public static string ServerBodyWornViewModel_ChangeRetentionTimeFailedDialogText {
            get {
                return ResourceManager.GetString("ServerBodyWornViewModel_ChangeRetentionTimeFailedDialogText", resourceCulture);
            }
        }

        public static string ServerBodyWornViewModel_ChangeStorageLocationDialogText {
            get {
                return ResourceManager.GetString("ServerBodyWornViewModel_ChangeStorageLocationDialogText", resourceCulture);
            }
        }

        public static string ServerBodyWornViewModel_ChangeStorageLocationDialogTitle {
            get {
                return ResourceManager.GetString("ServerBodyWornViewModel_ChangeStorageLocationDialogTitle", resourceCulture);
            }
        }

        public static string ServerBodyWornViewModel_ChangeStorageLocationFailedDialogText {
            get {
                return ResourceManager.GetString("ServerBodyWornViewModel_ChangeStorageLocationFailedDialogText", resourceCulture);
            }
        }

        public static string ServerBodyWornViewModel_DiskNotAccessibleWarning {
            get {
                return ResourceManager.GetString("ServerBodyWornViewModel_DiskNotAccessibleWarning", resourceCulture);
            }
        }

        public static string ServerBodyWornViewModel_LowFreeDiskSpaceWarning {
            get {
                return ResourceManager.GetString("ServerBodyWornViewModel_LowFreeDiskSpaceWarning", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_AddButtonName_Change {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_AddButtonName_Change", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_AdvancedServerSettingsNotice {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_AdvancedServerSettingsNotice", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_AlarmsTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_AlarmsTitle", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_CommunicationConfigurationTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_CommunicationConfigurationTitle", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_CustomConfigurationFileExists {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_CustomConfigurationFileExists", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_EnableDebugLogs {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_EnableDebugLogs", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_EnableDebugLogsFailed {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_EnableDebugLogsFailed", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_ExportTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_ExportTitle", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_ExternalDataTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_ExternalDataTitle", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_Get_Failed {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_Get_Failed", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_LogTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_LogTitle", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_SetExternalDataSettingsFailed {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_SetExternalDataSettingsFailed", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_SmtpTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_SmtpTitle", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_StorageTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_StorageTitle", resourceCulture);
            }
        }

        public static string ServerConfigurationViewModel_SystemAlarmTitle {
            get {
                return ResourceManager.GetString("ServerConfigurationViewModel_SystemAlarmTitle", resourceCulture);
            }
        }

        public static string ServerCredentials_Heading {
            get {
                return ResourceManager.GetString("ServerCredentials_Heading", resourceCulture);
            }
        }

        public static string ServerCredentialsDialog_RememberMe {
            get {
                return ResourceManager.GetString("ServerCredentialsDialog_RememberMe", resourceCulture);
            }
        }

        public static string ServerCredentialsDialog_UseCurrentUser {
            get {
                return ResourceManager.GetString("ServerCredentialsDialog_UseCurrentUser", resourceCulture);
            }
        }

        public static string ServerDiagnostics {
            get {
                return ResourceManager.GetString("ServerDiagnostics", resourceCulture);
            }
        }

        public static string ServerDisconnected {
            get {
                return ResourceManager.GetString("ServerDisconnected", resourceCulture);
            }
        }

        public static string ServerGeneralView_AuditAndAlarmLogsToFileLabel {
            get {
                return ResourceManager.GetString("ServerGeneralView_AuditAndAlarmLogsToFileLabel", resourceCulture);
            }
        }

        public static string ServerGeneralView_DeviceConnectionAlarm {
            get {
                return ResourceManager.GetString("ServerGeneralView_DeviceConnectionAlarm", resourceCulture);
            }
        }

        public static string ServerGeneralView_DiskFullAlarm {
            get {
                return ResourceManager.GetString("ServerGeneralView_DiskFullAlarm", resourceCulture);
            }
        }

        public static string ServerGeneralView_EnforceHostnames {
            get {
                return ResourceManager.GetString("ServerGeneralView_EnforceHostnames", resourceCulture);
            }
        }

        public static string ServerGeneralView_IsLogAuditToFileEnabled {
            get {
                return ResourceManager.GetString("ServerGeneralView_IsLogAuditToFileEnabled", resourceCulture);
            }
        }

        public static string ServerGeneralView_IsLogEventsToFileEnabled {
            get {
                return ResourceManager.GetString("ServerGeneralView_IsLogEventsToFileEnabled", resourceCulture);
            }
        }

        public static string ServerGeneralView_NumberOfDaysToKeepExternalData {
            get {
                return ResourceManager.GetString("ServerGeneralView_NumberOfDaysToKeepExternalData", resourceCulture);
            }
        }

        public static string ServerGeneralView_NumberOfDaysToKeepLogs {
            get {
                return ResourceManager.GetString("ServerGeneralView_NumberOfDaysToKeepLogs", resourceCulture);
            }
        }

        public static string ServerGeneralView_Recipients {
            get {
                return ResourceManager.GetString("ServerGeneralView_Recipients", resourceCulture);
            }
        }

        public static string ServerGeneralView_SendEmailOnSystemAlarm {
            get {
                return ResourceManager.GetString("ServerGeneralView_SendEmailOnSystemAlarm", resourceCulture);
            }
        }

        public static string ServerGeneralView_Smtp_Address {
            get {
                return ResourceManager.GetString("ServerGeneralView_Smtp_Address", resourceCulture);
            }
        }

        public static string ServerGeneralView_Smtp_Authentication {
            get {
                return ResourceManager.GetString("ServerGeneralView_Smtp_Authentication", resourceCulture);
            }
        }

        public static string ServerGeneralView_Smtp_InfoText {
            get {
                return ResourceManager.GetString("ServerGeneralView_Smtp_InfoText", resourceCulture);
            }
        }

        public static string ServerGeneralView_Smtp_SenderEmail {
            get {
                return ResourceManager.GetString("ServerGeneralView_Smtp_SenderEmail", resourceCulture);
            }
        }

        public static string ServerGeneralView_Smtp_TestAll {
            get {
                return ResourceManager.GetString("ServerGeneralView_Smtp_TestAll", resourceCulture);
            }
        }

        public static string ServerGeneralView_Smtp_TLS {
            get {
                return ResourceManager.GetString("ServerGeneralView_Smtp_TLS", resourceCulture);
            }
        }

        public static string ServerGeneralView_SystemConfigurationInformation {
            get {
                return ResourceManager.GetString("ServerGeneralView_SystemConfigurationInformation", resourceCulture);
            }
        }

        public static string ServerGeneralView_WindowsTimeServiceAlarm {
            get {
                return ResourceManager.GetString("ServerGeneralView_WindowsTimeServiceAlarm", resourceCulture);
            }
        }

        public static string ServerLanguageControl_ErrorPopupTitle {
            get {
                return ResourceManager.GetString("ServerLanguageControl_ErrorPopupTitle", resourceCulture);
            }
        }

        public static string ServerLanguageControl_ServerLanguageDescription {
            get {
                return ResourceManager.GetString("ServerLanguageControl_ServerLanguageDescription", resourceCulture);
            }
        }

        public static string ServerLanguageControl_ServerLanguageTitle {
            get {
                return ResourceManager.GetString("ServerLanguageControl_ServerLanguageTitle", resourceCulture);
            }
        }

        public static string ServerLanguageControl_UpdateServerLanguageFailed {
            get {
                return ResourceManager.GetString("ServerLanguageControl_UpdateServerLanguageFailed", resourceCulture);
            }
        }

        public static string ServerListDialog_ExportList {
            get {
                return ResourceManager.GetString("ServerListDialog_ExportList", resourceCulture);
            }
        }

        public static string ServerListDialog_NewServerList {
            get {
                return ResourceManager.GetString("ServerListDialog_NewServerList", resourceCulture);
            }
        }

        public static string ServerListDialog_ServerAlreadyExists {
            get {
                return ResourceManager.GetString("ServerListDialog_ServerAlreadyExists", resourceCulture);
            }
        }

        public static string ServerListDialog_ServerIdMismatch {
            get {
                return ResourceManager.GetString("ServerListDialog_ServerIdMismatch", resourceCulture);
            }
        }

        public static string ServerListItem_Delete {
            get {
                return ResourceManager.GetString("ServerListItem_Delete", resourceCulture);
            }
        }

        public static string ServerLists_Export_DefaultFilename {
            get {
                return ResourceManager.GetString("ServerLists_Export_DefaultFilename", resourceCulture);
            }
        }

        public static string ServerLists_Export_List_To_File_Failed {
            get {
                return ResourceManager.GetString("ServerLists_Export_List_To_File_Failed", resourceCulture);
            }
        }

        public static string ServerLists_Export_Localhost_Warning {
            get {
                return ResourceManager.GetString("ServerLists_Export_Localhost_Warning", resourceCulture);
            }
        }

        public static string ServerLists_Export_Title {
            get {
                return ResourceManager.GetString("ServerLists_Export_Title", resourceCulture);
            }
        }

        public static string ServerLists_File_Filter {
            get {
                return ResourceManager.GetString("ServerLists_File_Filter", resourceCulture);
            }
        }

        public static string ServerLists_Import_List_From_File_Failed {
            get {
                return ResourceManager.GetString("ServerLists_Import_List_From_File_Failed", resourceCulture);
            }
        }

        public static string ServerLists_Import_Message {
            get {
                return ResourceManager.GetString("ServerLists_Import_Message", resourceCulture);
            }
        }

        public static string ServerLists_Import_Title {
            get {
                return ResourceManager.GetString("ServerLists_Import_Title", resourceCulture);
            }
        }

        public static string ServerLists_Import_While_Disconnected_Confirmation {
            get {
                return ResourceManager.GetString("ServerLists_Import_While_Disconnected_Confirmation", resourceCulture);
            }
        }

        public static string ServerLists_Message_ExportSuccess {
            get {
                return ResourceManager.GetString("ServerLists_Message_ExportSuccess", resourceCulture);
            }
        }

        public static string ServerLists_Message_OpenFolderError {
            get {
                return ResourceManager.GetString("ServerLists_Message_OpenFolderError", resourceCulture);
            }
        }

        public static string ServerListsDialog_CannotEditConnectedServer {
            get {
                return ResourceManager.GetString("ServerListsDialog_CannotEditConnectedServer", resourceCulture);
            }
        }

        public static string ServerListsDialog_CannotEditMultipleServers {
            get {
                return ResourceManager.GetString("ServerListsDialog_CannotEditMultipleServers", resourceCulture);
            }
        }

        public static string ServerListsDialog_CannotRemoveConnectedServer {
            get {
                return ResourceManager.GetString("ServerListsDialog_CannotRemoveConnectedServer", resourceCulture);
            }
        }

        public static string ServerListsDialog_ClickToAdd {
            get {
                return ResourceManager.GetString("ServerListsDialog_ClickToAdd", resourceCulture);
            }
        }

        public static string ServerListsDialog_ConfirmDeleteServerList {
            get {
                return ResourceManager.GetString("ServerListsDialog_ConfirmDeleteServerList", resourceCulture);
            }
        }

        public static string ServerListsDialog_ConfirmRemoveServers {
            get {
                return ResourceManager.GetString("ServerListsDialog_ConfirmRemoveServers", resourceCulture);
            }
        }

        public static string ServerListsDialog_Delete {
            get {
                return ResourceManager.GetString("ServerListsDialog_Delete", resourceCulture);
            }
        }

        public static string ServerListsDialog_ExportLists {
            get {
                return ResourceManager.GetString("ServerListsDialog_ExportLists", resourceCulture);
            }
        }

        public static string ServerListsDialog_Rename {
            get {
                return ResourceManager.GetString("ServerListsDialog_Rename", resourceCulture);
            }
        }

        public static string ServerListsDialog_ServerLists {
            get {
                return ResourceManager.GetString("ServerListsDialog_ServerLists", resourceCulture);
            }
        }

        public static string ServerListsDialog_ServerName {
            get {
                return ResourceManager.GetString("ServerListsDialog_ServerName", resourceCulture);
            }
        }

        public static string ServerListsDialog_Title {
            get {
                return ResourceManager.GetString("ServerListsDialog_Title", resourceCulture);
            }
        }

        public static string ServerNotFound {
            get {
                return ResourceManager.GetString("ServerNotFound", resourceCulture);
            }
        }

        public static string ServerSelectionControl_Server {
            get {
                return ResourceManager.GetString("ServerSelectionControl_Server", resourceCulture);
            }
        }

        public static string ServerSelectionControl_ServerToolTip {
            get {
                return ResourceManager.GetString("ServerSelectionControl_ServerToolTip", resourceCulture);
            }
        }

        public static string ServerStatusDialog_Action {
            get {
                return ResourceManager.GetString("ServerStatusDialog_Action", resourceCulture);
            }
        }

        public static string ServerStatusDialog_RetryAll {
            get {
                return ResourceManager.GetString("ServerStatusDialog_RetryAll", resourceCulture);
            }
        }

        public static string ServerStatusDialog_ServerName {
            get {
                return ResourceManager.GetString("ServerStatusDialog_ServerName", resourceCulture);
            }
        }

        public static string ServerStatusDialog_Title {
            get {
                return ResourceManager.GetString("ServerStatusDialog_Title", resourceCulture);
            }
        }

        public static string ServerStatusDialog_TrustAll {
            get {
                return ResourceManager.GetString("ServerStatusDialog_TrustAll", resourceCulture);
            }
        }

        public static string ServerStatusDialogResources_TimeMismatch {
            get {
                return ResourceManager.GetString("ServerStatusDialogResources_TimeMismatch", resourceCulture);
            }
        }

        public static string ServerViewModel_AccessDenied {
            get {
                return ResourceManager.GetString("ServerViewModel_AccessDenied", resourceCulture);
            }
        }

        public static string ServerViewModel_Reconnecting {
            get {
                return ResourceManager.GetString("ServerViewModel_Reconnecting", resourceCulture);
            }
        }

        public static string ServerViewModel_ReconnectingFailed {
            get {
                return ResourceManager.GetString("ServerViewModel_ReconnectingFailed", resourceCulture);
            }
        }

        public static string SetConfiguration {
            get {
                return ResourceManager.GetString("SetConfiguration", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_AbsolutePanTilt {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_AbsolutePanTilt", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_AbsoluteZoom {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_AbsoluteZoom", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_ContinuousPanTilt {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_ContinuousPanTilt", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_ContinuousZoom {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_ContinuousZoom", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_InvalidValue {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_InvalidValue", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Limits {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Limits", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_PanTilt {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_PanTilt", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_PanTiltX {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_PanTiltX", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_PanTiltY {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_PanTiltY", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Position {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Position", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_PtzTimeout {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_PtzTimeout", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_RelativePanTilt {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_RelativePanTilt", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_RelativeZoom {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_RelativeZoom", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Spaces {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Spaces", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Speed {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Speed", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Timeout {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Timeout", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Translation {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Translation", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Velocity {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Velocity", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_Zoom {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_Zoom", resourceCulture);
            }
        }

        public static string SetConfigurationContentView_ZoomLabel {
            get {
                return ResourceManager.GetString("SetConfigurationContentView_ZoomLabel", resourceCulture);
            }
        }

        public static string SetConfigurationDots {
            get {
                return ResourceManager.GetString("SetConfigurationDots", resourceCulture);
            }
        }

        public static string SetConfigurationInfo {
            get {
                return ResourceManager.GetString("SetConfigurationInfo", resourceCulture);
            }
        }

        public static string SetConfigurationWarning {
            get {
                return ResourceManager.GetString("SetConfigurationWarning", resourceCulture);
            }
        }

        public static string SetCredentials_ConfirmPassword {
            get {
                return ResourceManager.GetString("SetCredentials_ConfirmPassword", resourceCulture);
            }
        }

        public static string SetCredentials_GenerateButton {
            get {
                return ResourceManager.GetString("SetCredentials_GenerateButton", resourceCulture);
            }
        }

        public static string SetCredentials_NewPassword {
            get {
                return ResourceManager.GetString("SetCredentials_NewPassword", resourceCulture);
            }
        }

        public static string SetCredentials_PasswordPolicy {
            get {
                return ResourceManager.GetString("SetCredentials_PasswordPolicy", resourceCulture);
            }
        }

        public static string SetCredentials_PasswordPolicy_ComplexityAndLengthTooltip {
            get {
                return ResourceManager.GetString("SetCredentials_PasswordPolicy_ComplexityAndLengthTooltip", resourceCulture);
            }
        }

        public static string SetCredentials_PasswordPolicy_ComplexityTooltip {
            get {
                return ResourceManager.GetString("SetCredentials_PasswordPolicy_ComplexityTooltip", resourceCulture);
            }
        }

        public static string SetCredentials_PasswordPolicy_LengthTooltip {
            get {
                return ResourceManager.GetString("SetCredentials_PasswordPolicy_LengthTooltip", resourceCulture);
            }
        }

        public static string SetCredentials_PasswordStrength {
            get {
                return ResourceManager.GetString("SetCredentials_PasswordStrength", resourceCulture);
            }
        }

        public static string SetCredentials_PasswordTooLong {
            get {
                return ResourceManager.GetString("SetCredentials_PasswordTooLong", resourceCulture);
            }
        }

        public static string SetCredentials_UserNotOnAllDevices {
            get {
                return ResourceManager.GetString("SetCredentials_UserNotOnAllDevices", resourceCulture);
            }
        }

        public static string SetCredentials_UseRootPasswordForAllDevices {
            get {
                return ResourceManager.GetString("SetCredentials_UseRootPasswordForAllDevices", resourceCulture);
            }
        }

        public static string SetDynamicHotspot {
            get {
                return ResourceManager.GetString("SetDynamicHotspot", resourceCulture);
            }
        }

        public static string SetEnforceHostname_Failed {
            get {
                return ResourceManager.GetString("SetEnforceHostname_Failed", resourceCulture);
            }
        }

        public static string SetExportConfigurationSettings_Failed {
            get {
                return ResourceManager.GetString("SetExportConfigurationSettings_Failed", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationCommand_FailedCaExpired {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationCommand_FailedCaExpired", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_AllDevicesCheckbox {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_AllDevicesCheckbox", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_Description {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_Description", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_IssueCertificate {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_IssueCertificate", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_OnvifInfo {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_OnvifInfo", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_SetHttpsOption {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_SetHttpsOption", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_SetHttpsOption_Failed {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_SetHttpsOption_Failed", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_Title {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_Title", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_TrustExistingCertificate {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_TrustExistingCertificate", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_TrustExistingCertificateTooltip {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_TrustExistingCertificateTooltip", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_UntrustedCertificates {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_UntrustedCertificates", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialog_ViewCertificate {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialog_ViewCertificate", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialogViewProgress_Failed {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialogViewProgress_Failed", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialogViewProgress_Message {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialogViewProgress_Message", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationDialogViewProgress_Title {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationDialogViewProgress_Title", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationProgress_Failure {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationProgress_Failure", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationProgress_Message {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationProgress_Message", resourceCulture);
            }
        }

        public static string SetHttpsConfigurationProgress_Title {
            get {
                return ResourceManager.GetString("SetHttpsConfigurationProgress_Title", resourceCulture);
            }
        }

        public static string SetNtpServers {
            get {
                return ResourceManager.GetString("SetNtpServers", resourceCulture);
            }
        }

        public static string SetOnvifUser {
            get {
                return ResourceManager.GetString("SetOnvifUser", resourceCulture);
            }
        }

        public static string SetOrientationDialog_Ceiling {
            get {
                return ResourceManager.GetString("SetOrientationDialog_Ceiling", resourceCulture);
            }
        }

        public static string SetOrientationDialog_Desk {
            get {
                return ResourceManager.GetString("SetOrientationDialog_Desk", resourceCulture);
            }
        }

        public static string SetOrientationDialog_FailedToSetTiltOrientation {
            get {
                return ResourceManager.GetString("SetOrientationDialog_FailedToSetTiltOrientation", resourceCulture);
            }
        }

        public static string SetOrientationDialog_SpecifyCameraMount {
            get {
                return ResourceManager.GetString("SetOrientationDialog_SpecifyCameraMount", resourceCulture);
            }
        }

        public static string SetOrientationDialog_Title {
            get {
                return ResourceManager.GetString("SetOrientationDialog_Title", resourceCulture);
            }
        }

        public static string SetOrientationDialog_Wall {
            get {
                return ResourceManager.GetString("SetOrientationDialog_Wall", resourceCulture);
            }
        }

        public static string SetOverlay {
            get {
                return ResourceManager.GetString("SetOverlay", resourceCulture);
            }
        }

        public static string SetPasswordDialogViewModel_NoUserSelected {
            get {
                return ResourceManager.GetString("SetPasswordDialogViewModel_NoUserSelected", resourceCulture);
            }
        }

        public static string SetSystemAlarmNotification_Failed {
            get {
                return ResourceManager.GetString("SetSystemAlarmNotification_Failed", resourceCulture);
            }
        }

        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }

        public static string Settings_will_be_applied {
            get {
                return ResourceManager.GetString("Settings_will_be_applied", resourceCulture);
            }
        }

        public static string SetupWizard_AddCamera_AlreadyAdded {
            get {
                return ResourceManager.GetString("SetupWizard_AddCamera_AlreadyAdded", resourceCulture);
            }
        }

        public static string SetupWizard_AddCamera_InvalidName {
            get {
                return ResourceManager.GetString("SetupWizard_AddCamera_InvalidName", resourceCulture);
            }
        }

        public static string SetupWizard_AddingDevices {
            get {
                return ResourceManager.GetString("SetupWizard_AddingDevices", resourceCulture);
            }
        }

        public static string SetupWizard_AddingDevicesFailed {
            get {
                return ResourceManager.GetString("SetupWizard_AddingDevicesFailed", resourceCulture);
            }
        }

        public static string SetupWizard_ApiModeMismatch {
            get {
                return ResourceManager.GetString("SetupWizard_ApiModeMismatch", resourceCulture);
            }
        }

        public static string SetupWizard_ApplyingConfiguration {
            get {
                return ResourceManager.GetString("SetupWizard_ApplyingConfiguration", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_Canceled {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_Canceled", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_CredentialsMismatch {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_CredentialsMismatch", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_DeviceAlreadyAdded {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_DeviceAlreadyAdded", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_DeviceNotAdded {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_DeviceNotAdded", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_DuplicateDevice {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_DuplicateDevice", resourceCulture);
            }
        }

        public static string SetupWizard_ErrorReason_FailedToAssociateStorage {
            get {
                return ResourceManager.GetString("SetupWizard_ErrorReason_FailedToAssociateStorage", resourceCulture);
            }
        }
    }
}
