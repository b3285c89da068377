namespace Client.Properties {
    
    
    public partial class Resources {

        public static string LicenseStatusStringBuilder_LicenseNeedsStatusText_Singular {
            get {
                return ResourceManager.GetString("LicenseStatusStringBuilder_LicenseNeedsStatusText_Singular", resourceCulture);
            }
        }
        
        public static string LicenseStatusViewModel_LicenseStatusViewModel_RegisterSystem {
            get {
                return ResourceManager.GetString("LicenseStatusViewModel_LicenseStatusViewModel_RegisterSystem", resourceCulture);
            }
        }
        
        public static string LicenseStatusViewModel_One_LicenseNeeded {
            get {
                return ResourceManager.GetString("LicenseStatusViewModel_One_LicenseNeeded", resourceCulture);
            }
        }
        
        public static string LicenseStatusViewModel_RegisterToday {
            get {
                return ResourceManager.GetString("LicenseStatusViewModel_RegisterToday", resourceCulture);
            }
        }

        public static string LicenseStatusViewModel_RegistrationNeeded {
            get {
               return ResourceManager.GetString("LicenseStatusViewModel_RegistrationNeeded", resourceCulture);
            }
        }
        
        public static string LicenseViewModel_Acs4ToUniversalUpgrades_Licenses_Text {
            get {
                return ResourceManager.GetString("LicenseViewModel_Acs4ToUniversalUpgrades_Licenses_Text", resourceCulture);
            }
        }
        
        public static string LicenseViewModel_Core_Licenses_Text {
            get {
                return ResourceManager.GetString("LicenseViewModel_Core_Licenses_Text", resourceCulture);
            }
        }
        
        public static string LicenseViewModel_CoreToUniversalUpgrades_Licenses_Text {
            get {
                return ResourceManager.GetString("LicenseViewModel_CoreToUniversalUpgrades_Licenses_Text", resourceCulture);
            }
        }
        
        public static string LicenseViewModel_Universal_Licenses_Text {
            get {
                return ResourceManager.GetString("LicenseViewModel_Universal_Licenses_Text", resourceCulture);
            }
        }
        
        public static string LicenseViewModel_Upgraded_Core_Licenses_Text {
            get {
                return ResourceManager.GetString("LicenseViewModel_Upgraded_Core_Licenses_Text", resourceCulture);
            }
        }
        
        public static string LightTheme_Name {
            get {
                return ResourceManager.GetString("LightTheme_Name", resourceCulture);
            }
        }
        
        public static string List_Reload {
            get {
                return ResourceManager.GetString("List_Reload", resourceCulture);
            }
        }
        
        public static string ListCamerasDialog_Delete_Confirm {
            get {
                return ResourceManager.GetString("ListCamerasDialog_Delete_Confirm", resourceCulture);
            }
        }
        
        public static string ListCamerasDialog_DeleteBodyWornCamera_Confirm {
            get {
                return ResourceManager.GetString("ListCamerasDialog_DeleteBodyWornCamera_Confirm", resourceCulture);
            }
        }
        
        public static string Listen_only_to_this_view {
            get {
                return ResourceManager.GetString("Listen_only_to_this_view", resourceCulture);
            }
        }
        
        public static string ListUsersDialog_ListUsers {
            get {
                return ResourceManager.GetString("ListUsersDialog_ListUsers", resourceCulture);
            }
        }
        
        public static string ListUsersDialog_PtzControlEnabled {
            get {
                return ResourceManager.GetString("ListUsersDialog_PtzControlEnabled", resourceCulture);
            }
        }
        
        public static string ListUsersDialog_Role {
            get {
                return ResourceManager.GetString("ListUsersDialog_Role", resourceCulture);
            }
        }
        
        public static string ListUsersDialog_UserName {
            get {
                return ResourceManager.GetString("ListUsersDialog_UserName", resourceCulture);
            }
        }
        
        public static string Live_view {
            get {
                return ResourceManager.GetString("Live_view", resourceCulture);
            }
        }
        
        public static string LiveAlertTab {
            get {
                return ResourceManager.GetString("LiveAlertTab", resourceCulture);
            }
        }
        
        public static string LiveLogs {
            get {
                return ResourceManager.GetString("LiveLogs", resourceCulture);
            }
        }
        
        public static string LiveModuleMenuItemService_Add_Preset {
            get {
                return ResourceManager.GetString("LiveModuleMenuItemService_Add_Preset", resourceCulture);
            }
        }
        
        public static string LiveView_Description {
            get {
                return ResourceManager.GetString("LiveView_Description", resourceCulture);
            }
        }
        
        public static string LiveView_Description_Missing {
            get {
                return ResourceManager.GetString("LiveView_Description_Missing", resourceCulture);
            }
        }
        
        public static string LiveView_Rec {
            get {
                return ResourceManager.GetString("LiveView_Rec", resourceCulture);
            }
        }
        
        public static string LiveView_Tools_RefreshPtzPresets {
            get {
                return ResourceManager.GetString("LiveView_Tools_RefreshPtzPresets", resourceCulture);
            }
        }
        
        public static string LiveViewAction_Description_WithGoToTriggeredCamera {
            get {
                return ResourceManager.GetString("LiveViewAction_Description_WithGoToTriggeredCamera", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_BringToFront {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_BringToFront", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_CreateTitle {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_EditTitle {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_GoToPreset {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_GoToPreset", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_NoAction {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_NoAction", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_OnTriggerBringApplicationToFront {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_OnTriggerBringApplicationToFront", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_OnTriggerGoTo {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_OnTriggerGoTo", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_Select_Camera {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_Select_Camera", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_Select_Option {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_Select_Option", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_Select_View {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_Select_View", resourceCulture);
            }
        }
        
        public static string LiveViewActionDialog_View {
            get {
                return ResourceManager.GetString("LiveViewActionDialog_View", resourceCulture);
            }
        }
        
        public static string LiveViewActionDO_Description_BringToFront {
            get {
                return ResourceManager.GetString("LiveViewActionDO_Description_BringToFront", resourceCulture);
            }
        }
        
        public static string LiveViewActionDO_Description_WithGoToCamera {
            get {
                return ResourceManager.GetString("LiveViewActionDO_Description_WithGoToCamera", resourceCulture);
            }
        }
        
        public static string LiveViewActionDO_Description_WithGoToCameraPtzPreset {
            get {
                return ResourceManager.GetString("LiveViewActionDO_Description_WithGoToCameraPtzPreset", resourceCulture);
            }
        }
        
        public static string LiveViewActionDO_Description_WithGoToView {
            get {
                return ResourceManager.GetString("LiveViewActionDO_Description_WithGoToView", resourceCulture);
            }
        }
        
        public static string LiveViewTrigger_CreateTitle {
            get {
                return ResourceManager.GetString("LiveViewTrigger_CreateTitle", resourceCulture);
            }
        }
        
        public static string LiveViewTrigger_EditTitle {
            get {
                return ResourceManager.GetString("LiveViewTrigger_EditTitle", resourceCulture);
            }
        }
        
        public static string LiveViewTrigger_NoCamerasFound {
            get {
                return ResourceManager.GetString("LiveViewTrigger_NoCamerasFound", resourceCulture);
            }
        }
        
        public static string LiveViewTriggerDialog_SelectCamera {
            get {
                return ResourceManager.GetString("LiveViewTriggerDialog_SelectCamera", resourceCulture);
            }
        }
        
        public static string LiveViewTriggerDialog_TriggerOn {
            get {
                return ResourceManager.GetString("LiveViewTriggerDialog_TriggerOn", resourceCulture);
            }
        }
        
        public static string Load {
            get {
                return ResourceManager.GetString("Load", resourceCulture);
            }
        }
        
        public static string LoadSavedDraft {
            get {
                return ResourceManager.GetString("LoadSavedDraft", resourceCulture);
            }
        }
        
        public static string LockViewsFromBeingMoved {
            get {
                return ResourceManager.GetString("LockViewsFromBeingMoved", resourceCulture);
            }
        }
        
        public static string LogExportDefaultName {
            get {
                return ResourceManager.GetString("LogExportDefaultName", resourceCulture);
            }
        }
        
        public static string LogIn {
            get {
                return ResourceManager.GetString("LogIn", resourceCulture);
            }
        }
        
        public static string LogInEntraId {
            get {
                return ResourceManager.GetString("LogInEntraId", resourceCulture);
            }
        }
        
        public static string LogOn_CheckStatusOfTelvonexServices {
            get {
                return ResourceManager.GetString("LogOn_CheckStatusOfTelvonexServices", resourceCulture);
            }
        }
        
        public static string LogOn_DeleteSavedPasswords {
            get {
                return ResourceManager.GetString("LogOn_DeleteSavedPasswords", resourceCulture);
            }
        }
        
        public static string LogOn_ImportServerList {
            get {
                return ResourceManager.GetString("LogOn_ImportServerList", resourceCulture);
            }
        }
        
        public static string LogOn_ThisComputer {
            get {
                return ResourceManager.GetString("LogOn_ThisComputer", resourceCulture);
            }
        }
        
        public static string LogOnControl_About {
            get {
                return ResourceManager.GetString("LogOnControl_About", resourceCulture);
            }
        }
        
        public static string LogOnCredentials_ErrorCredentialsMessage {
            get {
                return ResourceManager.GetString("LogOnCredentials_ErrorCredentialsMessage", resourceCulture);
            }
        }
        
        public static string LogOnDialog_RecentConnectionsList {
            get {
                return ResourceManager.GetString("LogOnDialog_RecentConnectionsList", resourceCulture);
            }
        }
        
        public static string LogOnDialog_ServerType {
            get {
                return ResourceManager.GetString("LogOnDialog_ServerType", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_AlreadyConnected {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_AlreadyConnected", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_CertificateWarning {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_CertificateWarning", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_Connection_IamNotRunning {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_Connection_IamNotRunning", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_Connection_ServerTooBusy {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_Connection_ServerTooBusy", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_EmptyServerListMessage {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_EmptyServerListMessage", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_EntraIdNotSupported {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_EntraIdNotSupported", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_EntraIdSignedInFailed {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_EntraIdSignedInFailed", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_LocalServerNotInstalled {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_LocalServerNotInstalled", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_LocalServerNotStarted {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_LocalServerNotStarted", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_MyTelvonexCredentialsMismatch {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_MyTelvonexCredentialsMismatch", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_No_data_left {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_No_data_left", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_NoContact {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_NoContact", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_NoCredentials {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_NoCredentials", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_NoServerResponse {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_NoServerResponse", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_NtlmRejectedAndHostnameWasUsed {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_NtlmRejectedAndHostnameWasUsed", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_NtlmRejectedAndIpWasUsed {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_NtlmRejectedAndIpWasUsed", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_ProtocolVersionMismatch_MultipleVersions {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_ProtocolVersionMismatch_MultipleVersions", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_ProtocolVersionMismatch_Unsupported {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_ProtocolVersionMismatch_Unsupported", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_RemoteAccessNoContact {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_RemoteAccessNoContact", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_ServerMismatch {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_ServerMismatch", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_ServerSessionFailure {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_ServerSessionFailure", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_TemporaryUserProfile {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_TemporaryUserProfile", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_UnableToLocateServerHostName {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_UnableToLocateServerHostName", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_User_Invalid {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_User_Invalid", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_UserProfileInvalidPath {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_UserProfileInvalidPath", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_UserProfilePermissionDenied {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_UserProfilePermissionDenied", resourceCulture);
            }
        }
        
        public static string LogOnErrorMessage_VersionDetails {
            get {
                return ResourceManager.GetString("LogOnErrorMessage_VersionDetails", resourceCulture);
            }
        }
        
        public static string LogOnPage_ClientInstallerProgress {
            get {
                return ResourceManager.GetString("LogOnPage_ClientInstallerProgress", resourceCulture);
            }
        }
        
        public static string LogOnPage_DownloadOfInstallerProgress {
            get {
                return ResourceManager.GetString("LogOnPage_DownloadOfInstallerProgress", resourceCulture);
            }
        }
        
        public static string LogOnPage_LogOnAs {
            get {
                return ResourceManager.GetString("LogOnPage_LogOnAs", resourceCulture);
            }
        }
        
        public static string LogOnPage_LogOnAsCurrentUser {
            get {
                return ResourceManager.GetString("LogOnPage_LogOnAsCurrentUser", resourceCulture);
            }
        }
        
        public static string LogOnPage_MultiServerFailed {
            get {
                return ResourceManager.GetString("LogOnPage_MultiServerFailed", resourceCulture);
            }
        }
        
        public static string LogOnPage_MultiServerProgress {
            get {
                return ResourceManager.GetString("LogOnPage_MultiServerProgress", resourceCulture);
            }
        }
        
        public static string LogOnPage_MultiServerStep {
            get {
                return ResourceManager.GetString("LogOnPage_MultiServerStep", resourceCulture);
            }
        }
        
        public static string LogOnPage_ServerListProgress {
            get {
                return ResourceManager.GetString("LogOnPage_ServerListProgress", resourceCulture);
            }
        }
        
        public static string LogOnPage_ServerListStep {
            get {
                return ResourceManager.GetString("LogOnPage_ServerListStep", resourceCulture);
            }
        }
        
        public static string LogOnPage_ServersWithErrors {
            get {
                return ResourceManager.GetString("LogOnPage_ServersWithErrors", resourceCulture);
            }
        }
        
        public static string LogOnPage_SingleServerProgress {
            get {
                return ResourceManager.GetString("LogOnPage_SingleServerProgress", resourceCulture);
            }
        }
        
        public static string LogOnPage_SingleServerStep {
            get {
                return ResourceManager.GetString("LogOnPage_SingleServerStep", resourceCulture);
            }
        }
        
        public static string LogOnProgress_Description {
            get {
                return ResourceManager.GetString("LogOnProgress_Description", resourceCulture);
            }
        }
        
        public static string LogSearch {
            get {
                return ResourceManager.GetString("LogSearch", resourceCulture);
            }
        }
        
        public static string LogSearchControl_FilterAlarms {
            get {
                return ResourceManager.GetString("LogSearchControl_FilterAlarms", resourceCulture);
            }
        }
        
        public static string LogSearchControl_FilterAudits {
            get {
                return ResourceManager.GetString("LogSearchControl_FilterAudits", resourceCulture);
            }
        }
        
        public static string LogSearchControl_FilterEvents {
            get {
                return ResourceManager.GetString("LogSearchControl_FilterEvents", resourceCulture);
            }
        }
        
        public static string LogSearchControl_ServerSelection {
            get {
                return ResourceManager.GetString("LogSearchControl_ServerSelection", resourceCulture);
            }
        }
        
        public static string LogTab_TotalCount {
            get {
                return ResourceManager.GetString("LogTab_TotalCount", resourceCulture);
            }
        }
        
        public static string LogTabView_AcknowledgeAlarms {
            get {
                return ResourceManager.GetString("LogTabView_AcknowledgeAlarms", resourceCulture);
            }
        }
        
        public static string LogTabView_AcknowledgeSelectedAlarms {
            get {
                return ResourceManager.GetString("LogTabView_AcknowledgeSelectedAlarms", resourceCulture);
            }
        }
        
        public static string LogTabView_Category {
            get {
                return ResourceManager.GetString("LogTabView_Category", resourceCulture);
            }
        }
        
        public static string LogTabView_ClientProvidedDataTooltip {
            get {
                return ResourceManager.GetString("LogTabView_ClientProvidedDataTooltip", resourceCulture);
            }
        }
        
        public static string LogTabView_ClientProvidedUserDataTooltip {
            get {
                return ResourceManager.GetString("LogTabView_ClientProvidedUserDataTooltip", resourceCulture);
            }
        }
        
        public static string LogTabView_Computer {
            get {
                return ResourceManager.GetString("LogTabView_Computer", resourceCulture);
            }
        }
        
        public static string LogTabView_DefaultSearchText {
            get {
                return ResourceManager.GetString("LogTabView_DefaultSearchText", resourceCulture);
            }
        }
        
        public static string LogTabView_ExportLog {
            get {
                return ResourceManager.GetString("LogTabView_ExportLog", resourceCulture);
            }
        }
        
        public static string LogTabView_ExportLogTooltip {
            get {
                return ResourceManager.GetString("LogTabView_ExportLogTooltip", resourceCulture);
            }
        }
        
        public static string LogTabView_Filter {
            get {
                return ResourceManager.GetString("LogTabView_Filter", resourceCulture);
            }
        }
        
        public static string LogTabView_FilterSearch {
            get {
                return ResourceManager.GetString("LogTabView_FilterSearch", resourceCulture);
            }
        }
        
        public static string LogTabView_GoToRecordings {
            get {
                return ResourceManager.GetString("LogTabView_GoToRecordings", resourceCulture);
            }
        }
        
        public static string LogTabView_Message {
            get {
                return ResourceManager.GetString("LogTabView_Message", resourceCulture);
            }
        }
        
        public static string LogTabView_SearchInterval {
            get {
                return ResourceManager.GetString("LogTabView_SearchInterval", resourceCulture);
            }
        }
        
        public static string LogTabView_ShowAlarmProcedure {
            get {
                return ResourceManager.GetString("LogTabView_ShowAlarmProcedure", resourceCulture);
            }
        }
        
        public static string LogTabView_ShowAlarmProcedureForSelectedAlarm {
            get {
                return ResourceManager.GetString("LogTabView_ShowAlarmProcedureForSelectedAlarm", resourceCulture);
            }
        }
        
        public static string LogTabView_ShowHelpTopicForAlarm {
            get {
                return ResourceManager.GetString("LogTabView_ShowHelpTopicForAlarm", resourceCulture);
            }
        }
        
        public static string LogTabView_ShowLogDetails {
            get {
                return ResourceManager.GetString("LogTabView_ShowLogDetails", resourceCulture);
            }
        }
        
        public static string LogTabView_WindowUser {
            get {
                return ResourceManager.GetString("LogTabView_WindowUser", resourceCulture);
            }
        }
        
        public static string LongRunningJob_ManyClientJobsNotFinished {
            get {
                return ResourceManager.GetString("LongRunningJob_ManyClientJobsNotFinished", resourceCulture);
            }
        }
        
        public static string LongRunningJob_OneClientJobNotFinished {
            get {
                return ResourceManager.GetString("LongRunningJob_OneClientJobNotFinished", resourceCulture);
            }
        }
        
        public static string MacAddress {
            get {
                return ResourceManager.GetString("MacAddress", resourceCulture);
            }
        }
        
        public static string MacAddress_Colon {
            get {
                return ResourceManager.GetString("MacAddress_Colon", resourceCulture);
            }
        }
        
        public static string MainMenuView_DisplayMainMenu {
            get {
                return ResourceManager.GetString("MainMenuView_DisplayMainMenu", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_ACSHelp_Pro {
            get {
                return ResourceManager.GetString("MainMenuViewModel_ACSHelp_Pro", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_Actions {
            get {
                return ResourceManager.GetString("MainMenuViewModel_Actions", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_AssetList {
            get {
                return ResourceManager.GetString("MainMenuViewModel_AssetList", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_ClientConfigurationSheet {
            get {
                return ResourceManager.GetString("MainMenuViewModel_ClientConfigurationSheet", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_ConnectionFileSettings {
            get {
                return ResourceManager.GetString("MainMenuViewModel_ConnectionFileSettings", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_ConnectionsStatus {
            get {
                return ResourceManager.GetString("MainMenuViewModel_ConnectionsStatus", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_Exit {
            get {
                return ResourceManager.GetString("MainMenuViewModel_Exit", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_Help {
            get {
                return ResourceManager.GetString("MainMenuViewModel_Help", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_InstallationVerifier {
            get {
                return ResourceManager.GetString("MainMenuViewModel_InstallationVerifier", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_IOMonitoring {
            get {
                return ResourceManager.GetString("MainMenuViewModel_IOMonitoring", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_NewConnection {
            get {
                return ResourceManager.GetString("MainMenuViewModel_NewConnection", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_OnlineSupport {
            get {
                return ResourceManager.GetString("MainMenuViewModel_OnlineSupport", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_Other {
            get {
                return ResourceManager.GetString("MainMenuViewModel_Other", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_RecordManually {
            get {
                return ResourceManager.GetString("MainMenuViewModel_RecordManually", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_ServerConfigurationSheet {
            get {
                return ResourceManager.GetString("MainMenuViewModel_ServerConfigurationSheet", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_ServerLists {
            get {
                return ResourceManager.GetString("MainMenuViewModel_ServerLists", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_Servers {
            get {
                return ResourceManager.GetString("MainMenuViewModel_Servers", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_StatusOfTelvonexServices {
            get {
                return ResourceManager.GetString("MainMenuViewModel_StatusOfTelvonexServices", resourceCulture);
            }
        }
        
        public static string MainMenuViewModel_SystemReport {
            get {
                return ResourceManager.GetString("MainMenuViewModel_SystemReport", resourceCulture);
            }
        }
        
        public static string Manage_connected_services {
            get {
                return ResourceManager.GetString("Manage_connected_services", resourceCulture);
            }
        }
        
        public static string Manage_licenses {
            get {
                return ResourceManager.GetString("Manage_licenses", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Devices_ExpiredTrial {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Devices_ExpiredTrial", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Devices_Licensed {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Devices_Licensed", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Devices_Trial {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Devices_Trial", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Plural {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Plural", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Singular {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Singular", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Plural {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Plural", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Singular {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Singular", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Register_Nvr_Help_Text {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Register_Nvr_Help_Text", resourceCulture);
            }
        }
        
        public static string ManageLicenseDialogViewModel_Register_Upgrade_Help_Text {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Register_Upgrade_Help_Text", resourceCulture);
            }
        }

        public static string ManageLicenseDialogViewModel_Total_Number_Of_Devices {
            get {
                return ResourceManager.GetString("ManageLicenseDialogViewModel_Total_Number_Of_Devices", resourceCulture);
            }
        }
        
        public static string Management {
            get {
                return ResourceManager.GetString("Management", resourceCulture);
            }
        }
        
        public static string Manual {
            get {
                return ResourceManager.GetString("Manual", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_AddressSearch_AddressLimitExceeded {
            get {
                return ResourceManager.GetString("ManualDiscovery_AddressSearch_AddressLimitExceeded", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_AddressSearch_Tooltip {
            get {
                return ResourceManager.GetString("ManualDiscovery_AddressSearch_Tooltip", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_IpRange_AddressLimitExceeded {
            get {
                return ResourceManager.GetString("ManualDiscovery_IpRange_AddressLimitExceeded", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_IpRange_FoundNothing {
            get {
                return ResourceManager.GetString("ManualDiscovery_IpRange_FoundNothing", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_IpRange_InputFieldLabel {
            get {
                return ResourceManager.GetString("ManualDiscovery_IpRange_InputFieldLabel", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_IpRange_MainLabel {
            get {
                return ResourceManager.GetString("ManualDiscovery_IpRange_MainLabel", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_IpRange_ManyAddressesWarning {
            get {
                return ResourceManager.GetString("ManualDiscovery_IpRange_ManyAddressesWarning", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_IpRange_SearchFailed {
            get {
                return ResourceManager.GetString("ManualDiscovery_IpRange_SearchFailed", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_IpRange_Tooltip {
            get {
                return ResourceManager.GetString("ManualDiscovery_IpRange_Tooltip", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_PortRange_InputFieldLabel {
            get {
                return ResourceManager.GetString("ManualDiscovery_PortRange_InputFieldLabel", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_PortRange_Tooltip {
            get {
                return ResourceManager.GetString("ManualDiscovery_PortRange_Tooltip", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_SearchInProgress {
            get {
                return ResourceManager.GetString("ManualDiscovery_SearchInProgress", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_SingleAddressSearch_MainLabel {
            get {
                return ResourceManager.GetString("ManualDiscovery_SingleAddressSearch_MainLabel", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_Stream_Failed_UnsupportedAudioCodec {
            get {
                return ResourceManager.GetString("ManualDiscovery_Stream_Failed_UnsupportedAudioCodec", resourceCulture);
            }
        }
        
        public static string ManualDiscovery_Stream_Failed_UnsupportedVideoCodec {
            get {
                return ResourceManager.GetString("ManualDiscovery_Stream_Failed_UnsupportedVideoCodec", resourceCulture);
            }
        }
    }
}
