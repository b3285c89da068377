namespace Client.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string HotkeysFlowDocument_Keyboard {
            get {
                return ResourceManager.GetString("HotkeysFlowDocument_Keyboard", resourceCulture);
            }
        }
        
        public static string HotkeysFlowDocument_Keypad {
            get {
                return ResourceManager.GetString("HotkeysFlowDocument_Keypad", resourceCulture);
            }
        }
        
        public static string HotkeyTabView_Action {
            get {
                return ResourceManager.GetString("HotkeyTabView_Action", resourceCulture);
            }
        }
        
        public static string HotkeyTabView_Jog {
            get {
                return ResourceManager.GetString("HotkeyTabView_Jog", resourceCulture);
            }
        }
        
        public static string HotkeyTabView_Joystick {
            get {
                return ResourceManager.GetString("HotkeyTabView_Joystick", resourceCulture);
            }
        }
        
        public static string HotkeyTabView_Keyboard {
            get {
                return ResourceManager.GetString("HotkeyTabView_Keyboard", resourceCulture);
            }
        }
        
        public static string HotkeyTabView_Keypad {
            get {
                return ResourceManager.GetString("HotkeyTabView_Keypad", resourceCulture);
            }
        }
        
        public static string HotkeyTabView_Print {
            get {
                return ResourceManager.GetString("HotkeyTabView_Print", resourceCulture);
            }
        }
        
        public static string HotkeyTabView_Reset {
            get {
                return ResourceManager.GetString("HotkeyTabView_Reset", resourceCulture);
            }
        }
        
        public static string Hotspot {
            get {
                return ResourceManager.GetString("Hotspot", resourceCulture);
            }
        }
        
        public static string HotspotInView {
            get {
                return ResourceManager.GetString("HotspotInView", resourceCulture);
            }
        }
        
        public static string Http_Basic {
            get {
                return ResourceManager.GetString("Http_Basic", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_AuthenticationRequired {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_AuthenticationRequired", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_Body {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_Body", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_ChooseAuthMethod {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_ChooseAuthMethod", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_ContentType {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_ContentType", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_CreateTitle {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentCameraId {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentCameraId", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentCameraSnapshot {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentCameraSnapshot", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentDeviceId {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentDeviceId", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentEventName {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentEventName", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentEventState {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentEventState", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentServerId {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentServerId", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentSourceId {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentSourceId", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentSourceName {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentSourceName", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentTimeLocal {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentTimeLocal", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentTimeUtc {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentTimeUtc", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DataAttachmentTriggerType {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DataAttachmentTriggerType", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_Digest {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_Digest", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_DigestWithBasicFallback {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_DigestWithBasicFallback", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_EditTitle {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_ForceBasic {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_ForceBasic", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_Method {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_Method", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_MultiTriggering {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_MultiTriggering", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_MultiTriggering_Info {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_MultiTriggering_Info", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_Test {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_Test", resourceCulture);
            }
        }
        
        public static string HttpNotificationActionDialog_URL {
            get {
                return ResourceManager.GetString("HttpNotificationActionDialog_URL", resourceCulture);
            }
        }
        
        public static string HttpNotificationTestResultDialog_HttpNotificationTestResult {
            get {
                return ResourceManager.GetString("HttpNotificationTestResultDialog_HttpNotificationTestResult", resourceCulture);
            }
        }
        
        public static string HttpNotificationTestResultDialog_Response {
            get {
                return ResourceManager.GetString("HttpNotificationTestResultDialog_Response", resourceCulture);
            }
        }
        
        public static string HttpsSettings_DisableProgress {
            get {
                return ResourceManager.GetString("HttpsSettings_DisableProgress", resourceCulture);
            }
        }
        
        public static string HttpsSettings_EnableProgress {
            get {
                return ResourceManager.GetString("HttpsSettings_EnableProgress", resourceCulture);
            }
        }
        
        public static string HttpsSettings_Title {
            get {
                return ResourceManager.GetString("HttpsSettings_Title", resourceCulture);
            }
        }
        
        public static string HttpsTriggerDialog_CreateTitle {
            get {
                return ResourceManager.GetString("HttpsTriggerDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string HttpsTriggerDialog_EditTitle {
            get {
                return ResourceManager.GetString("HttpsTriggerDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string HttpsTriggerDialog_EnterTriggerName {
            get {
                return ResourceManager.GetString("HttpsTriggerDialog_EnterTriggerName", resourceCulture);
            }
        }
        
        public static string HttpsTriggerDialog_TriggerName {
            get {
                return ResourceManager.GetString("HttpsTriggerDialog_TriggerName", resourceCulture);
            }
        }
        
        public static string HttpsTriggerDialog_UrlTestInformation {
            get {
                return ResourceManager.GetString("HttpsTriggerDialog_UrlTestInformation", resourceCulture);
            }
        }
        
        public static string Hyperlink_LearnMore {
            get {
                return ResourceManager.GetString("Hyperlink_LearnMore", resourceCulture);
            }
        }
        
        public static string IgnorableWarning_HelpInformationLink {
            get {
                return ResourceManager.GetString("IgnorableWarning_HelpInformationLink", resourceCulture);
            }
        }
        
        public static string IgnoreCertificateWarningCommand_UnknownError_Message {
            get {
                return ResourceManager.GetString("IgnoreCertificateWarningCommand_UnknownError_Message", resourceCulture);
            }
        }
        
        public static string ImageConfigurationView_Channel {
            get {
                return ResourceManager.GetString("ImageConfigurationView_Channel", resourceCulture);
            }
        }
        
        public static string ImageConfigurationView_ImageSettings_Header {
            get {
                return ResourceManager.GetString("ImageConfigurationView_ImageSettings_Header", resourceCulture);
            }
        }
        
        public static string ImageConfigurationView_NoCameraSelected {
            get {
                return ResourceManager.GetString("ImageConfigurationView_NoCameraSelected", resourceCulture);
            }
        }
        
        public static string ImageConfigurationView_OverlaySettings_Header {
            get {
                return ResourceManager.GetString("ImageConfigurationView_OverlaySettings_Header", resourceCulture);
            }
        }
        
        public static string ImageHealth_BlockEnabled {
            get {
                return ResourceManager.GetString("ImageHealth_BlockEnabled", resourceCulture);
            }
        }
        
        public static string ImageHealth_BlurEnabled {
            get {
                return ResourceManager.GetString("ImageHealth_BlurEnabled", resourceCulture);
            }
        }
        
        public static string ImageHealth_Description {
            get {
                return ResourceManager.GetString("ImageHealth_Description", resourceCulture);
            }
        }
        
        public static string ImageHealth_FailedToLoadSettings {
            get {
                return ResourceManager.GetString("ImageHealth_FailedToLoadSettings", resourceCulture);
            }
        }
        
        public static string ImageHealth_FailedToSaveSettings {
            get {
                return ResourceManager.GetString("ImageHealth_FailedToSaveSettings", resourceCulture);
            }
        }
        
        public static string ImageHealth_RedirectEnabled {
            get {
                return ResourceManager.GetString("ImageHealth_RedirectEnabled", resourceCulture);
            }
        }
        
        public static string ImageHealth_Title {
            get {
                return ResourceManager.GetString("ImageHealth_Title", resourceCulture);
            }
        }
        
        public static string ImageHealth_UnderExposureEnabled {
            get {
                return ResourceManager.GetString("ImageHealth_UnderExposureEnabled", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_Blocked {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_Blocked", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_BlockedTooltip {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_BlockedTooltip", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_Blurred {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_Blurred", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_BlurredTooltip {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_BlurredTooltip", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_NoCameraSelected {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_NoCameraSelected", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_Redirected {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_Redirected", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_RedirectedTooltip {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_RedirectedTooltip", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_Underexposed {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_Underexposed", resourceCulture);
            }
        }
        
        public static string ImageHealthConfiguration_UnderexposedTooltip {
            get {
                return ResourceManager.GetString("ImageHealthConfiguration_UnderexposedTooltip", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_AutomaticImageRotation {
            get {
                return ResourceManager.GetString("ImageSettingsControl_AutomaticImageRotation", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_BacklightCompensation {
            get {
                return ResourceManager.GetString("ImageSettingsControl_BacklightCompensation", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_Brightness {
            get {
                return ResourceManager.GetString("ImageSettingsControl_Brightness", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_ColorLevel {
            get {
                return ResourceManager.GetString("ImageSettingsControl_ColorLevel", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_Contrast {
            get {
                return ResourceManager.GetString("ImageSettingsControl_Contrast", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_degrees {
            get {
                return ResourceManager.GetString("ImageSettingsControl_degrees", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_DewarpSettings {
            get {
                return ResourceManager.GetString("ImageSettingsControl_DewarpSettings", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_DynamicContrast {
            get {
                return ResourceManager.GetString("ImageSettingsControl_DynamicContrast", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_DynamicContrastColon {
            get {
                return ResourceManager.GetString("ImageSettingsControl_DynamicContrastColon", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_ImageRotation {
            get {
                return ResourceManager.GetString("ImageSettingsControl_ImageRotation", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_ImportButton {
            get {
                return ResourceManager.GetString("ImageSettingsControl_ImportButton", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_MirrorImage {
            get {
                return ResourceManager.GetString("ImageSettingsControl_MirrorImage", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_ResetButton {
            get {
                return ResourceManager.GetString("ImageSettingsControl_ResetButton", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_Sharpness {
            get {
                return ResourceManager.GetString("ImageSettingsControl_Sharpness", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_WhiteBalance {
            get {
                return ResourceManager.GetString("ImageSettingsControl_WhiteBalance", resourceCulture);
            }
        }
        
        public static string ImageSettingsControlViewModel_InvalidParameterFormat {
            get {
                return ResourceManager.GetString("ImageSettingsControlViewModel_InvalidParameterFormat", resourceCulture);
            }
        }
        
        public static string ImageSettingsControlViewModel_MissingOrNotSpecifiedParameters {
            get {
                return ResourceManager.GetString("ImageSettingsControlViewModel_MissingOrNotSpecifiedParameters", resourceCulture);
            }
        }
        
        public static string Import_BoundingBoxes {
            get {
                return ResourceManager.GetString("Import_BoundingBoxes", resourceCulture);
            }
        }
        
        public static string ImportBoundingBoxes {
            get {
                return ResourceManager.GetString("ImportBoundingBoxes", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Corrupt_project_file {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Corrupt_project_file", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Could_not_contact_internet_server {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Could_not_contact_internet_server", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Downloaded_project_file_is_corrupt {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Downloaded_project_file_is_corrupt", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Invalid_project_access_code {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Invalid_project_access_code", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Invalid_project_file_directory {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Invalid_project_file_directory", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_No_TELVONEX_Device_To_Apply_The_Project_On {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_No_TELVONEX_Device_To_Apply_The_Project_On", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_No_Devices_In_Imported_Project {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_No_Devices_In_Imported_Project", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_No_permissions_to_read_project_file {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_No_permissions_to_read_project_file", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Project_file_not_found {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Project_file_not_found", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Unable_to_find_or_parse_project_file {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Unable_to_find_or_parse_project_file", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Unable_to_parse_downloaded_project_file {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Unable_to_parse_downloaded_project_file", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Unexpected_file_content {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Unexpected_file_content", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Unexpected_file_ending {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Unexpected_file_ending", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Version_file_not_valid_new_export {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Version_file_not_valid_new_export", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Version_file_not_valid_update_ACS {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Version_file_not_valid_update_ACS", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Version_key_not_valid_new_export {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Version_key_not_valid_new_export", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Version_not_valid_new_export {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Version_not_valid_new_export", resourceCulture);
            }
        }
        
        public static string ImportProjectPageViewModel_Version_not_valid_update_ACS {
            get {
                return ResourceManager.GetString("ImportProjectPageViewModel_Version_not_valid_update_ACS", resourceCulture);
            }
        }
        
        public static string ImportServerListFailed_CannotRead {
            get {
                return ResourceManager.GetString("ImportServerListFailed_CannotRead", resourceCulture);
            }
        }
        
        public static string ImportServerListFailed_DuplicateItems {
            get {
                return ResourceManager.GetString("ImportServerListFailed_DuplicateItems", resourceCulture);
            }
        }
        
        public static string ImportServerListFailed_HostNameOrPortNotValid {
            get {
                return ResourceManager.GetString("ImportServerListFailed_HostNameOrPortNotValid", resourceCulture);
            }
        }
        
        public static string ImportServerListFailed_InvalidFormat {
            get {
                return ResourceManager.GetString("ImportServerListFailed_InvalidFormat", resourceCulture);
            }
        }
        
        public static string ImportServerListFailed_NoAccess {
            get {
                return ResourceManager.GetString("ImportServerListFailed_NoAccess", resourceCulture);
            }
        }
        
        public static string ImportServerListFailed_UnsupportedVersion {
            get {
                return ResourceManager.GetString("ImportServerListFailed_UnsupportedVersion", resourceCulture);
            }
        }
        
        public static string ImportViewModel_Title_Import_Project {
            get {
                return ResourceManager.GetString("ImportViewModel_Title_Import_Project", resourceCulture);
            }
        }
        
        public static string IncidentCategories_Failed_Set {
            get {
                return ResourceManager.GetString("IncidentCategories_Failed_Set", resourceCulture);
            }
        }
        
        public static string IncidentConfigurationViewModel_CategoriesDescription {
            get {
                return ResourceManager.GetString("IncidentConfigurationViewModel_CategoriesDescription", resourceCulture);
            }
        }
        
        public static string IncidentConfigurationViewModel_CategoriesTitle {
            get {
                return ResourceManager.GetString("IncidentConfigurationViewModel_CategoriesTitle", resourceCulture);
            }
        }
        
        public static string IncidentConfigurationViewModel_DescriptionTemplateDescription {
            get {
                return ResourceManager.GetString("IncidentConfigurationViewModel_DescriptionTemplateDescription", resourceCulture);
            }
        }
        
        public static string IncidentConfigurationViewModel_DescriptionTemplateTitle {
            get {
                return ResourceManager.GetString("IncidentConfigurationViewModel_DescriptionTemplateTitle", resourceCulture);
            }
        }
        
        public static string IncidentConfigurationViewModel_LocationDescription {
            get {
                return ResourceManager.GetString("IncidentConfigurationViewModel_LocationDescription", resourceCulture);
            }
        }
        
        public static string IncidentConfigurationViewModel_LocationTitle {
            get {
                return ResourceManager.GetString("IncidentConfigurationViewModel_LocationTitle", resourceCulture);
            }
        }
        
        public static string IncidentReport {
            get {
                return ResourceManager.GetString("IncidentReport", resourceCulture);
            }
        }
        
        public static string IncidentReportConfigurationView_InsertCategoryVariable {
            get {
                return ResourceManager.GetString("IncidentReportConfigurationView_InsertCategoryVariable", resourceCulture);
            }
        }
        
        public static string IncidentReportConfigurationView_InsertServerNameVariable {
            get {
                return ResourceManager.GetString("IncidentReportConfigurationView_InsertServerNameVariable", resourceCulture);
            }
        }
        
        public static string IncidentReportConfigurationView_InsertUsernameVariable {
            get {
                return ResourceManager.GetString("IncidentReportConfigurationView_InsertUsernameVariable", resourceCulture);
            }
        }
        
        public static string IncidentReportConfigurationView_NetworkDirectoryPath {
            get {
                return ResourceManager.GetString("IncidentReportConfigurationView_NetworkDirectoryPath", resourceCulture);
            }
        }
        
        public static string IncidentReportConfigurationView_ServerDirectoryPath {
            get {
                return ResourceManager.GetString("IncidentReportConfigurationView_ServerDirectoryPath", resourceCulture);
            }
        }
        
        public static string IncidentReportConfigurationView_UseCredentials {
            get {
                return ResourceManager.GetString("IncidentReportConfigurationView_UseCredentials", resourceCulture);
            }
        }
        
        public static string IncidentSettings_Failed_Set {
            get {
                return ResourceManager.GetString("IncidentSettings_Failed_Set", resourceCulture);
            }
        }
        
        public static string IncidentSettings_Saving {
            get {
                return ResourceManager.GetString("IncidentSettings_Saving", resourceCulture);
            }
        }
        
        public static string IncomingCallsWindow_Calls {
            get {
                return ResourceManager.GetString("IncomingCallsWindow_Calls", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_CaptureJitter {
            get {
                return ResourceManager.GetString("InformationOverlayControl_CaptureJitter", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_DatabaseId {
            get {
                return ResourceManager.GetString("InformationOverlayControl_DatabaseId", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_DecoderDevice {
            get {
                return ResourceManager.GetString("InformationOverlayControl_DecoderDevice", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_DroppedFrames {
            get {
                return ResourceManager.GetString("InformationOverlayControl_DroppedFrames", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_ElapsedTime {
            get {
                return ResourceManager.GetString("InformationOverlayControl_ElapsedTime", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_HardwareDecoding {
            get {
                return ResourceManager.GetString("InformationOverlayControl_HardwareDecoding", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_JitterBufferDuration {
            get {
                return ResourceManager.GetString("InformationOverlayControl_JitterBufferDuration", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_MissingFrames {
            get {
                return ResourceManager.GetString("InformationOverlayControl_MissingFrames", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_ReceivedFrameRate {
            get {
                return ResourceManager.GetString("InformationOverlayControl_ReceivedFrameRate", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_RecorderId {
            get {
                return ResourceManager.GetString("InformationOverlayControl_RecorderId", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_RecordingId {
            get {
                return ResourceManager.GetString("InformationOverlayControl_RecordingId", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_RecordingSource {
            get {
                return ResourceManager.GetString("InformationOverlayControl_RecordingSource", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_RenderFrameRate {
            get {
                return ResourceManager.GetString("InformationOverlayControl_RenderFrameRate", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_RenderMargin {
            get {
                return ResourceManager.GetString("InformationOverlayControl_RenderMargin", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_RequestedQuality {
            get {
                return ResourceManager.GetString("InformationOverlayControl_RequestedQuality", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_StartTime {
            get {
                return ResourceManager.GetString("InformationOverlayControl_StartTime", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_TimestampAdjustment {
            get {
                return ResourceManager.GetString("InformationOverlayControl_TimestampAdjustment", resourceCulture);
            }
        }
        
        public static string InformationOverlayControl_VideoBitrate {
            get {
                return ResourceManager.GetString("InformationOverlayControl_VideoBitrate", resourceCulture);
            }
        }
        
        public static string InformationOverlayModel_Active {
            get {
                return ResourceManager.GetString("InformationOverlayModel_Active", resourceCulture);
            }
        }
        
        public static string InformationOverlayModel_InActive {
            get {
                return ResourceManager.GetString("InformationOverlayModel_InActive", resourceCulture);
            }
        }
        
        public static string InformationOverlayModel_Off {
            get {
                return ResourceManager.GetString("InformationOverlayModel_Off", resourceCulture);
            }
        }
        
        public static string Install_MotionDetection_Message {
            get {
                return ResourceManager.GetString("Install_MotionDetection_Message", resourceCulture);
            }
        }
        
        public static string Install_MotionDetection_Title {
            get {
                return ResourceManager.GetString("Install_MotionDetection_Title", resourceCulture);
            }
        }
        
        public static string InstallableDeviceViewModel_Downgrade {
            get {
                return ResourceManager.GetString("InstallableDeviceViewModel_Downgrade", resourceCulture);
            }
        }
        
        public static string InstallableDeviceViewModel_Install {
            get {
                return ResourceManager.GetString("InstallableDeviceViewModel_Install", resourceCulture);
            }
        }
        
        public static string InstallableDeviceViewModel_Overwrite {
            get {
                return ResourceManager.GetString("InstallableDeviceViewModel_Overwrite", resourceCulture);
            }
        }
        
        public static string InstallableDeviceViewModel_Unsupported {
            get {
                return ResourceManager.GetString("InstallableDeviceViewModel_Unsupported", resourceCulture);
            }
        }
        
        public static string InstallableDeviceViewModel_Upgrade {
            get {
                return ResourceManager.GetString("InstallableDeviceViewModel_Upgrade", resourceCulture);
            }
        }
        
        public static string InstallAcapCommand_IncompatibleDevice {
            get {
                return ResourceManager.GetString("InstallAcapCommand_IncompatibleDevice", resourceCulture);
            }
        }
        
        public static string InstallApplicationCommand_Retrieve_Application_Information_Description {
            get {
                return ResourceManager.GetString("InstallApplicationCommand_Retrieve_Application_Information_Description", resourceCulture);
            }
        }
        
        public static string InstallApplicationCommand_Retrieve_Application_Information_Error {
            get {
                return ResourceManager.GetString("InstallApplicationCommand_Retrieve_Application_Information_Error", resourceCulture);
            }
        }
        
        public static string InstallApplicationCommand_Retrieve_Application_Information_Title {
            get {
                return ResourceManager.GetString("InstallApplicationCommand_Retrieve_Application_Information_Title", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_MultiServer_Title {
            get {
                return ResourceManager.GetString("InstallationVerifier_MultiServer_Title", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Start {
            get {
                return ResourceManager.GetString("InstallationVerifier_Start", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_StartTestsAsync_No_valid_devices {
            get {
                return ResourceManager.GetString("InstallationVerifier_StartTestsAsync_No_valid_devices", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_StartTestsAsync_Unable_to_start_BRIVIDOR_Tests {
            get {
                return ResourceManager.GetString("InstallationVerifier_StartTestsAsync_Unable_to_start_BRIVIDOR_Tests", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_StartTestsAsync_UnsupportedPlatfromMessage {
            get {
                return ResourceManager.GetString("InstallationVerifier_StartTestsAsync_UnsupportedPlatfromMessage", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Canceled {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Canceled", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Canceling {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Canceling", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Cleaning {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Cleaning", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Deploying {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Deploying", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Failed {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Failed", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_NotPassed {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_NotPassed", resourceCulture);
            }
        }
    }
}
