namespace Client.Properties {
    public partial class Resources {
        
        public static string RuleHandling_AccessControl_DoorForcedOpen {
            get {
                return ResourceManager.GetString("RuleHandling_AccessControl_DoorForcedOpen", resourceCulture);
            }
        }
        
        public static string RuleHandling_AccessControl_DoorOpenTooLong {
            get {
                return ResourceManager.GetString("RuleHandling_AccessControl_DoorOpenTooLong", resourceCulture);
            }
        }
        
        public static string RuleHandling_AccessControl_GrantAccess {
            get {
                return ResourceManager.GetString("RuleHandling_AccessControl_GrantAccess", resourceCulture);
            }
        }
        
        public static string RuleHandling_AccessControl_Lock {
            get {
                return ResourceManager.GetString("RuleHandling_AccessControl_Lock", resourceCulture);
            }
        }
        
        public static string RuleHandling_AccessControl_Unlock {
            get {
                return ResourceManager.GetString("RuleHandling_AccessControl_Unlock", resourceCulture);
            }
        }
        
        public static string Rulehandling_BodyWornLiveTriggerDescription {
            get {
                return ResourceManager.GetString("Rulehandling_BodyWornLiveTriggerDescription", resourceCulture);
            }
        }
        
        public static string RuleHandling_EMail_Bcc {
            get {
                return ResourceManager.GetString("RuleHandling_EMail_Bcc", resourceCulture);
            }
        }
        
        public static string RuleHandling_EMail_Cc {
            get {
                return ResourceManager.GetString("RuleHandling_EMail_Cc", resourceCulture);
            }
        }
        
        public static string RuleHandling_EMail_To {
            get {
                return ResourceManager.GetString("RuleHandling_EMail_To", resourceCulture);
            }
        }
        
        public static string RuleHandling_HttpNotificationDescription {
            get {
                return ResourceManager.GetString("RuleHandling_HttpNotificationDescription", resourceCulture);
            }
        }
        
        public static string RuleHandling_HttpsTriggerDescription {
            get {
                return ResourceManager.GetString("RuleHandling_HttpsTriggerDescription", resourceCulture);
            }
        }
        
        public static string RuleHandling_RecordDescription {
            get {
                return ResourceManager.GetString("RuleHandling_RecordDescription", resourceCulture);
            }
        }
        
        public static string Rules_Creating_New_Rule {
            get {
                return ResourceManager.GetString("Rules_Creating_New_Rule", resourceCulture);
            }
        }
        
        public static string Rules_Failed_Create_Or_Update {
            get {
                return ResourceManager.GetString("Rules_Failed_Create_Or_Update", resourceCulture);
            }
        }
        
        public static string Rules_Failed_Create_Or_Update_Max_Recording_Groups {
            get {
                return ResourceManager.GetString("Rules_Failed_Create_Or_Update_Max_Recording_Groups", resourceCulture);
            }
        }

        public static string Rules_Failed_Create_Or_Update_Max_Virtual_Inputs {
            get {
                return ResourceManager.GetString("Rules_Failed_Create_Or_Update_Max_Virtual_Inputs", resourceCulture);
            }
        }
        
        public static string Rules_Failed_Remove {
            get {
                return ResourceManager.GetString("Rules_Failed_Remove", resourceCulture);
            }
        }
        
        public static string Rules_Failed_Update {
            get {
                return ResourceManager.GetString("Rules_Failed_Update", resourceCulture);
            }
        }
        
        public static string Rules_Refreshing {
            get {
                return ResourceManager.GetString("Rules_Refreshing", resourceCulture);
            }
        }
        
        public static string Rules_Remove {
            get {
                return ResourceManager.GetString("Rules_Remove", resourceCulture);
            }
        }
        
        public static string Rules_Title {
            get {
                return ResourceManager.GetString("Rules_Title", resourceCulture);
            }
        }
        
        public static string Rules_Updating {
            get {
                return ResourceManager.GetString("Rules_Updating", resourceCulture);
            }
        }
        
        public static string RulesListDialog_GetFailed {
            get {
                return ResourceManager.GetString("RulesListDialog_GetFailed", resourceCulture);
            }
        }
        
        public static string RulesListDialog_Remove {
            get {
                return ResourceManager.GetString("RulesListDialog_Remove", resourceCulture);
            }
        }
        
        public static string RulesListDialog_UniqueNamePrefix {
            get {
                return ResourceManager.GetString("RulesListDialog_UniqueNamePrefix", resourceCulture);
            }
        }
        
        public static string Running {
            get {
                return ResourceManager.GetString("Running", resourceCulture);
            }
        }
        
        public static string S_earch {
            get {
                return ResourceManager.GetString("S_earch", resourceCulture);
            }
        }
        
        public static string S22ConfigurationViewModel_Title {
            get {
                return ResourceManager.GetString("S22ConfigurationViewModel_Title", resourceCulture);
            }
        }
        
        public static string S22ConfigurationViewModel_ToolTip {
            get {
                return ResourceManager.GetString("S22ConfigurationViewModel_ToolTip", resourceCulture);
            }
        }
        
        public static string SalvoViewFrameControl_Hold {
            get {
                return ResourceManager.GetString("SalvoViewFrameControl_Hold", resourceCulture);
            }
        }
        
        public static string SalvoViewFrameControl_NextSwitch {
            get {
                return ResourceManager.GetString("SalvoViewFrameControl_NextSwitch", resourceCulture);
            }
        }
        
        public static string Saturday {
            get {
                return ResourceManager.GetString("Saturday", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_ConfigFileFilter {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_ConfigFileFilter", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_ConfigurationSaved {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_ConfigurationSaved", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_ConfigurationSaved_Title {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_ConfigurationSaved_Title", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_Getting_Configuration_Failed {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_Getting_Configuration_Failed", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_Getting_Configuration_Message {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_Getting_Configuration_Message", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_Getting_Configuration_Title {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_Getting_Configuration_Title", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_SaveFailed {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_SaveFailed", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_SaveFileTitle {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_SaveFileTitle", resourceCulture);
            }
        }
        
        public static string SaveConfigurationCommand_SingleDeviceOnly {
            get {
                return ResourceManager.GetString("SaveConfigurationCommand_SingleDeviceOnly", resourceCulture);
            }
        }
        
        public static string SaveDeviceReport_Title {
            get {
                return ResourceManager.GetString("SaveDeviceReport_Title", resourceCulture);
            }
        }
        
        public static string SaveDraftFailed {
            get {
                return ResourceManager.GetString("SaveDraftFailed", resourceCulture);
            }
        }
        
        public static string SaveDraftForLater {
            get {
                return ResourceManager.GetString("SaveDraftForLater", resourceCulture);
            }
        }
        
        public static string Schedule {
            get {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        
        public static string ScheduleColon {
            get {
                return ResourceManager.GetString("ScheduleColon", resourceCulture);
            }
        }
        
        public static string ScheduleDetailViewAdvancedActionsHint {
            get {
                return ResourceManager.GetString("ScheduleDetailViewAdvancedActionsHint", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Failed_Get {
            get {
                return ResourceManager.GetString("ScheduledExport_Failed_Get", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Failed_Update {
            get {
                return ResourceManager.GetString("ScheduledExport_Failed_Update", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Fridays {
            get {
                return ResourceManager.GetString("ScheduledExport_Fridays", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Get {
            get {
                return ResourceManager.GetString("ScheduledExport_Get", resourceCulture);
            }
        }
        
        public static string ScheduledExport_InvalidPath {
            get {
                return ResourceManager.GetString("ScheduledExport_InvalidPath", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Mondays {
            get {
                return ResourceManager.GetString("ScheduledExport_Mondays", resourceCulture);
            }
        }
        
        public static string ScheduledExport_NoCamerasSelected {
            get {
                return ResourceManager.GetString("ScheduledExport_NoCamerasSelected", resourceCulture);
            }
        }
        
        public static string ScheduledExport_NoRecordingCapability {
            get {
                return ResourceManager.GetString("ScheduledExport_NoRecordingCapability", resourceCulture);
            }
        }
        
        public static string ScheduledExport_NoWeekdaySelected {
            get {
                return ResourceManager.GetString("ScheduledExport_NoWeekdaySelected", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Saturdays {
            get {
                return ResourceManager.GetString("ScheduledExport_Saturdays", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Sundays {
            get {
                return ResourceManager.GetString("ScheduledExport_Sundays", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Thursdays {
            get {
                return ResourceManager.GetString("ScheduledExport_Thursdays", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Title {
            get {
                return ResourceManager.GetString("ScheduledExport_Title", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Tuesdays {
            get {
                return ResourceManager.GetString("ScheduledExport_Tuesdays", resourceCulture);
            }
        }
        
        public static string ScheduledExport_UnauthorizedAccess {
            get {
                return ResourceManager.GetString("ScheduledExport_UnauthorizedAccess", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Update {
            get {
                return ResourceManager.GetString("ScheduledExport_Update", resourceCulture);
            }
        }
        
        public static string ScheduledExport_Wednesdays {
            get {
                return ResourceManager.GetString("ScheduledExport_Wednesdays", resourceCulture);
            }
        }
        
        public static string ScheduledExportTitle {
            get {
                return ResourceManager.GetString("ScheduledExportTitle", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_Channel {
            get {
                return ResourceManager.GetString("ScheduledExportView_Channel", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_CreatePlaylist {
            get {
                return ResourceManager.GetString("ScheduledExportView_CreatePlaylist", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_EnableScheduledExport {
            get {
                return ResourceManager.GetString("ScheduledExportView_EnableScheduledExport", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_Export {
            get {
                return ResourceManager.GetString("ScheduledExportView_Export", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_NetworkDirectoryPath {
            get {
                return ResourceManager.GetString("ScheduledExportView_NetworkDirectoryPath", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_ServerDirectoryPath {
            get {
                return ResourceManager.GetString("ScheduledExportView_ServerDirectoryPath", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_UseAllCameras {
            get {
                return ResourceManager.GetString("ScheduledExportView_UseAllCameras", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_UseCredentials {
            get {
                return ResourceManager.GetString("ScheduledExportView_UseCredentials", resourceCulture);
            }
        }
        
        public static string ScheduledExportView_WeeklySchedule {
            get {
                return ResourceManager.GetString("ScheduledExportView_WeeklySchedule", resourceCulture);
            }
        }
        
        public static string ScheduleEditor {
            get {
                return ResourceManager.GetString("ScheduleEditor", resourceCulture);
            }
        }
        
        public static string ScheduleOff {
            get {
                return ResourceManager.GetString("ScheduleOff", resourceCulture);
            }
        }
        
        public static string ScheduleOn {
            get {
                return ResourceManager.GetString("ScheduleOn", resourceCulture);
            }
        }
        
        public static string Schedules {
            get {
                return ResourceManager.GetString("Schedules", resourceCulture);
            }
        }
        
        public static string SchedulesInUseError {
            get {
                return ResourceManager.GetString("SchedulesInUseError", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string SearchControl_DefaultText {
            get {
                return ResourceManager.GetString("SearchControl_DefaultText", resourceCulture);
            }
        }
        
        public static string SearchOptions {
            get {
                return ResourceManager.GetString("SearchOptions", resourceCulture);
            }
        }
        
        public static string SearchView_AnalyticsInformation {
            get {
                return ResourceManager.GetString("SearchView_AnalyticsInformation", resourceCulture);
            }
        }
        
        public static string SearchView_Height {
            get {
                return ResourceManager.GetString("SearchView_Height", resourceCulture);
            }
        }
        
        public static string SearchView_Search {
            get {
                return ResourceManager.GetString("SearchView_Search", resourceCulture);
            }
        }
        
        public static string SearchView_SearchInterval {
            get {
                return ResourceManager.GetString("SearchView_SearchInterval", resourceCulture);
            }
        }
        
        public static string SearchView_ShortLivedObjectsFilter {
            get {
                return ResourceManager.GetString("SearchView_ShortLivedObjectsFilter", resourceCulture);
            }
        }
        
        public static string SearchView_SmallObjectsFilter {
            get {
                return ResourceManager.GetString("SearchView_SmallObjectsFilter", resourceCulture);
            }
        }
        
        public static string SearchView_Width {
            get {
                return ResourceManager.GetString("SearchView_Width", resourceCulture);
            }
        }
        
        public static string Second {
            get {
                return ResourceManager.GetString("Second", resourceCulture);
            }
        }
        
        public static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        public static string SecondsUntilCountdownShown {
            get {
                return ResourceManager.GetString("SecondsUntilCountdownShown", resourceCulture);
            }
        }
        
        public static string SecondsUntilCountdownShownDescription {
            get {
                return ResourceManager.GetString("SecondsUntilCountdownShownDescription", resourceCulture);
            }
        }
        
        public static string SecureRemoteAccess {
            get {
                return ResourceManager.GetString("SecureRemoteAccess", resourceCulture);
            }
        }
        
        public static string SecureRemoteAccess_ToolTip_Pro {
            get {
                return ResourceManager.GetString("SecureRemoteAccess_ToolTip_Pro", resourceCulture);
            }
        }
        
        public static string Select_Multiple_Rules {
            get {
                return ResourceManager.GetString("Select_Multiple_Rules", resourceCulture);
            }
        }
        
        public static string Select_Rules {
            get {
                return ResourceManager.GetString("Select_Rules", resourceCulture);
            }
        }
        
        public static string SelectableActionViewModelBase_DefaultErrorMessage {
            get {
                return ResourceManager.GetString("SelectableActionViewModelBase_DefaultErrorMessage", resourceCulture);
            }
        }
        
        public static string SelectableTriggerViewModelBase_DefaultErrorMessage {
            get {
                return ResourceManager.GetString("SelectableTriggerViewModelBase_DefaultErrorMessage", resourceCulture);
            }
        }
        
        public static string SelectAcapFileControlViewModel_ApplicationFileFilter {
            get {
                return ResourceManager.GetString("SelectAcapFileControlViewModel_ApplicationFileFilter", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_AccessControl {
            get {
                return ResourceManager.GetString("SelectActionsDialog_AccessControl", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_AccessControlActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_AccessControlActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_Action {
            get {
                return ResourceManager.GetString("SelectActionsDialog_Action", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_AddAction {
            get {
                return ResourceManager.GetString("SelectActionsDialog_AddAction", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_Bookmark {
            get {
                return ResourceManager.GetString("SelectActionsDialog_Bookmark", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_BookmarkActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_BookmarkActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_DisableDueToMultiRuleConfiguration {
            get {
                return ResourceManager.GetString("SelectActionsDialog_DisableDueToMultiRuleConfiguration", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_EditAction {
            get {
                return ResourceManager.GetString("SelectActionsDialog_EditAction", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_HttpNotificationActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_HttpNotificationActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_IOActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_IOActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_LiveVeiw {
            get {
                return ResourceManager.GetString("SelectActionsDialog_LiveVeiw", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_LiveViewActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_LiveViewActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_MobileAppNotificationDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_MobileAppNotificationDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_RaiseAlarm {
            get {
                return ResourceManager.GetString("SelectActionsDialog_RaiseAlarm", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_RaiseAlarmActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_RaiseAlarmActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_Record {
            get {
                return ResourceManager.GetString("SelectActionsDialog_Record", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_RecordActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_RecordActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SelectAction {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SelectAction", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SelectActionTitle {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SelectActionTitle", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SendEmail {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SendEmail", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SendEmailActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SendEmailActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SendHttpNotification {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SendHttpNotification", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SendMobileAppNotification {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SendMobileAppNotification", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SetOutput {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SetOutput", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SirenAndLight {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SirenAndLight", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_SirenAndLightActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_SirenAndLightActionDescription", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_VirtualIO {
            get {
                return ResourceManager.GetString("SelectActionsDialog_VirtualIO", resourceCulture);
            }
        }
        
        public static string SelectActionsDialog_VirtualIOActionDescription {
            get {
                return ResourceManager.GetString("SelectActionsDialog_VirtualIOActionDescription", resourceCulture);
            }
        }
        
        public static string SelectAllData {
            get {
                return ResourceManager.GetString("SelectAllData", resourceCulture);
            }
        }
        
        public static string SelectAllSources {
            get {
                return ResourceManager.GetString("SelectAllSources", resourceCulture);
            }
        }
        
        public static string SelectApplicationControl_ApplicationFile {
            get {
                return ResourceManager.GetString("SelectApplicationControl_ApplicationFile", resourceCulture);
            }
        }
        
        public static string SelectApplicationControl_Browse {
            get {
                return ResourceManager.GetString("SelectApplicationControl_Browse", resourceCulture);
            }
        }
        
        public static string SelectApplicationControl_BrowseToApplication {
            get {
                return ResourceManager.GetString("SelectApplicationControl_BrowseToApplication", resourceCulture);
            }
        }
        
        public static string SelectApplicationControlViewModel_MessageBoxTitle {
            get {
                return ResourceManager.GetString("SelectApplicationControlViewModel_MessageBoxTitle", resourceCulture);
            }
        }
        
        public static string SelectAudioSourceDialog_AudioInputColumn {
            get {
                return ResourceManager.GetString("SelectAudioSourceDialog_AudioInputColumn", resourceCulture);
            }
        }
        
        public static string SelectAudioSourceDialog_AudioManager {
            get {
                return ResourceManager.GetString("SelectAudioSourceDialog_AudioManager", resourceCulture);
            }
        }
        
        public static string SelectAudioSourceDialog_AudioOutputColumn {
            get {
                return ResourceManager.GetString("SelectAudioSourceDialog_AudioOutputColumn", resourceCulture);
            }
        }
        
        public static string SelectButtonTypeControl_CommandButton {
            get {
                return ResourceManager.GetString("SelectButtonTypeControl_CommandButton", resourceCulture);
            }
        }
        
        public static string SelectButtonTypeControl_ToggleButton {
            get {
                return ResourceManager.GetString("SelectButtonTypeControl_ToggleButton", resourceCulture);
            }
        }
        
        public static string SelectButtonTypeControl_TriggerOnUntoggle {
            get {
                return ResourceManager.GetString("SelectButtonTypeControl_TriggerOnUntoggle", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_TelvonexRecorder_WarningText {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_TelvonexRecorder_WarningText", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_FailoverCheckFailed {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_FailoverCheckFailed", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_LocalStorageDisconnected {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_LocalStorageDisconnected", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_LocalStorageDisconnected_Title {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_LocalStorageDisconnected_Title", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_LocalStorageFailed {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_LocalStorageFailed", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_LocalStorageFull {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_LocalStorageFull", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_LocalStorageFull_Title {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_LocalStorageFull_Title", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_LocalStorageLocked {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_LocalStorageLocked", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_LocalStorageLocked_Title {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_LocalStorageLocked_Title", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_MissingLocalStorage {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_MissingLocalStorage", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_MissingLocalStorage_Title {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_MissingLocalStorage_Title", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_NoContact {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_NoContact", resourceCulture);
            }
        }
        
        public static string SelectCameraRecordingStorageDialog_NoContact_Title {
            get {
                return ResourceManager.GetString("SelectCameraRecordingStorageDialog_NoContact_Title", resourceCulture);
            }
        }
        
        public static string SelectCamerasDialog_DeselectAll {
            get {
                return ResourceManager.GetString("SelectCamerasDialog_DeselectAll", resourceCulture);
            }
        }
        
        public static string SelectCamerasDialog_SelectAll {
            get {
                return ResourceManager.GetString("SelectCamerasDialog_SelectAll", resourceCulture);
            }
        }
        
        public static string SelectCamerasDialog_SelectAtLeastOneCamera {
            get {
                return ResourceManager.GetString("SelectCamerasDialog_SelectAtLeastOneCamera", resourceCulture);
            }
        }
        
        public static string SelectCamerasDialog_SelectCameras {
            get {
                return ResourceManager.GetString("SelectCamerasDialog_SelectCameras", resourceCulture);
            }
        }
        
        public static string SelectConfiguration_Additional_Settings_Title {
            get {
                return ResourceManager.GetString("SelectConfiguration_Additional_Settings_Title", resourceCulture);
            }
        }
        
        public static string SelectConfiguration_SelectActionRules_Title {
            get {
                return ResourceManager.GetString("SelectConfiguration_SelectActionRules_Title", resourceCulture);
            }
        }
        
        public static string SelectConfiguration_SelectParameters_Title {
            get {
                return ResourceManager.GetString("SelectConfiguration_SelectParameters_Title", resourceCulture);
            }
        }
        
        public static string SelectInstallBehaviorControl_ActionsAllowed {
            get {
                return ResourceManager.GetString("SelectInstallBehaviorControl_ActionsAllowed", resourceCulture);
            }
        }
        
        public static string SelectInstallBehaviorControl_AllowApplicationDowngrade {
            get {
                return ResourceManager.GetString("SelectInstallBehaviorControl_AllowApplicationDowngrade", resourceCulture);
            }
        }
        
        public static string SelectInstallBehaviorControl_AllowApplicationOverwrite {
            get {
                return ResourceManager.GetString("SelectInstallBehaviorControl_AllowApplicationOverwrite", resourceCulture);
            }
        }
        
        public static string SelectInstallBehaviorControl_ApplicationAlreadyInstalled {
            get {
                return ResourceManager.GetString("SelectInstallBehaviorControl_ApplicationAlreadyInstalled", resourceCulture);
            }
        }
        
        public static string SelectInstallBehaviorControl_RetrievingApplicationVersions {
            get {
                return ResourceManager.GetString("SelectInstallBehaviorControl_RetrievingApplicationVersions", resourceCulture);
            }
        }
        
        public static string SelectInstallBehaviorControl_SettingsResetInformation {
            get {
                return ResourceManager.GetString("SelectInstallBehaviorControl_SettingsResetInformation", resourceCulture);
            }
        }
        
        public static string SelectLicenseTypeControl_Description {
            get {
                return ResourceManager.GetString("SelectLicenseTypeControl_Description", resourceCulture);
            }
        }
        
        public static string SelectLicenseTypeControl_No {
            get {
                return ResourceManager.GetString("SelectLicenseTypeControl_No", resourceCulture);
            }
        }
        
        public static string SelectLicenseTypeControlViewModel_Title {
            get {
                return ResourceManager.GetString("SelectLicenseTypeControlViewModel_Title", resourceCulture);
            }
        }
        
        public static string SelectSchedule {
            get {
                return ResourceManager.GetString("SelectSchedule", resourceCulture);
            }
        }
        
        public static string SelectSettingControl_Postbuffer {
            get {
                return ResourceManager.GetString("SelectSettingControl_Postbuffer", resourceCulture);
            }
        }
        
        public static string SelectSettingControl_Prebuffer {
            get {
                return ResourceManager.GetString("SelectSettingControl_Prebuffer", resourceCulture);
            }
        }
        
        public static string SelectSettingControl_Seconds {
            get {
                return ResourceManager.GetString("SelectSettingControl_Seconds", resourceCulture);
            }
        }
        
        public static string SelectSoundControl_Beep {
            get {
                return ResourceManager.GetString("SelectSoundControl_Beep", resourceCulture);
            }
        }
        
        public static string SelectSoundControl_NoSound {
            get {
                return ResourceManager.GetString("SelectSoundControl_NoSound", resourceCulture);
            }
        }
        
        public static string SelectSoundControl_Play {
            get {
                return ResourceManager.GetString("SelectSoundControl_Play", resourceCulture);
            }
        }
        
        public static string SelectSoundControl_SoundFile {
            get {
                return ResourceManager.GetString("SelectSoundControl_SoundFile", resourceCulture);
            }
        }
        
        public static string SelectSoundControl_Stop {
            get {
                return ResourceManager.GetString("SelectSoundControl_Stop", resourceCulture);
            }
        }
        
        public static string SelectStorageDialog_PercentageOfCapacity {
            get {
                return ResourceManager.GetString("SelectStorageDialog_PercentageOfCapacity", resourceCulture);
            }
        }
        
        public static string SelectTabControlViewModel_Reset_Message {
            get {
                return ResourceManager.GetString("SelectTabControlViewModel_Reset_Message", resourceCulture);
            }
        }
        
        public static string SelectThirdParty {
            get {
                return ResourceManager.GetString("SelectThirdParty", resourceCulture);
            }
        }
        
        public static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        public static string Server {
            get {
                return ResourceManager.GetString("Server", resourceCulture);
            }
        }
        
        public static string Server_Colon {
            get {
                return ResourceManager.GetString("Server_Colon", resourceCulture);
            }
        }
        
        public static string Server_InternetPermission_Caption {
            get {
                return ResourceManager.GetString("Server_InternetPermission_Caption", resourceCulture);
            }
        }
        
        public static string Server_InternetPermission_Content {
            get {
                return ResourceManager.GetString("Server_InternetPermission_Content", resourceCulture);
            }
        }
        
        public static string Server_InternetPermission_Title {
            get {
                return ResourceManager.GetString("Server_InternetPermission_Title", resourceCulture);
            }
        }
        
        public static string Server_InternetPermission_Warning {
            get {
                return ResourceManager.GetString("Server_InternetPermission_Warning", resourceCulture);
            }
        }
        
        public static string Server_ShareUsageData {
            get {
                return ResourceManager.GetString("Server_ShareUsageData", resourceCulture);
            }
        }
    }
}
