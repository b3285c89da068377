namespace Client.Properties {
    public partial class Resources {

        public static string RecordingMethodView_MotionProfile {
            get {
                return ResourceManager.GetString("RecordingMethodView_MotionProfile", resourceCulture);
            }
        }
        
        public static string RecordingMethodView_ObjectDetectionProfile {
            get {
                return ResourceManager.GetString("RecordingMethodView_ObjectDetectionProfile", resourceCulture);
            }
        }
        
        public static string RecordingMethodViewModel_AverageBitrateUpdate_ProgressErrorMessage {
            get {
                return ResourceManager.GetString("RecordingMethodViewModel_AverageBitrateUpdate_ProgressErrorMessage", resourceCulture);
            }
        }
        
        public static string RecordingMethodViewModel_AverageBitrateUpdate_ProgressMessage {
            get {
                return ResourceManager.GetString("RecordingMethodViewModel_AverageBitrateUpdate_ProgressMessage", resourceCulture);
            }
        }
        
        public static string RecordingMethodViewModel_AverageBitrateUpdate_ProgressTitle {
            get {
                return ResourceManager.GetString("RecordingMethodViewModel_AverageBitrateUpdate_ProgressTitle", resourceCulture);
            }
        }
        
        public static string RecordingMethodViewModel_Title {
            get {
                return ResourceManager.GetString("RecordingMethodViewModel_Title", resourceCulture);
            }
        }
        
        public static string Recordings_Ongoing {
            get {
                return ResourceManager.GetString("Recordings_Ongoing", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_AverageBitrateInformation {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_AverageBitrateInformation", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_AverageBitrateMaxStorageSpace {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_AverageBitrateMaxStorageSpace", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_AverageBitrateNotApplicableForMjpeg {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_AverageBitrateNotApplicableForMjpeg", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_AverageBitrateNotApplicableForUnlimitedRetentionTime {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_AverageBitrateNotApplicableForUnlimitedRetentionTime", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_EnableAverageBitrate {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_EnableAverageBitrate", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_EnterNumber {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_EnterNumber", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_EnterNumberBetween5And60 {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_EnterNumberBetween5And60", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_Gigabyte {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_Gigabyte", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_MaxDuration {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_MaxDuration", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_MotionSettings {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_MotionSettings", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_ObjectDetectionSettings {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_ObjectDetectionSettings", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_Postbuffer {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_Postbuffer", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_Prebuffer {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_Prebuffer", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_RaiseAlarm {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_RaiseAlarm", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_Seconds {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_Seconds", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_TriggerPeriod {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_TriggerPeriod", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_UpgradeMotionDetection {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_UpgradeMotionDetection", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_Enter_a_number_between_5_and_60 {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_Enter_a_number_between_5_and_60", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_UpgradeMotionDetectionPartiallySelectedWarning_Description {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_UpgradeMotionDetectionPartiallySelectedWarning_Description", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Description {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Description", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_UpgradingMotionDetection_AllSelectedCamerasSuccessfullyUpgraded {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_UpgradingMotionDetection_AllSelectedCamerasSuccessfullyUpgraded", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_UpgradingMotionDetection_Description {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_UpgradingMotionDetection_Description", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_UpgradingMotionDetection_FollowingCamerasCouldNotBeUpgraded {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_UpgradingMotionDetection_FollowingCamerasCouldNotBeUpgraded", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControlViewModel_UpgradingMotionDetection_Title {
            get {
                return ResourceManager.GetString("RecordingSettingsControlViewModel_UpgradingMotionDetection_Title", resourceCulture);
            }
        }
        
        public static string RecordingsStorageSettings_CollectNonIndexedFiles_Title {
            get {
                return ResourceManager.GetString("RecordingsStorageSettings_CollectNonIndexedFiles_Title", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_AccessDenied {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_AccessDenied", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_CapacityAcsUsed {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_CapacityAcsUsed", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_CapacityOtherUsed {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_CapacityOtherUsed", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_CapacityTotal {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_CapacityTotal", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_CapacityTotalFree {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_CapacityTotalFree", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_CollectNonIndexedFiles_Failed {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_CollectNonIndexedFiles_Failed", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_CollectNonIndexedFiles_Progress {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_CollectNonIndexedFiles_Progress", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Failed_AccessPermissions {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_AccessPermissions", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Failed_Add {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_Add", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Failed_GetStorageInfo {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_GetStorageInfo", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Failed_LocationNotAccessible {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_LocationNotAccessible", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Failed_RemoveStorageCameraReference {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_RemoveStorageCameraReference", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Failed_Update_General {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_Update_General", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Failed_Update_Max_Capacity {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Failed_Update_Max_Capacity", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_GetStorageInfo {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_GetStorageInfo", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_InMaintenance {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_InMaintenance", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Insufficient {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Insufficient", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_InsufficientSpace {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_InsufficientSpace", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_IntrudingData {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_IntrudingData", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_NasAlreadyAdded {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_NasAlreadyAdded", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_NotApplicable {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_NotApplicable", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_RemoveStorage_Progress {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_RemoveStorage_Progress", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_RemoveStorage_Title {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_RemoveStorage_Title", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Server_No_Access {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Server_No_Access", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_StorageFull {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_StorageFull", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_StorageUnavailable {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_StorageUnavailable", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Title {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Title", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Unlimited {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Unlimited", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Updating_Message {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Updating_Message", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Updating_Title {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Updating_Title", resourceCulture);
            }
        }
        
        public static string RecordingStorageSettings_Warning_RemoveStorageWithRecordings_Pro {
            get {
                return ResourceManager.GetString("RecordingStorageSettings_Warning_RemoveStorageWithRecordings_Pro", resourceCulture);
            }
        }
        
        public static string RecordManuallyDialog_RecordingStatus {
            get {
                return ResourceManager.GetString("RecordManuallyDialog_RecordingStatus", resourceCulture);
            }
        }
        
        public static string RecordManuallyDialog_RecordManually {
            get {
                return ResourceManager.GetString("RecordManuallyDialog_RecordManually", resourceCulture);
            }
        }
        
        public static string RecordManuallyDialog_Start {
            get {
                return ResourceManager.GetString("RecordManuallyDialog_Start", resourceCulture);
            }
        }
        
        public static string RecordManuallyDialog_StartFailed {
            get {
                return ResourceManager.GetString("RecordManuallyDialog_StartFailed", resourceCulture);
            }
        }
        
        public static string RecordManuallyDialog_Stop {
            get {
                return ResourceManager.GetString("RecordManuallyDialog_Stop", resourceCulture);
            }
        }
        
        public static string RecordManuallyDialog_StopFailed {
            get {
                return ResourceManager.GetString("RecordManuallyDialog_StopFailed", resourceCulture);
            }
        }
        
        public static string RecordSettings_Title {
            get {
                return ResourceManager.GetString("RecordSettings_Title", resourceCulture);
            }
        }
        
        public static string RefreshThePresetList {
            get {
                return ResourceManager.GetString("RefreshThePresetList", resourceCulture);
            }
        }
        
        public static string RefreshTimelineTooltip {
            get {
                return ResourceManager.GetString("RefreshTimelineTooltip", resourceCulture);
            }
        }
        
        public static string RegisterNow {
            get {
                return ResourceManager.GetString("RegisterNow", resourceCulture);
            }
        }
        
        public static string RegisterServerToCloud {
            get {
                return ResourceManager.GetString("RegisterServerToCloud", resourceCulture);
            }
        }
        
        public static string RegisterServerToOrganization {
            get {
                return ResourceManager.GetString("RegisterServerToOrganization", resourceCulture);
            }
        }
        
        public static string Relative {
            get {
                return ResourceManager.GetString("Relative", resourceCulture);
            }
        }
        
        public static string ReleaseNotes {
            get {
                return ResourceManager.GetString("ReleaseNotes", resourceCulture);
            }
        }
        
        public static string RemoteAccess_ServerList_InvalidCredentials {
            get {
                return ResourceManager.GetString("RemoteAccess_ServerList_InvalidCredentials", resourceCulture);
            }
        }
        
        public static string RemoteAccess_ServerList_NoContact {
            get {
                return ResourceManager.GetString("RemoteAccess_ServerList_NoContact", resourceCulture);
            }
        }
        
        public static string RemoteAccess_ServerList_Progress {
            get {
                return ResourceManager.GetString("RemoteAccess_ServerList_Progress", resourceCulture);
            }
        }
        
        public static string RemoteAccessUsageDialog_Connections {
            get {
                return ResourceManager.GetString("RemoteAccessUsageDialog_Connections", resourceCulture);
            }
        }
        
        public static string RemoteAccessUsageDialog_DataUsed {
            get {
                return ResourceManager.GetString("RemoteAccessUsageDialog_DataUsed", resourceCulture);
            }
        }
        
        public static string RemoteAccessUsageDialog_ServerName {
            get {
                return ResourceManager.GetString("RemoteAccessUsageDialog_ServerName", resourceCulture);
            }
        }
        
        public static string RemoteAccessUsageViewModel_0_GB_1_GB {
            get {
                return ResourceManager.GetString("RemoteAccessUsageViewModel_0_GB_1_GB", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_Address {
            get {
                return ResourceManager.GetString("RemoteAccessV2_Address", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_Disabled {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_Disabled", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_Enabled {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_Enabled", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_ForOrganization {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_ForOrganization", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_GeneralInfo {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_GeneralInfo", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_HowToEnable {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_HowToEnable", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_ManageAccess {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_ManageAccess", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_MobileApps {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_MobileApps", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConfigHint_Register {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConfigHint_Register", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_Connect_IssueReasonNoOrgOrServer {
            get {
                return ResourceManager.GetString("RemoteAccessV2_Connect_IssueReasonNoOrgOrServer", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_Connect_IssueReasonNoProxySet {
            get {
                return ResourceManager.GetString("RemoteAccessV2_Connect_IssueReasonNoProxySet", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ConnectionStatus_Connected {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ConnectionStatus_Connected", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ServerListTooltip {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ServerListTooltip", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_ServerSearch_IssueReasonNoServers {
            get {
                return ResourceManager.GetString("RemoteAccessV2_ServerSearch_IssueReasonNoServers", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_IssueReasonAppearsOffline {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_IssueReasonAppearsOffline", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_IssueReasonClouldNotStoreSignInData {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_IssueReasonClouldNotStoreSignInData", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_IssueReasonInternalError {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_IssueReasonInternalError", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_IssueReasonNoAccessToken {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_IssueReasonNoAccessToken", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_IssueReasonNoCookie {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_IssueReasonNoCookie", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_IssueReasonNoOrganizations {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_IssueReasonNoOrganizations", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_OrganizationPicker_InfoText {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_OrganizationPicker_InfoText", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_OrganizationPicker_Title {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_OrganizationPicker_Title", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_Progress {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_Progress", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_RanIntoIssues {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_RanIntoIssues", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignIn_RemoteAccessV2ServerSelected {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignIn_RemoteAccessV2ServerSelected", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignOut {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignOut", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignOut_AreYouSure {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignOut_AreYouSure", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignOut_IssueReasonClouldNotEraseSignInData {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignOut_IssueReasonClouldNotEraseSignInData", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignOut_Progress {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignOut_Progress", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignOut_RanIntoIssues {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignOut_RanIntoIssues", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignOut_SelectedOrganization {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignOut_SelectedOrganization", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_SignOut_ServersWillBeRemoved {
            get {
                return ResourceManager.GetString("RemoteAccessV2_SignOut_ServersWillBeRemoved", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_Title {
            get {
                return ResourceManager.GetString("RemoteAccessV2_Title", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_UsageDialog_NoAccessToOrg {
            get {
                return ResourceManager.GetString("RemoteAccessV2_UsageDialog_NoAccessToOrg", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_UsageDialog_Title {
            get {
                return ResourceManager.GetString("RemoteAccessV2_UsageDialog_Title", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_UsageTabItem_NoAccessToOrg {
            get {
                return ResourceManager.GetString("RemoteAccessV2_UsageTabItem_NoAccessToOrg", resourceCulture);
            }
        }
        
        public static string RemoteAccessV2_UsageTabItem_StatusText {
            get {
                return ResourceManager.GetString("RemoteAccessV2_UsageTabItem_StatusText", resourceCulture);
            }
        }
        
        public static string RemoteServer_Inactive {
            get {
                return ResourceManager.GetString("RemoteServer_Inactive", resourceCulture);
            }
        }
        
        public static string RemoteServer_Incompatible_Version {
            get {
                return ResourceManager.GetString("RemoteServer_Incompatible_Version", resourceCulture);
            }
        }
        
        public static string RemoteServer_RemoteAccessServer {
            get {
                return ResourceManager.GetString("RemoteServer_RemoteAccessServer", resourceCulture);
            }
        }
        
        public static string RemovableOverlays_HeaderTitle {
            get {
                return ResourceManager.GetString("RemovableOverlays_HeaderTitle", resourceCulture);
            }
        }
        
        public static string RemovableOverlays_TooltipText {
            get {
                return ResourceManager.GetString("RemovableOverlays_TooltipText", resourceCulture);
            }
        }
        
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        public static string Remove_Acc {
            get {
                return ResourceManager.GetString("Remove_Acc", resourceCulture);
            }
        }
        
        public static string RemoveAllBoundingBoxesWarning {
            get {
                return ResourceManager.GetString("RemoveAllBoundingBoxesWarning", resourceCulture);
            }
        }
        
        public static string RemoveBoundingBox {
            get {
                return ResourceManager.GetString("RemoveBoundingBox", resourceCulture);
            }
        }
        
        public static string RemoveBoundingBoxesWarning {
            get {
                return ResourceManager.GetString("RemoveBoundingBoxesWarning", resourceCulture);
            }
        }
        
        public static string RemoveBoundingBoxWarning {
            get {
                return ResourceManager.GetString("RemoveBoundingBoxWarning", resourceCulture);
            }
        }
        
        public static string RemoveCameras {
            get {
                return ResourceManager.GetString("RemoveCameras", resourceCulture);
            }
        }
        
        public static string RemoveCommand_Warning {
            get {
                return ResourceManager.GetString("RemoveCommand_Warning", resourceCulture);
            }
        }
        
        public static string RemoveCommand_Warning_S30 {
            get {
                return ResourceManager.GetString("RemoveCommand_Warning_S30", resourceCulture);
            }
        }
        
        public static string RemovedSources {
            get {
                return ResourceManager.GetString("RemovedSources", resourceCulture);
            }
        }
        
        public static string RemoveSnapshotFromExport {
            get {
                return ResourceManager.GetString("RemoveSnapshotFromExport", resourceCulture);
            }
        }
        
        public static string RemoveTaskEntry {
            get {
                return ResourceManager.GetString("RemoveTaskEntry", resourceCulture);
            }
        }
        
        public static string RemoveUserCommand_NoUsers {
            get {
                return ResourceManager.GetString("RemoveUserCommand_NoUsers", resourceCulture);
            }
        }
        
        public static string RemoveUserDialog_UserIsNotPresentInAllDevices {
            get {
                return ResourceManager.GetString("RemoveUserDialog_UserIsNotPresentInAllDevices", resourceCulture);
            }
        }
        
        public static string RemoveUserDialogViewModel_NoUserSelected {
            get {
                return ResourceManager.GetString("RemoveUserDialogViewModel_NoUserSelected", resourceCulture);
            }
        }
        
        public static string RemoveUserDialogViewModel_Title {
            get {
                return ResourceManager.GetString("RemoveUserDialogViewModel_Title", resourceCulture);
            }
        }
        
        public static string RemoveUserDialogViewModel_UserUsedByTelvonexRecorderWarning {
            get {
                return ResourceManager.GetString("RemoveUserDialogViewModel_UserUsedByTelvonexRecorderWarning", resourceCulture);
            }
        }
        
        public static string RemoveUserDialogViewModel_UserUsedByServerWarning {
            get {
                return ResourceManager.GetString("RemoveUserDialogViewModel_UserUsedByServerWarning", resourceCulture);
            }
        }
        
        public static string RemoveViewCommand_RemoveViewAsync_Remove_views {
            get {
                return ResourceManager.GetString("RemoveViewCommand_RemoveViewAsync_Remove_views", resourceCulture);
            }
        }
        
        public static string RemovingSchedules {
            get {
                return ResourceManager.GetString("RemovingSchedules", resourceCulture);
            }
        }
        
        public static string ReplaceDeviceCameraViewDuplicationWarning {
            get {
                return ResourceManager.GetString("ReplaceDeviceCameraViewDuplicationWarning", resourceCulture);
            }
        }
        
        public static string ReplaceDeviceColumnFrom {
            get {
                return ResourceManager.GetString("ReplaceDeviceColumnFrom", resourceCulture);
            }
        }
        
        public static string ReplaceDeviceColumnTo {
            get {
                return ResourceManager.GetString("ReplaceDeviceColumnTo", resourceCulture);
            }
        }
        
        public static string ReplaceDeviceDeviceSelection_DialogTitle {
            get {
                return ResourceManager.GetString("ReplaceDeviceDeviceSelection_DialogTitle", resourceCulture);
            }
        }
        
        public static string ReplaceDeviceDeviceSelection_NoDevicesFound {
            get {
                return ResourceManager.GetString("ReplaceDeviceDeviceSelection_NoDevicesFound", resourceCulture);
            }
        }
        
        public static string ReplaceDeviceWizard_Title {
            get {
                return ResourceManager.GetString("ReplaceDeviceWizard_Title", resourceCulture);
            }
        }
        
        public static string ReplaceImportedBoundingBoxes {
            get {
                return ResourceManager.GetString("ReplaceImportedBoundingBoxes", resourceCulture);
            }
        }
        
        public static string Required {
            get {
                return ResourceManager.GetString("Required", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string ResultView_ShowDetectionArea {
            get {
                return ResourceManager.GetString("ResultView_ShowDetectionArea", resourceCulture);
            }
        }
        
        public static string RetrieveConfiguration_Title_ManyDevices {
            get {
                return ResourceManager.GetString("RetrieveConfiguration_Title_ManyDevices", resourceCulture);
            }
        }
        
        public static string RetrieveConfiguration_Title_ManyDevices_Failed {
            get {
                return ResourceManager.GetString("RetrieveConfiguration_Title_ManyDevices_Failed", resourceCulture);
            }
        }
        
        public static string RetrieveConfiguration_Title_OneDevice {
            get {
                return ResourceManager.GetString("RetrieveConfiguration_Title_OneDevice", resourceCulture);
            }
        }
        
        public static string RetrieveConfiguration_Title_OneDevice_Failed {
            get {
                return ResourceManager.GetString("RetrieveConfiguration_Title_OneDevice_Failed", resourceCulture);
            }
        }
        
        public static string RetrievingSchedules {
            get {
                return ResourceManager.GetString("RetrievingSchedules", resourceCulture);
            }
        }
        
        public static string RetrySelectedTask {
            get {
                return ResourceManager.GetString("RetrySelectedTask", resourceCulture);
            }
        }
        
        public static string ReturnToThePreviousState {
            get {
                return ResourceManager.GetString("ReturnToThePreviousState", resourceCulture);
            }
        }
        
        public static string RubicError_CameraNotSupported {
            get {
                return ResourceManager.GetString("RubicError_CameraNotSupported", resourceCulture);
            }
        }
        
        public static string RubicError_FailedToCreateUser {
            get {
                return ResourceManager.GetString("RubicError_FailedToCreateUser", resourceCulture);
            }
        }
        
        public static string RubicError_OutOfResources {
            get {
                return ResourceManager.GetString("RubicError_OutOfResources", resourceCulture);
            }
        }
        
        public static string RuleHandling_AccessControl_AccessDenied {
            get {
                return ResourceManager.GetString("RuleHandling_AccessControl_AccessDenied", resourceCulture);
            }
        }
        
        public static string RuleHandling_AccessControl_Accessed {
            get {
                return ResourceManager.GetString("RuleHandling_AccessControl_Accessed", resourceCulture);
            }
        }
    }
}
