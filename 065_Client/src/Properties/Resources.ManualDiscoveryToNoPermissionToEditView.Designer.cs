namespace Client.Properties {
    public partial class Resources {
        
        public static string ManualDiscovery_Stream_MainLabel {
            get {
                return ResourceManager.GetString("ManualDiscovery_Stream_MainLabel", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_Stream_SubLabel {
            get {
                return ResourceManager.GetString("ManualDiscovery_Stream_SubLabel", resourceCulture);
            }
        }

        public static string ManualDiscovery_Stream_Tooltip {
            get {
                return ResourceManager.GetString("ManualDiscovery_Stream_Tooltip", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_WindowTitle {
            get {
                return ResourceManager.GetString("ManualDiscovery_WindowTitle", resourceCulture);
            }
        }
        
        public static string ManualRecording_Offline {
            get {
                return ResourceManager.GetString("ManualRecording_Offline", resourceCulture);
            }
        }
        
        public static string ManualRecording_Recording {
            get {
                return ResourceManager.GetString("ManualRecording_Recording", resourceCulture);
            }
        }
        
        public static string ManualRecordingSettings_CreateBookmarkOnRecord {
            get {
                return ResourceManager.GetString("ManualRecordingSettings_CreateBookmarkOnRecord", resourceCulture);
            }
        }
        
        public static string ManualRecordingSettings_CreateBookmarkOnRecord_Info {
            get {
                return ResourceManager.GetString("ManualRecordingSettings_CreateBookmarkOnRecord_Info", resourceCulture);
            }
        }
        
        public static string ManualRecordingSettings_MaxDuration_EnterNumber {
            get {
                return ResourceManager.GetString("ManualRecordingSettings_MaxDuration_EnterNumber", resourceCulture);
            }
        }
        
        public static string ManualRecordingSettings_MaxDuration_Info {
            get {
                return ResourceManager.GetString("ManualRecordingSettings_MaxDuration_Info", resourceCulture);
            }
        }
        
        public static string ManualTrigger_Description {
            get {
                return ResourceManager.GetString("ManualTrigger_Description", resourceCulture);
            }
        }
        
        public static string ManualTrigger_Description_Toggle {
            get {
                return ResourceManager.GetString("ManualTrigger_Description_Toggle", resourceCulture);
            }
        }
        
        public static string ManualTrigger_GetConfiguration {
            get {
                return ResourceManager.GetString("ManualTrigger_GetConfiguration", resourceCulture);
            }
        }
        
        public static string ManualTrigger_GetConfiguration_Failed {
            get {
                return ResourceManager.GetString("ManualTrigger_GetConfiguration_Failed", resourceCulture);
            }
        }
        
        public static string ManualTrigger_Title {
            get {
                return ResourceManager.GetString("ManualTrigger_Title", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_DefaultButtonLabel {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_DefaultButtonLabel", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_NewOrExisting {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_NewOrExisting", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_NoBinding {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_NoBinding", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_SelectButtonType {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_SelectButtonType", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_SetupButton {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_SetupButton", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_Title {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_Title", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_TriggerOnToggle {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_TriggerOnToggle", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_TriggerOnToggle_Disabled {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_TriggerOnToggle_Disabled", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_TriggerOnUnToggle {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_TriggerOnUnToggle", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_TriggerOnUnToggle_Disabled {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_TriggerOnUnToggle_Disabled", resourceCulture);
            }
        }
        
        public static string ManualTriggerWizard_UseExistingButton {
            get {
                return ResourceManager.GetString("ManualTriggerWizard_UseExistingButton", resourceCulture);
            }
        }
        
        public static string Manufacturer {
            get {
                return ResourceManager.GetString("Manufacturer", resourceCulture);
            }
        }
        
        public static string MapView_AlreadyPresent {
            get {
                return ResourceManager.GetString("MapView_AlreadyPresent", resourceCulture);
            }
        }
        
        public static string MapViewFrameDialog_SupportedFileTypes {
            get {
                return ResourceManager.GetString("MapViewFrameDialog_SupportedFileTypes", resourceCulture);
            }
        }
        
        public static string MasterDetailConfigurationView_ShowHideColumnsTooltipText {
            get {
                return ResourceManager.GetString("MasterDetailConfigurationView_ShowHideColumnsTooltipText", resourceCulture);
            }
        }
        
        public static string MaximumSplitViewCells {
            get {
                return ResourceManager.GetString("MaximumSplitViewCells", resourceCulture);
            }
        }
        
        public static string MaximumSplitViewCellsDescription {
            get {
                return ResourceManager.GetString("MaximumSplitViewCellsDescription", resourceCulture);
            }
        }
        
        public static string MD_Last_Window_Delete_Confirm {
            get {
                return ResourceManager.GetString("MD_Last_Window_Delete_Confirm", resourceCulture);
            }
        }
        
        public static string MDTrigger_Description_MissingInformation {
            get {
                return ResourceManager.GetString("MDTrigger_Description_MissingInformation", resourceCulture);
            }
        }
        
        public static string MechanicalPTZ {
            get {
                return ResourceManager.GetString("MechanicalPTZ", resourceCulture);
            }
        }
        
        public static string MediaProfile_High {
            get {
                return ResourceManager.GetString("MediaProfile_High", resourceCulture);
            }
        }
        
        public static string MediaProfile_Low {
            get {
                return ResourceManager.GetString("MediaProfile_Low", resourceCulture);
            }
        }
        
        public static string MediaProfile_Medium {
            get {
                return ResourceManager.GetString("MediaProfile_Medium", resourceCulture);
            }
        }
        
        public static string MediaProfileControl_EnterNumber {
            get {
                return ResourceManager.GetString("MediaProfileControl_EnterNumber", resourceCulture);
            }
        }
        
        public static string MediaProfiles_FrameRate_Max {
            get {
                return ResourceManager.GetString("MediaProfiles_FrameRate_Max", resourceCulture);
            }
        }

        public static string MediaProfiles_Update {
            get {
                return ResourceManager.GetString("MediaProfiles_Update", resourceCulture);
            }
        }
        
        public static string MediaProfiles_Update_Failed {
            get {
                return ResourceManager.GetString("MediaProfiles_Update_Failed", resourceCulture);
            }
        }
        
        public static string MediaProfiles_Update_Title {
            get {
                return ResourceManager.GetString("MediaProfiles_Update_Title", resourceCulture);
            }
        }
        
        public static string MediaProfiles_VideoFormatToStringConverter_Av1 {
            get {
                return ResourceManager.GetString("MediaProfiles_VideoFormatToStringConverter_Av1", resourceCulture);
            }
        }
        
        public static string MediaProfiles_VideoFormatToStringConverter_H264 {
            get {
                return ResourceManager.GetString("MediaProfiles_VideoFormatToStringConverter_H264", resourceCulture);
            }
        }
        
        public static string MediaProfiles_VideoFormatToStringConverter_H265 {
            get {
                return ResourceManager.GetString("MediaProfiles_VideoFormatToStringConverter_H265", resourceCulture);
            }
        }
        
        public static string MediaProfiles_VideoFormatToStringConverter_Mjpeg {
            get {
                return ResourceManager.GetString("MediaProfiles_VideoFormatToStringConverter_Mjpeg", resourceCulture);
            }
        }
        
        public static string MediaProfiles_VideoFormatToStringConverter_Mpeg4 {
            get {
                return ResourceManager.GetString("MediaProfiles_VideoFormatToStringConverter_Mpeg4", resourceCulture);
            }
        }
        
        public static string MediaProfilesDialog_MediaProfileCompressionToolTip {
            get {
                return ResourceManager.GetString("MediaProfilesDialog_MediaProfileCompressionToolTip", resourceCulture);
            }
        }
        
        public static string MediaProfilesDialog_MicrophoneEnabledToolTip {
            get {
                return ResourceManager.GetString("MediaProfilesDialog_MicrophoneEnabledToolTip", resourceCulture);
            }
        }
        
        public static string MediaProfilesDialog_SpeakerEnabledToolTip {
            get {
                return ResourceManager.GetString("MediaProfilesDialog_SpeakerEnabledToolTip", resourceCulture);
            }
        }
        
        public static string MediaStreamWarnMpeg4Profile {
            get {
                return ResourceManager.GetString("MediaStreamWarnMpeg4Profile", resourceCulture);
            }
        }
        
        public static string MethodOfActivation {
            get {
                return ResourceManager.GetString("MethodOfActivation", resourceCulture);
            }
        }
        
        public static string MethodView_LicenseSyncRequiredWarning {
            get {
                return ResourceManager.GetString("MethodView_LicenseSyncRequiredWarning", resourceCulture);
            }
        }
        
        public static string MethodView_OverlayPreviewHeader {
            get {
                return ResourceManager.GetString("MethodView_OverlayPreviewHeader", resourceCulture);
            }
        }
        
        public static string MethodView_OverlayTextLabel {
            get {
                return ResourceManager.GetString("MethodView_OverlayTextLabel", resourceCulture);
            }
        }
        
        public static string MethodView_QuickConfiguration {
            get {
                return ResourceManager.GetString("MethodView_QuickConfiguration", resourceCulture);
            }
        }
        
        public static string MethodView_SetupTimeOverlay {
            get {
                return ResourceManager.GetString("MethodView_SetupTimeOverlay", resourceCulture);
            }
        }
        
        public static string MethodView_SiteDesignerConfiguration {
            get {
                return ResourceManager.GetString("MethodView_SiteDesignerConfiguration", resourceCulture);
            }
        }
        
        public static string MethodView_TimeOverlayTooltip {
            get {
                return ResourceManager.GetString("MethodView_TimeOverlayTooltip", resourceCulture);
            }
        }
        
        public static string MethodView_UseHostnames {
            get {
                return ResourceManager.GetString("MethodView_UseHostnames", resourceCulture);
            }
        }
        
        public static string MethodViewModel_Title {
            get {
                return ResourceManager.GetString("MethodViewModel_Title", resourceCulture);
            }
        }
        
        public static string MicrophoneUsage_LiveView {
            get {
                return ResourceManager.GetString("MicrophoneUsage_LiveView", resourceCulture);
            }
        }
        
        public static string MicrophoneUsage_LiveViewAndRecordings {
            get {
                return ResourceManager.GetString("MicrophoneUsage_LiveViewAndRecordings", resourceCulture);
            }
        }
        
        public static string MicrophoneUsage_Recordings {
            get {
                return ResourceManager.GetString("MicrophoneUsage_Recordings", resourceCulture);
            }
        }
        
        public static string MinimumSplitViewCells {
            get {
                return ResourceManager.GetString("MinimumSplitViewCells", resourceCulture);
            }
        }
        
        public static string MinimumSplitViewCellsDescription {
            get {
                return ResourceManager.GetString("MinimumSplitViewCellsDescription", resourceCulture);
            }
        }
        
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }

        public static string MixedVapixOnvifUserWarning {
            get {
                return ResourceManager.GetString("MixedVapixOnvifUserWarning", resourceCulture);
            }
        }
        
        public static string MobileAppNotificationAction_Description {
            get {
                return ResourceManager.GetString("MobileAppNotificationAction_Description", resourceCulture);
            }
        }

        public static string MobileAppNotificationAction_Description_WithGoToCamera {
            get {
                return ResourceManager.GetString("MobileAppNotificationAction_Description_WithGoToCamera", resourceCulture);
            }
        }
        
        public static string MobileAppNotificationActionDialog_CreateTitle {
            get {
                return ResourceManager.GetString("MobileAppNotificationActionDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string MobileAppNotificationActionDialog_EditTitle {
            get {
                return ResourceManager.GetString("MobileAppNotificationActionDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string MobileAppNotificationDialog_Camera {
            get {
                return ResourceManager.GetString("MobileAppNotificationDialog_Camera", resourceCulture);
            }
        }
        
        public static string MobileAppNotificationDialog_Message {
            get {
                return ResourceManager.GetString("MobileAppNotificationDialog_Message", resourceCulture);
            }
        }
        
        public static string MobileAppNotificationDialog_System {
            get {
                return ResourceManager.GetString("MobileAppNotificationDialog_System", resourceCulture);
            }
        }
        
        public static string MobileAppNotificationDialog_WhenPressed {
            get {
                return ResourceManager.GetString("MobileAppNotificationDialog_WhenPressed", resourceCulture);
            }
        }
        
        public static string Model {
            get {
                return ResourceManager.GetString("Model", resourceCulture);
            }
        }
        
        public static string Model_Colon {
            get {
                return ResourceManager.GetString("Model_Colon", resourceCulture);
            }
        }
        
        public static string ModuleEventType_Bookmark_Description {
            get {
                return ResourceManager.GetString("ModuleEventType_Bookmark_Description", resourceCulture);
            }
        }
        
        public static string ModuleEventType_Bookmark_Title {
            get {
                return ResourceManager.GetString("ModuleEventType_Bookmark_Title", resourceCulture);
            }
        }
        
        public static string ModuleEventType_ExternalData_Description {
            get {
                return ResourceManager.GetString("ModuleEventType_ExternalData_Description", resourceCulture);
            }
        }
        
        public static string ModuleEventType_ExternalData_Title {
            get {
                return ResourceManager.GetString("ModuleEventType_ExternalData_Title", resourceCulture);
            }
        }

        public static string ModuleEventType_KeyFrame_Description {
            get {
                return ResourceManager.GetString("ModuleEventType_KeyFrame_Description", resourceCulture);
            }
        }
        
        public static string ModuleEventType_KeyFrame_Title {
            get {
                return ResourceManager.GetString("ModuleEventType_KeyFrame_Title", resourceCulture);
            }
        }
        
        public static string ModuleEventType_SearchResult_Description {
            get {
                return ResourceManager.GetString("ModuleEventType_SearchResult_Description", resourceCulture);
            }
        }
        
        public static string ModuleEventType_SearchResult_Title {
            get {
                return ResourceManager.GetString("ModuleEventType_SearchResult_Title", resourceCulture);
            }
        }
        
        public static string Monday {
            get {
                return ResourceManager.GetString("Monday", resourceCulture);
            }
        }
        
        public static string Motion {
            get {
                return ResourceManager.GetString("Motion", resourceCulture);
            }
        }
        
        public static string MotionDetection {
            get {
                return ResourceManager.GetString("MotionDetection", resourceCulture);
            }
        }
        
        public static string MotionDetection_AcapVmdMjpegNotSupported {
            get {
                return ResourceManager.GetString("MotionDetection_AcapVmdMjpegNotSupported", resourceCulture);
            }
        }
        
        public static string MotionDetection_AcapVmdMjpegNotSupportedTitle {
            get {
                return ResourceManager.GetString("MotionDetection_AcapVmdMjpegNotSupportedTitle", resourceCulture);
            }
        }

        public static string MotionDetection_Description {
            get {
                return ResourceManager.GetString("MotionDetection_Description", resourceCulture);
            }
        }
        
        public static string MotionDetection_Failed_GetConfiguration {
            get {
                return ResourceManager.GetString("MotionDetection_Failed_GetConfiguration", resourceCulture);
            }
        }
        public static string MotionDetection_Failed_GetConfiguration_VersionSpecific {
            get {
                return ResourceManager.GetString("MotionDetection_Failed_GetConfiguration_VersionSpecific", resourceCulture);
            }
        }
        
        public static string MotionDetection_Failed_Update {
            get {
                return ResourceManager.GetString("MotionDetection_Failed_Update", resourceCulture);
            }
        }
        
        public static string MotionDetection_GetAdditionalInfo {
            get {
                return ResourceManager.GetString("MotionDetection_GetAdditionalInfo", resourceCulture);
            }
        }
        
        public static string MotionDetection_GetAdditionalInfoFailed {
            get {
                return ResourceManager.GetString("MotionDetection_GetAdditionalInfoFailed", resourceCulture);
            }
        }
        
        public static string MotionDetection_GetAdditionalInfoTitle {
            get {
                return ResourceManager.GetString("MotionDetection_GetAdditionalInfoTitle", resourceCulture);
            }
        }
        
        public static string MotionDetection_GetConfiguration {
            get {
                return ResourceManager.GetString("MotionDetection_GetConfiguration", resourceCulture);
            }
        }
        
        public static string MotionDetection_LowHysteresisWarning {
            get {
                return ResourceManager.GetString("MotionDetection_LowHysteresisWarning", resourceCulture);
            }
        }
        
        public static string MotionDetection_Type {
            get {
                return ResourceManager.GetString("MotionDetection_Type", resourceCulture);
            }
        }
        
        public static string MotionDetection_Update {
            get {
                return ResourceManager.GetString("MotionDetection_Update", resourceCulture);
            }
        }
        
        public static string MotionDetection_UpgradeFailed_Message {
            get {
                return ResourceManager.GetString("MotionDetection_UpgradeFailed_Message", resourceCulture);
            }
        }
        
        public static string MotionDetection_UpgradeFailed_Title {
            get {
                return ResourceManager.GetString("MotionDetection_UpgradeFailed_Title", resourceCulture);
            }
        }
        
        public static string MotionDetectionActivityGraph_ConnectionLost {
            get {
                return ResourceManager.GetString("MotionDetectionActivityGraph_ConnectionLost", resourceCulture);
            }
        }
        
        public static string MotionDetectionConfiguration_ConnectionLost {
            get {
                return ResourceManager.GetString("MotionDetectionConfiguration_ConnectionLost", resourceCulture);
            }
        }
        
        public static string MotionDetectionConfigurationDialog_Title {
            get {
                return ResourceManager.GetString("MotionDetectionConfigurationDialog_Title", resourceCulture);
            }
        }
        
        public static string MotionDetectionTrigger_NoCamerasDefined {
            get {
                return ResourceManager.GetString("MotionDetectionTrigger_NoCamerasDefined", resourceCulture);
            }
        }
        
        public static string MotionDetectionTriggerDialog_CreateTitle {
            get {
                return ResourceManager.GetString("MotionDetectionTriggerDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string MotionDetectionTriggerDialog_EditTitle {
            get {
                return ResourceManager.GetString("MotionDetectionTriggerDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string MotionDetectionTriggerDialog_MotionSettings {
            get {
                return ResourceManager.GetString("MotionDetectionTriggerDialog_MotionSettings", resourceCulture);
            }
        }

        public static string MotionDetectionTriggerDialog_NoProfilesFound {
            get {
                return ResourceManager.GetString("MotionDetectionTriggerDialog_NoProfilesFound", resourceCulture);
            }
        }
        
        public static string MotionDetectionTriggerDialog_Seconds {
            get {
                return ResourceManager.GetString("MotionDetectionTriggerDialog_Seconds", resourceCulture);
            }
        }
        
        public static string MotionDetectionTriggerDialog_TriggerOn {
            get {
                return ResourceManager.GetString("MotionDetectionTriggerDialog_TriggerOn", resourceCulture);
            }
        }
        
        public static string MotionDetectionTriggerDialog_TriggerPeriod {
            get {
                return ResourceManager.GetString("MotionDetectionTriggerDialog_TriggerPeriod", resourceCulture);
            }
        }
        
        public static string MotionSettings_Vmd_Question {
            get {
                return ResourceManager.GetString("MotionSettings_Vmd_Question", resourceCulture);
            }
        }
        
        public static string MotionSettings_Vmd_Question_MissingVmd {
            get {
                return ResourceManager.GetString("MotionSettings_Vmd_Question_MissingVmd", resourceCulture);
            }
        }
        
        public static string MotionSettings_Vmd_Question_Title {
            get {
                return ResourceManager.GetString("MotionSettings_Vmd_Question_Title", resourceCulture);
            }
        }
        
        public static string MotionSettings_Vmd1_Question {
            get {
                return ResourceManager.GetString("MotionSettings_Vmd1_Question", resourceCulture);
            }
        }
        
        public static string MotionSettingsDialog_Title {
            get {
                return ResourceManager.GetString("MotionSettingsDialog_Title", resourceCulture);
            }
        }
        
        public static string MovesFocusFarther {
            get {
                return ResourceManager.GetString("MovesFocusFarther", resourceCulture);
            }
        }
        
        public static string MovesFocusNearer {
            get {
                return ResourceManager.GetString("MovesFocusNearer", resourceCulture);
            }
        }
        
        public static string MultipleLogOnFailedControl_ChangeServers {
            get {
                return ResourceManager.GetString("MultipleLogOnFailedControl_ChangeServers", resourceCulture);
            }
        }
        
        public static string MultipleLogOnFailedControl_Retry {
            get {
                return ResourceManager.GetString("MultipleLogOnFailedControl_Retry", resourceCulture);
            }
        }
        
        public static string MultipleLogOnFailedControl_ViewDetails {
            get {
                return ResourceManager.GetString("MultipleLogOnFailedControl_ViewDetails", resourceCulture);
            }
        }
        
        public static string MultipleSelected {
            get {
                return ResourceManager.GetString("MultipleSelected", resourceCulture);
            }
        }
        
        public static string Muscha_AmountOfCamerasMatchGrids {
            get {
                return ResourceManager.GetString("Muscha_AmountOfCamerasMatchGrids", resourceCulture);
            }
        }
        
        public static string Muscha_NotSupportedSequenceView {
            get {
                return ResourceManager.GetString("Muscha_NotSupportedSequenceView", resourceCulture);
            }
        }
        
        public static string Muscha_NotSupportedSplitView {
            get {
                return ResourceManager.GetString("Muscha_NotSupportedSplitView", resourceCulture);
            }
        }
        
        public static string MuschaError_CameraIsMissingCredentials {
            get {
                return ResourceManager.GetString("MuschaError_CameraIsMissingCredentials", resourceCulture);
            }
        }
        
        public static string MuschaError_CameraIsUnlicensed {
            get {
                return ResourceManager.GetString("MuschaError_CameraIsUnlicensed", resourceCulture);
            }
        }
        
        public static string MuschaError_MaxStreamsIsReached {
            get {
                return ResourceManager.GetString("MuschaError_MaxStreamsIsReached", resourceCulture);
            }
        }
        
        public static string MuschaError_MaxVideoSourcesIsReached {
            get {
                return ResourceManager.GetString("MuschaError_MaxVideoSourcesIsReached", resourceCulture);
            }
        }
        
        public static string MuschaError_NotSupportedView {
            get {
                return ResourceManager.GetString("MuschaError_NotSupportedView", resourceCulture);
            }
        }
        
        public static string MuschaError_UserHasNoCameraPermission {
            get {
                return ResourceManager.GetString("MuschaError_UserHasNoCameraPermission", resourceCulture);
            }
        }
        
        public static string MuteIncomingAudio {
            get {
                return ResourceManager.GetString("MuteIncomingAudio", resourceCulture);
            }
        }
        
        public static string MuteIncomingAudioDescription {
            get {
                return ResourceManager.GetString("MuteIncomingAudioDescription", resourceCulture);
            }
        }
        
        public static string MyTelvonex_SecurityIdentifierExpirationWarningText {
            get {
                return ResourceManager.GetString("MyTelvonex_SecurityIdentifierExpirationWarningText", resourceCulture);
            }
        }
        
        public static string MyTelvonex_SecurityIdentifierExpirationWarningTitle {
            get {
                return ResourceManager.GetString("MyTelvonex_SecurityIdentifierExpirationWarningTitle", resourceCulture);
            }
        }
        
        public static string MyTelvonexAutomaticLogOut_InfoMessage {
            get {
                return ResourceManager.GetString("MyTelvonexAutomaticLogOut_InfoMessage", resourceCulture);
            }
        }
        
        public static string MyTelvonexAutomaticLogOut_InfoMessageTitle {
            get {
                return ResourceManager.GetString("MyTelvonexAutomaticLogOut_InfoMessageTitle", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string Name_Colon {
            get {
                return ResourceManager.GetString("Name_Colon", resourceCulture);
            }
        }
        
        public static string Navigation_ShowRecordings {
            get {
                return ResourceManager.GetString("Navigation_ShowRecordings", resourceCulture);
            }
        }
        
        public static string NavigationControls_NavigateBack {
            get {
                return ResourceManager.GetString("NavigationControls_NavigateBack", resourceCulture);
            }
        }
        
        public static string NavigationControls_NavigateHome {
            get {
                return ResourceManager.GetString("NavigationControls_NavigateHome", resourceCulture);
            }
        }
        
        public static string NavigationSideBar_Properties {
            get {
                return ResourceManager.GetString("NavigationSideBar_Properties", resourceCulture);
            }
        }
        
        public static string NavigationSideBar_PtzPreset {
            get {
                return ResourceManager.GetString("NavigationSideBar_PtzPreset", resourceCulture);
            }
        }
        
        public static string NavigationTabViewModel_ActionTab {
            get {
                return ResourceManager.GetString("NavigationTabViewModel_ActionTab", resourceCulture);
            }
        }

        public static string NavigationTabViewModel_ActionTabLiveview {
            get {
                return ResourceManager.GetString("NavigationTabViewModel_ActionTabLiveview", resourceCulture);
            }
        }
        
        public static string NavigationTabViewModel_ActionTabRecordings {
            get {
                return ResourceManager.GetString("NavigationTabViewModel_ActionTabRecordings", resourceCulture);
            }
        }
        
        public static string NavigationTabViewModel_DefaultName {
            get {
                return ResourceManager.GetString("NavigationTabViewModel_DefaultName", resourceCulture);
            }
        }
        
        public static string Nearer {
            get {
                return ResourceManager.GetString("Nearer", resourceCulture);
            }
        }
        
        public static string NetworkDiskCredentialsDialog_Path {
            get {
                return ResourceManager.GetString("NetworkDiskCredentialsDialog_Path", resourceCulture);
            }
        }
        
        public static string Never {
            get {
                return ResourceManager.GetString("Never", resourceCulture);
            }
        }
        
        public static string NeverOn {
            get {
                return ResourceManager.GetString("NeverOn", resourceCulture);
            }
        }
        
        public static string New_Acc_Dots {
            get {
                return ResourceManager.GetString("New_Acc_Dots", resourceCulture);
            }
        }
        
        public static string NewConnection_Title {
            get {
                return ResourceManager.GetString("NewConnection_Title", resourceCulture);
            }
        }
        
        public static string NewConnectionDialog_ConnectToServer {
            get {
                return ResourceManager.GetString("NewConnectionDialog_ConnectToServer", resourceCulture);
            }
        }
        
        public static string NewConnectionDialog_Reload {
            get {
                return ResourceManager.GetString("NewConnectionDialog_Reload", resourceCulture);
            }
        }
        
        public static string NewConnectionDialog_RemoteServer {
            get {
                return ResourceManager.GetString("NewConnectionDialog_RemoteServer", resourceCulture);
            }
        }
        
        public static string NewConnectionDialog_ThisComputer {
            get {
                return ResourceManager.GetString("NewConnectionDialog_ThisComputer", resourceCulture);
            }
        }
        
        public static string NewDaySchedule {
            get {
                return ResourceManager.GetString("NewDaySchedule", resourceCulture);
            }
        }
        
        public static string NewDayScheduleOverride {
            get {
                return ResourceManager.GetString("NewDayScheduleOverride", resourceCulture);
            }
        }
        
        public static string NewOrExistingControl_CreateNewButton {
            get {
                return ResourceManager.GetString("NewOrExistingControl_CreateNewButton", resourceCulture);
            }
        }
        
        public static string NewOrExistingControl_UseExistingButton {
            get {
                return ResourceManager.GetString("NewOrExistingControl_UseExistingButton", resourceCulture);
            }
        }
        
        public static string NewOverrideSchedule {
            get {
                return ResourceManager.GetString("NewOverrideSchedule", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string NewSchedule {
            get {
                return ResourceManager.GetString("NewSchedule", resourceCulture);
            }
        }
        
        public static string NewScheduleAccelerator {
            get {
                return ResourceManager.GetString("NewScheduleAccelerator", resourceCulture);
            }
        }
        
        public static string NewScheduleDots {
            get {
                return ResourceManager.GetString("NewScheduleDots", resourceCulture);
            }
        }
        
        public static string NewTabItem_Configuration {
            get {
                return ResourceManager.GetString("NewTabItem_Configuration", resourceCulture);
            }
        }
        
        public static string NewTabItem_ExternalDataSearch {
            get {
                return ResourceManager.GetString("NewTabItem_ExternalDataSearch", resourceCulture);
            }
        }
        
        public static string NewTabItem_Hotkeys {
            get {
                return ResourceManager.GetString("NewTabItem_Hotkeys", resourceCulture);
            }
        }
        
        public static string NewTabItem_LiveView {
            get {
                return ResourceManager.GetString("NewTabItem_LiveView", resourceCulture);
            }
        }
        
        public static string NewTabItem_Logs {
            get {
                return ResourceManager.GetString("NewTabItem_Logs", resourceCulture);
            }
        }
        
        public static string NewTabItem_Recordings {
            get {
                return ResourceManager.GetString("NewTabItem_Recordings", resourceCulture);
            }
        }
        
        public static string NewWeekSchedule {
            get {
                return ResourceManager.GetString("NewWeekSchedule", resourceCulture);
            }
        }
        
        public static string Next_Acc_Arrow {
            get {
                return ResourceManager.GetString("Next_Acc_Arrow", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string No_Acc {
            get {
                return ResourceManager.GetString("No_Acc", resourceCulture);
            }
        }
        
        public static string No_Certificate_Found {
            get {
                return ResourceManager.GetString("No_Certificate_Found", resourceCulture);
            }
        }
        
        public static string NoAnalyticsDataFound {
            get {
                return ResourceManager.GetString("NoAnalyticsDataFound", resourceCulture);
            }
        }
        
        public static string NoAnalyticsDataFoundToolTip {
            get {
                return ResourceManager.GetString("NoAnalyticsDataFoundToolTip", resourceCulture);
            }
        }
        
        public static string NoBoundingBoxesFound {
            get {
                return ResourceManager.GetString("NoBoundingBoxesFound", resourceCulture);
            }
        }
        
        public static string NoBoundingBoxesFoundInAnalytics {
            get {
                return ResourceManager.GetString("NoBoundingBoxesFoundInAnalytics", resourceCulture);
            }
        }
        
        public static string NoCameras_Message {
            get {
                return ResourceManager.GetString("NoCameras_Message", resourceCulture);
            }
        }
        
        public static string NoCameras_Title {
            get {
                return ResourceManager.GetString("NoCameras_Title", resourceCulture);
            }
        }
        
        public static string NoItemsMatchYourSearch {
            get {
                return ResourceManager.GetString("NoItemsMatchYourSearch", resourceCulture);
            }
        }
        
        public static string NonCompliant {
            get {
                return ResourceManager.GetString("NonCompliant", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        public static string NoPermissionToEditView {
            get {
                return ResourceManager.GetString("NoPermissionToEditView", resourceCulture);
            }
        }
    }
}
