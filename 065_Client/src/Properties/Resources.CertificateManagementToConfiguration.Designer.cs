namespace Client.Properties {
    using System;
    
    
    public partial class Resources {
        
                /// <summary>
        ///   Looks up a localized string similar to Organization (O):.
        /// </summary>
        public static string CertificateManagement_SubjectOrganization_Colon {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectOrganization_Colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Organization (O).
        /// </summary>
        public static string CertificateManagement_SubjectOrganization_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectOrganization_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Certificate.
        /// </summary>
        public static string CertificateManagement_Tooltip_Delete {
            get {
                return ResourceManager.GetString("CertificateManagement_Tooltip_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Certificate.
        /// </summary>
        public static string CertificateManagement_Tooltip_ExportCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Tooltip_ExportCA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate new self-signed certificate.
        /// </summary>
        public static string CertificateManagement_Tooltip_GenerateCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Tooltip_GenerateCA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import New Certificate.
        /// </summary>
        public static string CertificateManagement_Tooltip_ImportCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Tooltip_ImportCA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is the currently installed CA of this device.
        /// </summary>
        public static string CertificateManagement_Tooltip_InstalledCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Tooltip_InstalledCA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Details.
        /// </summary>
        public static string CertificateManagement_Tooltip_ViewDetails {
            get {
                return ResourceManager.GetString("CertificateManagement_Tooltip_ViewDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unspecified.
        /// </summary>
        public static string CertificateManagement_Unspecified {
            get {
                return ResourceManager.GetString("CertificateManagement_Unspecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must specify a number between 1 and 3650..
        /// </summary>
        public static string CertificateManagement_ValidationRuleMessage_NumberOfDays {
            get {
                return ResourceManager.GetString("CertificateManagement_ValidationRuleMessage_NumberOfDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid for (Days):.
        /// </summary>
        public static string CertificateManagement_ValidDays {
            get {
                return ResourceManager.GetString("CertificateManagement_ValidDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid to:.
        /// </summary>
        public static string CertificateManagement_ValidTo {
            get {
                return ResourceManager.GetString("CertificateManagement_ValidTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate details.
        /// </summary>
        public static string CertificateManagement_ViewCertificatesTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_ViewCertificatesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Untrusted Server Certificate.
        /// </summary>
        public static string CertificateManagement_ViewUntrustedCertificatesTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_ViewUntrustedCertificatesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Certificate.
        /// </summary>
        public static string CertificateMiscView_DeviceWarningInfo {
            get {
                return ResourceManager.GetString("CertificateMiscView_DeviceWarningInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notify me about all untrusted certificates.
        /// </summary>
        public static string CertificateMiscView_NumberOfDaysToWarn {
            get {
                return ResourceManager.GetString("CertificateMiscView_NumberOfDaysToWarn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Renew certificate.
        /// </summary>
        public static string CertificateMiscView_RenewCertificate_Title {
            get {
                return ResourceManager.GetString("CertificateMiscView_RenewCertificate_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate Settings - {0}.
        /// </summary>
        public static string CertificateSettings_MultiServer_Title {
            get {
                return ResourceManager.GetString("CertificateSettings_MultiServer_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate Settings.
        /// </summary>
        public static string CertificateSettings_Title {
            get {
                return ResourceManager.GetString("CertificateSettings_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of days must be between 1 and 1000.
        /// </summary>
        public static string CertificateSettings_ValidationRuleMessage_NumberOfDaysBeforeExpiration {
            get {
                return ResourceManager.GetString("CertificateSettings_ValidationRuleMessage_NumberOfDaysBeforeExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you are not sure the correct SAN is installed, contact your video system administrator..
        /// </summary>
        public static string CertificateValidationHelp_Footer {
            get {
                return ResourceManager.GetString("CertificateValidationHelp_Footer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deviating Subject Name.
        /// </summary>
        public static string CertificateValidationHelp_Information {
            get {
                return ResourceManager.GetString("CertificateValidationHelp_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name on the security certificate does not match DNS Name or IP address of server you are connecting to. Possible reasons are DNS name is not used or a wrong security certificate is installed.&lt;newline/&gt;&lt;newline/&gt;Continuing with this connection may not be as secure as originally configured..
        /// </summary>
        public static string CertificateValidationHelp_ServerCertificateHeader {
            get {
                return ResourceManager.GetString("CertificateValidationHelp_ServerCertificateHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Untrusted Servers Certificate.
        /// </summary>
        public static string CertificateValidationWarningDialogView_ConfirmServerConnectionHeader {
            get {
                return ResourceManager.GetString("CertificateValidationWarningDialogView_ConfirmServerConnectionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you are not sure the certificate is valid, stop this connection and contact your administrator. Continue with this connection at your own risk.&lt;newline/&gt;&lt;newline/&gt;Click &apos;Details&apos; to view the full certification..
        /// </summary>
        public static string CertificateWarning_Question {
            get {
                return ResourceManager.GetString("CertificateWarning_Question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VMS has detected an untrusted server certificate with the following issuer information:.
        /// </summary>
        public static string CertificateWarning_UntrustedServer {
            get {
                return ResourceManager.GetString("CertificateWarning_UntrustedServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Would you like to proceed with this connection?.
        /// </summary>
        public static string CertificateWarningNameMismatch_Question {
            get {
                return ResourceManager.GetString("CertificateWarningNameMismatch_Question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name on the security certificate does not match DNS Name or IP address of device installed. Possible reasons are that DNS name is not used or wrong security certificate is installed..&lt;newline/&gt; &lt;newline/&gt;Continuing with this connection may not be as secure as originally configured.. Device DN Name (SAN) is:{0}..
        /// </summary>
        public static string CertificateWarningNameMismatchMultipleSan_Question {
            get {
                return ResourceManager.GetString("CertificateWarningNameMismatchMultipleSan_Question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name on the security certificate does not match DNS Name or IP address of device installed. Possible reasons are that DNS name is not used or wrong security certificate is installed..&lt;newline/&gt; &lt;newline/&gt;Continuing with this connection may not be as secure as originally configured.. Device DN Name is {0}..
        /// </summary>
        public static string CertificateWarningNameMismatchSingleSan_Question {
            get {
                return ResourceManager.GetString("CertificateWarningNameMismatchSingleSan_Question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  for {0}..
        /// </summary>
        public static string CheckForNewFirmwareCommand_FirmwareList_Message {
            get {
                return ResourceManager.GetString("CheckForNewFirmwareCommand_FirmwareList_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Information.
        /// </summary>
        public static string CheckForNewFirmwareCommand_FirmwareList_Message_Failed {
            get {
                return ResourceManager.GetString("CheckForNewFirmwareCommand_FirmwareList_Message_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Information.
        /// </summary>
        public static string CheckForNewFirmwareCommand_Firmwares {
            get {
                return ResourceManager.GetString("CheckForNewFirmwareCommand_Firmwares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to check for the firmware of: devices:.
        /// </summary>
        public static string CheckForNewFirmwareCommand_Firmwares_Failed {
            get {
                return ResourceManager.GetString("CheckForNewFirmwareCommand_Firmwares_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find servers in your network to connect to..
        /// </summary>
        public static string ChooseServerControl_ConnectToServers {
            get {
                return ResourceManager.GetString("ChooseServerControl_ConnectToServers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include remote servers.
        /// </summary>
        public static string ChooseServerControl_IncludeRemoteServers {
            get {
                return ResourceManager.GetString("ChooseServerControl_IncludeRemoteServers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last used servers.
        /// </summary>
        public static string ChooseServerControl_LastUsedServers {
            get {
                return ResourceManager.GetString("ChooseServerControl_LastUsedServers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reload.
        /// </summary>
        public static string ChooseServerControl_Reload {
            get {
                return ResourceManager.GetString("ChooseServerControl_Reload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a remote server. You cannot log on to the client with this server. When you log on with another server you can add this server as a remote server..
        /// </summary>
        public static string ChooseServerControl_RemoteServer {
            get {
                return ResourceManager.GetString("ChooseServerControl_RemoteServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server list.
        /// </summary>
        public static string ChooseServerControl_ServerList {
            get {
                return ResourceManager.GetString("ChooseServerControl_ServerList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This computer (Local).
        /// </summary>
        public static string ChooseServerControl_ThisComputer {
            get {
                return ResourceManager.GetString("ChooseServerControl_ThisComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear.
        /// </summary>
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized byte[] similar to &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;&lt;xsl:stylesheet version=&quot;2.0&quot; xmlns:xsl=&quot;http://www.w3.org/1999/XSL/Transform&quot;&gt;
        ///  &lt;xsl:output method=&quot;html&quot; encoding=&quot;utf-8&quot; indent=&quot;yes&quot;/&gt;
        ///  &lt;xsl:template match=&quot;/ClientConfigurationSheet&quot;&gt;
        ///    &lt;html&gt;
        ///      &lt;head&gt;&lt;title&gt;&lt;xsl:value-of select=&quot;VmsAppLongName&quot;/&gt;&lt;/title&gt;
        ///        &lt;style type=&quot;text/css&quot;&gt;
        ///          body {color:#000000;background:#ffffff}
        ///          h1, h2 {font:15pt Calibri;background:#c0d0f0;margin:0;padding:1px 0px}
        ///          th {background:#e0eeff}
        ///          table {border:0;border-collapse:collapse;width:99%}
        ///          .fl {text-align: left}
        ///          .fr {text-align: right}
        ///          td, th {border:1px solid #a0a0a0}
        ///          .title {font:30pt bold Calibri; backgrou [rest of string was truncated]&amp;quot;;.
        /// </summary>
        public static byte[] ClientConfigurationSheetXslt {
            get {
                object obj = ResourceManager.GetObject("ClientConfigurationSheetXslt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Edit anonymous user info here&gt;.
        /// </summary>
        public static string ClientCustomizeView_EditAnonymousServerData {
            get {
                return ResourceManager.GetString("ClientCustomizeView_EditAnonymousServerData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable debug logging (Restart required).
        /// </summary>
        public static string ClientCustomizeView_EnableDebugLogs {
            get {
                return ResourceManager.GetString("ClientCustomizeView_EnableDebugLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string ClientCustomizeView_General {
            get {
                return ResourceManager.GetString("ClientCustomizeView_General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart the application for language changes to take effect.
        /// </summary>
        public static string ClientCustomizeView_LanguageChanged {
            get {
                return ResourceManager.GetString("ClientCustomizeView_LanguageChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make the video coverage flash red when there are incoming media streams during exporting and playback.
        /// </summary>
        public static string ClientCustomizeView_MapCoverageAreaFlashing {
            get {
                return ResourceManager.GetString("ClientCustomizeView_MapCoverageAreaFlashing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabling this option will reduce the CPU usage on the client machine..
        /// </summary>
        public static string ClientCustomizeView_MapCoverageAreaFlashingInfo {
            get {
                return ResourceManager.GetString("ClientCustomizeView_MapCoverageAreaFlashingInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maps.
        /// </summary>
        public static string ClientCustomizeView_Maps {
            get {
                return ResourceManager.GetString("ClientCustomizeView_Maps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigation Type.
        /// </summary>
        public static string ClientCustomizeView_NavigationTypeTitle {
            get {
                return ResourceManager.GetString("ClientCustomizeView_NavigationTypeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember last used monitor for views.
        /// </summary>
        public static string ClientCustomizeView_RememberLastUsedMonitors {
            get {
                return ResourceManager.GetString("ClientCustomizeView_RememberLastUsedMonitors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember last used tabs after log in.
        /// </summary>
        public static string ClientCustomizeView_RememberLastUsedTabs {
            get {
                return ResourceManager.GetString("ClientCustomizeView_RememberLastUsedTabs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run the client when the operating system starts.
        /// </summary>
        public static string ClientCustomizeView_RunApplicationStartup {
            get {
                return ResourceManager.GetString("ClientCustomizeView_RunApplicationStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Share anonymous client data with developers.
        /// </summary>
        public static string ClientCustomizeView_ShareAnonymousClientData {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShareAnonymousClientData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show camera name.
        /// </summary>
        public static string ClientCustomizeView_ShowCameraName {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowCameraName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show event indicators..
        /// </summary>
        public static string ClientCustomizeView_ShowEventIndicators {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowEventIndicators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show notification window from devices.
        /// </summary>
        public static string ClientCustomizeView_ShowIntercomNotificationWindow {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowIntercomNotificationWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show path.
        /// </summary>
        public static string ClientCustomizeView_ShowNavigationPath {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowNavigationPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show notification on all tasks.
        /// </summary>
        public static string ClientCustomizeView_ShowNotificationForTasks {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowNotificationForTasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show notification on alarms.
        /// </summary>
        public static string ClientCustomizeView_ShowNotificationOnAlarms {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowNotificationOnAlarms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show notifications from device lifecycle management.
        /// </summary>
        public static string ClientCustomizeView_ShowNotificationsInDeviceManagement {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowNotificationsInDeviceManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show recording indicators.
        /// </summary>
        public static string ClientCustomizeView_ShowRecordingIndicators {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowRecordingIndicators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show snapshot when loading streams in view.
        /// </summary>
        public static string ClientCustomizeView_ShowSnapshotWhenLoadingStream {
            get {
                return ResourceManager.GetString("ClientCustomizeView_ShowSnapshotWhenLoadingStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapshot folder.
        /// </summary>
        public static string ClientCustomizeView_SnapshotFolder {
            get {
                return ResourceManager.GetString("ClientCustomizeView_SnapshotFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapshot saved ....
        /// </summary>
        public static string ClientCustomizeView_SnapshotMessage {
            get {
                return ResourceManager.GetString("ClientCustomizeView_SnapshotMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open folder.
        /// </summary>
        public static string ClientCustomizeView_SnapshotOpenFolder {
            get {
                return ResourceManager.GetString("ClientCustomizeView_SnapshotOpenFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start the client in full screen mode.
        /// </summary>
        public static string ClientCustomizeView_StartInFullScreen {
            get {
                return ResourceManager.GetString("ClientCustomizeView_StartInFullScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tree view.
        /// </summary>
        public static string ClientCustomizeView_TreeViewNavigationSystem {
            get {
                return ResourceManager.GetString("ClientCustomizeView_TreeViewNavigationSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cameras, Views &amp; Dashboards.
        /// </summary>
        public static string ClientCustomizeViewModel_Cameras {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Cameras", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dashboards.
        /// </summary>
        public static string ClientCustomizeViewModel_Dashboards {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Dashboards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Features.
        /// </summary>
        public static string ClientCustomizeViewModel_Features {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Features", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language.
        /// </summary>
        public static string ClientCustomizeViewModel_Language {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Live View.
        /// </summary>
        public static string ClientCustomizeViewModel_LiveView {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_LiveView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigation System.
        /// </summary>
        public static string ClientCustomizeViewModel_NavigationSystem {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_NavigationSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notifications.
        /// </summary>
        public static string ClientCustomizeViewModel_Notifications {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Notifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapshot.
        /// </summary>
        public static string ClientCustomizeViewModel_Snapshot {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Snapshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sound On Alarm.
        /// </summary>
        public static string ClientCustomizeViewModel_SoundOnAlarm {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_SoundOnAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sound On Incoming Call.
        /// </summary>
        public static string ClientCustomizeViewModel_SoundOnIncomingCall {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_SoundOnIncomingCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Startup.
        /// </summary>
        public static string ClientCustomizeViewModel_Startup {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Startup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Theme.
        /// </summary>
        public static string ClientCustomizeViewModel_Theme {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Theme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Views.
        /// </summary>
        public static string ClientCustomizeViewModel_Views {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_Views", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Views &amp; Cameras.
        /// </summary>
        public static string ClientCustomizeViewModel_ViewsAndCamerasAndDashboards {
            get {
                return ResourceManager.GetString("ClientCustomizeViewModel_ViewsAndCamerasAndDashboards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job finished during disconnect.
        /// </summary>
        public static string ClientJobScheduler_FinishedDuringDisconnect {
            get {
                return ResourceManager.GetString("ClientJobScheduler_FinishedDuringDisconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client settings.
        /// </summary>
        public static string ClientSettings {
            get {
                return ResourceManager.GetString("ClientSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bandwidth Usage.
        /// </summary>
        public static string ClientStreamingView_BandwidthUsage {
            get {
                return ResourceManager.GetString("ClientStreamingView_BandwidthUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data save mode limits the amount of data downloaded.
        /// </summary>
        public static string ClientStreamingView_DataSaveMode {
            get {
                return ResourceManager.GetString("ClientStreamingView_DataSaveMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Always active.
        /// </summary>
        public static string ClientStreamingView_DataSaveMode_AlwaysActive {
            get {
                return ResourceManager.GetString("ClientStreamingView_DataSaveMode_AlwaysActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable.
        /// </summary>
        public static string ClientStreamingView_DataSaveMode_Disabled {
            get {
                return ResourceManager.GetString("ClientStreamingView_DataSaveMode_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only when using remote access.
        /// </summary>
        public static string ClientStreamingView_DataSaveMode_RemoteAccessOnly {
            get {
                return ResourceManager.GetString("ClientStreamingView_DataSaveMode_RemoteAccessOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a recommended setting. The data save mode can increase response time and reduce image quality..
        /// </summary>
        public static string ClientStreamingView_DataSaveModeInfoText {
            get {
                return ResourceManager.GetString("ClientStreamingView_DataSaveModeInfoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fill List Items to Grid Width.
        /// </summary>
        public static string ClientStreamingView_FillVideoArea {
            get {
                return ResourceManager.GetString("ClientStreamingView_FillVideoArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Graphics card.
        /// </summary>
        public static string ClientStreamingView_GraphicsCard {
            get {
                return ResourceManager.GetString("ClientStreamingView_GraphicsCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your graphics card does not support ByPass or GPU processing..
        /// </summary>
        public static string ClientStreamingView_HardwareDecodingNotAvailable {
            get {
                return ResourceManager.GetString("ClientStreamingView_HardwareDecodingNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System mode video and audio streams..
        /// </summary>
        public static string ClientStreamingView_Mode {
            get {
                return ResourceManager.GetString("ClientStreamingView_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale to Best Fit.
        /// </summary>
        public static string ClientStreamingView_ScaleToBestFit {
            get {
                return ResourceManager.GetString("ClientStreamingView_ScaleToBestFit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select view with first click.
        /// </summary>
        public static string ClientStreamingView_SelectViewWithFirstClick {
            get {
                return ResourceManager.GetString("ClientStreamingView_SelectViewWithFirstClick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suspend video streams in collapsed tabs.
        /// </summary>
        public static string ClientStreamingView_SuspendVideoStreams {
            get {
                return ResourceManager.GetString("ClientStreamingView_SuspendVideoStreams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hardware Decoding.
        /// </summary>
        public static string ClientStreamingViewModel_HardwareDecoding {
            get {
                return ResourceManager.GetString("ClientStreamingViewModel_HardwareDecoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data save mode.
        /// </summary>
        public static string ClientStreamingViewModel_LowBandwidthMode {
            get {
                return ResourceManager.GetString("ClientStreamingViewModel_LowBandwidthMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PTZ Control.
        /// </summary>
        public static string ClientStreamingViewModel_PTZ {
            get {
                return ResourceManager.GetString("ClientStreamingViewModel_PTZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Scaling.
        /// </summary>
        public static string ClientStreamingViewModel_VideoScaling {
            get {
                return ResourceManager.GetString("ClientStreamingViewModel_VideoScaling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use profile with smallest resolution.
        /// </summary>
        public static string ClientStreamView_AlwaysUseLow {
            get {
                return ResourceManager.GetString("ClientStreamView_AlwaysUseLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud Management.
        /// </summary>
        public static string Cloud_Management {
            get {
                return ResourceManager.GetString("Cloud_Management", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud management is not installed. Please download and install the cloud management component and try again.
        /// </summary>
        public static string CloudComponentMissing {
            get {
                return ResourceManager.GetString("CloudComponentMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud Management360 is a subscription based remote management solution for a simple and more secure way to remotely access XProtect, manage devices over long distances, and access devices using mobile applications. See the websites for more information.
        /// </summary>
        public static string CloudManagementInformation {
            get {
                return ResourceManager.GetString("CloudManagementInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically open folder when collection is complete.
        /// </summary>
        public static string CollectDataDialog_AutomaticallyOpenFolder {
            get {
                return ResourceManager.GetString("CollectDataDialog_AutomaticallyOpenFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        public static string CollectDataDialog_Custom {
            get {
                return ResourceManager.GetString("CollectDataDialog_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data source on selected devices.
        /// </summary>
        public static string CollectDataDialog_DataSourceOnSelectedDevices {
            get {
                return ResourceManager.GetString("CollectDataDialog_DataSourceOnSelectedDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example: VAPIX.
        /// </summary>
        public static string CollectDataDialog_ExampleVapix {
            get {
                return ResourceManager.GetString("CollectDataDialog_ExampleVapix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example: VAPIX and VAPIX WOP.
        /// </summary>
        public static string CollectDataDialog_ExampleVapixAndVapixWop {
            get {
                return ResourceManager.GetString("CollectDataDialog_ExampleVapixAndVapixWop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example: VAPIX WOP.
        /// </summary>
        public static string CollectDataDialog_ExampleVapixWop {
            get {
                return ResourceManager.GetString("CollectDataDialog_ExampleVapixWop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder.
        /// </summary>
        public static string CollectDataDialog_Folder {
            get {
                return ResourceManager.GetString("CollectDataDialog_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preset.
        /// </summary>
        public static string CollectDataDialog_Preset {
            get {
                return ResourceManager.GetString("CollectDataDialog_Preset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save as.
        /// </summary>
        public static string CollectDataDialog_SaveAs {
            get {
                return ResourceManager.GetString("CollectDataDialog_SaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Folder.
        /// </summary>
        public static string CollectDataDialog_SelectFolder {
            get {
                return ResourceManager.GetString("CollectDataDialog_SelectFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collect Device Data.
        /// </summary>
        public static string CollectDataDialogTitle {
            get {
                return ResourceManager.GetString("CollectDataDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access log.
        /// </summary>
        public static string CollectDataPresets_Items_Access_log {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_Access_log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device time and date.
        /// </summary>
        public static string CollectDataPresets_Items_Device_time_and_date {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_Device_time_and_date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Embedded development version.
        /// </summary>
        public static string CollectDataPresets_Items_Embedded_development_version {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_Embedded_development_version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I/O Status.
        /// </summary>
        public static string CollectDataPresets_Items_I_O_Status {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_I_O_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installed applications list.
        /// </summary>
        public static string CollectDataPresets_Items_Installed_applications_list {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_Installed_applications_list", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network trace (30s).
        /// </summary>
        public static string CollectDataPresets_Items_Network_trace__30s_ {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_Network_trace__30s_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter list.
        /// </summary>
        public static string CollectDataPresets_Items_Parameter_list {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_Parameter_list", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PTZ Preset Position.
        /// </summary>
        public static string CollectDataPresets_Items_PTZ_Preset_Position {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_PTZ_Preset_Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PTZ Status.
        /// </summary>
        public static string CollectDataPresets_Items_PTZ_Status {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_PTZ_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server report.
        /// </summary>
        public static string CollectDataPresets_Items_Server_report {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_Server_report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System log.
        /// </summary>
        public static string CollectDataPresets_Items_System_log {
            get {
                return ResourceManager.GetString("CollectDataPresets_Items_System_log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preparing zip file.
        /// </summary>
        public static string CollectDataService_PreparingZipFile {
            get {
                return ResourceManager.GetString("CollectDataService_PreparingZipFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving device data.
        /// </summary>
        public static string CollectDataService_SavingDeviceData {
            get {
                return ResourceManager.GetString("CollectDataService_SavingDeviceData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collecting device data (time remaining: {0}).
        /// </summary>
        public static string CollectDeviceDataDialog_Collecting {
            get {
                return ResourceManager.GetString("CollectDeviceDataDialog_Collecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collecting device data failed.
        /// </summary>
        public static string CollectDeviceDataDialog_Failed {
            get {
                return ResourceManager.GetString("CollectDeviceDataDialog_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This module does not work with device firmware that doesn&apos;t have an index.htm file..
        /// </summary>
        public static string CollectNonIndexFiles_Description {
            get {
                return ResourceManager.GetString("CollectNonIndexFiles_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B:.
        /// </summary>
        public static string ColorCanvas_B {
            get {
                return ResourceManager.GetString("ColorCanvas_B", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a value between 0 and 255.
        /// </summary>
        public static string ColorCanvas_EnterValueBetween0And255 {
            get {
                return ResourceManager.GetString("ColorCanvas_EnterValueBetween0And255", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to G:.
        /// </summary>
        public static string ColorCanvas_G {
            get {
                return ResourceManager.GetString("ColorCanvas_G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to R:.
        /// </summary>
        public static string ColorCanvas_R {
            get {
                return ResourceManager.GetString("ColorCanvas_R", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must specify strings seperated by comma or empty string..
        /// </summary>
        public static string CommaSeparatedStringsOrEmptyValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("CommaSeparatedStringsOrEmptyValidationRule_ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the cameras whose properties are to be included in the email..
        /// </summary>
        public static string Common_SelectCamerasDescriptionEmailAction {
            get {
                return ResourceManager.GetString("Common_SelectCamerasDescriptionEmailAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compliant.
        /// </summary>
        public static string Compliant {
            get {
                return ResourceManager.GetString("Compliant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Component.
        /// </summary>
        public static string Component {
            get {
                return ResourceManager.GetString("Component", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when installing the component:.
        /// </summary>
        public static string ComponentInstallDialog_Error {
            get {
                return ResourceManager.GetString("ComponentInstallDialog_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installing Component....
        /// </summary>
        public static string ComponentInstallDialog_Header {
            get {
                return ResourceManager.GetString("ComponentInstallDialog_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Component files (*.vmscomponent).
        /// </summary>
        public static string ComponentInstallDialogViewModel_ComponentFiles {
            get {
                return ResourceManager.GetString("ComponentInstallDialogViewModel_ComponentFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Component File.
        /// </summary>
        public static string ComponentInstallDialogViewModel_SelectComponentFileTitle {
            get {
                return ResourceManager.GetString("ComponentInstallDialogViewModel_SelectComponentFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate is not validated..
        /// </summary>
        public static string ComponentInstallDialogViewModel_WarningCertificateNotValidated {
            get {
                return ResourceManager.GetString("ComponentInstallDialogViewModel_WarningCertificateNotValidated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File is not signed by the manufacturer..
        /// </summary>
        public static string ComponentInstallDialogViewModel_WarningNotSignedByTelvonex {
            get {
                return ResourceManager.GetString("ComponentInstallDialogViewModel_WarningNotSignedByTelvonex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate is not trusted..
        /// </summary>
        public static string ComponentInstallDialogViewModel_WarningNotTrusted {
            get {
                return ResourceManager.GetString("ComponentInstallDialogViewModel_WarningNotTrusted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Component Views.
        /// </summary>
        public static string ComponentNavigationViewModel_ComponentViews {
            get {
                return ResourceManager.GetString("ComponentNavigationViewModel_ComponentViews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Components.
        /// </summary>
        public static string Components {
            get {
                return ResourceManager.GetString("Components", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install new component.
        /// </summary>
        public static string Components_Add {
            get {
                return ResourceManager.GetString("Components_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This component is already running and, thus, cannot be removed..
        /// </summary>
        public static string Components_BundledTooltip {
            get {
                return ResourceManager.GetString("Components_BundledTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This version is bundled..
        /// </summary>
        public static string Components_BundledVersion {
            get {
                return ResourceManager.GetString("Components_BundledVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The version of this component must be the same as the version of the bundled component..
        /// </summary>
        public static string Components_BundledVersionMismatchTooltip {
            get {
                return ResourceManager.GetString("Components_BundledVersionMismatchTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This component has been disabled..
        /// </summary>
        public static string Components_DisabledTooltip {
            get {
                return ResourceManager.GetString("Components_DisabledTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Publisher.
        /// </summary>
        public static string Components_Publisher {
            get {
                return ResourceManager.GetString("Components_Publisher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove component.
        /// </summary>
        public static string Components_Remove {
            get {
                return ResourceManager.GetString("Components_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This component is required by the bundled component..
        /// </summary>
        public static string Components_RequiredTooltip {
            get {
                return ResourceManager.GetString("Components_RequiredTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start component.
        /// </summary>
        public static string Components_Start {
            get {
                return ResourceManager.GetString("Components_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop component.
        /// </summary>
        public static string Components_Stop {
            get {
                return ResourceManager.GetString("Components_Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update component.
        /// </summary>
        public static string Components_Update {
            get {
                return ResourceManager.GetString("Components_Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string Components_Version {
            get {
                return ResourceManager.GetString("Components_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adding.
        /// </summary>
        public static string ComponentStatus_Adding {
            get {
                return ResourceManager.GetString("ComponentStatus_Adding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Corrupted.
        /// </summary>
        public static string ComponentStatus_Corrupted {
            get {
                return ResourceManager.GetString("ComponentStatus_Corrupted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removed.
        /// </summary>
        public static string ComponentStatus_Removed {
            get {
                return ResourceManager.GetString("ComponentStatus_Removed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removing.
        /// </summary>
        public static string ComponentStatus_Removing {
            get {
                return ResourceManager.GetString("ComponentStatus_Removing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Running.
        /// </summary>
        public static string ComponentStatus_Running {
            get {
                return ResourceManager.GetString("ComponentStatus_Running", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting.
        /// </summary>
        public static string ComponentStatus_Starting {
            get {
                return ResourceManager.GetString("ComponentStatus_Starting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopped.
        /// </summary>
        public static string ComponentStatus_Stopped {
            get {
                return ResourceManager.GetString("ComponentStatus_Stopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopping.
        /// </summary>
        public static string ComponentStatus_Stopping {
            get {
                return ResourceManager.GetString("ComponentStatus_Stopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status Unknown.
        /// </summary>
        public static string ComponentStatus_Unknown {
            get {
                return ResourceManager.GetString("ComponentStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating.
        /// </summary>
        public static string ComponentStatus_Updating {
            get {
                return ResourceManager.GetString("ComponentStatus_Updating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Component Trigger.
        /// </summary>
        public static string ComponentTriggerDialog_CreateTitle {
            get {
                return ResourceManager.GetString("ComponentTriggerDialog_CreateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Component Trigger.
        /// </summary>
        public static string ComponentTriggerDialog_EditTitle {
            get {
                return ResourceManager.GetString("ComponentTriggerDialog_EditTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to seconds.
        /// </summary>
        public static string ComponentTriggerDialog_Seconds {
            get {
                return ResourceManager.GetString("ComponentTriggerDialog_Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trigger.
        /// </summary>
        public static string ComponentTriggerDialog_Trigger {
            get {
                return ResourceManager.GetString("ComponentTriggerDialog_Trigger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trigger period.
        /// </summary>
        public static string ComponentTriggerDialog_TriggerPeriod {
            get {
                return ResourceManager.GetString("ComponentTriggerDialog_TriggerPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when updating the component:.
        /// </summary>
        public static string ComponentUpdateDialog_Error {
            get {
                return ResourceManager.GetString("ComponentUpdateDialog_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating Component....
        /// </summary>
        public static string ComponentUpdateDialog_Header {
            get {
                return ResourceManager.GetString("ComponentUpdateDialog_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does not apply to data saved in video streams..
        /// </summary>
        public static string Configuration_ActionRules_Infotext {
            get {
                return ResourceManager.GetString("Configuration_ActionRules_Infotext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No devices added. Click &apos;Scan&apos; to add devices or &apos;Clear&apos; to remove added devices..
        /// </summary>
        public static string Configuration_AddDevices_Infotext {
            get {
                return ResourceManager.GetString("Configuration_AddDevices_Infotext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure settings for keyboard short-cuts and recording indicators for recording devices that have a body worn service..
        /// </summary>
        public static string Configuration_BodyWorn_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_BodyWorn_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Body Worn.
        /// </summary>
        public static string Configuration_BodyWornPageTitle {
            get {
                return ResourceManager.GetString("Configuration_BodyWornPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does not apply to Defaults or to manually added devices..
        /// </summary>
        public static string Configuration_Cameras_Infotext {
            get {
                return ResourceManager.GetString("Configuration_Cameras_Infotext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does not apply to XProtect Mobile Server, Smart Connect or Media Overview users..
        /// </summary>
        public static string Configuration_ClientSettings_InfoText_Pro {
            get {
                return ResourceManager.GetString("Configuration_ClientSettings_InfoText_Pro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select client settings used for all clients this profile is applied to.
        ///
        ///.
        /// </summary>
        public static string Configuration_ClientSettings_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_ClientSettings_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Control live video quality and playback speed..
        /// </summary>
        public static string Configuration_ClientStreaming_ToolTip {
            get {
                return ResourceManager.GetString("Configuration_ClientStreaming_ToolTip", resourceCulture);
            }
        }
    }
}
