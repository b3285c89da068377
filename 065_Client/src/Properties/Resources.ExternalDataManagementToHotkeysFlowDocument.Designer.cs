namespace Client.Properties {
    public partial class Resources {

        public static string ExternalDataManagement_Failed_Removing {
            get {
                return ResourceManager.GetString("ExternalDataManagement_Failed_Removing", resourceCulture);
            }
        }

        public static string ExternalDataManagement_Remove_Confirm {
            get {
                return ResourceManager.GetString("ExternalDataManagement_Remove_Confirm", resourceCulture);
            }
        }

        public static string ExternalDataManagement_Remove_Title {
            get {
                return ResourceManager.GetString("ExternalDataManagement_Remove_Title", resourceCulture);
            }
        }

        public static string ExternalDataManagement_Removing_Sources {
            get {
                return ResourceManager.GetString("ExternalDataManagement_Removing_Sources", resourceCulture);
            }
        }

        public static string ExternalDataManagement_Tip {
            get {
                return ResourceManager.GetString("ExternalDataManagement_Tip", resourceCulture);
            }
        }

        public static string ExternalDataManagement_Title {
            get {
                return ResourceManager.GetString("ExternalDataManagement_Title", resourceCulture);
            }
        }

        public static string ExternalDataManagementView_SourceKey {
            get {
                return ResourceManager.GetString("ExternalDataManagementView_SourceKey", resourceCulture);
            }
        }

        public static string ExternalDataManagementView_View {
            get {
                return ResourceManager.GetString("ExternalDataManagementView_View", resourceCulture);
            }
        }

        public static string ExternalDataSideBar_Source {
            get {
                return ResourceManager.GetString("ExternalDataSideBar_Source", resourceCulture);
            }
        }

        public static string ExternalDataSource_NoViewName {
            get {
                return ResourceManager.GetString("ExternalDataSource_NoViewName", resourceCulture);
            }
        }

        public static string ExternalDataSourceDialog_AddTitle {
            get {
                return ResourceManager.GetString("ExternalDataSourceDialog_AddTitle", resourceCulture);
            }
        }

        public static string ExternalDataSourceDialog_EditTitle {
            get {
                return ResourceManager.GetString("ExternalDataSourceDialog_EditTitle", resourceCulture);
            }
        }

        public static string ExternalDataSourceDialog_FailedToSave {
            get {
                return ResourceManager.GetString("ExternalDataSourceDialog_FailedToSave", resourceCulture);
            }
        }

        public static string ExternalDataSourceDialog_NameCannotBeEmpty {
            get {
                return ResourceManager.GetString("ExternalDataSourceDialog_NameCannotBeEmpty", resourceCulture);
            }
        }

        public static string ExternalDataSourceDialog_SavingToDatabase {
            get {
                return ResourceManager.GetString("ExternalDataSourceDialog_SavingToDatabase", resourceCulture);
            }
        }

        public static string ExternalDataSourceDialog_ServerHasToBeSelected {
            get {
                return ResourceManager.GetString("ExternalDataSourceDialog_ServerHasToBeSelected", resourceCulture);
            }
        }

        public static string ExternalDataSourceDialog_View {
            get {
                return ResourceManager.GetString("ExternalDataSourceDialog_View", resourceCulture);
            }
        }

        public static string ExternalDataTabView_AdvancedSearchHelp {
            get {
                return ResourceManager.GetString("ExternalDataTabView_AdvancedSearchHelp", resourceCulture);
            }
        }

        public static string ExternalDataTimelineModule_ExternalData {
            get {
                return ResourceManager.GetString("ExternalDataTimelineModule_ExternalData", resourceCulture);
            }
        }

        public static string Failed_to_retrieve_internet_permission {
            get {
                return ResourceManager.GetString("Failed_to_retrieve_internet_permission", resourceCulture);
            }
        }

        public static string Failed_to_retrieve_the_Telemetry {
            get {
                return ResourceManager.GetString("Failed_to_retrieve_the_Telemetry", resourceCulture);
            }
        }

        public static string FailedBrowsing {
            get {
                return ResourceManager.GetString("FailedBrowsing", resourceCulture);
            }
        }

        public static string FailedToAddSchedule {
            get {
                return ResourceManager.GetString("FailedToAddSchedule", resourceCulture);
            }
        }

        public static string FailedToRemoveSchedules {
            get {
                return ResourceManager.GetString("FailedToRemoveSchedules", resourceCulture);
            }
        }

        public static string FailedToRetrieveConfigurations {
            get {
                return ResourceManager.GetString("FailedToRetrieveConfigurations", resourceCulture);
            }
        }

        public static string FailedToRetrieveLicenseKeys {
            get {
                return ResourceManager.GetString("FailedToRetrieveLicenseKeys", resourceCulture);
            }
        }

        public static string FailedToRetrieveLicenseStatus {
            get {
                return ResourceManager.GetString("FailedToRetrieveLicenseStatus", resourceCulture);
            }
        }

        public static string FailedToRetrieveSchedules {
            get {
                return ResourceManager.GetString("FailedToRetrieveSchedules", resourceCulture);
            }
        }

        public static string FailedToSetConfiguration {
            get {
                return ResourceManager.GetString("FailedToSetConfiguration", resourceCulture);
            }
        }

        public static string FailedToUpdateSchedule {
            get {
                return ResourceManager.GetString("FailedToUpdateSchedule", resourceCulture);
            }
        }

        public static string Failover {
            get {
                return ResourceManager.GetString("Failover", resourceCulture);
            }
        }

        public static string Farther {
            get {
                return ResourceManager.GetString("Farther", resourceCulture);
            }
        }

        public static string FileFilter_All_Files {
            get {
                return ResourceManager.GetString("FileFilter_All_Files", resourceCulture);
            }
        }

        public static string FileFilter_CertificateFiles {
            get {
                return ResourceManager.GetString("FileFilter_CertificateFiles", resourceCulture);
            }
        }

        public static string FileFilter_FirmwareFile {
            get {
                return ResourceManager.GetString("FileFilter_FirmwareFile", resourceCulture);
            }
        }

        public static string FileFilter_PdfFiles {
            get {
                return ResourceManager.GetString("FileFilter_PdfFiles", resourceCulture);
            }
        }

        public static string FileFilter_PKCS12CertificateFiles {
            get {
                return ResourceManager.GetString("FileFilter_PKCS12CertificateFiles", resourceCulture);
            }
        }

        public static string FileFilter_TextFiles {
            get {
                return ResourceManager.GetString("FileFilter_TextFiles", resourceCulture);
            }
        }

        public static string FileName_Colon {
            get {
                return ResourceManager.GetString("FileName_Colon", resourceCulture);
            }
        }

        public static string Filter_Bookmarks {
            get {
                return ResourceManager.GetString("Filter_Bookmarks", resourceCulture);
            }
        }

        public static string Finish_Acc {
            get {
                return ResourceManager.GetString("Finish_Acc", resourceCulture);
            }
        }

        public static string FirmwareInfoModel_Downloadable {
            get {
                return ResourceManager.GetString("FirmwareInfoModel_Downloadable", resourceCulture);
            }
        }

        public static string FirmwareInfoModel_Downloadable_Track {
            get {
                return ResourceManager.GetString("FirmwareInfoModel_Downloadable_Track", resourceCulture);
            }
        }

        public static string FirmwareInfoModel_EmptyTrack {
            get {
                return ResourceManager.GetString("FirmwareInfoModel_EmptyTrack", resourceCulture);
            }
        }

        public static string FirmwareInfoModel_Track {
            get {
                return ResourceManager.GetString("FirmwareInfoModel_Track", resourceCulture);
            }
        }

        public static string FirmwareUpgradePath_ConfirmUserKnowledge {
            get {
                return ResourceManager.GetString("FirmwareUpgradePath_ConfirmUserKnowledge", resourceCulture);
            }
        }

        public static string FirmwareUpgradePath_HyperlinkText {
            get {
                return ResourceManager.GetString("FirmwareUpgradePath_HyperlinkText", resourceCulture);
            }
        }

        public static string FirmwareUpgradePath_ToolTip {
            get {
                return ResourceManager.GetString("FirmwareUpgradePath_ToolTip", resourceCulture);
            }
        }

        public static string FirmwareUpgradeSettings_Title {
            get {
                return ResourceManager.GetString("FirmwareUpgradeSettings_Title", resourceCulture);
            }
        }

        public static string First {
            get {
                return ResourceManager.GetString("First", resourceCulture);
            }
        }

        public static string Flyout_PinButton_Tooltip {
            get {
                return ResourceManager.GetString("Flyout_PinButton_Tooltip", resourceCulture);
            }
        }

        public static string FocusControl_AF {
            get {
                return ResourceManager.GetString("FocusControl_AF", resourceCulture);
            }
        }

        public static string FocusControl_Autofocus {
            get {
                return ResourceManager.GetString("FocusControl_Autofocus", resourceCulture);
            }
        }

        public static string FocusControl_Far {
            get {
                return ResourceManager.GetString("FocusControl_Far", resourceCulture);
            }
        }

        public static string FocusControl_FineTuningFarther {
            get {
                return ResourceManager.GetString("FocusControl_FineTuningFarther", resourceCulture);
            }
        }

        public static string FocusControl_FineTuningNearer {
            get {
                return ResourceManager.GetString("FocusControl_FineTuningNearer", resourceCulture);
            }
        }

        public static string FocusControl_LargeStepFarther {
            get {
                return ResourceManager.GetString("FocusControl_LargeStepFarther", resourceCulture);
            }
        }

        public static string FocusControl_LargeStepNearer {
            get {
                return ResourceManager.GetString("FocusControl_LargeStepNearer", resourceCulture);
            }
        }

        public static string FocusControl_Near {
            get {
                return ResourceManager.GetString("FocusControl_Near", resourceCulture);
            }
        }

        public static string FocusControl_SmallStepFarther {
            get {
                return ResourceManager.GetString("FocusControl_SmallStepFarther", resourceCulture);
            }
        }

        public static string FocusControl_SmallStepNearer {
            get {
                return ResourceManager.GetString("FocusControl_SmallStepNearer", resourceCulture);
            }
        }

        public static string FocusFarther {
            get {
                return ResourceManager.GetString("FocusFarther", resourceCulture);
            }
        }

        public static string FocusMode_colon {
            get {
                return ResourceManager.GetString("FocusMode_colon", resourceCulture);
            }
        }

        public static string FocusNearer {
            get {
                return ResourceManager.GetString("FocusNearer", resourceCulture);
            }
        }

        public static string FocusToolWindow_FocusControl {
            get {
                return ResourceManager.GetString("FocusToolWindow_FocusControl", resourceCulture);
            }
        }

        public static string FolderBrowseControl_Browse {
            get {
                return ResourceManager.GetString("FolderBrowseControl_Browse", resourceCulture);
            }
        }

        public static string ForceOffline_AutomaticLicensing {
            get {
                return ResourceManager.GetString("ForceOffline_AutomaticLicensing", resourceCulture);
            }
        }

        public static string ForceOffline_AutomaticLicensingDescription {
            get {
                return ResourceManager.GetString("ForceOffline_AutomaticLicensingDescription", resourceCulture);
            }
        }

        public static string ForceOfflineControl_ForceOffline {
            get {
                return ResourceManager.GetString("ForceOfflineControl_ForceOffline", resourceCulture);
            }
        }

        public static string Fourth {
            get {
                return ResourceManager.GetString("Fourth", resourceCulture);
            }
        }

        public static string FrameRateToolTip {
            get {
                return ResourceManager.GetString("FrameRateToolTip", resourceCulture);
            }
        }

        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }

        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }

        public static string FullScreen_Close {
            get {
                return ResourceManager.GetString("FullScreen_Close", resourceCulture);
            }
        }

        public static string FullScreen_Show {
            get {
                return ResourceManager.GetString("FullScreen_Show", resourceCulture);
            }
        }

        public static string Function_PanLeft {
            get {
                return ResourceManager.GetString("Function_PanLeft", resourceCulture);
            }
        }

        public static string Function_PanRight {
            get {
                return ResourceManager.GetString("Function_PanRight", resourceCulture);
            }
        }

        public static string Function_PlaybackTogglePlayPause {
            get {
                return ResourceManager.GetString("Function_PlaybackTogglePlayPause", resourceCulture);
            }
        }

        public static string Function_RestoreZoom {
            get {
                return ResourceManager.GetString("Function_RestoreZoom", resourceCulture);
            }
        }

        public static string Function_TiltDown {
            get {
                return ResourceManager.GetString("Function_TiltDown", resourceCulture);
            }
        }

        public static string Function_TiltUp {
            get {
                return ResourceManager.GetString("Function_TiltUp", resourceCulture);
            }
        }

        public static string Function_ToggleFullScreen {
            get {
                return ResourceManager.GetString("Function_ToggleFullScreen", resourceCulture);
            }
        }

        public static string Function_ToggleMute {
            get {
                return ResourceManager.GetString("Function_ToggleMute", resourceCulture);
            }
        }

        public static string Function_ZoomIn {
            get {
                return ResourceManager.GetString("Function_ZoomIn", resourceCulture);
            }
        }

        public static string Function_ZoomOut {
            get {
                return ResourceManager.GetString("Function_ZoomOut", resourceCulture);
            }
        }

        public static string GeneralSetting_Feedback {
            get {
                return ResourceManager.GetString("GeneralSetting_Feedback", resourceCulture);
            }
        }

        public static string GenerateSecurePassword {
            get {
                return ResourceManager.GetString("GenerateSecurePassword", resourceCulture);
            }
        }

        public static string Generic {
            get {
                return ResourceManager.GetString("Generic", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_boolean {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_boolean", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_enum {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_enum", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_Int {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_Int", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_Ip {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_Ip", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_password {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_password", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_string {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_string", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_TextArea {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_TextArea", resourceCulture);
            }
        }
        
        public static string GetParameterTypeInfo_unknown {
            get {
                return ResourceManager.GetString("GetParameterTypeInfo_unknown", resourceCulture);
            }
        }
        
        public static string GridConfigurationViewModel_Mode_Corridor {
            get {
                return ResourceManager.GetString("GridConfigurationViewModel_Mode_Corridor", resourceCulture);
            }
        }

        public static string GridConfigurationViewModel_Mode_Current {
            get {
                return ResourceManager.GetString("GridConfigurationViewModel_Mode_Current", resourceCulture);
            }
        }

        public static string GridConfigurationViewModel_Mode_Dynamic {
            get {
                return ResourceManager.GetString("GridConfigurationViewModel_Mode_Dynamic", resourceCulture);
            }
        }

        public static string GridConfigurationViewModel_Mode_Panorama {
            get {
                return ResourceManager.GetString("GridConfigurationViewModel_Mode_Panorama", resourceCulture);
            }
        }

        public static string GridConfigurationViewModel_Mode_Standard {
            get {
                return ResourceManager.GetString("GridConfigurationViewModel_Mode_Standard", resourceCulture);
            }
        }

        public static string GridConfigurationViewModel_Mode_Wide {
            get {
                return ResourceManager.GetString("GridConfigurationViewModel_Mode_Wide", resourceCulture);
            }
        }

        public static string Group_All {
            get {
                return ResourceManager.GetString("Group_All", resourceCulture);
            }
        }

        public static string Group_WarningsErrors {
            get {
                return ResourceManager.GetString("Group_WarningsErrors", resourceCulture);
            }
        }

        public static string GroupViewFrameDialog_FolderName {
            get {
                return ResourceManager.GetString("GroupViewFrameDialog_FolderName", resourceCulture);
            }
        }

        public static string GroupViewFrameDialogViewMode_Enter_a_name_for_the_group {
            get {
                return ResourceManager.GetString("GroupViewFrameDialogViewMode_Enter_a_name_for_the_group", resourceCulture);
            }
        }

        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        public static string HelpNotFound {
            get {
                return ResourceManager.GetString("HelpNotFound", resourceCulture);
            }
        }

        public static string HelpSplash_OpenOfflineHelp {
            get {
                return ResourceManager.GetString("HelpSplash_OpenOfflineHelp", resourceCulture);
            }
        }

        public static string HelpSplash_ScanQrText {
            get {
                return ResourceManager.GetString("HelpSplash_ScanQrText", resourceCulture);
            }
        }

        public static string Hotkey_Action_AddBookmark {
            get {
                return ResourceManager.GetString("Hotkey_Action_AddBookmark", resourceCulture);
            }
        }

        public static string Hotkey_Action_AddToExportList {
            get {
                return ResourceManager.GetString("Hotkey_Action_AddToExportList", resourceCulture);
            }
        }

        public static string Hotkey_Action_AddUserToDevice {
            get {
                return ResourceManager.GetString("Hotkey_Action_AddUserToDevice", resourceCulture);
            }
        }

        public static string Hotkey_Action_AnswerCall {
            get {
                return ResourceManager.GetString("Hotkey_Action_AnswerCall", resourceCulture);
            }
        }

        public static string Hotkey_Action_AssignIPAddress {
            get {
                return ResourceManager.GetString("Hotkey_Action_AssignIPAddress", resourceCulture);
            }
        }

        public static string Hotkey_Action_CloseTab {
            get {
                return ResourceManager.GetString("Hotkey_Action_CloseTab", resourceCulture);
            }
        }

        public static string Hotkey_Action_CollectDeviceData {
            get {
                return ResourceManager.GetString("Hotkey_Action_CollectDeviceData", resourceCulture);
            }
        }

        public static string Hotkey_Action_ConfigureDevices {
            get {
                return ResourceManager.GetString("Hotkey_Action_ConfigureDevices", resourceCulture);
            }
        }

        public static string Hotkey_Action_CreateConfigurationFile {
            get {
                return ResourceManager.GetString("Hotkey_Action_CreateConfigurationFile", resourceCulture);
            }
        }

        public static string Hotkey_Action_DecreasePlaybackSpeed {
            get {
                return ResourceManager.GetString("Hotkey_Action_DecreasePlaybackSpeed", resourceCulture);
            }
        }

        public static string Hotkey_Action_EndAllCalls {
            get {
                return ResourceManager.GetString("Hotkey_Action_EndAllCalls", resourceCulture);
            }
        }

        public static string Hotkey_Action_GotoNextBookmark {
            get {
                return ResourceManager.GetString("Hotkey_Action_GotoNextBookmark", resourceCulture);
            }
        }

        public static string Hotkey_Action_GotoPreviousBookmark {
            get {
                return ResourceManager.GetString("Hotkey_Action_GotoPreviousBookmark", resourceCulture);
            }
        }

        public static string Hotkey_Action_IgnoreCall {
            get {
                return ResourceManager.GetString("Hotkey_Action_IgnoreCall", resourceCulture);
            }
        }

        public static string Hotkey_Action_IncreasePlaybackSpeed {
            get {
                return ResourceManager.GetString("Hotkey_Action_IncreasePlaybackSpeed", resourceCulture);
            }
        }

        public static string Hotkey_Action_InstallDeviceApplication {
            get {
                return ResourceManager.GetString("Hotkey_Action_InstallDeviceApplication", resourceCulture);
            }
        }

        public static string Hotkey_Action_LeftMouseClick {
            get {
                return ResourceManager.GetString("Hotkey_Action_LeftMouseClick", resourceCulture);
            }
        }

        public static string Hotkey_Action_ListDeviceUsers {
            get {
                return ResourceManager.GetString("Hotkey_Action_ListDeviceUsers", resourceCulture);
            }
        }

        public static string Hotkey_Action_NavigateLeftTab {
            get {
                return ResourceManager.GetString("Hotkey_Action_NavigateLeftTab", resourceCulture);
            }
        }

        public static string Hotkey_Action_NavigateRightTab {
            get {
                return ResourceManager.GetString("Hotkey_Action_NavigateRightTab", resourceCulture);
            }
        }

        public static string Hotkey_Action_NavigateToCurrentTime {
            get {
                return ResourceManager.GetString("Hotkey_Action_NavigateToCurrentTime", resourceCulture);
            }
        }

        public static string Hotkey_Action_NavigateToNextCameraOrView {
            get {
                return ResourceManager.GetString("Hotkey_Action_NavigateToNextCameraOrView", resourceCulture);
            }
        }

        public static string Hotkey_Action_NavigateToPreviousCameraOrView {
            get {
                return ResourceManager.GetString("Hotkey_Action_NavigateToPreviousCameraOrView", resourceCulture);
            }
        }

        public static string Hotkey_Action_NextEvent {
            get {
                return ResourceManager.GetString("Hotkey_Action_NextEvent", resourceCulture);
            }
        }

        public static string Hotkey_Action_NextView {
            get {
                return ResourceManager.GetString("Hotkey_Action_NextView", resourceCulture);
            }
        }

        public static string Hotkey_Action_OpenConfiguration {
            get {
                return ResourceManager.GetString("Hotkey_Action_OpenConfiguration", resourceCulture);
            }
        }

        public static string Hotkey_Action_OpenHotkeys {
            get {
                return ResourceManager.GetString("Hotkey_Action_OpenHotkeys", resourceCulture);
            }
        }

        public static string Hotkey_Action_OpenLogs {
            get {
                return ResourceManager.GetString("Hotkey_Action_OpenLogs", resourceCulture);
            }
        }

        public static string Hotkey_Action_OpenNewConnection {
            get {
                return ResourceManager.GetString("Hotkey_Action_OpenNewConnection", resourceCulture);
            }
        }

        public static string Hotkey_Action_OpenViews {
            get {
                return ResourceManager.GetString("Hotkey_Action_OpenViews", resourceCulture);
            }
        }

        public static string Hotkey_Action_Preset {
            get {
                return ResourceManager.GetString("Hotkey_Action_Preset", resourceCulture);
            }
        }

        public static string Hotkey_Action_PreviousEvent {
            get {
                return ResourceManager.GetString("Hotkey_Action_PreviousEvent", resourceCulture);
            }
        }

        public static string Hotkey_Action_PreviousView {
            get {
                return ResourceManager.GetString("Hotkey_Action_PreviousView", resourceCulture);
            }
        }

        public static string HotKey_Action_PushToTalk {
            get {
                return ResourceManager.GetString("HotKey_Action_PushToTalk", resourceCulture);
            }
        }

        public static string Hotkey_Action_RefreshTimeline {
            get {
                return ResourceManager.GetString("Hotkey_Action_RefreshTimeline", resourceCulture);
            }
        }

        public static string Hotkey_Action_ReloadDevice {
            get {
                return ResourceManager.GetString("Hotkey_Action_ReloadDevice", resourceCulture);
            }
        }

        public static string Hotkey_Action_RemoveUserFromDevice {
            get {
                return ResourceManager.GetString("Hotkey_Action_RemoveUserFromDevice", resourceCulture);
            }
        }

        public static string Hotkey_Action_RestartDevice {
            get {
                return ResourceManager.GetString("Hotkey_Action_RestartDevice", resourceCulture);
            }
        }

        public static string Hotkey_Action_RestoreToFactorySettings {
            get {
                return ResourceManager.GetString("Hotkey_Action_RestoreToFactorySettings", resourceCulture);
            }
        }

        public static string Hotkey_Action_RightMouseClick {
            get {
                return ResourceManager.GetString("Hotkey_Action_RightMouseClick", resourceCulture);
            }
        }

        public static string Hotkey_Action_SetDevicePassword {
            get {
                return ResourceManager.GetString("Hotkey_Action_SetDevicePassword", resourceCulture);
            }
        }

        public static string Hotkey_Action_SplitNext {
            get {
                return ResourceManager.GetString("Hotkey_Action_SplitNext", resourceCulture);
            }
        }

        public static string Hotkey_Action_SplitPrevious {
            get {
                return ResourceManager.GetString("Hotkey_Action_SplitPrevious", resourceCulture);
            }
        }

        public static string Hotkey_Action_StartOrStopSpeaking {
            get {
                return ResourceManager.GetString("Hotkey_Action_StartOrStopSpeaking", resourceCulture);
            }
        }

        public static string Hotkey_Action_StartStopManualRecording {
            get {
                return ResourceManager.GetString("Hotkey_Action_StartStopManualRecording", resourceCulture);
            }
        }

        public static string Hotkey_Action_StartStopSequence {
            get {
                return ResourceManager.GetString("Hotkey_Action_StartStopSequence", resourceCulture);
            }
        }

        public static string Hotkey_Action_StepBackward {
            get {
                return ResourceManager.GetString("Hotkey_Action_StepBackward", resourceCulture);
            }
        }

        public static string Hotkey_Action_StepForward {
            get {
                return ResourceManager.GetString("Hotkey_Action_StepForward", resourceCulture);
            }
        }

        public static string Hotkey_Action_SwitchFocusedWindow {
            get {
                return ResourceManager.GetString("Hotkey_Action_SwitchFocusedWindow", resourceCulture);
            }
        }

        public static string Hotkey_Action_SwitchNavigationMode {
            get {
                return ResourceManager.GetString("Hotkey_Action_SwitchNavigationMode", resourceCulture);
            }
        }

        public static string Hotkey_Action_TagDevice {
            get {
                return ResourceManager.GetString("Hotkey_Action_TagDevice", resourceCulture);
            }
        }

        public static string Hotkey_Action_TakeSnapshot {
            get {
                return ResourceManager.GetString("Hotkey_Action_TakeSnapshot", resourceCulture);
            }
        }

        public static string Hotkey_Action_TerminateCall {
            get {
                return ResourceManager.GetString("Hotkey_Action_TerminateCall", resourceCulture);
            }
        }

        public static string Hotkey_Action_TimelineZoomIn {
            get {
                return ResourceManager.GetString("Hotkey_Action_TimelineZoomIn", resourceCulture);
            }
        }

        public static string Hotkey_Action_TimelineZoomOut {
            get {
                return ResourceManager.GetString("Hotkey_Action_TimelineZoomOut", resourceCulture);
            }
        }

        public static string Hotkey_Action_ToggleInformationDebugOverlay {
            get {
                return ResourceManager.GetString("Hotkey_Action_ToggleInformationDebugOverlay", resourceCulture);
            }
        }

        public static string Hotkey_Action_ToggleInformationOverlay {
            get {
                return ResourceManager.GetString("Hotkey_Action_ToggleInformationOverlay", resourceCulture);
            }
        }

        public static string Hotkey_Action_ToggleInstantReplayMode {
            get {
                return ResourceManager.GetString("Hotkey_Action_ToggleInstantReplayMode", resourceCulture);
            }
        }

        public static string Hotkey_Action_ToggleIsActionTab {
            get {
                return ResourceManager.GetString("Hotkey_Action_ToggleIsActionTab", resourceCulture);
            }
        }

        public static string Hotkey_Action_ToggleJoystickMovement {
            get {
                return ResourceManager.GetString("Hotkey_Action_ToggleJoystickMovement", resourceCulture);
            }
        }

        public static string Hotkey_Action_TogglePlaybackMode {
            get {
                return ResourceManager.GetString("Hotkey_Action_TogglePlaybackMode", resourceCulture);
            }
        }

        public static string Hotkey_Action_ToggleSingleSplitView {
            get {
                return ResourceManager.GetString("Hotkey_Action_ToggleSingleSplitView", resourceCulture);
            }
        }

        public static string Hotkey_Action_ToggleTimelineMarkers {
            get {
                return ResourceManager.GetString("Hotkey_Action_ToggleTimelineMarkers", resourceCulture);
            }
        }

        public static string Hotkey_Action_UpgradeFirmware {
            get {
                return ResourceManager.GetString("Hotkey_Action_UpgradeFirmware", resourceCulture);
            }
        }

        public static string Hotkey_Configuration_Title {
            get {
                return ResourceManager.GetString("Hotkey_Configuration_Title", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_Management {
            get {
                return ResourceManager.GetString("Hotkey_Group_Management", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_NavigateToCamera {
            get {
                return ResourceManager.GetString("Hotkey_Group_NavigateToCamera", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_NavigateToView {
            get {
                return ResourceManager.GetString("Hotkey_Group_NavigateToView", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_Navigation {
            get {
                return ResourceManager.GetString("Hotkey_Group_Navigation", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_Other {
            get {
                return ResourceManager.GetString("Hotkey_Group_Other", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_PTZPresets {
            get {
                return ResourceManager.GetString("Hotkey_Group_PTZPresets", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_Recordings {
            get {
                return ResourceManager.GetString("Hotkey_Group_Recordings", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_Sequence {
            get {
                return ResourceManager.GetString("Hotkey_Group_Sequence", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_SplitView {
            get {
                return ResourceManager.GetString("Hotkey_Group_SplitView", resourceCulture);
            }
        }
        
        public static string Hotkey_Group_Tab {
            get {
                return ResourceManager.GetString("Hotkey_Group_Tab", resourceCulture);
            }
        }
        
        public static string Hotkey_NoPermission {
            get {
                return ResourceManager.GetString("Hotkey_NoPermission", resourceCulture);
            }
        }

        public static string Hotkey_ShowHideBrowserDeveloperOptions {
            get {
                return ResourceManager.GetString("Hotkey_ShowHideBrowserDeveloperOptions", resourceCulture);
            }
        }
        
        public static string Hotkey_Validation_ConflictedPattern_ErrorMessage {
            get {
                return ResourceManager.GetString("Hotkey_Validation_ConflictedPattern_ErrorMessage", resourceCulture);
            }
        }
        
        public static string Hotkey_Validation_PatternNotUnique_ErrorMessage {
            get {
                return ResourceManager.GetString("Hotkey_Validation_PatternNotUnique_ErrorMessage", resourceCulture);
            }
        }
        
        public static string HotkeyFlowDocument_Title {
            get {
                return ResourceManager.GetString("HotkeyFlowDocument_Title", resourceCulture);
            }
        }
        
        public static string Hotkeys_PrintDialog_Title {
            get {
                return ResourceManager.GetString("Hotkeys_PrintDialog_Title", resourceCulture);
            }
        }
        
        public static string Hotkeys_RestoreDefaults {
            get {
                return ResourceManager.GetString("Hotkeys_RestoreDefaults", resourceCulture);
            }
        }
        
        public static string Hotkeys_RestoreDefaults_Title {
            get {
                return ResourceManager.GetString("Hotkeys_RestoreDefaults_Title", resourceCulture);
            }
        }
        
        public static string HotkeysFlowDocument_Action {
            get {
                return ResourceManager.GetString("HotkeysFlowDocument_Action", resourceCulture);
            }
        }
        
        public static string HotkeysFlowDocument_JogDial {
            get {
                return ResourceManager.GetString("HotkeysFlowDocument_JogDial", resourceCulture);
            }
        }
        
        public static string HotkeysFlowDocument_Joystick {
            get {
                return ResourceManager.GetString("HotkeysFlowDocument_Joystick", resourceCulture);
            }
        }
    }
}
