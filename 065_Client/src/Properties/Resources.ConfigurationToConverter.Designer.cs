namespace Client.Properties {
    
    
    public partial class Resources {
        
        public static string Configuration_CloudManagement_Tooltip {
            get {
                return ResourceManager.GetString("Configuration_CloudManagement_Tooltip", resourceCulture);
            }
        }
        
        public static string Configuration_ConnectionFileSettingsView_GeneratingFile {
            get {
                return ResourceManager.GetString("Configuration_ConnectionFileSettingsView_GeneratingFile", resourceCulture);
            }
        }
        
        public static string Configuration_ConnectionFileSettingsView_SaveFileDialog_Title {
            get {
                return ResourceManager.GetString("Configuration_ConnectionFileSettingsView_SaveFileDialog_Title", resourceCulture);
            }
        }
        
        public static string Configuration_Customize_Title {
            get {
                return ResourceManager.GetString("Configuration_Customize_Title", resourceCulture);
            }
        }
        
        public static string Configuration_DeviceManagament_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_DeviceManagament_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_DeviceStatus_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_DeviceStatus_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_ExternalDataManagement_Infotext {
            get {
                return ResourceManager.GetString("Configuration_ExternalDataManagement_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Analytics {
            get {
                return ResourceManager.GetString("Configuration_Group_Analytics", resourceCulture);
            }
        }
        
        public static string Configuration_Group_BodyWorn {
            get {
                return ResourceManager.GetString("Configuration_Group_BodyWorn", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Client {
            get {
                return ResourceManager.GetString("Configuration_Group_Client", resourceCulture);
            }
        }
        
        public static string Configuration_Group_ConnectedServices {
            get {
                return ResourceManager.GetString("Configuration_Group_ConnectedServices", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Device {
            get {
                return ResourceManager.GetString("Configuration_Group_Device", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Licenses {
            get {
                return ResourceManager.GetString("Configuration_Group_Licenses", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Recordings {
            get {
                return ResourceManager.GetString("Configuration_Group_Recordings", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Security {
            get {
                return ResourceManager.GetString("Configuration_Group_Security", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Storage {
            get {
                return ResourceManager.GetString("Configuration_Group_Storage", resourceCulture);
            }
        }
        
        public static string Configuration_Group_Switch {
            get {
                return ResourceManager.GetString("Configuration_Group_Switch", resourceCulture);
            }
        }
        
        public static string Configuration_ImageConfiguration_Infotext {
            get {
                return ResourceManager.GetString("Configuration_ImageConfiguration_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_ImageConfiguration_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_ImageConfiguration_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_IOPorts_Infotext {
            get {
                return ResourceManager.GetString("Configuration_IOPorts_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_LicenseKeys_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_LicenseKeys_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_LicenseStatus_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_LicenseStatus_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_OtherDevices_Infotext {
            get {
                return ResourceManager.GetString("Configuration_OtherDevices_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_OtherDevices_RemoveStorageCameraReference {
            get {
                return ResourceManager.GetString("Configuration_OtherDevices_RemoveStorageCameraReference", resourceCulture);
            }
        }
        
        public static string Configuration_PtzPresets_Infotext {
            get {
                return ResourceManager.GetString("Configuration_PtzPresets_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_RecordingMethod_Infotext {
            get {
                return ResourceManager.GetString("Configuration_RecordingMethod_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_ScheduledExport_Infotext {
            get {
                return ResourceManager.GetString("Configuration_ScheduledExport_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_ServerDiagnostics_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_ServerDiagnostics_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_ServerGeneral_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_ServerGeneral_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_StorageManagement_Infotext {
            get {
                return ResourceManager.GetString("Configuration_StorageManagement_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_StorageSelection_Infotext {
            get {
                return ResourceManager.GetString("Configuration_StorageSelection_Infotext", resourceCulture);
            }
        }
        
        public static string Configuration_Title_AddDevices {
            get {
                return ResourceManager.GetString("Configuration_Title_AddDevices", resourceCulture);
            }
        }
        
        public static string Configuration_Title_AdvancedRules {
            get {
                return ResourceManager.GetString("Configuration_Title_AdvancedRules", resourceCulture);
            }
        }
        
        public static string Configuration_Title_CameraStorage {
            get {
                return ResourceManager.GetString("Configuration_Title_CameraStorage", resourceCulture);
            }
        }
        
        public static string Configuration_Title_ImageConfiguration {
            get {
                return ResourceManager.GetString("Configuration_Title_ImageConfiguration", resourceCulture);
            }
        }
        
        public static string Configuration_Title_PTZConfiguration {
            get {
                return ResourceManager.GetString("Configuration_Title_PTZConfiguration", resourceCulture);
            }
        }
        
        public static string Configuration_Title_RecordingMethod {
            get {
                return ResourceManager.GetString("Configuration_Title_RecordingMethod", resourceCulture);
            }
        }
        
        public static string Configuration_Title_Streaming {
            get {
                return ResourceManager.GetString("Configuration_Title_Streaming", resourceCulture);
            }
        }
        
        public static string Configuration_Title_VideoAndAudio {
            get {
                return ResourceManager.GetString("Configuration_Title_VideoAndAudio", resourceCulture);
            }
        }
        
        public static string Configuration_UserPermission_Infotext_Pro {
            get {
                return ResourceManager.GetString("Configuration_UserPermission_Infotext_Pro", resourceCulture);
            }
        }
        
        public static string Configuration_Userpermissions_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_Userpermissions_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_UserSettings_InfoText_Pro {
            get {
                return ResourceManager.GetString("Configuration_UserSettings_InfoText_Pro", resourceCulture);
            }
        }
        
        public static string Configuration_UserSettings_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_UserSettings_ToolTip", resourceCulture);
            }
        }
        
        public static string Configuration_VideoAndAudio_Tooltip {
            get {
                return ResourceManager.GetString("Configuration_VideoAndAudio_Tooltip", resourceCulture);
            }
        }
        
        public static string ConfigurationItemSchedulesPageToolTip {
            get {
                return ResourceManager.GetString("ConfigurationItemSchedulesPageToolTip", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_ActionRules_MergedSource {
            get {
                return ResourceManager.GetString("ConfigurationWizard_ActionRules_MergedSource", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_ActionRules_NoRulesExists {
            get {
                return ResourceManager.GetString("ConfigurationWizard_ActionRules_NoRulesExists", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_ActionRules_NoSupport {
            get {
                return ResourceManager.GetString("ConfigurationWizard_ActionRules_NoSupport", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_ActionRules_SourceAndTargetSame {
            get {
                return ResourceManager.GetString("ConfigurationWizard_ActionRules_SourceAndTargetSame", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_AdditionSettings_MergedSource {
            get {
                return ResourceManager.GetString("ConfigurationWizard_AdditionSettings_MergedSource", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_AdditionSettings_NotSupported {
            get {
                return ResourceManager.GetString("ConfigurationWizard_AdditionSettings_NotSupported", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_AdditionSettings_SourceAndTargetSame {
            get {
                return ResourceManager.GetString("ConfigurationWizard_AdditionSettings_SourceAndTargetSame", resourceCulture);
            }
        }
        
        public static string ConfigureAction {
            get {
                return ResourceManager.GetString("ConfigureAction", resourceCulture);
            }
        }
        
        public static string ConfigureMediaProfiles_MultiConfig_InfoText {
            get {
                return ResourceManager.GetString("ConfigureMediaProfiles_MultiConfig_InfoText", resourceCulture);
            }
        }
        
        public static string ConfigureMediaProfiles_UpdateMediaProfiles_Failed {
            get {
                return ResourceManager.GetString("ConfigureMediaProfiles_UpdateMediaProfiles_Failed", resourceCulture);
            }
        }
        
        public static string ConfigureMediaProfiles_UpdateMediaProfiles_Failed_Title {
            get {
                return ResourceManager.GetString("ConfigureMediaProfiles_UpdateMediaProfiles_Failed_Title", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_TelvonexRecorder_InfoText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_TelvonexRecorder_InfoText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_ContinuousInformationText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_ContinuousInformationText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_ContinuousInformationTooltipText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_ContinuousInformationTooltipText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_ManualInformationText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_ManualInformationText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_ManualInformationTooltipText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_ManualInformationTooltipText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_MotionDetectionInformationText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_MotionDetectionInformationText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_MotionDetectionInformationTooltipText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_MotionDetectionInformationTooltipText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_MotionDetectionNotSupported {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_MotionDetectionNotSupported", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_ObjectDetectionInformationText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_ObjectDetectionInformationText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_ObjectDetectionInformationTooltipText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_ObjectDetectionInformationTooltipText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_ObjectDetectionNotSupported {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_ObjectDetectionNotSupported", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_OnlyObjectDetection_InfoText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_OnlyObjectDetection_InfoText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_OnlyObjectDetection_InfoText2 {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_OnlyObjectDetection_InfoText2", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_OnlyObjectDetection_WarningHeader {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_OnlyObjectDetection_WarningHeader", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_OnlyObjectDetection_WarningText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_OnlyObjectDetection_WarningText", resourceCulture);
            }
        }
        
        public static string ConfigureRecordingMethod_VmdMultiConfiguration_InfoText {
            get {
                return ResourceManager.GetString("ConfigureRecordingMethod_VmdMultiConfiguration_InfoText", resourceCulture);
            }
        }
        
        public static string ConfigureTrigger {
            get {
                return ResourceManager.GetString("ConfigureTrigger", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteDaySchedule {
            get {
                return ResourceManager.GetString("ConfirmDeleteDaySchedule", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteSelectedSchedules {
            get {
                return ResourceManager.GetString("ConfirmDeleteSelectedSchedules", resourceCulture);
            }
        }
        
        public static string ConfirmRemoveComponentsMessage {
            get {
                return ResourceManager.GetString("ConfirmRemoveComponentsMessage", resourceCulture);
            }
        }
        
        public static string ConfirmRemoveComponentsTitle {
            get {
                return ResourceManager.GetString("ConfirmRemoveComponentsTitle", resourceCulture);
            }
        }
        
        public static string ConfirmSaveBeforeSelectingServer {
            get {
                return ResourceManager.GetString("ConfirmSaveBeforeSelectingServer", resourceCulture);
            }
        }
        
        public static string ConfirmStartComponentsMessage {
            get {
                return ResourceManager.GetString("ConfirmStartComponentsMessage", resourceCulture);
            }
        }
        
        public static string ConfirmStartComponentsTitle {
            get {
                return ResourceManager.GetString("ConfirmStartComponentsTitle", resourceCulture);
            }
        }
        
        public static string ConfirmStopComponentsMessage {
            get {
                return ResourceManager.GetString("ConfirmStopComponentsMessage", resourceCulture);
            }
        }
        
        public static string ConfirmStopComponentsTitle {
            get {
                return ResourceManager.GetString("ConfirmStopComponentsTitle", resourceCulture);
            }
        }
        
        public static string ConnectedService_Connected {
            get {
                return ResourceManager.GetString("ConnectedService_Connected", resourceCulture);
            }
        }
        
        public static string ConnectedService_Disconnected {
            get {
                return ResourceManager.GetString("ConnectedService_Disconnected", resourceCulture);
            }
        }
        
        public static string ConnectedService_GoToAcsProLauncher {
            get {
                return ResourceManager.GetString("ConnectedService_GoToAcsProLauncher", resourceCulture);
            }
        }
        
        public static string ConnectedService_GoToLicenseManager {
            get {
                return ResourceManager.GetString("ConnectedService_GoToLicenseManager", resourceCulture);
            }
        }
        
        public static string ConnectedService_InventoryId {
            get {
                return ResourceManager.GetString("ConnectedService_InventoryId", resourceCulture);
            }
        }
        
        public static string ConnectedService_LicenseManagement {
            get {
                return ResourceManager.GetString("ConnectedService_LicenseManagement", resourceCulture);
            }
        }
        
        public static string ConnectedService_LocalAccess {
            get {
                return ResourceManager.GetString("ConnectedService_LocalAccess", resourceCulture);
            }
        }
        
        public static string ConnectedService_NoContactWithServer {
            get {
                return ResourceManager.GetString("ConnectedService_NoContactWithServer", resourceCulture);
            }
        }
        
        public static string ConnectedService_OrganizationId {
            get {
                return ResourceManager.GetString("ConnectedService_OrganizationId", resourceCulture);
            }
        }
        
        public static string ConnectedService_OrganizationName {
            get {
                return ResourceManager.GetString("ConnectedService_OrganizationName", resourceCulture);
            }
        }
        
        public static string ConnectedService_Region {
            get {
                return ResourceManager.GetString("ConnectedService_Region", resourceCulture);
            }
        }
        
        public static string ConnectedService_RelatedComponentsNotRunningWarning {
            get {
                return ResourceManager.GetString("ConnectedService_RelatedComponentsNotRunningWarning", resourceCulture);
            }
        }
        
        public static string ConnectedService_RequiredComponentsNotRunningWarning {
            get {
                return ResourceManager.GetString("ConnectedService_RequiredComponentsNotRunningWarning", resourceCulture);
            }
        }
        
        public static string ConnectedService_SecureRemoteAccessHeader {
            get {
                return ResourceManager.GetString("ConnectedService_SecureRemoteAccessHeader", resourceCulture);
            }
        }
        
        public static string ConnectedService_SecureRemoteAccessV2Description {
            get {
                return ResourceManager.GetString("ConnectedService_SecureRemoteAccessV2Description", resourceCulture);
            }
        }
        
        public static string ConnectedService_SecureRemoteAccessV2LockOutWarning {
            get {
                return ResourceManager.GetString("ConnectedService_SecureRemoteAccessV2LockOutWarning", resourceCulture);
            }
        }
        
        public static string ConnectedService_SecureRemoteAccessV2SubHeader {
            get {
                return ResourceManager.GetString("ConnectedService_SecureRemoteAccessV2SubHeader", resourceCulture);
            }
        }
        
        public static string ConnectedService_SecureRemoteAccessV2ToggleDisableFailedWarning {
            get {
                return ResourceManager.GetString("ConnectedService_SecureRemoteAccessV2ToggleDisableFailedWarning", resourceCulture);
            }
        }
        
        public static string ConnectedService_SecureRemoteAccessV2ToggleEnableFailedWarning {
            get {
                return ResourceManager.GetString("ConnectedService_SecureRemoteAccessV2ToggleEnableFailedWarning", resourceCulture);
            }
        }
        
        public static string ConnectedService_ServerIsOffline {
            get {
                return ResourceManager.GetString("ConnectedService_ServerIsOffline", resourceCulture);
            }
        }
        
        public static string ConnectedService_UplinkDescription {
            get {
                return ResourceManager.GetString("ConnectedService_UplinkDescription", resourceCulture);
            }
        }
        
        public static string ConnectedService_UplinkSubHeader {
            get {
                return ResourceManager.GetString("ConnectedService_UplinkSubHeader", resourceCulture);
            }
        }
        
        public static string ConnectedService_UplinkToggleDisableFailedWarning {
            get {
                return ResourceManager.GetString("ConnectedService_UplinkToggleDisableFailedWarning", resourceCulture);
            }
        }
        
        public static string ConnectedService_UplinkToggleEnableFailedWarning {
            get {
                return ResourceManager.GetString("ConnectedService_UplinkToggleEnableFailedWarning", resourceCulture);
            }
        }
        
        public static string ConnectedService_WebClient {
            get {
                return ResourceManager.GetString("ConnectedService_WebClient", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageHeaderStep1 {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageHeaderStep1", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageHeaderStep2 {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageHeaderStep2", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageLinkText {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageLinkText", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageReadMore {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageReadMore", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageText {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageText", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageTextStep1 {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageTextStep1", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageTextStep2 {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageTextStep2", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageTitle {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageTitle", resourceCulture);
            }
        }
        
        public static string ConnectedServices_CloudStorageToolTip {
            get {
                return ResourceManager.GetString("ConnectedServices_CloudStorageToolTip", resourceCulture);
            }
        }
        
        public static string ConnectedServices_GoToConnectedServicesLinkText {
            get {
                return ResourceManager.GetString("ConnectedServices_GoToConnectedServicesLinkText", resourceCulture);
            }
        }
        
        public static string Connecting {
            get {
                return ResourceManager.GetString("Connecting", resourceCulture);
            }
        }
        
        public static string ConnectingControl_ViewDetails {
            get {
                return ResourceManager.GetString("ConnectingControl_ViewDetails", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_CertificateReminder {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_CertificateReminder", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_Description_Pro {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_Description_Pro", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_EndExistingConnection {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_EndExistingConnection", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_EndExistingConnectionToolTip_Pro {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_EndExistingConnectionToolTip_Pro", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_LatestExport {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_LatestExport", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_NameDescription {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_NameDescription", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_OpenFolder {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_OpenFolder", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_SaveFileButton {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_SaveFileButton", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_SystemNameToolTip {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_SystemNameToolTip", resourceCulture);
            }
        }
        
        public static string ConnectionFileSettingsView_Title {
            get {
                return ResourceManager.GetString("ConnectionFileSettingsView_Title", resourceCulture);
            }
        }
        
        public static string ConnectionState_Disconnected {
            get {
                return ResourceManager.GetString("ConnectionState_Disconnected", resourceCulture);
            }
        }
        
        public static string ConnectionState_Faulted {
            get {
                return ResourceManager.GetString("ConnectionState_Faulted", resourceCulture);
            }
        }
        
        public static string ConnectionState_Multi_Connected {
            get {
                return ResourceManager.GetString("ConnectionState_Multi_Connected", resourceCulture);
            }
        }
        
        public static string ConnectionState_Multi_Connected_One {
            get {
                return ResourceManager.GetString("ConnectionState_Multi_Connected_One", resourceCulture);
            }
        }
        
        public static string ConnectionState_Multi_Connecting {
            get {
                return ResourceManager.GetString("ConnectionState_Multi_Connecting", resourceCulture);
            }
        }
        
        public static string ConnectionState_Multi_Faulted {
            get {
                return ResourceManager.GetString("ConnectionState_Multi_Faulted", resourceCulture);
            }
        }
        
        public static string ConnectionState_Multi_Reconnecting {
            get {
                return ResourceManager.GetString("ConnectionState_Multi_Reconnecting", resourceCulture);
            }
        }
        
        public static string ConnectionState_No_Server {
            get {
                return ResourceManager.GetString("ConnectionState_No_Server", resourceCulture);
            }
        }
        
        public static string ConnectionState_Separator {
            get {
                return ResourceManager.GetString("ConnectionState_Separator", resourceCulture);
            }
        }
        
        public static string ConnectionState_Single_Connected {
            get {
                return ResourceManager.GetString("ConnectionState_Single_Connected", resourceCulture);
            }
        }
        
        public static string ConnectionState_Single_Connecting {
            get {
                return ResourceManager.GetString("ConnectionState_Single_Connecting", resourceCulture);
            }
        }
        
        public static string ConnectionState_Single_Reconnecting {
            get {
                return ResourceManager.GetString("ConnectionState_Single_Reconnecting", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Action_Change_Username_Password {
            get {
                return ResourceManager.GetString("ConnectionStatus_Action_Change_Username_Password", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Action_IgnoreCertificateWarning {
            get {
                return ResourceManager.GetString("ConnectionStatus_Action_IgnoreCertificateWarning", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Action_Retry {
            get {
                return ResourceManager.GetString("ConnectionStatus_Action_Retry", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Already_connected_to_the_same_server {
            get {
                return ResourceManager.GetString("ConnectionStatus_Already_connected_to_the_same_server", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Communication_failure {
            get {
                return ResourceManager.GetString("ConnectionStatus_Communication_failure", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Connected_HttpPolling {
            get {
                return ResourceManager.GetString("ConnectionStatus_Connected_HttpPolling", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Connected_SingleChannelTcpDuplex {
            get {
                return ResourceManager.GetString("ConnectionStatus_Connected_SingleChannelTcpDuplex", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Connecting {
            get {
                return ResourceManager.GetString("ConnectionStatus_Connecting", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Disconnected {
            get {
                return ResourceManager.GetString("ConnectionStatus_Disconnected", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Disconnecting {
            get {
                return ResourceManager.GetString("ConnectionStatus_Disconnecting", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Incorrect_user_name_or_password {
            get {
                return ResourceManager.GetString("ConnectionStatus_Incorrect_user_name_or_password", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Invalid_host_name {
            get {
                return ResourceManager.GetString("ConnectionStatus_Invalid_host_name", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Log_on_canceled {
            get {
                return ResourceManager.GetString("ConnectionStatus_Log_on_canceled", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_No_contact_with_server_computer {
            get {
                return ResourceManager.GetString("ConnectionStatus_No_contact_with_server_computer", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_No_license_chosen {
            get {
                return ResourceManager.GetString("ConnectionStatus_No_license_chosen", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_No_server_running {
            get {
                return ResourceManager.GetString("ConnectionStatus_No_server_running", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_No_username_or_password_entered {
            get {
                return ResourceManager.GetString("ConnectionStatus_No_username_or_password_entered", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Not_the_expected_server {
            get {
                return ResourceManager.GetString("ConnectionStatus_Not_the_expected_server", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Reconnecting {
            get {
                return ResourceManager.GetString("ConnectionStatus_Reconnecting", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Reconnection_failed {
            get {
                return ResourceManager.GetString("ConnectionStatus_Reconnection_failed", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Secure_connection_setup_failed {
            get {
                return ResourceManager.GetString("ConnectionStatus_Secure_connection_setup_failed", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_Server_too_busy {
            get {
                return ResourceManager.GetString("ConnectionStatus_Server_too_busy", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_TemporaryUserProfile {
            get {
                return ResourceManager.GetString("ConnectionStatus_TemporaryUserProfile", resourceCulture);
            }
        }
        
        public static string ConnectionStatus_User_not_authorized {
            get {
                return ResourceManager.GetString("ConnectionStatus_User_not_authorized", resourceCulture);
            }
        }
        
        public static string ConnectionStatusBarItem_TimeMismatch {
            get {
                return ResourceManager.GetString("ConnectionStatusBarItem_TimeMismatch", resourceCulture);
            }
        }
        
        public static string Content {
            get {
                return ResourceManager.GetString("Content", resourceCulture);
            }
        }
        
        public static string ContentType {
            get {
                return ResourceManager.GetString("ContentType", resourceCulture);
            }
        }
        
        public static string ContextMenuBehavior_AddSnapshotToExportList {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_AddSnapshotToExportList", resourceCulture);
            }
        }
        
        public static string ContextMenuBehavior_AddToEventRecordingsExportList {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_AddToEventRecordingsExportList", resourceCulture);
            }
        }
        
        public static string ContextMenuBehavior_AddToExportList {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_AddToExportList", resourceCulture);
            }
        }
        
        public static string ContextMenuBehavior_BoundingBoxFill {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_BoundingBoxFill", resourceCulture);
            }
        }
        
        public static string ContextMenuBehavior_ClearExportList {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_ClearExportList", resourceCulture);
            }
        }
        
        public static string ContextMenuBehavior_OpenExportTab {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_OpenExportTab", resourceCulture);
            }
        }
        
        public static string ContextMenuBehavior_RemoveFromExportList {
            get {
                return ResourceManager.GetString("ContextMenuBehavior_RemoveFromExportList", resourceCulture);
            }
        }
        
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        public static string Continuous {
            get {
                return ResourceManager.GetString("Continuous", resourceCulture);
            }
        }
        
        public static string Converter_GetParameterTypeInfo_IpList {
            get {
                return ResourceManager.GetString("Converter_GetParameterTypeInfo_IpList", resourceCulture);
            }
        }
    }
}
