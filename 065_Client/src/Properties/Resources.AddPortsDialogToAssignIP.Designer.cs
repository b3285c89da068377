namespace Client.Properties {
    public partial class Resources {
        
        public static string AddPortsDialog_AllIOPorts {
            get {
                return ResourceManager.GetString("AddPortsDialog_AllIOPorts", resourceCulture);
            }
        }
        
        public static string AddPortsDialog_IOPort {
            get {
                return ResourceManager.GetString("AddPortsDialog_IOPort", resourceCulture);
            }
        }
        
        public static string AddPortsDialog_ReloadIOPorts {
            get {
                return ResourceManager.GetString("AddPortsDialog_ReloadIOPorts", resourceCulture);
            }
        }
        
        public static string AddPtzPresetDialog_PresetName {
            get {
                return ResourceManager.GetString("AddPtzPresetDialog_PresetName", resourceCulture);
            }
        }
        
        public static string AddRecordingStorageDialog_LocalStorage {
            get {
                return ResourceManager.GetString("AddRecordingStorageDialog_LocalStorage", resourceCulture);
            }
        }
        
        public static string AddRecordingStorageDialog_SharedNetworkDrive {
            get {
                return ResourceManager.GetString("AddRecordingStorageDialog_SharedNetworkDrive", resourceCulture);
            }
        }
        
        public static string AddRecordingStorageViewModel_Title_AddNewRecordingStorage {
            get {
                return ResourceManager.GetString("AddRecordingStorageViewModel_Title_AddNewRecordingStorage", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string Address_Colon {
            get {
                return ResourceManager.GetString("Address_Colon", resourceCulture);
            }
        }
        
        public static string AddSequence_DwellTime {
            get {
                return ResourceManager.GetString("AddSequence_DwellTime", resourceCulture);
            }
        }
        
        public static string AddSequence_PtzPreset {
            get {
                return ResourceManager.GetString("AddSequence_PtzPreset", resourceCulture);
            }
        }
        
        public static string AddSequence_Seconds {
            get {
                return ResourceManager.GetString("AddSequence_Seconds", resourceCulture);
            }
        }
        
        public static string AddSequenceTabView_DragAndDrop {
            get {
                return ResourceManager.GetString("AddSequenceTabView_DragAndDrop", resourceCulture);
            }
        }
        
        public static string AddSequenceTabView_DwellTime {
            get {
                return ResourceManager.GetString("AddSequenceTabView_DwellTime", resourceCulture);
            }
        }
        
        public static string AddSequenceTabView_Options {
            get {
                return ResourceManager.GetString("AddSequenceTabView_Options", resourceCulture);
            }
        }
        
        public static string AddSequenceTabView_RemovesSelectedView {
            get {
                return ResourceManager.GetString("AddSequenceTabView_RemovesSelectedView", resourceCulture);
            }
        }
        
        public static string AddSequenceTabView_RemoveView {
            get {
                return ResourceManager.GetString("AddSequenceTabView_RemoveView", resourceCulture);
            }
        }
        
        public static string AddSequenceTabView_SaveView {
            get {
                return ResourceManager.GetString("AddSequenceTabView_SaveView", resourceCulture);
            }
        }
        
        public static string AddSequenceTabView_Seconds {
            get {
                return ResourceManager.GetString("AddSequenceTabView_Seconds", resourceCulture);
            }
        }
        
        public static string AddSequenceTabViewModel_New {
            get {
                return ResourceManager.GetString("AddSequenceTabViewModel_New", resourceCulture);
            }
        }
        
        public static string AddSequenceTabViewModel_New_MultiServer {
            get {
                return ResourceManager.GetString("AddSequenceTabViewModel_New_MultiServer", resourceCulture);
            }
        }
        
        public static string AddTimeSlot {
            get {
                return ResourceManager.GetString("AddTimeSlot", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_AccessControlEvent {
            get {
                return ResourceManager.GetString("AddTriggerDialog_AccessControlEvent", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_AccessControlTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_AccessControlTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_ActionButton {
            get {
                return ResourceManager.GetString("AddTriggerDialog_ActionButton", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_AddTrigger {
            get {
                return ResourceManager.GetString("AddTriggerDialog_AddTrigger", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_AlwaysActive {
            get {
                return ResourceManager.GetString("AddTriggerDialog_AlwaysActive", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_AlwaysActiveTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_AlwaysActiveTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_BodyWornLiveTrigger {
            get {
                return ResourceManager.GetString("AddTriggerDialog_BodyWornLiveTrigger", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_BodyWornLiveTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_BodyWornLiveTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_DeviceEvent {
            get {
                return ResourceManager.GetString("AddTriggerDialog_DeviceEvent", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_DeviceEventTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_DeviceEventTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_EditTrigger {
            get {
                return ResourceManager.GetString("AddTriggerDialog_EditTrigger", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_HttpsTrigger {
            get {
                return ResourceManager.GetString("AddTriggerDialog_HttpsTrigger", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_HttpTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_HttpTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_InputOutput {
            get {
                return ResourceManager.GetString("AddTriggerDialog_InputOutput", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_IOTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_IOTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_LiveViewTrigger {
            get {
                return ResourceManager.GetString("AddTriggerDialog_LiveViewTrigger", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_LiveViewTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_LiveViewTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_ManualButtonTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_ManualButtonTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_MotionTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_MotionTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_ObjectDetectionTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_ObjectDetectionTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_RuleCanOnlyHaveOneActionButton {
            get {
                return ResourceManager.GetString("AddTriggerDialog_RuleCanOnlyHaveOneActionButton", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_Select_trigger {
            get {
                return ResourceManager.GetString("AddTriggerDialog_Select_trigger", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_SelectTriggerTitle {
            get {
                return ResourceManager.GetString("AddTriggerDialog_SelectTriggerTitle", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_SystemEventAndError {
            get {
                return ResourceManager.GetString("AddTriggerDialog_SystemEventAndError", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_SystemTriggerDescription {
            get {
                return ResourceManager.GetString("AddTriggerDialog_SystemTriggerDescription", resourceCulture);
            }
        }
        
        public static string AddTriggerDialog_Trigger {
            get {
                return ResourceManager.GetString("AddTriggerDialog_Trigger", resourceCulture);
            }
        }
        
        public static string AddUserDialog_AddUserGroup {
            get {
                return ResourceManager.GetString("AddUserDialog_AddUserGroup", resourceCulture);
            }
        }
        
        public static string AddUserDialog_AvailableDomainUsersGroup {
            get {
                return ResourceManager.GetString("AddUserDialog_AvailableDomainUsersGroup", resourceCulture);
            }
        }
        
        public static string AddUserDialog_ConfirmPassword {
            get {
                return ResourceManager.GetString("AddUserDialog_ConfirmPassword", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Details {
            get {
                return ResourceManager.GetString("AddUserDialog_Details", resourceCulture);
            }
        }
        
        public static string AddUserDialog_DomainName_Prefix {
            get {
                return ResourceManager.GetString("AddUserDialog_DomainName_Prefix", resourceCulture);
            }
        }
        
        public static string AddUserDialog_EnablePtzControl {
            get {
                return ResourceManager.GetString("AddUserDialog_EnablePtzControl", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Entra {
            get {
                return ResourceManager.GetString("AddUserDialog_Entra", resourceCulture);
            }
        }
        
        public static string AddUserDialog_EntraAuthenticationError {
            get {
                return ResourceManager.GetString("AddUserDialog_EntraAuthenticationError", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Groups {
            get {
                return ResourceManager.GetString("AddUserDialog_Groups", resourceCulture);
            }
        }
        
        public static string AddUserDialog_LocalServerName_Prefix {
            get {
                return ResourceManager.GetString("AddUserDialog_LocalServerName_Prefix", resourceCulture);
            }
        }
        
        public static string AddUserDialog_NoContact {
            get {
                return ResourceManager.GetString("AddUserDialog_NoContact", resourceCulture);
            }
        }
        
        public static string AddUserDialog_NoUserOrGroupCouldBeFound {
            get {
                return ResourceManager.GetString("AddUserDialog_NoUserOrGroupCouldBeFound", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Role {
            get {
                return ResourceManager.GetString("AddUserDialog_Role", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Scope {
            get {
                return ResourceManager.GetString("AddUserDialog_Scope", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Searching {
            get {
                return ResourceManager.GetString("AddUserDialog_Searching", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Show {
            get {
                return ResourceManager.GetString("AddUserDialog_Show", resourceCulture);
            }
        }
        
        public static string AddUserDialog_ToManyItems {
            get {
                return ResourceManager.GetString("AddUserDialog_ToManyItems", resourceCulture);
            }
        }
        
        public static string AddUserDialog_Users {
            get {
                return ResourceManager.GetString("AddUserDialog_Users", resourceCulture);
            }
        }
        
        public static string AddUserDialogViewModel_ExistingNameWarning {
            get {
                return ResourceManager.GetString("AddUserDialogViewModel_ExistingNameWarning", resourceCulture);
            }
        }
        
        public static string AddUserDialogViewModel_NoRoleSelected {
            get {
                return ResourceManager.GetString("AddUserDialogViewModel_NoRoleSelected", resourceCulture);
            }
        }
        
        public static string AddUserDialogViewModel_Title {
            get {
                return ResourceManager.GetString("AddUserDialogViewModel_Title", resourceCulture);
            }
        }
        
        public static string AddViewButtonControl_NewView {
            get {
                return ResourceManager.GetString("AddViewButtonControl_NewView", resourceCulture);
            }
        }
        
        public static string AddViewMenuItem_NewCameraView {
            get {
                return ResourceManager.GetString("AddViewMenuItem_NewCameraView", resourceCulture);
            }
        }
        
        public static string AddViewMenuItem_NewGridView {
            get {
                return ResourceManager.GetString("AddViewMenuItem_NewGridView", resourceCulture);
            }
        }
        
        public static string AddViewMenuItem_NewGroupView {
            get {
                return ResourceManager.GetString("AddViewMenuItem_NewGroupView", resourceCulture);
            }
        }
        
        public static string AddViewMenuItem_NewMapView {
            get {
                return ResourceManager.GetString("AddViewMenuItem_NewMapView", resourceCulture);
            }
        }
        
        public static string AddViewMenuItem_NewSequenceView {
            get {
                return ResourceManager.GetString("AddViewMenuItem_NewSequenceView", resourceCulture);
            }
        }
        
        public static string AddViewMenuItem_NewWebPageView {
            get {
                return ResourceManager.GetString("AddViewMenuItem_NewWebPageView", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationResultBaseErrorMessage {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationResultBaseErrorMessage", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationResultFailure {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationResultFailure", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationResultSuccess {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationResultSuccess", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationStepDescription {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationStepDescription", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationStepDisplayName {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationStepDisplayName", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationStepImageHealth {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationStepImageHealth", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationStepOverlayText {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationStepOverlayText", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationStepRecordingMethods {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationStepRecordingMethods", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationStepStorage {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationStepStorage", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_ConfigurationStepStreamingProfiles {
            get {
                return ResourceManager.GetString("AddWizardViewModel_ConfigurationStepStreamingProfiles", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_TitleConfigurationResult {
            get {
                return ResourceManager.GetString("AddWizardViewModel_TitleConfigurationResult", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_TitleConfigureMultipleDevices {
            get {
                return ResourceManager.GetString("AddWizardViewModel_TitleConfigureMultipleDevices", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_TitleConfigureSingleDevice {
            get {
                return ResourceManager.GetString("AddWizardViewModel_TitleConfigureSingleDevice", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_TitleMultipleServersMultipleDevices {
            get {
                return ResourceManager.GetString("AddWizardViewModel_TitleMultipleServersMultipleDevices", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_TitleMultipleServersOneDevice {
            get {
                return ResourceManager.GetString("AddWizardViewModel_TitleMultipleServersOneDevice", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_TitleOneServersMultipleDevices {
            get {
                return ResourceManager.GetString("AddWizardViewModel_TitleOneServersMultipleDevices", resourceCulture);
            }
        }
        
        public static string AddWizardViewModel_TitleOneServersOneDevice {
            get {
                return ResourceManager.GetString("AddWizardViewModel_TitleOneServersOneDevice", resourceCulture);
            }
        }
        
        public static string Administrator {
            get {
                return ResourceManager.GetString("Administrator", resourceCulture);
            }
        }
        
        public static string Advanced {
            get {
                return ResourceManager.GetString("Advanced", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_ButtonName_Reset {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_ButtonName_Reset", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Failed_Add {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Failed_Add", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Failed_Add_Setting {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Failed_Add_Setting", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Failed_Add_Title {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Failed_Add_Title", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Failed_Add_Value {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Failed_Add_Value", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Failed_Reset {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Failed_Reset", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Failed_Reset_Title {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Failed_Reset_Title", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Reset_Title {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Reset_Title", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Reset_Warning {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Reset_Warning", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Setting {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Setting", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Success_Default_Value {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Success_Default_Value", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettings_Value {
            get {
                return ResourceManager.GetString("AdvancedServerSettings_Value", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettingsControl_DefaultValue {
            get {
                return ResourceManager.GetString("AdvancedServerSettingsControl_DefaultValue", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettingsControl_Setting {
            get {
                return ResourceManager.GetString("AdvancedServerSettingsControl_Setting", resourceCulture);
            }
        }
        
        public static string AdvancedServerSettingsControl_Value {
            get {
                return ResourceManager.GetString("AdvancedServerSettingsControl_Value", resourceCulture);
            }
        }
        
        public static string Alarm_SystemAlarm_Title {
            get {
                return ResourceManager.GetString("Alarm_SystemAlarm_Title", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_AlarmMessage {
            get {
                return ResourceManager.GetString("AlarmActionDialog_AlarmMessage", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_AlarmProcedure {
            get {
                return ResourceManager.GetString("AlarmActionDialog_AlarmProcedure", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_AlarmProcedure_Not_Specified {
            get {
                return ResourceManager.GetString("AlarmActionDialog_AlarmProcedure_Not_Specified", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_AlarmProcedure_Removed {
            get {
                return ResourceManager.GetString("AlarmActionDialog_AlarmProcedure_Removed", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_CreateTitle {
            get {
                return ResourceManager.GetString("AlarmActionDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_Duration {
            get {
                return ResourceManager.GetString("AlarmActionDialog_Duration", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_EditTitle {
            get {
                return ResourceManager.GetString("AlarmActionDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_OnAlarmShowAlarmProcedure {
            get {
                return ResourceManager.GetString("AlarmActionDialog_OnAlarmShowAlarmProcedure", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_Preview {
            get {
                return ResourceManager.GetString("AlarmActionDialog_Preview", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_SupportedFileTypes {
            get {
                return ResourceManager.GetString("AlarmActionDialog_SupportedFileTypes", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_Title {
            get {
                return ResourceManager.GetString("AlarmActionDialog_Title", resourceCulture);
            }
        }
        
        public static string AlarmActionDialog_Upload {
            get {
                return ResourceManager.GetString("AlarmActionDialog_Upload", resourceCulture);
            }
        }
        
        public static string AlarmActionDO_Description {
            get {
                return ResourceManager.GetString("AlarmActionDO_Description", resourceCulture);
            }
        }
        
        public static string AlarmActionDO_Description_WithAlarmProcedure {
            get {
                return ResourceManager.GetString("AlarmActionDO_Description_WithAlarmProcedure", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_AcknowledgeAlarms {
            get {
                return ResourceManager.GetString("AlarmLogControl_AcknowledgeAlarms", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_Category {
            get {
                return ResourceManager.GetString("AlarmLogControl_Category", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_ClearAlarmEntries {
            get {
                return ResourceManager.GetString("AlarmLogControl_ClearAlarmEntries", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_GoToRecording {
            get {
                return ResourceManager.GetString("AlarmLogControl_GoToRecording", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_GoToRecordings {
            get {
                return ResourceManager.GetString("AlarmLogControl_GoToRecordings", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_ShowAlarmProcedure {
            get {
                return ResourceManager.GetString("AlarmLogControl_ShowAlarmProcedure", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_ShowAlarmProcedureHeader {
            get {
                return ResourceManager.GetString("AlarmLogControl_ShowAlarmProcedureHeader", resourceCulture);
            }
        }
        
        public static string AlarmLogControl_ShowHelpTopic {
            get {
                return ResourceManager.GetString("AlarmLogControl_ShowHelpTopic", resourceCulture);
            }
        }
        
        public static string AlarmLogControlToolBar_AcknowledgeAlarms {
            get {
                return ResourceManager.GetString("AlarmLogControlToolBar_AcknowledgeAlarms", resourceCulture);
            }
        }
        
        public static string AlarmLogControlToolBar_ClearSelectedAlarmEntries {
            get {
                return ResourceManager.GetString("AlarmLogControlToolBar_ClearSelectedAlarmEntries", resourceCulture);
            }
        }
        
        public static string AlarmLogControlToolBar_GoToRecordings {
            get {
                return ResourceManager.GetString("AlarmLogControlToolBar_GoToRecordings", resourceCulture);
            }
        }
        
        public static string AlarmLogControlToolBar_ShowAlarmProcedure {
            get {
                return ResourceManager.GetString("AlarmLogControlToolBar_ShowAlarmProcedure", resourceCulture);
            }
        }
        
        public static string AlarmLogControlViewModel_GotoRecordings {
            get {
                return ResourceManager.GetString("AlarmLogControlViewModel_GotoRecordings", resourceCulture);
            }
        }
        
        public static string AlarmLogModel_LogGroupType {
            get {
                return ResourceManager.GetString("AlarmLogModel_LogGroupType", resourceCulture);
            }
        }
        
        public static string AlarmLogTabItem_Alarms {
            get {
                return ResourceManager.GetString("AlarmLogTabItem_Alarms", resourceCulture);
            }
        }
        
        public static string AlarmNotificationDuration_EnterNumber {
            get {
                return ResourceManager.GetString("AlarmNotificationDuration_EnterNumber", resourceCulture);
            }
        }
        
        public static string AlarmProcedure_Download {
            get {
                return ResourceManager.GetString("AlarmProcedure_Download", resourceCulture);
            }
        }
        
        public static string AlarmProcedure_Failed_Download {
            get {
                return ResourceManager.GetString("AlarmProcedure_Failed_Download", resourceCulture);
            }
        }
        
        public static string AlarmProcedure_Failed_Upload {
            get {
                return ResourceManager.GetString("AlarmProcedure_Failed_Upload", resourceCulture);
            }
        }
        
        public static string AlarmProcedure_Title {
            get {
                return ResourceManager.GetString("AlarmProcedure_Title", resourceCulture);
            }
        }
        
        public static string AlarmProcedure_Upload {
            get {
                return ResourceManager.GetString("AlarmProcedure_Upload", resourceCulture);
            }
        }
        
        public static string AlarmProcedureDialog_AcknowledgeAlarm {
            get {
                return ResourceManager.GetString("AlarmProcedureDialog_AcknowledgeAlarm", resourceCulture);
            }
        }
        
        public static string AlarmProcedureDialog_Alarm {
            get {
                return ResourceManager.GetString("AlarmProcedureDialog_Alarm", resourceCulture);
            }
        }
        
        public static string AlarmProcedureDialog_AlarmProcedure {
            get {
                return ResourceManager.GetString("AlarmProcedureDialog_AlarmProcedure", resourceCulture);
            }
        }
        
        public static string AlarmProcedureDialog_GotoRecordings {
            get {
                return ResourceManager.GetString("AlarmProcedureDialog_GotoRecordings", resourceCulture);
            }
        }
        
        public static string AlarmProcedureDialog_NoAlarmProcedure {
            get {
                return ResourceManager.GetString("AlarmProcedureDialog_NoAlarmProcedure", resourceCulture);
            }
        }
        
        public static string AlarmProcedureDialog_Title {
            get {
                return ResourceManager.GetString("AlarmProcedureDialog_Title", resourceCulture);
            }
        }
        
        public static string AllDevicesItem_Name {
            get {
                return ResourceManager.GetString("AllDevicesItem_Name", resourceCulture);
            }
        }
        
        public static string AllowHotkeyNavigation {
            get {
                return ResourceManager.GetString("AllowHotkeyNavigation", resourceCulture);
            }
        }
        
        public static string AllowHotkeyNavigationDescription {
            get {
                return ResourceManager.GetString("AllowHotkeyNavigationDescription", resourceCulture);
            }
        }
        
        public static string AllowManualNavigation {
            get {
                return ResourceManager.GetString("AllowManualNavigation", resourceCulture);
            }
        }
        
        public static string AllowManualNavigationDescription {
            get {
                return ResourceManager.GetString("AllowManualNavigationDescription", resourceCulture);
            }
        }
        
        public static string AllSelected {
            get {
                return ResourceManager.GetString("AllSelected", resourceCulture);
            }
        }
        
        public static string AllTriggersMustBeActive {
            get {
                return ResourceManager.GetString("AllTriggersMustBeActive", resourceCulture);
            }
        }
        
        public static string Always {
            get {
                return ResourceManager.GetString("Always", resourceCulture);
            }
        }
        
        public static string AlwaysActive_Description {
            get {
                return ResourceManager.GetString("AlwaysActive_Description", resourceCulture);
            }
        }
        
        public static string AlwaysAllowAudioForIntercoms {
            get {
                return ResourceManager.GetString("AlwaysAllowAudioForIntercoms", resourceCulture);
            }
        }
        
        public static string AlwaysOn {
            get {
                return ResourceManager.GetString("AlwaysOn", resourceCulture);
            }
        }
        
        public static string Anonymous {
            get {
                return ResourceManager.GetString("Anonymous", resourceCulture);
            }
        }
        
        public static string AoaTooManyScenarios {
            get {
                return ResourceManager.GetString("AoaTooManyScenarios", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewModel_LogOff {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModel_LogOff", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewModel_WhatsNew {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModel_WhatsNew", resourceCulture);
            }
        }
        
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        public static string ApplyAccelerator {
            get {
                return ResourceManager.GetString("ApplyAccelerator", resourceCulture);
            }
        }
        
        public static string ArrangeButtonsForCameraDialog_Title {
            get {
                return ResourceManager.GetString("ArrangeButtonsForCameraDialog_Title", resourceCulture);
            }
        }
        
        public static string ArrangeForCameraDialog_ButtonArrangement {
            get {
                return ResourceManager.GetString("ArrangeForCameraDialog_ButtonArrangement", resourceCulture);
            }
        }
        
        public static string ArrangeForCameraDialog_MoveLeft {
            get {
                return ResourceManager.GetString("ArrangeForCameraDialog_MoveLeft", resourceCulture);
            }
        }
        
        public static string ArrangeForCameraDialog_MoveRight {
            get {
                return ResourceManager.GetString("ArrangeForCameraDialog_MoveRight", resourceCulture);
            }
        }
        
        public static string AssetList_ConnectedDevices {
            get {
                return ResourceManager.GetString("AssetList_ConnectedDevices", resourceCulture);
            }
        }
        
        public static string AssetList_ConnectedServers {
            get {
                return ResourceManager.GetString("AssetList_ConnectedServers", resourceCulture);
            }
        }
        
        public static string AssetList_Export {
            get {
                return ResourceManager.GetString("AssetList_Export", resourceCulture);
            }
        }
        
        public static string AssetList_Export_failed {
            get {
                return ResourceManager.GetString("AssetList_Export_failed", resourceCulture);
            }
        }
        
        public static string AssetList_Header {
            get {
                return ResourceManager.GetString("AssetList_Header", resourceCulture);
            }
        }
        
        public static string AssetList_Information_Pro {
            get {
                return ResourceManager.GetString("AssetList_Information_Pro", resourceCulture);
            }
        }
        
        public static string AssetList_LatestExport {
            get {
                return ResourceManager.GetString("AssetList_LatestExport", resourceCulture);
            }
        }
        
        public static string AssetList_OpenFolder {
            get {
                return ResourceManager.GetString("AssetList_OpenFolder", resourceCulture);
            }
        }
        
        public static string AssetList_Server_unaccessable {
            get {
                return ResourceManager.GetString("AssetList_Server_unaccessable", resourceCulture);
            }
        }
        
        public static string AssetList_Servers_unaccessable {
            get {
                return ResourceManager.GetString("AssetList_Servers_unaccessable", resourceCulture);
            }
        }
        
        public static string AssetListDialog_AssetList {
            get {
                return ResourceManager.GetString("AssetListDialog_AssetList", resourceCulture);
            }
        }
        
        public static string AssignIP_DHCP {
            get {
                return ResourceManager.GetString("AssignIP_DHCP", resourceCulture);
            }
        }
    }
}
