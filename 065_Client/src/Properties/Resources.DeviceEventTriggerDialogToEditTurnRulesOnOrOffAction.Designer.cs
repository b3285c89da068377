namespace Client.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string DeviceEventTriggerDialog_ConfigureDeviceEventTrigger {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_ConfigureDeviceEventTrigger", resourceCulture);
            }
        }

        public static string DeviceEventTriggerDialog_Connecting {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_Connecting", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_CreateTitle {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_CreateTitle", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_Device {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_Device", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_EditTitle {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_EditTitle", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_Error {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_Error", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_Event {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_Event", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_Filters {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_Filters", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_Seconds {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_Seconds", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_SelectEvent {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_SelectEvent", resourceCulture);
            }
        }
        
        public static string DeviceEventTriggerDialog_TriggerPeriod {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_TriggerPeriod", resourceCulture);
            }
        }
        
        public static string DeviceHyperlink {
            get {
                return ResourceManager.GetString("DeviceHyperlink", resourceCulture);
            }
        }
        
        public static string DeviceLicenseStatus {
            get {
                return ResourceManager.GetString("DeviceLicenseStatus", resourceCulture);
            }
        }
        
        public static string DeviceListControl_DHCP {
            get {
                return ResourceManager.GetString("DeviceListControl_DHCP", resourceCulture);
            }
        }
        
        public static string DeviceListControl_Firmware {
            get {
                return ResourceManager.GetString("DeviceListControl_Firmware", resourceCulture);
            }
        }
        
        public static string DeviceListControl_Hostname {
            get {
                return ResourceManager.GetString("DeviceListControl_Hostname", resourceCulture);
            }
        }
        
        public static string DeviceListControl_HTTPS {
            get {
                return ResourceManager.GetString("DeviceListControl_HTTPS", resourceCulture);
            }
        }
        
        public static string DeviceListControl_HTTPS_Storagedevice_Manually_Trusted_Cert {
            get {
                return ResourceManager.GetString("DeviceListControl_HTTPS_Storagedevice_Manually_Trusted_Cert", resourceCulture);
            }
        }
        
        public static string DeviceListControl_IEEE {
            get {
                return ResourceManager.GetString("DeviceListControl_IEEE", resourceCulture);
            }
        }

        public static string DeviceListControl_ManuallyTrusted {
            get {
                return ResourceManager.GetString("DeviceListControl_ManuallyTrusted", resourceCulture);
            }
        }
        
        public static string DeviceListControl_Tags {
            get {
                return ResourceManager.GetString("DeviceListControl_Tags", resourceCulture);
            }
        }
        
        public static string DeviceListControl_UPnPFriendlyName {
            get {
                return ResourceManager.GetString("DeviceListControl_UPnPFriendlyName", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_AddUser {
            get {
                return ResourceManager.GetString("DeviceListControlResources_AddUser", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_AssignIpAddress {
            get {
                return ResourceManager.GetString("DeviceListControlResources_AssignIpAddress", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Certificates {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Certificates", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_CollectDeviceData {
            get {
                return ResourceManager.GetString("DeviceListControlResources_CollectDeviceData", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Configure {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Configure", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_ConfigureDevices {
            get {
                return ResourceManager.GetString("DeviceListControlResources_ConfigureDevices", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Connection {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Connection", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_CreateConfigurationFile {
            get {
                return ResourceManager.GetString("DeviceListControlResources_CreateConfigurationFile", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Disable {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Disable", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_EditCredentials {
            get {
                return ResourceManager.GetString("DeviceListControlResources_EditCredentials", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_EnableUpdate {
            get {
                return ResourceManager.GetString("DeviceListControlResources_EnableUpdate", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Https {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Https", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_IEEE {
            get {
                return ResourceManager.GetString("DeviceListControlResources_IEEE", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_InstallDeviceApplication {
            get {
                return ResourceManager.GetString("DeviceListControlResources_InstallDeviceApplication", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_ListUsers {
            get {
                return ResourceManager.GetString("DeviceListControlResources_ListUsers", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Reload {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Reload", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_RemoveUser {
            get {
                return ResourceManager.GetString("DeviceListControlResources_RemoveUser", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_ReplaceDevice {
            get {
                return ResourceManager.GetString("DeviceListControlResources_ReplaceDevice", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Restart {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Restart", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_RestoreToFactorySettings {
            get {
                return ResourceManager.GetString("DeviceListControlResources_RestoreToFactorySettings", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_Security {
            get {
                return ResourceManager.GetString("DeviceListControlResources_Security", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_SetPassword {
            get {
                return ResourceManager.GetString("DeviceListControlResources_SetPassword", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_TagDevices {
            get {
                return ResourceManager.GetString("DeviceListControlResources_TagDevices", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_UntagDevices {
            get {
                return ResourceManager.GetString("DeviceListControlResources_UntagDevices", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_UpgradeFirmware {
            get {
                return ResourceManager.GetString("DeviceListControlResources_UpgradeFirmware", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_UseHostname {
            get {
                return ResourceManager.GetString("DeviceListControlResources_UseHostname", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_UseIp {
            get {
                return ResourceManager.GetString("DeviceListControlResources_UseIp", resourceCulture);
            }
        }
        
        public static string DeviceListControlResources_UserManagement {
            get {
                return ResourceManager.GetString("DeviceListControlResources_UserManagement", resourceCulture);
            }
        }
        
        public static string DeviceManagement {
            get {
                return ResourceManager.GetString("DeviceManagement", resourceCulture);
            }
        }
        
        public static string DeviceManagement_Description {
            get {
                return ResourceManager.GetString("DeviceManagement_Description", resourceCulture);
            }
        }
        
        public static string DevicePassword_PasswordTooLong {
            get {
                return ResourceManager.GetString("DevicePassword_PasswordTooLong", resourceCulture);
            }
        }
        
        public static string DevicePassword_PasswordTooLong_Title {
            get {
                return ResourceManager.GetString("DevicePassword_PasswordTooLong_Title", resourceCulture);
            }
        }
        
        public static string DeviceReporting_Creating {
            get {
                return ResourceManager.GetString("DeviceReporting_Creating", resourceCulture);
            }
        }
        
        public static string DeviceReporting_DHCP {
            get {
                return ResourceManager.GetString("DeviceReporting_DHCP", resourceCulture);
            }
        }
        
        public static string DeviceReporting_Dot1XStatus {
            get {
                return ResourceManager.GetString("DeviceReporting_Dot1XStatus", resourceCulture);
            }
        }
        
        public static string DeviceReporting_Firmware {
            get {
                return ResourceManager.GetString("DeviceReporting_Firmware", resourceCulture);
            }
        }
        
        public static string DeviceReporting_HostName {
            get {
                return ResourceManager.GetString("DeviceReporting_HostName", resourceCulture);
            }
        }
        
        public static string DeviceReporting_HttpsStatus {
            get {
                return ResourceManager.GetString("DeviceReporting_HttpsStatus", resourceCulture);
            }
        }
        
        public static string DeviceReporting_Tags {
            get {
                return ResourceManager.GetString("DeviceReporting_Tags", resourceCulture);
            }
        }
        
        public static string DeviceReporting_UpnpName {
            get {
                return ResourceManager.GetString("DeviceReporting_UpnpName", resourceCulture);
            }
        }
        
        public static string Devices_Get {
            get {
                return ResourceManager.GetString("Devices_Get", resourceCulture);
            }
        }
        
        public static string Devices_Get_Failed {
            get {
                return ResourceManager.GetString("Devices_Get_Failed", resourceCulture);
            }
        }
        
        public static string Devices_Get_Title {
            get {
                return ResourceManager.GetString("Devices_Get_Title", resourceCulture);
            }
        }
        
        public static string Devices_GetPolicies {
            get {
                return ResourceManager.GetString("Devices_GetPolicies", resourceCulture);
            }
        }
        
        public static string Devices_GetPolicies_Failed {
            get {
                return ResourceManager.GetString("Devices_GetPolicies_Failed", resourceCulture);
            }
        }
        
        public static string Devices_SetRoot {
            get {
                return ResourceManager.GetString("Devices_SetRoot", resourceCulture);
            }
        }
        
        public static string Devices_SetRoot_Failed {
            get {
                return ResourceManager.GetString("Devices_SetRoot_Failed", resourceCulture);
            }
        }
        
        public static string Devices_SetRoot_Title {
            get {
                return ResourceManager.GetString("Devices_SetRoot_Title", resourceCulture);
            }
        }
        
        public static string Devices_Update {
            get {
                return ResourceManager.GetString("Devices_Update", resourceCulture);
            }
        }
        
        public static string Devices_Update_Failed {
            get {
                return ResourceManager.GetString("Devices_Update_Failed", resourceCulture);
            }
        }
        
        public static string Devices_Update_Title {
            get {
                return ResourceManager.GetString("Devices_Update_Title", resourceCulture);
            }
        }
        
        public static string DeviceStatus_EnterPassword {
            get {
                return ResourceManager.GetString("DeviceStatus_EnterPassword", resourceCulture);
            }
        }
        
        public static string DeviceStatus_EnterPasswordUnencrypted {
            get {
                return ResourceManager.GetString("DeviceStatus_EnterPasswordUnencrypted", resourceCulture);
            }
        }
        
        public static string DeviceStatus_HTTP_Unavailable {
            get {
                return ResourceManager.GetString("DeviceStatus_HTTP_Unavailable", resourceCulture);
            }
        }
        
        public static string DeviceStatus_HTTPS_Unavailable {
            get {
                return ResourceManager.GetString("DeviceStatus_HTTPS_Unavailable", resourceCulture);
            }
        }
        
        public static string DeviceStatus_NotConnectableOverSetHostname {
            get {
                return ResourceManager.GetString("DeviceStatus_NotConnectableOverSetHostname", resourceCulture);
            }
        }
        
        public static string DeviceStatus_Set_Password {
            get {
                return ResourceManager.GetString("DeviceStatus_Set_Password", resourceCulture);
            }
        }
        
        public static string DeviceStatus_SetTiltOrientation {
            get {
                return ResourceManager.GetString("DeviceStatus_SetTiltOrientation", resourceCulture);
            }
        }
        
        public static string DeviceTagsFlyout_Title {
            get {
                return ResourceManager.GetString("DeviceTagsFlyout_Title", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_Alarm {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_Alarm", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_ApplyErrorMessage {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_ApplyErrorMessage", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_ApplyMessage {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_ApplyMessage", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_CameraStationAsNtp_Pro {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_CameraStationAsNtp_Pro", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_DeviceUtcTime {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_DeviceUtcTime", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_EnableAlarms {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_EnableAlarms", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_EnableTimeSynchronization {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_EnableTimeSynchronization", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_NtpServers {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_NtpServers", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_NtpSource {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_NtpSource", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_NtpSourceLabel {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_NtpSourceLabel", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_OptOutAutomaticTimeZone {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_OptOutAutomaticTimeZone", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_OptOutAutomaticTimeZoneColumnHeader {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_OptOutAutomaticTimeZoneColumnHeader", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_PrimaryNtp {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_PrimaryNtp", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_SecondaryNtp {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_SecondaryNtp", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_ServerAddress {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_ServerAddress", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_ServerLabel {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_ServerLabel", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_ServerTimeOffset {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_ServerTimeOffset", resourceCulture);
            }
        }

        public static string DeviceTimeConfiguration_Subtitle {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_Subtitle", resourceCulture);
            }
        }

        public static string DeviceTimeConfiguration_Synced {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_Synced", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_TimeToNextSync {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_TimeToNextSync", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_Title {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_Title", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_TitleTooltip {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_TitleTooltip", resourceCulture);
            }
        }
        
        public static string DeviceTimeConfiguration_WindowsTimeService {
            get {
                return ResourceManager.GetString("DeviceTimeConfiguration_WindowsTimeService", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_BrividorDescription {
            get {
                return ResourceManager.GetString("DiagnosticsView_BrividorDescription", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_BrividorOpen {
            get {
                return ResourceManager.GetString("DiagnosticsView_BrividorOpen", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_BrividorTitle {
            get {
                return ResourceManager.GetString("DiagnosticsView_BrividorTitle", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_OnlineServicesTitle {
            get {
                return ResourceManager.GetString("DiagnosticsView_OnlineServicesTitle", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_OnlineServicesView {
            get {
                return ResourceManager.GetString("DiagnosticsView_OnlineServicesView", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_OpenTroubleshootingGuide {
            get {
                return ResourceManager.GetString("DiagnosticsView_OpenTroubleshootingGuide", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_RestartDescription {
            get {
                return ResourceManager.GetString("DiagnosticsView_RestartDescription", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_RestartRestart {
            get {
                return ResourceManager.GetString("DiagnosticsView_RestartRestart", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_RestartTitle {
            get {
                return ResourceManager.GetString("DiagnosticsView_RestartTitle", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_SystemReportClientConfigurationSheet {
            get {
                return ResourceManager.GetString("DiagnosticsView_SystemReportClientConfigurationSheet", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_SystemReportCreate {
            get {
                return ResourceManager.GetString("DiagnosticsView_SystemReportCreate", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_SystemReportDescription {
            get {
                return ResourceManager.GetString("DiagnosticsView_SystemReportDescription", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_SystemReportServerConfigurationSheet {
            get {
                return ResourceManager.GetString("DiagnosticsView_SystemReportServerConfigurationSheet", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_SystemReportTitle {
            get {
                return ResourceManager.GetString("DiagnosticsView_SystemReportTitle", resourceCulture);
            }
        }
        
        public static string DiagnosticsView_TroubleshootingTitle {
            get {
                return ResourceManager.GetString("DiagnosticsView_TroubleshootingTitle", resourceCulture);
            }
        }
        
        public static string DiagnosticsViewModel_FailedRestartingServer {
            get {
                return ResourceManager.GetString("DiagnosticsViewModel_FailedRestartingServer", resourceCulture);
            }
        }
        
        public static string DiagnosticsViewModel_RestartingServer {
            get {
                return ResourceManager.GetString("DiagnosticsViewModel_RestartingServer", resourceCulture);
            }
        }
        
        public static string DiagnosticsViewModel_RestartServerPrompt {
            get {
                return ResourceManager.GetString("DiagnosticsViewModel_RestartServerPrompt", resourceCulture);
            }
        }
        
        public static string DialogButton_Add {
            get {
                return ResourceManager.GetString("DialogButton_Add", resourceCulture);
            }
        }
        
        public static string DialogButton_Search {
            get {
                return ResourceManager.GetString("DialogButton_Search", resourceCulture);
            }
        }

        public static string DigitalPTZ {
            get {
                return ResourceManager.GetString("DigitalPTZ", resourceCulture);
            }
        }

        public static string DigitalSignature_PasswordsDontMatch {
            get {
                return ResourceManager.GetString("DigitalSignature_PasswordsDontMatch", resourceCulture);
            }
        }
        
        public static string DigitalSignatureDialog_ConfirmPassword {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_ConfirmPassword", resourceCulture);
            }
        }
        
        public static string DigitalSignatureDialog_DigitalSignature {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_DigitalSignature", resourceCulture);
            }
        }
        
        public static string DigitalSignatureDialog_DigitalSignaturePassword {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_DigitalSignaturePassword", resourceCulture);
            }
        }
        
        public static string DigitalSignatureDialog_DoNotUsePassword {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_DoNotUsePassword", resourceCulture);
            }
        }
        
        public static string DigitalSignatureDialog_UsePassword {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_UsePassword", resourceCulture);
            }
        }
        
        public static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        
        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        public static string DisconnectAllCommand_DisconnectingFromAllServers {
            get {
                return ResourceManager.GetString("DisconnectAllCommand_DisconnectingFromAllServers", resourceCulture);
            }
        }
        
        public static string DisconnectFromLastServer_MessageBox_Message {
            get {
                return ResourceManager.GetString("DisconnectFromLastServer_MessageBox_Message", resourceCulture);
            }
        }
        
        public static string DisconnectFromLastServer_MessageBox_Title {
            get {
                return ResourceManager.GetString("DisconnectFromLastServer_MessageBox_Title", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceViewModel_Communicating {
            get {
                return ResourceManager.GetString("DiscoveredDeviceViewModel_Communicating", resourceCulture);
            }
        }
        
        public static string DiscoveryViewModel_Add {
            get {
                return ResourceManager.GetString("DiscoveryViewModel_Add", resourceCulture);
            }
        }
        
        public static string DiscoveryViewModel_Add_Multiple {
            get {
                return ResourceManager.GetString("DiscoveryViewModel_Add_Multiple", resourceCulture);
            }
        }
        
        public static string Distance_colon {
            get {
                return ResourceManager.GetString("Distance_colon", resourceCulture);
            }
        }
        
        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        public static string DoNotShowThisAgainDialog_DontShowAgain {
            get {
                return ResourceManager.GetString("DoNotShowThisAgainDialog_DontShowAgain", resourceCulture);
            }
        }
        
        public static string DontShowAgainDialog_DefaultTitle_Pro {
            get {
                return ResourceManager.GetString("DontShowAgainDialog_DefaultTitle_Pro", resourceCulture);
            }
        }
        
        public static string Doors_Failed_Get {
            get {
                return ResourceManager.GetString("Doors_Failed_Get", resourceCulture);
            }
        }
        
        public static string Doors_Get {
            get {
                return ResourceManager.GetString("Doors_Get", resourceCulture);
            }
        }
        
        public static string DoProceedRemove {
            get {
                return ResourceManager.GetString("DoProceedRemove", resourceCulture);
            }
        }
        
        public static string Dot1XSettings_DisableProgress {
            get {
                return ResourceManager.GetString("Dot1XSettings_DisableProgress", resourceCulture);
            }
        }
        
        public static string Dot1XSettings_EnableProgress {
            get {
                return ResourceManager.GetString("Dot1XSettings_EnableProgress", resourceCulture);
            }
        }
        
        public static string Dot1XSettings_Title {
            get {
                return ResourceManager.GetString("Dot1XSettings_Title", resourceCulture);
            }
        }
        
        public static string DropAreaElement_DragAndDropToOpenMonitorWindow {
            get {
                return ResourceManager.GetString("DropAreaElement_DragAndDropToOpenMonitorWindow", resourceCulture);
            }
        }
        
        public static string DuplicateExternalDataSourceName {
            get {
                return ResourceManager.GetString("DuplicateExternalDataSourceName", resourceCulture);
            }
        }
        
        public static string DynamicHotspot {
            get {
                return ResourceManager.GetString("DynamicHotspot", resourceCulture);
            }
        }
        
        public static string DynamicHotspotCircularReferenceDescription {
            get {
                return ResourceManager.GetString("DynamicHotspotCircularReferenceDescription", resourceCulture);
            }
        }
        
        public static string DynamicHotspotCircularReferenceTitle {
            get {
                return ResourceManager.GetString("DynamicHotspotCircularReferenceTitle", resourceCulture);
            }
        }
        
        public static string DynamicHotspotContent {
            get {
                return ResourceManager.GetString("DynamicHotspotContent", resourceCulture);
            }
        }
        
        public static string DynamicHotspotDescription {
            get {
                return ResourceManager.GetString("DynamicHotspotDescription", resourceCulture);
            }
        }
        
        public static string DynamicHotspotFullDescription {
            get {
                return ResourceManager.GetString("DynamicHotspotFullDescription", resourceCulture);
            }
        }
        
        public static string DynamicHotspotFullTitle {
            get {
                return ResourceManager.GetString("DynamicHotspotFullTitle", resourceCulture);
            }
        }
        
        public static string DynamicHotspotInitialInformation {
            get {
                return ResourceManager.GetString("DynamicHotspotInitialInformation", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string Edit_Acc_Dots {
            get {
                return ResourceManager.GetString("Edit_Acc_Dots", resourceCulture);
            }
        }
        
        public static string EditAction {
            get {
                return ResourceManager.GetString("EditAction", resourceCulture);
            }
        }
        
        public static string EditAnonymousClientData {
            get {
                return ResourceManager.GetString("EditAnonymousClientData", resourceCulture);
            }
        }
        
        public static string EditButtonConfiguration_ButtonLabel {
            get {
                return ResourceManager.GetString("EditButtonConfiguration_ButtonLabel", resourceCulture);
            }
        }
        
        public static string EditButtonConfiguration_ToggleLabel {
            get {
                return ResourceManager.GetString("EditButtonConfiguration_ToggleLabel", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationControl_AddToCamera {
            get {
                return ResourceManager.GetString("EditButtonConfigurationControl_AddToCamera", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationControl_AddToMap {
            get {
                return ResourceManager.GetString("EditButtonConfigurationControl_AddToMap", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationControl_AddToMultipleCameras {
            get {
                return ResourceManager.GetString("EditButtonConfigurationControl_AddToMultipleCameras", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationControl_AddToMultipleMaps {
            get {
                return ResourceManager.GetString("EditButtonConfigurationControl_AddToMultipleMaps", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationControl_Arrange {
            get {
                return ResourceManager.GetString("EditButtonConfigurationControl_Arrange", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationControl_Tooltip {
            get {
                return ResourceManager.GetString("EditButtonConfigurationControl_Tooltip", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationControl_UntoggleLabel {
            get {
                return ResourceManager.GetString("EditButtonConfigurationControl_UntoggleLabel", resourceCulture);
            }
        }
        
        public static string EditButtonConfigurationDialog_EditActionButton {
            get {
                return ResourceManager.GetString("EditButtonConfigurationDialog_EditActionButton", resourceCulture);
            }
        }
        
        public static string EditCameraViewFrameDialog_CameraName {
            get {
                return ResourceManager.GetString("EditCameraViewFrameDialog_CameraName", resourceCulture);
            }
        }
        
        public static string EditConfigurationForDisabledCamera {
            get {
                return ResourceManager.GetString("EditConfigurationForDisabledCamera", resourceCulture);
            }
        }
        
        public static string EditConnectionDialog_ProgressTitle {
            get {
                return ResourceManager.GetString("EditConnectionDialog_ProgressTitle", resourceCulture);
            }
        }
        
        public static string EditConnectionDialog_Title {
            get {
                return ResourceManager.GetString("EditConnectionDialog_Title", resourceCulture);
            }
        }
        
        public static string EditConnectionDialog_WrongUsernameOrPassword {
            get {
                return ResourceManager.GetString("EditConnectionDialog_WrongUsernameOrPassword", resourceCulture);
            }
        }
        
        public static string EditDateRange {
            get {
                return ResourceManager.GetString("EditDateRange", resourceCulture);
            }
        }
        
        public static string EditEventCategory {
            get {
                return ResourceManager.GetString("EditEventCategory", resourceCulture);
            }
        }
        
        public static string EditEventDialog_Edit_Failed {
            get {
                return ResourceManager.GetString("EditEventDialog_Edit_Failed", resourceCulture);
            }
        }
        
        public static string EditEventDialog_EditEvent {
            get {
                return ResourceManager.GetString("EditEventDialog_EditEvent", resourceCulture);
            }
        }
        
        public static string EditEventDialog_When {
            get {
                return ResourceManager.GetString("EditEventDialog_When", resourceCulture);
            }
        }
        
        public static string EditExportNotesDialog_Notes {
            get {
                return ResourceManager.GetString("EditExportNotesDialog_Notes", resourceCulture);
            }
        }
        
        public static string EditExternalDataSource {
            get {
                return ResourceManager.GetString("EditExternalDataSource", resourceCulture);
            }
        }
        
        public static string EditNotesForSnapshot {
            get {
                return ResourceManager.GetString("EditNotesForSnapshot", resourceCulture);
            }
        }
        
        public static string EditOverrideSchedule {
            get {
                return ResourceManager.GetString("EditOverrideSchedule", resourceCulture);
            }
        }
        
        public static string EditTimeSlot {
            get {
                return ResourceManager.GetString("EditTimeSlot", resourceCulture);
            }
        }
        
        public static string EditTurnRulesOnOrOffAction {
            get {
                return ResourceManager.GetString("EditTurnRulesOnOrOffAction", resourceCulture);
            }
        }
    }
}
