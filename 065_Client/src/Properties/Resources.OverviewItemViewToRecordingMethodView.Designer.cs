namespace Client.Properties {
    public partial class Resources {

        public static string OverviewItemView_Width {
            get {
                return ResourceManager.GetString("OverviewItemView_Width", resourceCulture);
            }
        }
        
        public static string PageFilter_Alarm {
            get {
                return ResourceManager.GetString("PageFilter_Alarm", resourceCulture);
            }
        }
        
        public static string PageFilter_Mobile {
            get {
                return ResourceManager.GetString("PageFilter_Mobile", resourceCulture);
            }
        }
        
        public static string PageSwitchWarning_Title {
            get {
                return ResourceManager.GetString("PageSwitchWarning_Title", resourceCulture);
            }
        }
        
        public static string Pan_colon {
            get {
                return ResourceManager.GetString("Pan_colon", resourceCulture);
            }
        }
        
        public static string Pan_Tilt_colon {
            get {
                return ResourceManager.GetString("Pan_Tilt_colon", resourceCulture);
            }
        }
        
        public static string PanSensitivity {
            get {
                return ResourceManager.GetString("PanSensitivity", resourceCulture);
            }
        }
        
        public static string ParameterListControl_DisabledParameter_ToolTip {
            get {
                return ResourceManager.GetString("ParameterListControl_DisabledParameter_ToolTip", resourceCulture);
            }
        }
        
        public static string ParameterListControl_InsertDeviceNameVariable {
            get {
                return ResourceManager.GetString("ParameterListControl_InsertDeviceNameVariable", resourceCulture);
            }
        }
        
        public static string ParameterListControl_InsertDeviceSerialNumberVariable {
            get {
                return ResourceManager.GetString("ParameterListControl_InsertDeviceSerialNumberVariable", resourceCulture);
            }
        }
        
        public static string ParameterListControl_InsertServerNameVariable {
            get {
                return ResourceManager.GetString("ParameterListControl_InsertServerNameVariable", resourceCulture);
            }
        }
        
        public static string ParameterListControl_InsertServerTimeZoneVariable {
            get {
                return ResourceManager.GetString("ParameterListControl_InsertServerTimeZoneVariable", resourceCulture);
            }
        }
        
        public static string ParameterListControl_NoParametersApplied {
            get {
                return ResourceManager.GetString("ParameterListControl_NoParametersApplied", resourceCulture);
            }
        }
        
        public static string ParameterListControl_SelectDeselectAll {
            get {
                return ResourceManager.GetString("ParameterListControl_SelectDeselectAll", resourceCulture);
            }
        }
        
        public static string ParameterListControl_ShowParameters {
            get {
                return ResourceManager.GetString("ParameterListControl_ShowParameters", resourceCulture);
            }
        }
        
        public static string ParameterListControl_Value {
            get {
                return ResourceManager.GetString("ParameterListControl_Value", resourceCulture);
            }
        }
        
        public static string ParameterListControlResources_InsertDeviceSerialNumberVariable {
            get {
                return ResourceManager.GetString("ParameterListControlResources_InsertDeviceSerialNumberVariable", resourceCulture);
            }
        }
        
        public static string ParameterListControlResources_InsertServerNameVariable {
            get {
                return ResourceManager.GetString("ParameterListControlResources_InsertServerNameVariable", resourceCulture);
            }
        }
        
        public static string ParameterListControlResources_InsertServerTimeZoneVariable {
            get {
                return ResourceManager.GetString("ParameterListControlResources_InsertServerTimeZoneVariable", resourceCulture);
            }
        }
        
        public static string ParameterMaxLengthValidator_ErrorMessage {
            get {
                return ResourceManager.GetString("ParameterMaxLengthValidator_ErrorMessage", resourceCulture);
            }
        }
        
        public static string ParameterVariableValidator_ErrorMessage {
            get {
                return ResourceManager.GetString("ParameterVariableValidator_ErrorMessage", resourceCulture);
            }
        }
        
        public static string ParameterViewModelBase_InformationToolTip {
            get {
                return ResourceManager.GetString("ParameterViewModelBase_InformationToolTip", resourceCulture);
            }
        }
        
        public static string Password_Colon {
            get {
                return ResourceManager.GetString("Password_Colon", resourceCulture);
            }
        }
        
        public static string PasswordDialog_ConfirmPassphrase {
            get {
                return ResourceManager.GetString("PasswordDialog_ConfirmPassphrase", resourceCulture);
            }
        }
        
        public static string PasswordDialog_Passphrase {
            get {
                return ResourceManager.GetString("PasswordDialog_Passphrase", resourceCulture);
            }
        }
        
        public static string PasswordMissing {
            get {
                return ResourceManager.GetString("PasswordMissing", resourceCulture);
            }
        }
        
        public static string PasswordStrength_Good {
            get {
                return ResourceManager.GetString("PasswordStrength_Good", resourceCulture);
            }
        }
        
        public static string PasswordStrength_Medium {
            get {
                return ResourceManager.GetString("PasswordStrength_Medium", resourceCulture);
            }
        }
        
        public static string PasswordStrength_Strong {
            get {
                return ResourceManager.GetString("PasswordStrength_Strong", resourceCulture);
            }
        }
        
        public static string PasswordStrength_Weak {
            get {
                return ResourceManager.GetString("PasswordStrength_Weak", resourceCulture);
            }
        }
        
        public static string PasteDay {
            get {
                return ResourceManager.GetString("PasteDay", resourceCulture);
            }
        }
        
        public static string Playback_Toggle_Overlays {
            get {
                return ResourceManager.GetString("Playback_Toggle_Overlays", resourceCulture);
            }
        }
        
        public static string PlaybackControlView_AdjustSpeedForVideoStreams {
            get {
                return ResourceManager.GetString("PlaybackControlView_AdjustSpeedForVideoStreams", resourceCulture);
            }
        }
        
        public static string PlaybackControlView_ExportRecordingsMoreOptions {
            get {
                return ResourceManager.GetString("PlaybackControlView_ExportRecordingsMoreOptions", resourceCulture);
            }
        }
        
        public static string PlaybackControlView_JumpBetweenDurationEvents {
            get {
                return ResourceManager.GetString("PlaybackControlView_JumpBetweenDurationEvents", resourceCulture);
            }
        }
        
        public static string PlaybackControlView_JumpBetweenRecordings {
            get {
                return ResourceManager.GetString("PlaybackControlView_JumpBetweenRecordings", resourceCulture);
            }
        }
        
        public static string PlaybackControlView_JumpToNext {
            get {
                return ResourceManager.GetString("PlaybackControlView_JumpToNext", resourceCulture);
            }
        }
        
        public static string PlaybackControlView_JumpToPrevious {
            get {
                return ResourceManager.GetString("PlaybackControlView_JumpToPrevious", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_PlayButtonToolTip_Pause {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_PlayButtonToolTip_Pause", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_PlayButtonToolTip_Play {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_PlayButtonToolTip_Play", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_Step_MultipleFrames {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_Step_MultipleFrames", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_Step_OneFrame {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_Step_OneFrame", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_StepBackwardTimeToolTip_Multi {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_StepBackwardTimeToolTip_Multi", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_StepBackwardTimeToolTip_One {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_StepBackwardTimeToolTip_One", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_StepForwardTimeToolTip_Multi {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_StepForwardTimeToolTip_Multi", resourceCulture);
            }
        }
        
        public static string PlaybackControlViewModel_StepForwardTimeToolTip_One {
            get {
                return ResourceManager.GetString("PlaybackControlViewModel_StepForwardTimeToolTip_One", resourceCulture);
            }
        }
        
        public static string PlayList_Pro {
            get {
                return ResourceManager.GetString("PlayList_Pro", resourceCulture);
            }
        }
        
        public static string PlayPauseButtonToolTip_Pause {
            get {
                return ResourceManager.GetString("PlayPauseButtonToolTip_Pause", resourceCulture);
            }
        }
        
        public static string PlayPauseButtonToolTip_Play {
            get {
                return ResourceManager.GetString("PlayPauseButtonToolTip_Play", resourceCulture);
            }
        }
        
        public static string Port_Colon {
            get {
                return ResourceManager.GetString("Port_Colon", resourceCulture);
            }
        }
        
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        public static string Position_Zoom_colon {
            get {
                return ResourceManager.GetString("Position_Zoom_colon", resourceCulture);
            }
        }
        
        public static string Preallocated_CoreLicenseName {
            get {
                return ResourceManager.GetString("Preallocated_CoreLicenseName", resourceCulture);
            }
        }
        
        public static string Preallocated_Info {
            get {
                return ResourceManager.GetString("Preallocated_Info", resourceCulture);
            }
        }
        
        public static string Preallocated_Title {
            get {
                return ResourceManager.GetString("Preallocated_Title", resourceCulture);
            }
        }
        
        public static string Preallocated_UniversalLicenseName {
            get {
                return ResourceManager.GetString("Preallocated_UniversalLicenseName", resourceCulture);
            }
        }
        
        public static string Preferred_Stream_Profile {
            get {
                return ResourceManager.GetString("Preferred_Stream_Profile", resourceCulture);
            }
        }
        
        public static string Preferred_Stream_Profile_Tooltip {
            get {
                return ResourceManager.GetString("Preferred_Stream_Profile_Tooltip", resourceCulture);
            }
        }
        
        public static string Prerecorded {
            get {
                return ResourceManager.GetString("Prerecorded", resourceCulture);
            }
        }
        
        public static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        public static string PreviousRequest {
            get {
                return ResourceManager.GetString("PreviousRequest", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_AccessLogs {
            get {
                return ResourceManager.GetString("PrivilegeDialog_AccessLogs", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_All {
            get {
                return ResourceManager.GetString("PrivilegeDialog_All", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_Assign {
            get {
                return ResourceManager.GetString("PrivilegeDialog_Assign", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_EventCategories {
            get {
                return ResourceManager.GetString("PrivilegeDialog_EventCategories", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_ExportOfRecordings {
            get {
                return ResourceManager.GetString("PrivilegeDialog_ExportOfRecordings", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_IO {
            get {
                return ResourceManager.GetString("PrivilegeDialog_IO", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_Minutes {
            get {
                return ResourceManager.GetString("PrivilegeDialog_Minutes", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_PreventAccessToRecordings {
            get {
                return ResourceManager.GetString("PrivilegeDialog_PreventAccessToRecordings", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_Role {
            get {
                return ResourceManager.GetString("PrivilegeDialog_Role", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_TakingSnapshots {
            get {
                return ResourceManager.GetString("PrivilegeDialog_TakingSnapshots", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_Unassign {
            get {
                return ResourceManager.GetString("PrivilegeDialog_Unassign", resourceCulture);
            }
        }
        
        public static string PrivilegeDialog_Views {
            get {
                return ResourceManager.GetString("PrivilegeDialog_Views", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_Access {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_Access", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_AudioListen {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_AudioListen", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_AudioSpeak {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_AudioSpeak", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_Combobox_Tooltip {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_Combobox_Tooltip", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_ManualRecording {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_ManualRecording", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_MechanicalPtz {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_MechanicalPtz", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_MechanicalPtzPriority {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_MechanicalPtzPriority", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_Read {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_Read", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_Video {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_Video", resourceCulture);
            }
        }
        
        public static string PrivilegeDialogResources_Write {
            get {
                return ResourceManager.GetString("PrivilegeDialogResources_Write", resourceCulture);
            }
        }
        
        public static string Profile_Colon {
            get {
                return ResourceManager.GetString("Profile_Colon", resourceCulture);
            }
        }
        
        public static string ProgressErrorMessage_CommunicationError_Pro {
            get {
                return ResourceManager.GetString("ProgressErrorMessage_CommunicationError_Pro", resourceCulture);
            }
        }
        
        public static string ProhibitedUserNameValidator_Error {
            get {
                return ResourceManager.GetString("ProhibitedUserNameValidator_Error", resourceCulture);
            }
        }
        
        public static string ProhibitedUserNameValidator_ExtendedError {
            get {
                return ResourceManager.GetString("ProhibitedUserNameValidator_ExtendedError", resourceCulture);
            }
        }
        
        public static string PromptBoxViewModel_Title {
            get {
                return ResourceManager.GetString("PromptBoxViewModel_Title", resourceCulture);
            }
        }
        
        public static string PropertyGrid_NameFormat {
            get {
                return ResourceManager.GetString("PropertyGrid_NameFormat", resourceCulture);
            }
        }
        
        public static string Ptz_AddingPreset {
            get {
                return ResourceManager.GetString("Ptz_AddingPreset", resourceCulture);
            }
        }
        
        public static string Ptz_AddPresetTitle {
            get {
                return ResourceManager.GetString("Ptz_AddPresetTitle", resourceCulture);
            }
        }
        
        public static string Ptz_FailedToAdd {
            get {
                return ResourceManager.GetString("Ptz_FailedToAdd", resourceCulture);
            }
        }
        
        public static string Ptz_FailedToAdd_MaximunPresets {
            get {
                return ResourceManager.GetString("Ptz_FailedToAdd_MaximunPresets", resourceCulture);
            }
        }
        
        public static string Ptz_FailedToEdit {
            get {
                return ResourceManager.GetString("Ptz_FailedToEdit", resourceCulture);
            }
        }
        
        public static string Ptz_FailedToRemove {
            get {
                return ResourceManager.GetString("Ptz_FailedToRemove", resourceCulture);
            }
        }
        
        public static string Ptz_FailedToSetConfiguration {
            get {
                return ResourceManager.GetString("Ptz_FailedToSetConfiguration", resourceCulture);
            }
        }
        
        public static string Ptz_Format {
            get {
                return ResourceManager.GetString("Ptz_Format", resourceCulture);
            }
        }
        
        public static string Ptz_HomeFormat {
            get {
                return ResourceManager.GetString("Ptz_HomeFormat", resourceCulture);
            }
        }
        
        public static string Ptz_NameExists {
            get {
                return ResourceManager.GetString("Ptz_NameExists", resourceCulture);
            }
        }
        
        public static string Ptz_OnRemoveManyPresets {
            get {
                return ResourceManager.GetString("Ptz_OnRemoveManyPresets", resourceCulture);
            }
        }
        
        public static string Ptz_OnRemovePreset {
            get {
                return ResourceManager.GetString("Ptz_OnRemovePreset", resourceCulture);
            }
        }
        
        public static string Ptz_RefreshFailed {
            get {
                return ResourceManager.GetString("Ptz_RefreshFailed", resourceCulture);
            }
        }
        
        public static string Ptz_RefreshTitle {
            get {
                return ResourceManager.GetString("Ptz_RefreshTitle", resourceCulture);
            }
        }
        
        public static string Ptz_RemovePresetTitle {
            get {
                return ResourceManager.GetString("Ptz_RemovePresetTitle", resourceCulture);
            }
        }
        
        public static string Ptz_SetConfigurationTitle {
            get {
                return ResourceManager.GetString("Ptz_SetConfigurationTitle", resourceCulture);
            }
        }
        
        public static string PtzPresetsView_NoCameraSelected {
            get {
                return ResourceManager.GetString("PtzPresetsView_NoCameraSelected", resourceCulture);
            }
        }
        
        public static string PtzPresetsView_Presets {
            get {
                return ResourceManager.GetString("PtzPresetsView_Presets", resourceCulture);
            }
        }
        
        public static string PtzPresetsView_Refresh {
            get {
                return ResourceManager.GetString("PtzPresetsView_Refresh", resourceCulture);
            }
        }
        
        public static string PtzType {
            get {
                return ResourceManager.GetString("PtzType", resourceCulture);
            }
        }
        
        public static string Push_to_Talk_not_available_in_playback {
            get {
                return ResourceManager.GetString("Push_to_Talk_not_available_in_playback", resourceCulture);
            }
        }
        
        public static string PushToTalkButton {
            get {
                return ResourceManager.GetString("PushToTalkButton", resourceCulture);
            }
        }
        
        public static string PushToTalkReleaseDelay {
            get {
                return ResourceManager.GetString("PushToTalkReleaseDelay", resourceCulture);
            }
        }
        
        public static string Quality_Group {
            get {
                return ResourceManager.GetString("Quality_Group", resourceCulture);
            }
        }
        
        public static string Quality_Group_Playback {
            get {
                return ResourceManager.GetString("Quality_Group_Playback", resourceCulture);
            }
        }
        
        public static string Quality_High {
            get {
                return ResourceManager.GetString("Quality_High", resourceCulture);
            }
        }
        
        public static string Quality_High_Context_Menu_Tooltip {
            get {
                return ResourceManager.GetString("Quality_High_Context_Menu_Tooltip", resourceCulture);
            }
        }
        
        public static string Quality_Low {
            get {
                return ResourceManager.GetString("Quality_Low", resourceCulture);
            }
        }
        
        public static string Quality_Low_Context_Menu_Tooltip {
            get {
                return ResourceManager.GetString("Quality_Low_Context_Menu_Tooltip", resourceCulture);
            }
        }
        
        public static string Quality_Medium {
            get {
                return ResourceManager.GetString("Quality_Medium", resourceCulture);
            }
        }
        
        public static string Quality_Medium_Context_Menu_Tooltip {
            get {
                return ResourceManager.GetString("Quality_Medium_Context_Menu_Tooltip", resourceCulture);
            }
        }
        
        public static string QualityLevelHigh {
            get {
                return ResourceManager.GetString("QualityLevelHigh", resourceCulture);
            }
        }
        
        public static string QualityLevelLow {
            get {
                return ResourceManager.GetString("QualityLevelLow", resourceCulture);
            }
        }
        
        public static string QualityLevelMedium {
            get {
                return ResourceManager.GetString("QualityLevelMedium", resourceCulture);
            }
        }
        
        public static string QuickConfiguration_Camera_Has_Whitelisted_Certificate_Tooltip {
            get {
                return ResourceManager.GetString("QuickConfiguration_Camera_Has_Whitelisted_Certificate_Tooltip", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_ImageHealth {
            get {
                return ResourceManager.GetString("QuickConfigurationView_ImageHealth", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_Limited {
            get {
                return ResourceManager.GetString("QuickConfigurationView_Limited", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_MaximumDays {
            get {
                return ResourceManager.GetString("QuickConfigurationView_MaximumDays", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_MaximumKeepRecording {
            get {
                return ResourceManager.GetString("QuickConfigurationView_MaximumKeepRecording", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_RecordingMethod {
            get {
                return ResourceManager.GetString("QuickConfigurationView_RecordingMethod", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_RecordingStorage {
            get {
                return ResourceManager.GetString("QuickConfigurationView_RecordingStorage", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_RetentionTime {
            get {
                return ResourceManager.GetString("QuickConfigurationView_RetentionTime", resourceCulture);
            }
        }
        
        public static string QuickConfigurationView_Unlimited {
            get {
                return ResourceManager.GetString("QuickConfigurationView_Unlimited", resourceCulture);
            }
        }
        
        public static string QuickConfigurationViewModel_Title {
            get {
                return ResourceManager.GetString("QuickConfigurationViewModel_Title", resourceCulture);
            }
        }
        
        public static string RaidInformation {
            get {
                return ResourceManager.GetString("RaidInformation", resourceCulture);
            }
        }
        
        public static string RaidLevel {
            get {
                return ResourceManager.GetString("RaidLevel", resourceCulture);
            }
        }
        
        public static string RaidStatus {
            get {
                return ResourceManager.GetString("RaidStatus", resourceCulture);
            }
        }
        
        public static string RaidStatus_Active {
            get {
                return ResourceManager.GetString("RaidStatus_Active", resourceCulture);
            }
        }
        
        public static string RaidStatus_Degraded {
            get {
                return ResourceManager.GetString("RaidStatus_Degraded", resourceCulture);
            }
        }
        
        public static string RaidStatus_Failure {
            get {
                return ResourceManager.GetString("RaidStatus_Failure", resourceCulture);
            }
        }
        
        public static string RaidStatus_Syncing {
            get {
                return ResourceManager.GetString("RaidStatus_Syncing", resourceCulture);
            }
        }
        
        public static string RaidStatusColumn {
            get {
                return ResourceManager.GetString("RaidStatusColumn", resourceCulture);
            }
        }
        
        public static string RaidStatusManualText {
            get {
                return ResourceManager.GetString("RaidStatusManualText", resourceCulture);
            }
        }
        
        public static string RangeParameterViewModel_Enter_a_number_0_1_2 {
            get {
                return ResourceManager.GetString("RangeParameterViewModel_Enter_a_number_0_1_2", resourceCulture);
            }
        }
        
        public static string RangeValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("RangeValidationRule_ErrorMessage", resourceCulture);
            }
        }
        
        public static string RangeValidationRuleMessage {
            get {
                return ResourceManager.GetString("RangeValidationRuleMessage", resourceCulture);
            }
        }
        
        public static string ReadyToInstallControl_ExistingApplicationSettingsWillBeReset {
            get {
                return ResourceManager.GetString("ReadyToInstallControl_ExistingApplicationSettingsWillBeReset", resourceCulture);
            }
        }
        
        public static string ReadyToInstallControlViewModel_DeviceTableInformationColumnHeader {
            get {
                return ResourceManager.GetString("ReadyToInstallControlViewModel_DeviceTableInformationColumnHeader", resourceCulture);
            }
        }
        
        public static string ReconnectionControl_ConnectionLost {
            get {
                return ResourceManager.GetString("ReconnectionControl_ConnectionLost", resourceCulture);
            }
        }
        
        public static string ReconnectionControl_Details {
            get {
                return ResourceManager.GetString("ReconnectionControl_Details", resourceCulture);
            }
        }
        
        public static string ReconnectionControl_Disconnect {
            get {
                return ResourceManager.GetString("ReconnectionControl_Disconnect", resourceCulture);
            }
        }
        
        public static string ReconnectionControl_MoreInformation {
            get {
                return ResourceManager.GetString("ReconnectionControl_MoreInformation", resourceCulture);
            }
        }
        
        public static string ReconnectionControl_NoDataLeft {
            get {
                return ResourceManager.GetString("ReconnectionControl_NoDataLeft", resourceCulture);
            }
        }
        
        public static string ReconnectionControl_TryingToReconnect {
            get {
                return ResourceManager.GetString("ReconnectionControl_TryingToReconnect", resourceCulture);
            }
        }
        
        public static string ReconnectionControlViewModel_No_Data_Left {
            get {
                return ResourceManager.GetString("ReconnectionControlViewModel_No_Data_Left", resourceCulture);
            }
        }
        
        public static string ReconnectionControlViewModel_Reconnection_Failed {
            get {
                return ResourceManager.GetString("ReconnectionControlViewModel_Reconnection_Failed", resourceCulture);
            }
        }
        
        public static string RecordAction_NoCamerasDefined {
            get {
                return ResourceManager.GetString("RecordAction_NoCamerasDefined", resourceCulture);
            }
        }
        
        public static string RecordAction_NoProfilesFound {
            get {
                return ResourceManager.GetString("RecordAction_NoProfilesFound", resourceCulture);
            }
        }
        
        public static string RecordAction_VideoProfilesMissing {
            get {
                return ResourceManager.GetString("RecordAction_VideoProfilesMissing", resourceCulture);
            }
        }
        
        public static string RecordActionDialog_TelvonexRecorderInfo {
            get {
                return ResourceManager.GetString("RecordActionDialog_TelvonexRecorderInfo", resourceCulture);
            }
        }
        
        public static string RecordActionDialog_CreateTitle {
            get {
                return ResourceManager.GetString("RecordActionDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string RecordActionDialog_EditTitle {
            get {
                return ResourceManager.GetString("RecordActionDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string RecordActionDialog_EventSetting {
            get {
                return ResourceManager.GetString("RecordActionDialog_EventSetting", resourceCulture);
            }
        }
        
        public static string RecordActionDialog_VideoSetting {
            get {
                return ResourceManager.GetString("RecordActionDialog_VideoSetting", resourceCulture);
            }
        }
        
        public static string RecordDescriptionConverter_Framerate {
            get {
                return ResourceManager.GetString("RecordDescriptionConverter_Framerate", resourceCulture);
            }
        }
        
        public static string RecordedEventType_ActionRule_Description {
            get {
                return ResourceManager.GetString("RecordedEventType_ActionRule_Description", resourceCulture);
            }
        }
        
        public static string RecordedEventType_ActionRule_Title {
            get {
                return ResourceManager.GetString("RecordedEventType_ActionRule_Title", resourceCulture);
            }
        }
        
        public static string RecordedEventType_Failover_Description {
            get {
                return ResourceManager.GetString("RecordedEventType_Failover_Description", resourceCulture);
            }
        }
        
        public static string RecordedEventType_Failover_Title {
            get {
                return ResourceManager.GetString("RecordedEventType_Failover_Title", resourceCulture);
            }
        }
        
        public static string RecordedEventType_Manual_Description {
            get {
                return ResourceManager.GetString("RecordedEventType_Manual_Description", resourceCulture);
            }
        }
        
        public static string RecordedEventType_Manual_Title {
            get {
                return ResourceManager.GetString("RecordedEventType_Manual_Title", resourceCulture);
            }
        }
        
        public static string RecordedEventType_Motion_Description {
            get {
                return ResourceManager.GetString("RecordedEventType_Motion_Description", resourceCulture);
            }
        }
        
        public static string RecordedEventType_Motion_Title {
            get {
                return ResourceManager.GetString("RecordedEventType_Motion_Title", resourceCulture);
            }
        }
        
        public static string RecordedEventType_ObjectDetection_Description {
            get {
                return ResourceManager.GetString("RecordedEventType_ObjectDetection_Description", resourceCulture);
            }
        }
        
        public static string RecordedEventType_ObjectDetection_Title {
            get {
                return ResourceManager.GetString("RecordedEventType_ObjectDetection_Title", resourceCulture);
            }
        }
        
        public static string RecordingIndicator_ActionRuleTrigger {
            get {
                return ResourceManager.GetString("RecordingIndicator_ActionRuleTrigger", resourceCulture);
            }
        }
        
        public static string RecordingIndicator_MotionDetected {
            get {
                return ResourceManager.GetString("RecordingIndicator_MotionDetected", resourceCulture);
            }
        }
        
        public static string RecordingIndicator_ObjectDetected {
            get {
                return ResourceManager.GetString("RecordingIndicator_ObjectDetected", resourceCulture);
            }
        }
        
        public static string RecordingIndicator_Recording {
            get {
                return ResourceManager.GetString("RecordingIndicator_Recording", resourceCulture);
            }
        }
        
        public static string RecordingIsNotAvailable {
            get {
                return ResourceManager.GetString("RecordingIsNotAvailable", resourceCulture);
            }
        }
        
        public static string RecordingMethod_MobileAppNotification {
            get {
                return ResourceManager.GetString("RecordingMethod_MobileAppNotification", resourceCulture);
            }
        }
        
        public static string RecordingMethod_MultiMotionDetectionToolTip {
            get {
                return ResourceManager.GetString("RecordingMethod_MultiMotionDetectionToolTip", resourceCulture);
            }
        }
        
        public static string RecordingMethod_MultiObjectDetectionToolTip {
            get {
                return ResourceManager.GetString("RecordingMethod_MultiObjectDetectionToolTip", resourceCulture);
            }
        }
        
        public static string RecordingMethod_Notifications {
            get {
                return ResourceManager.GetString("RecordingMethod_Notifications", resourceCulture);
            }
        }
        
        public static string RecordingMethod_ObjectNotSupported_AcapNotInstalled {
            get {
                return ResourceManager.GetString("RecordingMethod_ObjectNotSupported_AcapNotInstalled", resourceCulture);
            }
        }
        
        public static string RecordingMethod_ObjectNotSupported_ComponentNotStarted {
            get {
                return ResourceManager.GetString("RecordingMethod_ObjectNotSupported_ComponentNotStarted", resourceCulture);
            }
        }
        
        public static string RecordingMethod_ObjectNotSupported_FirmwareTooLow {
            get {
                return ResourceManager.GetString("RecordingMethod_ObjectNotSupported_FirmwareTooLow", resourceCulture);
            }
        }
        
        public static string RecordingMethod_ObjectNotSupported_MultipleCameras {
            get {
                return ResourceManager.GetString("RecordingMethod_ObjectNotSupported_MultipleCameras", resourceCulture);
            }
        }
        
        public static string RecordingMethod_ObjectNotSupported_MultiSensorCamera {
            get {
                return ResourceManager.GetString("RecordingMethod_ObjectNotSupported_MultiSensorCamera", resourceCulture);
            }
        }
        
        public static string RecordingMethod_ObjectNotSupported_VirtualViewArea {
            get {
                return ResourceManager.GetString("RecordingMethod_ObjectNotSupported_VirtualViewArea", resourceCulture);
            }
        }
        
        public static string RecordingMethod_RaiseAlarmNotification {
            get {
                return ResourceManager.GetString("RecordingMethod_RaiseAlarmNotification", resourceCulture);
            }
        }
        
        public static string RecordingMethodView_ContinuousProfile {
            get {
                return ResourceManager.GetString("RecordingMethodView_ContinuousProfile", resourceCulture);
            }
        }

        public static string RecordingMethodView_ManualProfile {
            get {
                return ResourceManager.GetString("RecordingMethodView_ManualProfile", resourceCulture);
            }
        }
    }
}
