namespace Client.Properties {
    
    
    public partial class Resources {
        
        public static string InstallationVerifier_State_Passed {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Passed", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Pending {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Pending", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Preparing {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Preparing", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Ready {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Ready", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Report {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Report", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_State_Running {
            get {
                return ResourceManager.GetString("InstallationVerifier_State_Running", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Step_CleanUp {
            get {
                return ResourceManager.GetString("InstallationVerifier_Step_CleanUp", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Step_CreateReport {
            get {
                return ResourceManager.GetString("InstallationVerifier_Step_CreateReport", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Step_Initialize {
            get {
                return ResourceManager.GetString("InstallationVerifier_Step_Initialize", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Step_Prepare {
            get {
                return ResourceManager.GetString("InstallationVerifier_Step_Prepare", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Step_StressTest {
            get {
                return ResourceManager.GetString("InstallationVerifier_Step_StressTest", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Step_TestLowLightConditions {
            get {
                return ResourceManager.GetString("InstallationVerifier_Step_TestLowLightConditions", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_Step_TestNormalConditions {
            get {
                return ResourceManager.GetString("InstallationVerifier_Step_TestNormalConditions", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_TestCompletedText_Canceled {
            get {
                return ResourceManager.GetString("InstallationVerifier_TestCompletedText_Canceled", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_TestCompletedText_Fail {
            get {
                return ResourceManager.GetString("InstallationVerifier_TestCompletedText_Fail", resourceCulture);
            }
        }
        
        public static string InstallationVerifier_TestCompletedText_Pass {
            get {
                return ResourceManager.GetString("InstallationVerifier_TestCompletedText_Pass", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_DevicesInTestWarning {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_DevicesInTestWarning", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_GatheringInformation {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_GatheringInformation", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_InstallationVerifier {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_InstallationVerifier", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_InstallationVerifierInformation {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_InstallationVerifierInformation", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_NoSupportedDevicesAddedWarning {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_NoSupportedDevicesAddedWarning", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_Progress {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_Progress", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_SaveReport {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_SaveReport", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_Step {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_Step", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialog_ViewReport {
            get {
                return ResourceManager.GetString("InstallationVerifierDialog_ViewReport", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialogViewModel_TelvonexInstallationVerifier {
            get {
                return ResourceManager.GetString("InstallationVerifierDialogViewModel_TelvonexInstallationVerifier", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialogViewModel_CloseWarning {
            get {
                return ResourceManager.GetString("InstallationVerifierDialogViewModel_CloseWarning", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialogViewModel_SaveReport_Title {
            get {
                return ResourceManager.GetString("InstallationVerifierDialogViewModel_SaveReport_Title", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialogViewModel_TestLastRun {
            get {
                return ResourceManager.GetString("InstallationVerifierDialogViewModel_TestLastRun", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialogViewModel_TestStartedRun {
            get {
                return ResourceManager.GetString("InstallationVerifierDialogViewModel_TestStartedRun", resourceCulture);
            }
        }
        
        public static string InstallationVerifierDialogViewModel_WarningTitle {
            get {
                return ResourceManager.GetString("InstallationVerifierDialogViewModel_WarningTitle", resourceCulture);
            }
        }
        
        public static string Instant_replay {
            get {
                return ResourceManager.GetString("Instant_replay", resourceCulture);
            }
        }
        
        public static string InstantReplay_Duration {
            get {
                return ResourceManager.GetString("InstantReplay_Duration", resourceCulture);
            }
        }
        
        public static string InUse {
            get {
                return ResourceManager.GetString("InUse", resourceCulture);
            }
        }
        
        public static string InvalidCamera {
            get {
                return ResourceManager.GetString("InvalidCamera", resourceCulture);
            }
        }
        
        public static string InvalidCameraResultsControl_Result {
            get {
                return ResourceManager.GetString("InvalidCameraResultsControl_Result", resourceCulture);
            }
        }
        
        public static string InvalidCertificateDialog_ErrorCode {
            get {
                return ResourceManager.GetString("InvalidCertificateDialog_ErrorCode", resourceCulture);
            }
        }
        
        public static string InvalidCertificateDialog_InvalidCertificate {
            get {
                return ResourceManager.GetString("InvalidCertificateDialog_InvalidCertificate", resourceCulture);
            }
        }
        
        public static string InvalidCertificateDialog_ProceedAnyway {
            get {
                return ResourceManager.GetString("InvalidCertificateDialog_ProceedAnyway", resourceCulture);
            }
        }
        
        public static string InvalidCertificateDialog_ShowCertificate {
            get {
                return ResourceManager.GetString("InvalidCertificateDialog_ShowCertificate", resourceCulture);
            }
        }
        
        public static string InvalidCertificateDialog_SourcePage {
            get {
                return ResourceManager.GetString("InvalidCertificateDialog_SourcePage", resourceCulture);
            }
        }
        
        public static string InvalidCertificateWarning {
            get {
                return ResourceManager.GetString("InvalidCertificateWarning", resourceCulture);
            }
        }
        
        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }
        
        public static string InvalidCredentials_Detailed {
            get {
                return ResourceManager.GetString("InvalidCredentials_Detailed", resourceCulture);
            }
        }
        
        public static string InvalidDevicesDialog_IncompatiblePasswordPolicy {
            get {
                return ResourceManager.GetString("InvalidDevicesDialog_IncompatiblePasswordPolicy", resourceCulture);
            }
        }
        
        public static string InvalidDevicesDialog_InvalidDevices {
            get {
                return ResourceManager.GetString("InvalidDevicesDialog_InvalidDevices", resourceCulture);
            }
        }
        
        public static string InvalidDevicesDialog_IsAllowedToProceed {
            get {
                return ResourceManager.GetString("InvalidDevicesDialog_IsAllowedToProceed", resourceCulture);
            }
        }
        
        public static string InvalidDevicesDialog_IsNotAllowedToProceed {
            get {
                return ResourceManager.GetString("InvalidDevicesDialog_IsNotAllowedToProceed", resourceCulture);
            }
        }
        
        public static string InvalidOtherDeviceResultsControl_Result {
            get {
                return ResourceManager.GetString("InvalidOtherDeviceResultsControl_Result", resourceCulture);
            }
        }
        
        public static string InvalidResultsDialog_CameasNotInstalled {
            get {
                return ResourceManager.GetString("InvalidResultsDialog_CameasNotInstalled", resourceCulture);
            }
        }
        
        public static string InvalidResultsDialog_CamerasFailedToInstall {
            get {
                return ResourceManager.GetString("InvalidResultsDialog_CamerasFailedToInstall", resourceCulture);
            }
        }
        
        public static string InvalidResultsDialog_Result {
            get {
                return ResourceManager.GetString("InvalidResultsDialog_Result", resourceCulture);
            }
        }
        
        public static string InvalidResultsDialog_SomethingWentWrong {
            get {
                return ResourceManager.GetString("InvalidResultsDialog_SomethingWentWrong", resourceCulture);
            }
        }
        
        public static string IOAction_Description_MissingInformation {
            get {
                return ResourceManager.GetString("IOAction_Description_MissingInformation", resourceCulture);
            }
        }
        
        public static string IOAction_Description_NoPulse {
            get {
                return ResourceManager.GetString("IOAction_Description_NoPulse", resourceCulture);
            }
        }
        
        public static string IOAction_Description_Pulse {
            get {
                return ResourceManager.GetString("IOAction_Description_Pulse", resourceCulture);
            }
        }
        
        public static string IOAction_Description_Pulse_Event {
            get {
                return ResourceManager.GetString("IOAction_Description_Pulse_Event", resourceCulture);
            }
        }
        
        public static string IOAction_NoPortsDefined {
            get {
                return ResourceManager.GetString("IOAction_NoPortsDefined", resourceCulture);
            }
        }
        
        public static string IOActionDialog_CreateTitle {
            get {
                return ResourceManager.GetString("IOActionDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string IOActionDialog_EditTitle {
            get {
                return ResourceManager.GetString("IOActionDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string IOActionDialog_EventPulse {
            get {
                return ResourceManager.GetString("IOActionDialog_EventPulse", resourceCulture);
            }
        }
        
        public static string IOActionDialog_For {
            get {
                return ResourceManager.GetString("IOActionDialog_For", resourceCulture);
            }
        }
        
        public static string IOActionDialog_OutputPort {
            get {
                return ResourceManager.GetString("IOActionDialog_OutputPort", resourceCulture);
            }
        }
        
        public static string IOActionDialog_PortAndNewState {
            get {
                return ResourceManager.GetString("IOActionDialog_PortAndNewState", resourceCulture);
            }
        }
        
        public static string IOActionDialog_Pulse {
            get {
                return ResourceManager.GetString("IOActionDialog_Pulse", resourceCulture);
            }
        }
        
        public static string IOActionDialog_Seconds {
            get {
                return ResourceManager.GetString("IOActionDialog_Seconds", resourceCulture);
            }
        }
        
        public static string IOActionDialog_StateOnAction {
            get {
                return ResourceManager.GetString("IOActionDialog_StateOnAction", resourceCulture);
            }
        }
        
        public static string IOMonitoringDialog_ChangeState {
            get {
                return ResourceManager.GetString("IOMonitoringDialog_ChangeState", resourceCulture);
            }
        }
        
        public static string IOMonitoringDialog_IOMonitoring {
            get {
                return ResourceManager.GetString("IOMonitoringDialog_IOMonitoring", resourceCulture);
            }
        }
        
        public static string IOMonitoringDialog_IOPorts {
            get {
                return ResourceManager.GetString("IOMonitoringDialog_IOPorts", resourceCulture);
            }
        }
        
        public static string IOMonitoringDialog_State {
            get {
                return ResourceManager.GetString("IOMonitoringDialog_State", resourceCulture);
            }
        }
        
        public static string IOPath_FolderDoesNotExist {
            get {
                return ResourceManager.GetString("IOPath_FolderDoesNotExist", resourceCulture);
            }
        }
        
        public static string IOPath_InvalidPath {
            get {
                return ResourceManager.GetString("IOPath_InvalidPath", resourceCulture);
            }
        }
        
        public static string IOPath_NoAccess {
            get {
                return ResourceManager.GetString("IOPath_NoAccess", resourceCulture);
            }
        }
        
        public static string IOPath_PathIsReadOnly {
            get {
                return ResourceManager.GetString("IOPath_PathIsReadOnly", resourceCulture);
            }
        }
        
        public static string IOPortDialog_ActiveState {
            get {
                return ResourceManager.GetString("IOPortDialog_ActiveState", resourceCulture);
            }
        }
        
        public static string IOPortDialog_AddTitle {
            get {
                return ResourceManager.GetString("IOPortDialog_AddTitle", resourceCulture);
            }
        }
        
        public static string IOPortDialog_EditTitle {
            get {
                return ResourceManager.GetString("IOPortDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string IOPortDialog_InactiveState {
            get {
                return ResourceManager.GetString("IOPortDialog_InactiveState", resourceCulture);
            }
        }
        
        public static string IOPortDialog_InitialState {
            get {
                return ResourceManager.GetString("IOPortDialog_InitialState", resourceCulture);
            }
        }
        
        public static string IOPortDialog_Names {
            get {
                return ResourceManager.GetString("IOPortDialog_Names", resourceCulture);
            }
        }
        
        public static string IOPortDialog_OnStartupSetTo {
            get {
                return ResourceManager.GetString("IOPortDialog_OnStartupSetTo", resourceCulture);
            }
        }
        
        public static string IOPortDialog_PortInfo {
            get {
                return ResourceManager.GetString("IOPortDialog_PortInfo", resourceCulture);
            }
        }
        
        public static string IOPortDialog_State {
            get {
                return ResourceManager.GetString("IOPortDialog_State", resourceCulture);
            }
        }
        
        public static string IOPortDialog_Type {
            get {
                return ResourceManager.GetString("IOPortDialog_Type", resourceCulture);
            }
        }
        
        public static string IOPorts_Device_AddressPort {
            get {
                return ResourceManager.GetString("IOPorts_Device_AddressPort", resourceCulture);
            }
        }
        
        public static string IOPorts_ElaborateDescription {
            get {
                return ResourceManager.GetString("IOPorts_ElaborateDescription", resourceCulture);
            }
        }
        
        public static string IOPorts_Failed_GetAll {
            get {
                return ResourceManager.GetString("IOPorts_Failed_GetAll", resourceCulture);
            }
        }
        
        public static string IOPorts_Failed_Remove {
            get {
                return ResourceManager.GetString("IOPorts_Failed_Remove", resourceCulture);
            }
        }
        
        public static string IOPorts_Failed_SetState {
            get {
                return ResourceManager.GetString("IOPorts_Failed_SetState", resourceCulture);
            }
        }
        
        public static string IOPorts_Failed_Update {
            get {
                return ResourceManager.GetString("IOPorts_Failed_Update", resourceCulture);
            }
        }
        
        public static string IOPorts_GetAll {
            get {
                return ResourceManager.GetString("IOPorts_GetAll", resourceCulture);
            }
        }
        
        public static string IOPorts_ReloadIoPorts {
            get {
                return ResourceManager.GetString("IOPorts_ReloadIoPorts", resourceCulture);
            }
        }
        
        public static string IOPorts_ReloadIoPorts_Title {
            get {
                return ResourceManager.GetString("IOPorts_ReloadIoPorts_Title", resourceCulture);
            }
        }
        
        public static string IOPorts_Remove {
            get {
                return ResourceManager.GetString("IOPorts_Remove", resourceCulture);
            }
        }
        
        public static string IOPorts_SetState {
            get {
                return ResourceManager.GetString("IOPorts_SetState", resourceCulture);
            }
        }
        
        public static string IOPorts_State_Active {
            get {
                return ResourceManager.GetString("IOPorts_State_Active", resourceCulture);
            }
        }
        
        public static string IOPorts_State_Changing {
            get {
                return ResourceManager.GetString("IOPorts_State_Changing", resourceCulture);
            }
        }
        
        public static string IOPorts_State_Inactive {
            get {
                return ResourceManager.GetString("IOPorts_State_Inactive", resourceCulture);
            }
        }
        
        public static string IOPorts_State_Unknown {
            get {
                return ResourceManager.GetString("IOPorts_State_Unknown", resourceCulture);
            }
        }
        
        public static string IOPorts_Title {
            get {
                return ResourceManager.GetString("IOPorts_Title", resourceCulture);
            }
        }
        
        public static string IOPorts_Type_Input {
            get {
                return ResourceManager.GetString("IOPorts_Type_Input", resourceCulture);
            }
        }
        
        public static string IOPorts_Type_Output {
            get {
                return ResourceManager.GetString("IOPorts_Type_Output", resourceCulture);
            }
        }
        
        public static string IOPorts_TypeNumber {
            get {
                return ResourceManager.GetString("IOPorts_TypeNumber", resourceCulture);
            }
        }
        
        public static string IOPorts_Update {
            get {
                return ResourceManager.GetString("IOPorts_Update", resourceCulture);
            }
        }
        
        public static string IOPortsView_ActiveState {
            get {
                return ResourceManager.GetString("IOPortsView_ActiveState", resourceCulture);
            }
        }
        
        public static string IOPortsView_AvailableIOPorts {
            get {
                return ResourceManager.GetString("IOPortsView_AvailableIOPorts", resourceCulture);
            }
        }
        
        public static string IOPortsView_Edit {
            get {
                return ResourceManager.GetString("IOPortsView_Edit", resourceCulture);
            }
        }
        
        public static string IOPortsView_InactiveState {
            get {
                return ResourceManager.GetString("IOPortsView_InactiveState", resourceCulture);
            }
        }
        
        public static string IOPortsView_ReloadIOPorts {
            get {
                return ResourceManager.GetString("IOPortsView_ReloadIOPorts", resourceCulture);
            }
        }
        
        public static string IOSettingsDialog_Title {
            get {
                return ResourceManager.GetString("IOSettingsDialog_Title", resourceCulture);
            }
        }
        
        public static string IOTrigger_Description {
            get {
                return ResourceManager.GetString("IOTrigger_Description", resourceCulture);
            }
        }
        
        public static string IOTrigger_Description_MissingInformation {
            get {
                return ResourceManager.GetString("IOTrigger_Description_MissingInformation", resourceCulture);
            }
        }
        
        public static string IOTrigger_NoPortsDefined {
            get {
                return ResourceManager.GetString("IOTrigger_NoPortsDefined", resourceCulture);
            }
        }
        
        public static string IOTriggerDialog_CreateTitle {
            get {
                return ResourceManager.GetString("IOTriggerDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string IOTriggerDialog_EditTitle {
            get {
                return ResourceManager.GetString("IOTriggerDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string IOTriggerDialog_IOPort {
            get {
                return ResourceManager.GetString("IOTriggerDialog_IOPort", resourceCulture);
            }
        }
        
        public static string IOTriggerDialog_Seconds {
            get {
                return ResourceManager.GetString("IOTriggerDialog_Seconds", resourceCulture);
            }
        }
        
        public static string IOTriggerDialog_TriggerPeriod {
            get {
                return ResourceManager.GetString("IOTriggerDialog_TriggerPeriod", resourceCulture);
            }
        }
        
        public static string IOTriggerDialog_TriggerPortAndState {
            get {
                return ResourceManager.GetString("IOTriggerDialog_TriggerPortAndState", resourceCulture);
            }
        }
        
        public static string IOTriggerDialog_TriggerState {
            get {
                return ResourceManager.GetString("IOTriggerDialog_TriggerState", resourceCulture);
            }
        }
        
        public static string IPAddressesOrEmptyValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("IPAddressesOrEmptyValidationRule_ErrorMessage", resourceCulture);
            }
        }
        
        public static string IPRangeValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("IPRangeValidationRule_ErrorMessage", resourceCulture);
            }
        }
        
        public static string JobResultDetails_CanceledExports {
            get {
                return ResourceManager.GetString("JobResultDetails_CanceledExports", resourceCulture);
            }
        }
        
        public static string JobResultDetails_CreateIncidentReportFailed {
            get {
                return ResourceManager.GetString("JobResultDetails_CreateIncidentReportFailed", resourceCulture);
            }
        }
        
        public static string JobResultDetails_ExportIncidentIsDisabled {
            get {
                return ResourceManager.GetString("JobResultDetails_ExportIncidentIsDisabled", resourceCulture);
            }
        }
        
        public static string JobResultDetails_FailedExports {
            get {
                return ResourceManager.GetString("JobResultDetails_FailedExports", resourceCulture);
            }
        }
        
        public static string JobResultDetails_IncidentResultMessage {
            get {
                return ResourceManager.GetString("JobResultDetails_IncidentResultMessage", resourceCulture);
            }
        }
        
        public static string JobResultDetails_SuccessfulRecordingExports {
            get {
                return ResourceManager.GetString("JobResultDetails_SuccessfulRecordingExports", resourceCulture);
            }
        }
        
        public static string JobResultDetails_SuccessfulSnapshotExports {
            get {
                return ResourceManager.GetString("JobResultDetails_SuccessfulSnapshotExports", resourceCulture);
            }
        }
        
        public static string JobResultDetails_UnknownCamera {
            get {
                return ResourceManager.GetString("JobResultDetails_UnknownCamera", resourceCulture);
            }
        }
        
        public static string JobsViewModel_Retrying {
            get {
                return ResourceManager.GetString("JobsViewModel_Retrying", resourceCulture);
            }
        }
        
        public static string JobTabView_MessageColumn {
            get {
                return ResourceManager.GetString("JobTabView_MessageColumn", resourceCulture);
            }
        }
        
        public static string JobTabView_OwnerColumn {
            get {
                return ResourceManager.GetString("JobTabView_OwnerColumn", resourceCulture);
            }
        }
        
        public static string JobTabView_ProgressColumn {
            get {
                return ResourceManager.GetString("JobTabView_ProgressColumn", resourceCulture);
            }
        }
        
        public static string JobTabView_StartColumn {
            get {
                return ResourceManager.GetString("JobTabView_StartColumn", resourceCulture);
            }
        }
        
        public static string JobTabViewModel_Canceling {
            get {
                return ResourceManager.GetString("JobTabViewModel_Canceling", resourceCulture);
            }
        }
        
        public static string KeepControlBoardFunctionality {
            get {
                return ResourceManager.GetString("KeepControlBoardFunctionality", resourceCulture);
            }
        }
        
        public static string KeepCurrentValue {
            get {
                return ResourceManager.GetString("KeepCurrentValue", resourceCulture);
            }
        }
        
        public static string KeepStateToolTip {
            get {
                return ResourceManager.GetString("KeepStateToolTip", resourceCulture);
            }
        }
        
        public static string Latest {
            get {
                return ResourceManager.GetString("Latest", resourceCulture);
            }
        }
        
        public static string leading_or_trailing_spaces_error {
            get {
                return ResourceManager.GetString("leading_or_trailing_spaces_error", resourceCulture);
            }
        }
        
        public static string License_DaysUntilExpiration {
            get {
                return ResourceManager.GetString("License_DaysUntilExpiration", resourceCulture);
            }
        }
        
        public static string License_DayUntilExpiration {
            get {
                return ResourceManager.GetString("License_DayUntilExpiration", resourceCulture);
            }
        }
        
        public static string License_Disconnected {
            get {
                return ResourceManager.GetString("License_Disconnected", resourceCulture);
            }
        }
        
        public static string License_Grace {
            get {
                return ResourceManager.GetString("License_Grace", resourceCulture);
            }
        }
        
        public static string License_HoursUntilExpiration {
            get {
                return ResourceManager.GetString("License_HoursUntilExpiration", resourceCulture);
            }
        }
        
        public static string License_HourUntilExpiration {
            get {
                return ResourceManager.GetString("License_HourUntilExpiration", resourceCulture);
            }
        }
        
        public static string License_Licensed {
            get {
                return ResourceManager.GetString("License_Licensed", resourceCulture);
            }
        }
        
        public static string License_Management {
            get {
                return ResourceManager.GetString("License_Management", resourceCulture);
            }
        }
        
        public static string License_Management_Toggle_Switch_Tooltip_info {
            get {
                return ResourceManager.GetString("License_Management_Toggle_Switch_Tooltip_info", resourceCulture);
            }
        }
        
        public static string License_Resync {
            get {
                return ResourceManager.GetString("License_Resync", resourceCulture);
            }
        }
        
        public static string License_ResyncGrace {
            get {
                return ResourceManager.GetString("License_ResyncGrace", resourceCulture);
            }
        }
        
        public static string License_Since {
            get {
                return ResourceManager.GetString("License_Since", resourceCulture);
            }
        }
        
        public static string License_Trial {
            get {
                return ResourceManager.GetString("License_Trial", resourceCulture);
            }
        }
        
        public static string License_Unlicensed {
            get {
                return ResourceManager.GetString("License_Unlicensed", resourceCulture);
            }
        }
        
        public static string License_UnlicensedFrom {
            get {
                return ResourceManager.GetString("License_UnlicensedFrom", resourceCulture);
            }
        }
        
        public static string License_Until {
            get {
                return ResourceManager.GetString("License_Until", resourceCulture);
            }
        }
        
        public static string LicenseDeviceStatusViewModel_Title {
            get {
                return ResourceManager.GetString("LicenseDeviceStatusViewModel_Title", resourceCulture);
            }
        }
        
        public static string LicenseKeys {
            get {
                return ResourceManager.GetString("LicenseKeys", resourceCulture);
            }
        }
        
        public static string LicenseKeysView_BlockedByTelvonexSupport {
            get {
                return ResourceManager.GetString("LicenseKeysView_BlockedByTelvonexSupport", resourceCulture);
            }
        }
        
        public static string LicenseKeysView_LicenseKey {
            get {
                return ResourceManager.GetString("LicenseKeysView_LicenseKey", resourceCulture);
            }
        }
        
        public static string LicenseKeysView_Licenses {
            get {
                return ResourceManager.GetString("LicenseKeysView_Licenses", resourceCulture);
            }
        }
        
        public static string LicenseKeysView_Total {
            get {
                return ResourceManager.GetString("LicenseKeysView_Total", resourceCulture);
            }
        }
        
        public static string LicenseKeysViewModel_Title {
            get {
                return ResourceManager.GetString("LicenseKeysViewModel_Title", resourceCulture);
            }
        }
        
        public static string LicenseManagementView_NoDevicesInstalled {
            get {
                return ResourceManager.GetString("LicenseManagementView_NoDevicesInstalled", resourceCulture);
            }
        }
        
        public static string LicenseManagementView_ViewLicensePurchaseRecommendation {
            get {
                return ResourceManager.GetString("LicenseManagementView_ViewLicensePurchaseRecommendation", resourceCulture);
            }
        }
        
        public static string LicenseSplash_Administrate_UnlicensedNow {
            get {
                return ResourceManager.GetString("LicenseSplash_Administrate_UnlicensedNow", resourceCulture);
            }
        }
        
        public static string LicenseSplash_Administrate_UnlicensedSoon {
            get {
                return ResourceManager.GetString("LicenseSplash_Administrate_UnlicensedSoon", resourceCulture);
            }
        }
        
        public static string LicenseSplash_AlreadyFullyLicensed {
            get {
                return ResourceManager.GetString("LicenseSplash_AlreadyFullyLicensed", resourceCulture);
            }
        }
        
        public static string LicenseSplash_ContactAdministrator_Pro {
            get {
                return ResourceManager.GetString("LicenseSplash_ContactAdministrator_Pro", resourceCulture);
            }
        }
        
        public static string LicenseSplash_ContactAdministrator_UnlicensedNow {
            get {
                return ResourceManager.GetString("LicenseSplash_ContactAdministrator_UnlicensedNow", resourceCulture);
            }
        }
        
        public static string LicenseSplash_ContactAdministrator_UnlicensedSoon {
            get {
                return ResourceManager.GetString("LicenseSplash_ContactAdministrator_UnlicensedSoon", resourceCulture);
            }
        }
        
        public static string LicenseSplash_LicenseAgreement {
            get {
                return ResourceManager.GetString("LicenseSplash_LicenseAgreement", resourceCulture);
            }
        }
        
        public static string LicenseSplash_LicenseLater {
            get {
                return ResourceManager.GetString("LicenseSplash_LicenseLater", resourceCulture);
            }
        }
        
        public static string LicenseSplash_LicenseNow {
            get {
                return ResourceManager.GetString("LicenseSplash_LicenseNow", resourceCulture);
            }
        }
        
        public static string LicenseSplash_RegisterLater {
            get {
                return ResourceManager.GetString("LicenseSplash_RegisterLater", resourceCulture);
            }
        }
        
        public static string LicenseSplash_RegisterNow {
            get {
                return ResourceManager.GetString("LicenseSplash_RegisterNow", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel__One_LicenseNeed {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel__One_LicenseNeed", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel__One_LicenseNeed_Server {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel__One_LicenseNeed_Server", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel__Several_LicenseNeed {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel__Several_LicenseNeed", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel__Several_LicenseNeed_Server {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel__Several_LicenseNeed_Server", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel_Register_OneDayLeft {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel_Register_OneDayLeft", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel_Register_SeveralDaysLeft {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel_Register_SeveralDaysLeft", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel_Register_TrialExpired {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel_Register_TrialExpired", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel_Upgrade_Register_OneDayLeft {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel_Upgrade_Register_OneDayLeft", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel_Upgrade_Register_SeveralDaysLeft {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel_Upgrade_Register_SeveralDaysLeft", resourceCulture);
            }
        }
        
        public static string LicenseSplashViewModel_Upgrade_Register_TrialExpired {
            get {
                return ResourceManager.GetString("LicenseSplashViewModel_Upgrade_Register_TrialExpired", resourceCulture);
            }
        }
        
        public static string LicenseStatusBarWarning {
            get {
                return ResourceManager.GetString("LicenseStatusBarWarning", resourceCulture);
            }
        }
        
        public static string LicenseStatusString_AllDevicesLicensed {
            get {
                return ResourceManager.GetString("LicenseStatusString_AllDevicesLicensed", resourceCulture);
            }
        }
        
        public static string LicenseStatusString_SystemRegistrationNeeded {
            get {
                return ResourceManager.GetString("LicenseStatusString_SystemRegistrationNeeded", resourceCulture);
            }
        }
        
        public static string LicenseStatusStringBuilder_LicenseNeedsStatusText_Plural {
            get {
                return ResourceManager.GetString("LicenseStatusStringBuilder_LicenseNeedsStatusText_Plural", resourceCulture);
            }
        }
    }
}
