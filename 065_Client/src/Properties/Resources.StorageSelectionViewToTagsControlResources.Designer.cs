namespace Client.Properties {
    public partial class Resources {
        
        public static string StorageSelectionView_NotAffectMjpegRecordings {
            get {
                return ResourceManager.GetString("StorageSelectionView_NotAffectMjpegRecordings", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_OldestRecording {
            get {
                return ResourceManager.GetString("StorageSelectionView_OldestRecording", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_PlaybackEdgeStorageRecordingCheckbox {
            get {
                return ResourceManager.GetString("StorageSelectionView_PlaybackEdgeStorageRecordingCheckbox", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_RecordingStorage {
            get {
                return ResourceManager.GetString("StorageSelectionView_RecordingStorage", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_RetentionTime {
            get {
                return ResourceManager.GetString("StorageSelectionView_RetentionTime", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_SdCardStorage {
            get {
                return ResourceManager.GetString("StorageSelectionView_SdCardStorage", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_StoreTo {
            get {
                return ResourceManager.GetString("StorageSelectionView_StoreTo", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_Unlimited {
            get {
                return ResourceManager.GetString("StorageSelectionView_Unlimited", resourceCulture);
            }
        }
        
        public static string StorageSelectionView_UsedStorage {
            get {
                return ResourceManager.GetString("StorageSelectionView_UsedStorage", resourceCulture);
            }
        }
        
        public static string Stream_AudioVideo_Buffering {
            get {
                return ResourceManager.GetString("Stream_AudioVideo_Buffering", resourceCulture);
            }
        }
        
        public static string StreamingProfiles_InternalOutput {
            get {
                return ResourceManager.GetString("StreamingProfiles_InternalOutput", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioHelper_ChannelIn {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioHelper_ChannelIn", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioHelper_ChannelOut {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioHelper_ChannelOut", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioSourceDialog_AudioInputColumn {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioSourceDialog_AudioInputColumn", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioSourceDialog_SelectMicrophoneDescription {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioSourceDialog_SelectMicrophoneDescription", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioSourceDialog_SelectMicrophoneSubTitle {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioSourceDialog_SelectMicrophoneSubTitle", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioSourceDialog_SelectSpeakerDescription {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioSourceDialog_SelectSpeakerDescription", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioSourceDialog_SelectSpeakersAndZonesDescription {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioSourceDialog_SelectSpeakersAndZonesDescription", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioSourceDialog_SelectSpeakerSubTitle {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioSourceDialog_SelectSpeakerSubTitle", resourceCulture);
            }
        }
        
        public static string StreamingProfilesAudioSourceDialog_SpeakersAndZones {
            get {
                return ResourceManager.GetString("StreamingProfilesAudioSourceDialog_SpeakersAndZones", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Advanced {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Advanced", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_AnalyticsDataGatheringLatency {
            get {
                return ResourceManager.GetString("StreamingProfilesView_AnalyticsDataGatheringLatency", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Audio {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Audio", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_BufferDuration {
            get {
                return ResourceManager.GetString("StreamingProfilesView_BufferDuration", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_BufferDurationInformation {
            get {
                return ResourceManager.GetString("StreamingProfilesView_BufferDurationInformation", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_BufferDurationTooltip {
            get {
                return ResourceManager.GetString("StreamingProfilesView_BufferDurationTooltip", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_ClearMicrophone {
            get {
                return ResourceManager.GetString("StreamingProfilesView_ClearMicrophone", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_ClearSpeaker {
            get {
                return ResourceManager.GetString("StreamingProfilesView_ClearSpeaker", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Compression {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Compression", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Encoder {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Encoder", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_FfmpegHttpsWarning {
            get {
                return ResourceManager.GetString("StreamingProfilesView_FfmpegHttpsWarning", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Format {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Format", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_FrameRate {
            get {
                return ResourceManager.GetString("StreamingProfilesView_FrameRate", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_High {
            get {
                return ResourceManager.GetString("StreamingProfilesView_High", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_IncludeAnalyticsData {
            get {
                return ResourceManager.GetString("StreamingProfilesView_IncludeAnalyticsData", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Low {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Low", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Medium {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Medium", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Microphone {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Microphone", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_MjpegNoAudioSupportAndFailoverSupport {
            get {
                return ResourceManager.GetString("StreamingProfilesView_MjpegNoAudioSupportAndFailoverSupport", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_MultipleSelected {
            get {
                return ResourceManager.GetString("StreamingProfilesView_MultipleSelected", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_OptimizeForStorage {
            get {
                return ResourceManager.GetString("StreamingProfilesView_OptimizeForStorage", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_RemovableOverlaysWarning {
            get {
                return ResourceManager.GetString("StreamingProfilesView_RemovableOverlaysWarning", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Resolution {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Resolution", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_SameEncoderSelected {
            get {
                return ResourceManager.GetString("StreamingProfilesView_SameEncoderSelected", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_SelectAudioSource {
            get {
                return ResourceManager.GetString("StreamingProfilesView_SelectAudioSource", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_SelectMicrophoneTitle {
            get {
                return ResourceManager.GetString("StreamingProfilesView_SelectMicrophoneTitle", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_SelectSpeakerOrZoneTitle {
            get {
                return ResourceManager.GetString("StreamingProfilesView_SelectSpeakerOrZoneTitle", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_SelectSpeakerTitle {
            get {
                return ResourceManager.GetString("StreamingProfilesView_SelectSpeakerTitle", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_ShowAutotracking {
            get {
                return ResourceManager.GetString("StreamingProfilesView_ShowAutotracking", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_ShowAutotrackingZones {
            get {
                return ResourceManager.GetString("StreamingProfilesView_ShowAutotrackingZones", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Speaker {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Speaker", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_SpeakerOrZone {
            get {
                return ResourceManager.GetString("StreamingProfilesView_SpeakerOrZone", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_StreamCustomization {
            get {
                return ResourceManager.GetString("StreamingProfilesView_StreamCustomization", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_StreamCustomizationInformation {
            get {
                return ResourceManager.GetString("StreamingProfilesView_StreamCustomizationInformation", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_StreamCustomizationParameters {
            get {
                return ResourceManager.GetString("StreamingProfilesView_StreamCustomizationParameters", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Strength {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Strength", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_UseFfmpeg {
            get {
                return ResourceManager.GetString("StreamingProfilesView_UseFfmpeg", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_UseMicrophoneFor {
            get {
                return ResourceManager.GetString("StreamingProfilesView_UseMicrophoneFor", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_VideoProfiles {
            get {
                return ResourceManager.GetString("StreamingProfilesView_VideoProfiles", resourceCulture);
            }
        }
        
        public static string StreamingProfilesView_Zipstream {
            get {
                return ResourceManager.GetString("StreamingProfilesView_Zipstream", resourceCulture);
            }
        }
        
        public static string StreamingProfilesViewModel_AverageBitrateInformation {
            get {
                return ResourceManager.GetString("StreamingProfilesViewModel_AverageBitrateInformation", resourceCulture);
            }
        }
        
        public static string StreamingProfilesViewModel_AverageBitrateWarningText {
            get {
                return ResourceManager.GetString("StreamingProfilesViewModel_AverageBitrateWarningText", resourceCulture);
            }
        }
        
        public static string StreamingProfilesViewModel_MoreThanOneAverageBitrateInformation {
            get {
                return ResourceManager.GetString("StreamingProfilesViewModel_MoreThanOneAverageBitrateInformation", resourceCulture);
            }
        }
        
        public static string StreamProfileControl_StorageReuseToolTip {
            get {
                return ResourceManager.GetString("StreamProfileControl_StorageReuseToolTip", resourceCulture);
            }
        }
        
        public static string StreamProfileXmlParser_Invalid_stream_profiles {
            get {
                return ResourceManager.GetString("StreamProfileXmlParser_Invalid_stream_profiles", resourceCulture);
            }
        }
        
        public static string StreamService_ReconnectingToStream {
            get {
                return ResourceManager.GetString("StreamService_ReconnectingToStream", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_ActionRules {
            get {
                return ResourceManager.GetString("SummaryTableControl_ActionRules", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_MotionDetectionSettings {
            get {
                return ResourceManager.GetString("SummaryTableControl_MotionDetectionSettings", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_NoActionRules {
            get {
                return ResourceManager.GetString("SummaryTableControl_NoActionRules", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_NoMotionDetectionSettings {
            get {
                return ResourceManager.GetString("SummaryTableControl_NoMotionDetectionSettings", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_NoSecuritySettings {
            get {
                return ResourceManager.GetString("SummaryTableControl_NoSecuritySettings", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_NoStreamProfiles {
            get {
                return ResourceManager.GetString("SummaryTableControl_NoStreamProfiles", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_Parameters {
            get {
                return ResourceManager.GetString("SummaryTableControl_Parameters", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_SecuritySettings {
            get {
                return ResourceManager.GetString("SummaryTableControl_SecuritySettings", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_StreamProfiles {
            get {
                return ResourceManager.GetString("SummaryTableControl_StreamProfiles", resourceCulture);
            }
        }
        
        public static string SummaryTableControl_Value {
            get {
                return ResourceManager.GetString("SummaryTableControl_Value", resourceCulture);
            }
        }
        
        public static string SummaryTableControlViewModel_InformationText {
            get {
                return ResourceManager.GetString("SummaryTableControlViewModel_InformationText", resourceCulture);
            }
        }
        
        public static string SummaryTableControlViewModel_SupportedTypes_ActionRules {
            get {
                return ResourceManager.GetString("SummaryTableControlViewModel_SupportedTypes_ActionRules", resourceCulture);
            }
        }
        
        public static string SummaryTableControlViewModel_SupportedTypes_And_Seperator {
            get {
                return ResourceManager.GetString("SummaryTableControlViewModel_SupportedTypes_And_Seperator", resourceCulture);
            }
        }
        
        public static string SummaryTableControlViewModel_SupportedTypes_MotionDetectionWindows {
            get {
                return ResourceManager.GetString("SummaryTableControlViewModel_SupportedTypes_MotionDetectionWindows", resourceCulture);
            }
        }
        
        public static string SummaryTableControlViewModel_SupportedTypes_SecuritySettings {
            get {
                return ResourceManager.GetString("SummaryTableControlViewModel_SupportedTypes_SecuritySettings", resourceCulture);
            }
        }
        
        public static string SummaryTableControlViewModel_SupportedTypes_StreamProfiles {
            get {
                return ResourceManager.GetString("SummaryTableControlViewModel_SupportedTypes_StreamProfiles", resourceCulture);
            }
        }
        
        public static string Sunday {
            get {
                return ResourceManager.GetString("Sunday", resourceCulture);
            }
        }
        
        public static string SwapRegion {
            get {
                return ResourceManager.GetString("SwapRegion", resourceCulture);
            }
        }
        
        public static string Switch_To_Http {
            get {
                return ResourceManager.GetString("Switch_To_Http", resourceCulture);
            }
        }
        
        public static string Switch_To_Http_Failed {
            get {
                return ResourceManager.GetString("Switch_To_Http_Failed", resourceCulture);
            }
        }
        
        public static string Switch_To_Http_Title {
            get {
                return ResourceManager.GetString("Switch_To_Http_Title", resourceCulture);
            }
        }
        
        public static string Switch_To_Https {
            get {
                return ResourceManager.GetString("Switch_To_Https", resourceCulture);
            }
        }
        
        public static string Switch_To_Https_Failed {
            get {
                return ResourceManager.GetString("Switch_To_Https_Failed", resourceCulture);
            }
        }
        
        public static string Switch_To_Https_Title {
            get {
                return ResourceManager.GetString("Switch_To_Https_Title", resourceCulture);
            }
        }
        
        public static string Switch_To_Ip {
            get {
                return ResourceManager.GetString("Switch_To_Ip", resourceCulture);
            }
        }
        
        public static string Switch_To_Ip_Failed {
            get {
                return ResourceManager.GetString("Switch_To_Ip_Failed", resourceCulture);
            }
        }
        
        public static string Switch_To_Ip_Title {
            get {
                return ResourceManager.GetString("Switch_To_Ip_Title", resourceCulture);
            }
        }
        
        public static string SwitchCommunicationMode_Progress_Failed {
            get {
                return ResourceManager.GetString("SwitchCommunicationMode_Progress_Failed", resourceCulture);
            }
        }
        
        public static string SwitchCommunicationMode_Progress_Message {
            get {
                return ResourceManager.GetString("SwitchCommunicationMode_Progress_Message", resourceCulture);
            }
        }
        
        public static string SwitchCommunicationMode_Progress_Title {
            get {
                return ResourceManager.GetString("SwitchCommunicationMode_Progress_Title", resourceCulture);
            }
        }
        
        public static string SwitchErrors_DownloadFailed {
            get {
                return ResourceManager.GetString("SwitchErrors_DownloadFailed", resourceCulture);
            }
        }
        
        public static string SwitchErrors_InstallFailed {
            get {
                return ResourceManager.GetString("SwitchErrors_InstallFailed", resourceCulture);
            }
        }
        
        public static string SwitchErrors_NewDotNetVersionInstalled {
            get {
                return ResourceManager.GetString("SwitchErrors_NewDotNetVersionInstalled", resourceCulture);
            }
        }
        
        public static string SwitchErrors_SwitchFailed {
            get {
                return ResourceManager.GetString("SwitchErrors_SwitchFailed", resourceCulture);
            }
        }
        
        public static string SwitchFromHostnameToIpDialog_DeviceNotConnectableWithConfiguredHostname {
            get {
                return ResourceManager.GetString("SwitchFromHostnameToIpDialog_DeviceNotConnectableWithConfiguredHostname", resourceCulture);
            }
        }
        
        public static string SwitchFromHostnameToIpDialog_SwitchAllDevicesToIP {
            get {
                return ResourceManager.GetString("SwitchFromHostnameToIpDialog_SwitchAllDevicesToIP", resourceCulture);
            }
        }
        
        public static string SwitchFromHostnameToIpDialog_SwitchFromHostnameToIP {
            get {
                return ResourceManager.GetString("SwitchFromHostnameToIpDialog_SwitchFromHostnameToIP", resourceCulture);
            }
        }
        
        public static string SwitchFromHostnameToIpDialog_WantToSwitchToIP {
            get {
                return ResourceManager.GetString("SwitchFromHostnameToIpDialog_WantToSwitchToIP", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpsToHttpDialog_HttpsUnavailable {
            get {
                return ResourceManager.GetString("SwitchFromHttpsToHttpDialog_HttpsUnavailable", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpsToHttpDialog_NotConnectableOverHttps {
            get {
                return ResourceManager.GetString("SwitchFromHttpsToHttpDialog_NotConnectableOverHttps", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpsToHttpDialog_SwitchToHttp {
            get {
                return ResourceManager.GetString("SwitchFromHttpsToHttpDialog_SwitchToHttp", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpsToHttpDialog_WantToSwitchToHttp {
            get {
                return ResourceManager.GetString("SwitchFromHttpsToHttpDialog_WantToSwitchToHttp", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpToHttpsDialog_HttpUnavailable {
            get {
                return ResourceManager.GetString("SwitchFromHttpToHttpsDialog_HttpUnavailable", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpToHttpsDialog_NotConnectableOverHttp {
            get {
                return ResourceManager.GetString("SwitchFromHttpToHttpsDialog_NotConnectableOverHttp", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpToHttpsDialog_SwitchToHttps {
            get {
                return ResourceManager.GetString("SwitchFromHttpToHttpsDialog_SwitchToHttps", resourceCulture);
            }
        }
        
        public static string SwitchFromHttpToHttpsDialog_WantToSwitchToHttps {
            get {
                return ResourceManager.GetString("SwitchFromHttpToHttpsDialog_WantToSwitchToHttps", resourceCulture);
            }
        }
        
        public static string SwitchJoystickMode {
            get {
                return ResourceManager.GetString("SwitchJoystickMode", resourceCulture);
            }
        }
        
        public static string System {
            get {
                return ResourceManager.GetString("System", resourceCulture);
            }
        }
        
        public static string SystemAlarmRecipient_Delete_Confirm {
            get {
                return ResourceManager.GetString("SystemAlarmRecipient_Delete_Confirm", resourceCulture);
            }
        }
        
        public static string SystemReport_CreatingClientReport {
            get {
                return ResourceManager.GetString("SystemReport_CreatingClientReport", resourceCulture);
            }
        }
        
        public static string SystemReport_DownloadingToClient {
            get {
                return ResourceManager.GetString("SystemReport_DownloadingToClient", resourceCulture);
            }
        }
        
        public static string SystemReport_GetConfigurationSheet {
            get {
                return ResourceManager.GetString("SystemReport_GetConfigurationSheet", resourceCulture);
            }
        }
        
        public static string SystemReport_GetConfigurationSheet_Error_Message {
            get {
                return ResourceManager.GetString("SystemReport_GetConfigurationSheet_Error_Message", resourceCulture);
            }
        }
        
        public static string SystemReport_GetConfigurationSheet_Error_Title {
            get {
                return ResourceManager.GetString("SystemReport_GetConfigurationSheet_Error_Title", resourceCulture);
            }
        }
        
        public static string SystemReport_GetConfigurationSheet_Failed {
            get {
                return ResourceManager.GetString("SystemReport_GetConfigurationSheet_Failed", resourceCulture);
            }
        }
        
        public static string SystemReport_GetConfigurationSheet_Title {
            get {
                return ResourceManager.GetString("SystemReport_GetConfigurationSheet_Title", resourceCulture);
            }
        }
        
        public static string SystemReportDialog_AutoOpenFolder {
            get {
                return ResourceManager.GetString("SystemReportDialog_AutoOpenFolder", resourceCulture);
            }
        }
        
        public static string SystemReportDialog_Folder {
            get {
                return ResourceManager.GetString("SystemReportDialog_Folder", resourceCulture);
            }
        }
        
        public static string SystemReportDialog_IncludeAllDatabases {
            get {
                return ResourceManager.GetString("SystemReportDialog_IncludeAllDatabases", resourceCulture);
            }
        }
        
        public static string SystemReportDialog_IncludeScreenshots {
            get {
                return ResourceManager.GetString("SystemReportDialog_IncludeScreenshots", resourceCulture);
            }
        }
        
        public static string SystemReportDialog_SelectFolder {
            get {
                return ResourceManager.GetString("SystemReportDialog_SelectFolder", resourceCulture);
            }
        }
        
        public static string SystemReportDialog_SystemReport {
            get {
                return ResourceManager.GetString("SystemReportDialog_SystemReport", resourceCulture);
            }
        }
        
        public static string SystemReportDialog_Title {
            get {
                return ResourceManager.GetString("SystemReportDialog_Title", resourceCulture);
            }
        }
        
        public static string SystemTheme_Name {
            get {
                return ResourceManager.GetString("SystemTheme_Name", resourceCulture);
            }
        }
        
        public static string SystemTrigger_OnFullStorage {
            get {
                return ResourceManager.GetString("SystemTrigger_OnFullStorage", resourceCulture);
            }
        }
        
        public static string SystemTrigger_OnLostConnection_Description {
            get {
                return ResourceManager.GetString("SystemTrigger_OnLostConnection_Description", resourceCulture);
            }
        }
        
        public static string SystemTrigger_OnNoContactWithNas {
            get {
                return ResourceManager.GetString("SystemTrigger_OnNoContactWithNas", resourceCulture);
            }
        }
        
        public static string SystemTrigger_OnRecordingError_Description {
            get {
                return ResourceManager.GetString("SystemTrigger_OnRecordingError_Description", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_All {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_All", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_All_Num_Cameras {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_All_Num_Cameras", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_Cameras {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_Cameras", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_CreateTitle {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_EditTitle {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_OnFullStorage {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_OnFullStorage", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_OnLostConnectionToCamera {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_OnLostConnectionToCamera", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_OnNoContactWithNetworkStorage {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_OnNoContactWithNetworkStorage", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_OnRecordingError {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_OnRecordingError", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_Selected {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_Selected", resourceCulture);
            }
        }
        
        public static string SystemTriggerDialog_SelectSystemEvent {
            get {
                return ResourceManager.GetString("SystemTriggerDialog_SelectSystemEvent", resourceCulture);
            }
        }
        
        public static string Tab_Closing_UnsavedChanges_Question {
            get {
                return ResourceManager.GetString("Tab_Closing_UnsavedChanges_Question", resourceCulture);
            }
        }
        
        public static string Tab_Closing_UnsavedChanges_Warning {
            get {
                return ResourceManager.GetString("Tab_Closing_UnsavedChanges_Warning", resourceCulture);
            }
        }
        
        public static string TabNavigationItem_IsReceivingLiveViewAlerts {
            get {
                return ResourceManager.GetString("TabNavigationItem_IsReceivingLiveViewAlerts", resourceCulture);
            }
        }
        
        public static string TabNavigationItem_IsReceivingRecordingAlerts {
            get {
                return ResourceManager.GetString("TabNavigationItem_IsReceivingRecordingAlerts", resourceCulture);
            }
        }
        
        public static string TabNavigationItem_MoveTo {
            get {
                return ResourceManager.GetString("TabNavigationItem_MoveTo", resourceCulture);
            }
        }
        
        public static string TabNavigationItem_Screen {
            get {
                return ResourceManager.GetString("TabNavigationItem_Screen", resourceCulture);
            }
        }
        
        public static string TabWindow_CloseMonitorWindow {
            get {
                return ResourceManager.GetString("TabWindow_CloseMonitorWindow", resourceCulture);
            }
        }
        
        public static string Tag_Create {
            get {
                return ResourceManager.GetString("Tag_Create", resourceCulture);
            }
        }
        
        public static string Tag_Create_Failed {
            get {
                return ResourceManager.GetString("Tag_Create_Failed", resourceCulture);
            }
        }
        
        public static string Tag_Create_Title {
            get {
                return ResourceManager.GetString("Tag_Create_Title", resourceCulture);
            }
        }
        
        public static string Tag_Delete {
            get {
                return ResourceManager.GetString("Tag_Delete", resourceCulture);
            }
        }
        
        public static string Tag_Delete_Failed {
            get {
                return ResourceManager.GetString("Tag_Delete_Failed", resourceCulture);
            }
        }
        
        public static string Tag_Delete_Title {
            get {
                return ResourceManager.GetString("Tag_Delete_Title", resourceCulture);
            }
        }
        
        public static string Tag_Rename {
            get {
                return ResourceManager.GetString("Tag_Rename", resourceCulture);
            }
        }
        
        public static string Tag_Rename_Failed {
            get {
                return ResourceManager.GetString("Tag_Rename_Failed", resourceCulture);
            }
        }
        
        public static string Tag_Rename_Title {
            get {
                return ResourceManager.GetString("Tag_Rename_Title", resourceCulture);
            }
        }
        
        public static string TagCommand_Description {
            get {
                return ResourceManager.GetString("TagCommand_Description", resourceCulture);
            }
        }
        
        public static string TagCommand_Failed {
            get {
                return ResourceManager.GetString("TagCommand_Failed", resourceCulture);
            }
        }
        
        public static string TagCommand_ServerUnavailable {
            get {
                return ResourceManager.GetString("TagCommand_ServerUnavailable", resourceCulture);
            }
        }
        
        public static string TagCommand_ServerUnavailableDisable {
            get {
                return ResourceManager.GetString("TagCommand_ServerUnavailableDisable", resourceCulture);
            }
        }
        
        public static string TagCommand_ServerUnavailableTitle {
            get {
                return ResourceManager.GetString("TagCommand_ServerUnavailableTitle", resourceCulture);
            }
        }
        
        public static string TagCommand_TagAlreadyExists {
            get {
                return ResourceManager.GetString("TagCommand_TagAlreadyExists", resourceCulture);
            }
        }
        
        public static string TagCommand_TagAlreadyExistsTitle {
            get {
                return ResourceManager.GetString("TagCommand_TagAlreadyExistsTitle", resourceCulture);
            }
        }
        
        public static string TagCommand_Title {
            get {
                return ResourceManager.GetString("TagCommand_Title", resourceCulture);
            }
        }
        
        public static string TagDialog_CreateNewTag {
            get {
                return ResourceManager.GetString("TagDialog_CreateNewTag", resourceCulture);
            }
        }
        
        public static string TagDialog_TagDevices {
            get {
                return ResourceManager.GetString("TagDialog_TagDevices", resourceCulture);
            }
        }
        
        public static string TagDialog_UseExistingTag {
            get {
                return ResourceManager.GetString("TagDialog_UseExistingTag", resourceCulture);
            }
        }
        
        public static string TagDialogViewModel_NoTagName {
            get {
                return ResourceManager.GetString("TagDialogViewModel_NoTagName", resourceCulture);
            }
        }
        
        public static string TagNameDialog_DefaultName {
            get {
                return ResourceManager.GetString("TagNameDialog_DefaultName", resourceCulture);
            }
        }
        
        public static string TagNameDialog_New {
            get {
                return ResourceManager.GetString("TagNameDialog_New", resourceCulture);
            }
        }
        
        public static string TagNameDialog_Rename {
            get {
                return ResourceManager.GetString("TagNameDialog_Rename", resourceCulture);
            }
        }
        
        public static string TagNameDialog_TagName {
            get {
                return ResourceManager.GetString("TagNameDialog_TagName", resourceCulture);
            }
        }
        
        public static string TagNameDialogViewModel_NameError {
            get {
                return ResourceManager.GetString("TagNameDialogViewModel_NameError", resourceCulture);
            }
        }
        
        public static string TagsControlResources_DeleteTag {
            get {
                return ResourceManager.GetString("TagsControlResources_DeleteTag", resourceCulture);
            }
        }
    }
}
