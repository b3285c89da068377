namespace Client.Properties {
    
    
    public partial class Resources {
        
        public static string TagsControlResources_NewTag {
            get {
                return ResourceManager.GetString("TagsControlResources_NewTag", resourceCulture);
            }
        }
        
        public static string TagsControlResources_RenameTag {
            get {
                return ResourceManager.GetString("TagsControlResources_RenameTag", resourceCulture);
            }
        }
        
        public static string TamperingTrigger_CreateTitle {
            get {
                return ResourceManager.GetString("TamperingTrigger_CreateTitle", resourceCulture);
            }
        }
        
        public static string TaskListControl_TaskFinishedDescription {
            get {
                return ResourceManager.GetString("TaskListControl_TaskFinishedDescription", resourceCulture);
            }
        }
        
        public static string TaskListControl_TaskFinishedWithErrorDescription {
            get {
                return ResourceManager.GetString("TaskListControl_TaskFinishedWithErrorDescription", resourceCulture);
            }
        }
        
        public static string TaskListControl_TaskStartedDescription {
            get {
                return ResourceManager.GetString("TaskListControl_TaskStartedDescription", resourceCulture);
            }
        }
        
        public static string TaskListControlToolBar_CancelSelectedTasks {
            get {
                return ResourceManager.GetString("TaskListControlToolBar_CancelSelectedTasks", resourceCulture);
            }
        }
        
        public static string TaskListControlToolBar_RemoveSelectedTaskEntries {
            get {
                return ResourceManager.GetString("TaskListControlToolBar_RemoveSelectedTaskEntries", resourceCulture);
            }
        }
        
        public static string TaskListControlToolBar_RetrySelectedTasks {
            get {
                return ResourceManager.GetString("TaskListControlToolBar_RetrySelectedTasks", resourceCulture);
            }
        }
        
        public static string TaskListControlToolBar_ShowSelectedTask {
            get {
                return ResourceManager.GetString("TaskListControlToolBar_ShowSelectedTask", resourceCulture);
            }
        }
        
        public static string TaskProgressDialogViewModel_TitleFormat {
            get {
                return ResourceManager.GetString("TaskProgressDialogViewModel_TitleFormat", resourceCulture);
            }
        }
        
        public static string TestHttpNotification_AuthenticationError {
            get {
                return ResourceManager.GetString("TestHttpNotification_AuthenticationError", resourceCulture);
            }
        }
        
        public static string TestHttpNotification_Failed {
            get {
                return ResourceManager.GetString("TestHttpNotification_Failed", resourceCulture);
            }
        }
        
        public static string TestHttpNotification_TestFailed {
            get {
                return ResourceManager.GetString("TestHttpNotification_TestFailed", resourceCulture);
            }
        }
        
        public static string TestHttpNotification_TestingHttpNotification {
            get {
                return ResourceManager.GetString("TestHttpNotification_TestingHttpNotification", resourceCulture);
            }
        }
        
        public static string TestHttpNotification_TestProtocolError {
            get {
                return ResourceManager.GetString("TestHttpNotification_TestProtocolError", resourceCulture);
            }
        }
        
        public static string TestHttpNotification_TestSuccess {
            get {
                return ResourceManager.GetString("TestHttpNotification_TestSuccess", resourceCulture);
            }
        }
        
        public static string TestHttpNotification_Title {
            get {
                return ResourceManager.GetString("TestHttpNotification_Title", resourceCulture);
            }
        }
        
        public static string TestSmtpResultDialog_AnOkResultDescription_Pro {
            get {
                return ResourceManager.GetString("TestSmtpResultDialog_AnOkResultDescription_Pro", resourceCulture);
            }
        }
        
        public static string TestSmtpResultDialog_Result {
            get {
                return ResourceManager.GetString("TestSmtpResultDialog_Result", resourceCulture);
            }
        }
        
        public static string TestSmtpResultDialog_SmtpServer {
            get {
                return ResourceManager.GetString("TestSmtpResultDialog_SmtpServer", resourceCulture);
            }
        }
        
        public static string TestSmtpResultDialog_SmtpServerTests {
            get {
                return ResourceManager.GetString("TestSmtpResultDialog_SmtpServerTests", resourceCulture);
            }
        }
        
        public static string TestSmtpServersDialog_Message {
            get {
                return ResourceManager.GetString("TestSmtpServersDialog_Message", resourceCulture);
            }
        }
        
        public static string TestSmtpServersDialog_Recipient {
            get {
                return ResourceManager.GetString("TestSmtpServersDialog_Recipient", resourceCulture);
            }
        }
        
        public static string TestSmtpServersDialog_Subject {
            get {
                return ResourceManager.GetString("TestSmtpServersDialog_Subject", resourceCulture);
            }
        }
        
        public static string TestSmtpServersDialog_TestSmtpServers {
            get {
                return ResourceManager.GetString("TestSmtpServersDialog_TestSmtpServers", resourceCulture);
            }
        }
        
        public static string Third {
            get {
                return ResourceManager.GetString("Third", resourceCulture);
            }
        }
        
        public static string Thursday {
            get {
                return ResourceManager.GetString("Thursday", resourceCulture);
            }
        }
        
        public static string Tilt_colon {
            get {
                return ResourceManager.GetString("Tilt_colon", resourceCulture);
            }
        }
        
        public static string TiltSensitivity {
            get {
                return ResourceManager.GetString("TiltSensitivity", resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        public static string Time_Colon {
            get {
                return ResourceManager.GetString("Time_Colon", resourceCulture);
            }
        }
        
        public static string TimeLine_Filter {
            get {
                return ResourceManager.GetString("TimeLine_Filter", resourceCulture);
            }
        }
        
        public static string TimelineView_ExportArea {
            get {
                return ResourceManager.GetString("TimelineView_ExportArea", resourceCulture);
            }
        }
        
        public static string TimelineView_RenderPerformance_Composition {
            get {
                return ResourceManager.GetString("TimelineView_RenderPerformance_Composition", resourceCulture);
            }
        }
        
        public static string TimelineView_RenderPerformance_Draw {
            get {
                return ResourceManager.GetString("TimelineView_RenderPerformance_Draw", resourceCulture);
            }
        }
        
        public static string TimelineView_RenderPerformance_Events {
            get {
                return ResourceManager.GetString("TimelineView_RenderPerformance_Events", resourceCulture);
            }
        }
        
        public static string TimelineView_RenderPerformance_Icons {
            get {
                return ResourceManager.GetString("TimelineView_RenderPerformance_Icons", resourceCulture);
            }
        }
        
        public static string TimelineView_RenderPerformance_Layout {
            get {
                return ResourceManager.GetString("TimelineView_RenderPerformance_Layout", resourceCulture);
            }
        }
        
        public static string TimelineView_RenderPerformance_Recordings {
            get {
                return ResourceManager.GetString("TimelineView_RenderPerformance_Recordings", resourceCulture);
            }
        }
        
        public static string TimelineView_RenderPerformance_RenderTime {
            get {
                return ResourceManager.GetString("TimelineView_RenderPerformance_RenderTime", resourceCulture);
            }
        }
        
        public static string TimelineView_ZoomIn {
            get {
                return ResourceManager.GetString("TimelineView_ZoomIn", resourceCulture);
            }
        }
        
        public static string TimelineView_ZoomOut {
            get {
                return ResourceManager.GetString("TimelineView_ZoomOut", resourceCulture);
            }
        }
        
        public static string TimelineView_ZoomSlider {
            get {
                return ResourceManager.GetString("TimelineView_ZoomSlider", resourceCulture);
            }
        }
        
        public static string TimeSetting_Custom {
            get {
                return ResourceManager.GetString("TimeSetting_Custom", resourceCulture);
            }
        }
        
        public static string TimeSetting_Last_12_Hours {
            get {
                return ResourceManager.GetString("TimeSetting_Last_12_Hours", resourceCulture);
            }
        }
        
        public static string TimeSetting_Last_24_Hours {
            get {
                return ResourceManager.GetString("TimeSetting_Last_24_Hours", resourceCulture);
            }
        }
        
        public static string TimeSetting_Last_30_Days {
            get {
                return ResourceManager.GetString("TimeSetting_Last_30_Days", resourceCulture);
            }
        }
        
        public static string TimeSetting_Last_4_Hours {
            get {
                return ResourceManager.GetString("TimeSetting_Last_4_Hours", resourceCulture);
            }
        }
        
        public static string TimeSetting_Last_48_Hours {
            get {
                return ResourceManager.GetString("TimeSetting_Last_48_Hours", resourceCulture);
            }
        }
        
        public static string TimeSetting_Last_7_Days {
            get {
                return ResourceManager.GetString("TimeSetting_Last_7_Days", resourceCulture);
            }
        }
        
        public static string TimeSetting_Last_Hour {
            get {
                return ResourceManager.GetString("TimeSetting_Last_Hour", resourceCulture);
            }
        }
        
        public static string TimeSetting_Live {
            get {
                return ResourceManager.GetString("TimeSetting_Live", resourceCulture);
            }
        }
        
        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        public static string ToggleTimelineMarkers_Button_Tooltip {
            get {
                return ResourceManager.GetString("ToggleTimelineMarkers_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static global::System.Drawing.Bitmap TopBanner {
            get {
                object obj = ResourceManager.GetObject("TopBanner", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string TreeViewNavigationView_DeleteView {
            get {
                return ResourceManager.GetString("TreeViewNavigationView_DeleteView", resourceCulture);
            }
        }
        
        public static string TreeViewNavigationView_EditView {
            get {
                return ResourceManager.GetString("TreeViewNavigationView_EditView", resourceCulture);
            }
        }
        
        public static string TriggerConfiguration {
            get {
                return ResourceManager.GetString("TriggerConfiguration", resourceCulture);
            }
        }
        
        public static string TriggerDataInsertControl_Heading {
            get {
                return ResourceManager.GetString("TriggerDataInsertControl_Heading", resourceCulture);
            }
        }
        
        public static string TriggerDataInsertControl_Insert {
            get {
                return ResourceManager.GetString("TriggerDataInsertControl_Insert", resourceCulture);
            }
        }
        
        public static string TriggerDataInsertControl_InsertToolTip {
            get {
                return ResourceManager.GetString("TriggerDataInsertControl_InsertToolTip", resourceCulture);
            }
        }
        
        public static string TriggerDescription {
            get {
                return ResourceManager.GetString("TriggerDescription", resourceCulture);
            }
        }
        
        public static string TriggersPage_Header {
            get {
                return ResourceManager.GetString("TriggersPage_Header", resourceCulture);
            }
        }
        
        public static string TriggersPage_Remove {
            get {
                return ResourceManager.GetString("TriggersPage_Remove", resourceCulture);
            }
        }
        
        public static string TriggersPage_TriggersDescribeRuleActive {
            get {
                return ResourceManager.GetString("TriggersPage_TriggersDescribeRuleActive", resourceCulture);
            }
        }
        
        public static string TrustAllCommand_Confirmation_Header {
            get {
                return ResourceManager.GetString("TrustAllCommand_Confirmation_Header", resourceCulture);
            }
        }
        
        public static string TrustAllCommand_Confirmation_Message {
            get {
                return ResourceManager.GetString("TrustAllCommand_Confirmation_Message", resourceCulture);
            }
        }
        
        public static string Tuesday {
            get {
                return ResourceManager.GetString("Tuesday", resourceCulture);
            }
        }
        
        public static string TurnProfile_Colon {
            get {
                return ResourceManager.GetString("TurnProfile_Colon", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOff {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOff", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOff_Delay {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOff_Delay", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOff_KeepState {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOff_KeepState", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOff_KeepState_Delay {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOff_KeepState_Delay", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOn {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOn", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOn_Delay {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOn_Delay", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOn_KeepState {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOn_KeepState", resourceCulture);
            }
        }
        
        public static string TurnRuleDescriptionOn_KeepState_Delay {
            get {
                return ResourceManager.GetString("TurnRuleDescriptionOn_KeepState_Delay", resourceCulture);
            }
        }
        
        public static string TurnRulesOff {
            get {
                return ResourceManager.GetString("TurnRulesOff", resourceCulture);
            }
        }
        
        public static string TurnRulesOn {
            get {
                return ResourceManager.GetString("TurnRulesOn", resourceCulture);
            }
        }
        
        public static string TurnRulesOnOrOff {
            get {
                return ResourceManager.GetString("TurnRulesOnOrOff", resourceCulture);
            }
        }
        
        public static string TurnRulesOnOrOffDescription {
            get {
                return ResourceManager.GetString("TurnRulesOnOrOffDescription", resourceCulture);
            }
        }
        
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        public static string Unauthorized {
            get {
                return ResourceManager.GetString("Unauthorized", resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        public static string UnknownAction {
            get {
                return ResourceManager.GetString("UnknownAction", resourceCulture);
            }
        }
        
        public static string UnsavedChangesWarningMessage {
            get {
                return ResourceManager.GetString("UnsavedChangesWarningMessage", resourceCulture);
            }
        }
        
        public static string UnsavedChangesWarningTitle {
            get {
                return ResourceManager.GetString("UnsavedChangesWarningTitle", resourceCulture);
            }
        }
        
        public static string UnsupportedDevice {
            get {
                return ResourceManager.GetString("UnsupportedDevice", resourceCulture);
            }
        }
        
        public static string UnsupportedOnvifDevice {
            get {
                return ResourceManager.GetString("UnsupportedOnvifDevice", resourceCulture);
            }
        }
        
        public static string UnsupportedOtherDevice {
            get {
                return ResourceManager.GetString("UnsupportedOtherDevice", resourceCulture);
            }
        }
        
        public static string UntagCommand_Description {
            get {
                return ResourceManager.GetString("UntagCommand_Description", resourceCulture);
            }
        }
        
        public static string UntagCommand_Failed {
            get {
                return ResourceManager.GetString("UntagCommand_Failed", resourceCulture);
            }
        }
        
        public static string UntagCommand_Title {
            get {
                return ResourceManager.GetString("UntagCommand_Title", resourceCulture);
            }
        }
        
        public static string UntagCommand_Warning {
            get {
                return ResourceManager.GetString("UntagCommand_Warning", resourceCulture);
            }
        }
        
        public static string UntrustedDeviceCertificate_Message {
            get {
                return ResourceManager.GetString("UntrustedDeviceCertificate_Message", resourceCulture);
            }
        }
        
        public static string UntrustedDeviceCertificate_Title {
            get {
                return ResourceManager.GetString("UntrustedDeviceCertificate_Title", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_AgentNotInstalled {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_AgentNotInstalled", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_AutomaticUpdate {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_AutomaticUpdate", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_BackendConnectionError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_BackendConnectionError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_CurrentVersion_Pro {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_CurrentVersion_Pro", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_DiskFullError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_DiskFullError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_DownloadError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_DownloadError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_DownloadProgress {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_DownloadProgress", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_DownloadTimeoutError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_DownloadTimeoutError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_FailedToSaveSchedule {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_FailedToSaveSchedule", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_FailedToSaveScheduleTitle {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_FailedToSaveScheduleTitle", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_FailedToSaveSelectedVersion {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_FailedToSaveSelectedVersion", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_FailedToSaveSelectedVersionTitle {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_FailedToSaveSelectedVersionTitle", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_FailedWriteRegistry {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_FailedWriteRegistry", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_InstallError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_InstallError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_Installing {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_Installing", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_InstallTimeoutError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_InstallTimeoutError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_MultipleServerWarning {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_MultipleServerWarning", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_OpenInstallerError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_OpenInstallerError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_PageInstruction_Pro {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_PageInstruction_Pro", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_Schedule {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_Schedule", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_ScheduleInstruction {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_ScheduleInstruction", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_ScheduleRequiresLatestVersion {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_ScheduleRequiresLatestVersion", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_SoftUnlicensedWarning {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_SoftUnlicensedWarning", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_TryAgain {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_TryAgain", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_UpdateAvailable {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_UpdateAvailable", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_UpdateCheckError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_UpdateCheckError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_UpdateNow {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_UpdateNow", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_UpdateNowPrompt_Pro {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_UpdateNowPrompt_Pro", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_UpdateNowTitle {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_UpdateNowTitle", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_UpToDate {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_UpToDate", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_VerifyHashError {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_VerifyHashError", resourceCulture);
            }
        }
        
        public static string UpdateServiceAgentContainerView_VersionSelectorLabel {
            get {
                return ResourceManager.GetString("UpdateServiceAgentContainerView_VersionSelectorLabel", resourceCulture);
            }
        }
        
        public static string UpdateServiceContainerView_UpdateVersion_Pro {
            get {
                return ResourceManager.GetString("UpdateServiceContainerView_UpdateVersion_Pro", resourceCulture);
            }
        }
        
        public static string UpdatingSchedule {
            get {
                return ResourceManager.GetString("UpdatingSchedule", resourceCulture);
            }
        }
        
        public static string UpgradeDeviceModelViewModel_NumberOfDevicesToolTip {
            get {
                return ResourceManager.GetString("UpgradeDeviceModelViewModel_NumberOfDevicesToolTip", resourceCulture);
            }
        }
        
        public static string UpgradeDeviceModelViewModel_NumberOfDevicesToolTip_Single {
            get {
                return ResourceManager.GetString("UpgradeDeviceModelViewModel_NumberOfDevicesToolTip_Single", resourceCulture);
            }
        }
        
        public static string UpgradeFirmware_ToolTip {
            get {
                return ResourceManager.GetString("UpgradeFirmware_ToolTip", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareCommand_UpgradingFirmware {
            get {
                return ResourceManager.GetString("UpgradeFirmwareCommand_UpgradingFirmware", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_Browse {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_Browse", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_CheckForUpdate {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_CheckForUpdate", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_CheckForUpdates {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_CheckForUpdates", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_FactoryDefaultWarningMessage {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_FactoryDefaultWarningMessage", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_FactoryDefaultWarningMessageO3C {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_FactoryDefaultWarningMessageO3C", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_Failed {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_Failed", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_Firmware {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_Firmware", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_Quantity {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_Quantity", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_SelectDeselectAll {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_SelectDeselectAll", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_SelectFirmwareVersions {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_SelectFirmwareVersions", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_Title {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_Title", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_Upgrade {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_Upgrade", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialog_UpgradeType {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialog_UpgradeType", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialogViewModel_FirmwareUpgradeType_FactoryDefault {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialogViewModel_FirmwareUpgradeType_FactoryDefault", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialogViewModel_FirmwareUpgradeType_Standard {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialogViewModel_FirmwareUpgradeType_Standard", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialogViewModel_NoFirmwares {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialogViewModel_NoFirmwares", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialogViewModel_NoModelSelected {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialogViewModel_NoModelSelected", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialogViewModel_ObsoleteFirmware_Multi {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialogViewModel_ObsoleteFirmware_Multi", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareDialogViewModel_ObsoleteFirmware_Single {
            get {
                return ResourceManager.GetString("UpgradeFirmwareDialogViewModel_ObsoleteFirmware_Single", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettings_SettingFailed {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettings_SettingFailed", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsDialogViewModel_AutomaticMainInstruction {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsDialogViewModel_AutomaticMainInstruction", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsDialogViewModel_EveryStartUp {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsDialogViewModel_EveryStartUp", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsDialogViewModel_Never {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsDialogViewModel_Never", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsDialogViewModel_OrderMainInstruction {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsDialogViewModel_OrderMainInstruction", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsView_AutomaticCheckForUpdates {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsView_AutomaticCheckForUpdates", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsView_CancelAllRemainingUpgrades {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsView_CancelAllRemainingUpgrades", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsView_CheckForUpdates {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsView_CheckForUpdates", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsView_CheckNow {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsView_CheckNow", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsView_Parallel {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsView_Parallel", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsView_Sequential {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsView_Sequential", resourceCulture);
            }
        }
        
        public static string UpgradeFirmwareSettingsView_UpgradeOrder {
            get {
                return ResourceManager.GetString("UpgradeFirmwareSettingsView_UpgradeOrder", resourceCulture);
            }
        }
        
        public static string UsedBy {
            get {
                return ResourceManager.GetString("UsedBy", resourceCulture);
            }
        }
        
        public static string UsePushToTalkForAllDuplex {
            get {
                return ResourceManager.GetString("UsePushToTalkForAllDuplex", resourceCulture);
            }
        }
        
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        public static string User_Colon {
            get {
                return ResourceManager.GetString("User_Colon", resourceCulture);
            }
        }
        
        public static string User_Remove {
            get {
                return ResourceManager.GetString("User_Remove", resourceCulture);
            }
        }
        
        public static string User_Remove_Failed {
            get {
                return ResourceManager.GetString("User_Remove_Failed", resourceCulture);
            }
        }
        
        public static string User_Remove_Title {
            get {
                return ResourceManager.GetString("User_Remove_Title", resourceCulture);
            }
        }
        
        public static string User_RetrievePtz {
            get {
                return ResourceManager.GetString("User_RetrievePtz", resourceCulture);
            }
        }
        
        public static string User_RetrievePtz_Failed {
            get {
                return ResourceManager.GetString("User_RetrievePtz_Failed", resourceCulture);
            }
        }
        
        public static string User_RetrievePtz_Title {
            get {
                return ResourceManager.GetString("User_RetrievePtz_Title", resourceCulture);
            }
        }
        
        public static string User_SetPassword {
            get {
                return ResourceManager.GetString("User_SetPassword", resourceCulture);
            }
        }
    }
}
