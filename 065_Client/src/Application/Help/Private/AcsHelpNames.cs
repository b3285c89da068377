/*
 * Holds the fixed lookup tables that pair parts of the client with help page names. One table is
 * keyed by dialog or view type, one by configuration page enum value and one by plain string key,
 * and a single log-on page constant sits beside them. The class has no behaviour and is only read
 * through its static members. Several keys share one page, and one value carries a fragment
 * anchor. A value is therefore a page name that may also point to a position within the page, not
 * always a bare file name.
 */
using System;
using System.Collections.Generic;
using Client.Application.DiagnosticsReport.Private.UI;
using Client.Application.LogOn;
using Client.Application.LogOn.Private.WebSignIn;
using Client.Application.RemoteAccess;
using Client.Common.UI.Dialogs;
using Client.Common.UI.Dialogs.Credentials;
using Client.Configuration.Application.MyTelvonex.Private;
using Client.Configuration.Application.ServerLists.UI;
using Client.Configuration.Application.Smtp;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.Cameras.MotionDetection.AcapVmd;
using Client.Configuration.Cameras.MotionDetection.LegacyVmd;
using Client.Configuration.Cameras.Record.UI;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Devices.AddEditDevices;
using Client.Configuration.Discovery.Private;
using Client.Configuration.Discovery.Private.AddDevices;
using Client.Configuration.Discovery.Private.AddDevices.Wizard;
using Client.Configuration.IO.UI;
using Client.Configuration.Rules.ArrangeButtons.Private;
using Client.Configuration.Rules.ManualTriggerWizard;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using Client.Configuration.Rules.RuleHandling.UI.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.HttpsTrigger;
using Client.Configuration.Rules.RuleHandling.UI.Wizard;
using Client.Configuration.Rules.Scheduling.UI;
using Client.Configuration.Server.UserPermission.ConfigurationPage.AddIdentity;
using Client.Configuration.Storage.Management.UI;
using Client.Configuration.Tab;
using Client.Management.Acap.Private.UI;
using Client.Management.AssignIP.UI;
using Client.Management.CollectData.Private.UI;
using Client.Management.DateTimeSettings;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard;
using Client.Management.DeviceManagement.List.Tags;
using Client.Management.DevicePassword.Internal;
using Client.Management.Firmware.Private.UI;
using Client.Recordings.Export;
using Client.Views.Tab.Playback.Bookmark.Private;
using AddEditServerDialog = Client.Configuration.Servers.Private.AddEditServer.UI.AddEditServerDialog;
using SelectActionsDialog = Client.Configuration.Rules.RuleHandling.UI.Actions.SelectActionsDialog;

namespace Client.Application.Help.Private
{
    /// <summary>
    /// Not static, but every member is static or const, so no instance is needed to read it. Its
    /// Links and Files tables have the same dictionary types as IHelpSettings.Links and
    /// IHelpSettings.Files, so they fit those properties without conversion.
    /// </summary>
    class AcsHelpNames
    {
        /// <summary>
        /// Kept apart from the dictionaries because it has no type, configuration item or link key.
        /// It is a different page from logon_credentials.html, which ServerCredentialsDialog in
        /// Files and the "Logon_Credentials" key in Links both point to.
        /// </summary>
        internal const string LogOnPage = "logon.html";

        /// <summary>
        /// Keys are exact runtime types: a Dictionary&lt;Type, string&gt; compares Type objects for
        /// equality, so a subclass of a listed dialog finds no entry unless it is listed itself.
        /// The index-initializer syntax assigns through the indexer, so a repeated key would
        /// silently keep the last value instead of throwing. Values may repeat: both camera view
        /// frame dialogs share add_edit_camera_view.html, SetCredentialsDialog and
        /// SetPasswordDialog share set_password.html, TagDialog and TagNameDialog share tags.html,
        /// and MyTelvonexAccountDialog and SignInView share one account page.
        /// AddRecordingStorageDialog's value adds "#setupProperties", so it opens
        /// manage_storage.html at that anchor.
        /// </summary>
        internal static readonly IDictionary<Type, string> Files = new Dictionary<Type, string>
        {
            [typeof(AcapWizardDialog)] = "acap_install_wizard.html",
            [typeof(AddButtonToCamerasDialog)] = "action_button_add_to_cameras.html",
            [typeof(AddButtonToMapsDialog)] = "action_button_add_to_maps.html",
            [typeof(AddDeviceManuallyDialog)] = "add_camera_manually.html",
            [typeof(AddCameraViewFrameDialog)] = "add_edit_camera_view.html",
            [typeof(AddEditServerDialog)] = "server_lists_add_edit_server.html",
            [typeof(AddPortsDialog)] = "add_io_port.html",
            [typeof(AddTriggerDialog)] = "add_trigger.html",
            [typeof(AddIdentityDialog)] = "add_user.html",
            [typeof(AddWizardView)] = "add_devices.html",
            [typeof(AlarmActionDialog)] = "alarm_action.html",
            [typeof(AlarmProcedureDialog)] = "alarm_procedure.html",
            [typeof(ArrangeForCameraDialog)] = "action_button_arrange.html",
            [typeof(AssignIPDialog)] = "manage_IP_settings.html",
            [typeof(AuxDeviceDialog)] = "add_edit_device.html",
            [typeof(BookmarkDialog)] = "add_edit_bookmark.html",
            [typeof(CameraDialog)] = "add_edit_camera.html",
            [typeof(EditCameraViewFrameDialog)] = "add_edit_camera_view.html",
            [typeof(CreateConfigurationWizardDialog)] = "configuration_file.html",
            [typeof(EnterCredentialsDialog)] = "edit_credentials.html",
            [typeof(CrossLineTriggerDialog)] = "crossline_trigger.html",
            [typeof(DateTimeSettingsDialog)] = "date_time_settings.html",
            [typeof(DeviceConfigurationWizardDialog)] = "configuration_settings.html",
            [typeof(DeviceEventTriggerDialog)] = "device_event_trigger.html",
            [typeof(DigitalSignatureDialog)] = "digital_signature_password.html",
            [typeof(EditButtonConfigurationDialog)] = "edit_action_button.html",
            [typeof(EmailActionDialog)] = "create_edit_email.html",
            [typeof(GroupViewFrameDialog)] = "add_edit_folder.html",
            [typeof(HttpNotificationActionDialog)] = "http_notification_action.html",
            [typeof(HttpsTriggerDialog)] = "external_https_trigger.html",
            [typeof(InstallationVerifier.InstallationVerifierDialog)] = "installation_verifier.html",
            [typeof(IOActionDialog)] = "output_action.html",
            [typeof(IOMonitoringDialog)] = "io_ports.html",
            [typeof(IOPortDialog)] = "add_edit_io_port.html",
            [typeof(IOTriggerDialog)] = "io_trigger.html",
            [typeof(CameraConfigurationView)] = "cameras.html",
            [typeof(LiveViewActionDialog)] = "create_live_view_action.html",
            [typeof(AddUserDialog)] = "add_device_user.html",
            [typeof(ListUsersDialog)] = "list_device_user.html",
            [typeof(RemoveUserDialog)] = "remove_device_user.html",
            [typeof(ManualTriggerWizardDialog)] = "action_button.html",
            [typeof(Vmd1ConfigurationDialog)] = "edit_motion_detection.html",
            [typeof(MotionDetectionTriggerDialog)] = "motion_detection_trigger.html",
            [typeof(MyTelvonexAccountDialog)] = "my_telvonex_account.html",
            [typeof(SignInView)] = "my_telvonex_account.html",
            [typeof(NewConnectionDialog)] = "new_connection.html",
            [typeof(ProxyDialog)] = "proxy_settings.html",
            [typeof(RecordActionDialog)] = "recording_action.html",
            [typeof(RecordManuallyDialog)] = "record_manually.html",
            [typeof(RemoteAccessUsageDialog)] = "remote_access.html",
            [typeof(RuleWizardDialog)] = "new_edit_rules.html",
            [typeof(ScheduleEditorDialog)] = "schedules.html",
            [typeof(SelectActionsDialog)] = "add_action.html",
            [typeof(AddRecordingStorageDialog)] = "manage_storage.html#setupProperties",
            [typeof(ServerCredentialsDialog)] = "logon_credentials.html",
            [typeof(ServerListsDialog)] = "server_lists.html",
            [typeof(SystemReportDialog)] = "system_report.html",
            [typeof(SetCredentialsDialog)] = "set_password.html",
            [typeof(SetOrientationDialog)] = "set_orientation.html",
            [typeof(SetPasswordDialog)] = "set_password.html",
            [typeof(SimpleAssignIPDialog)] = "edit_IP_address.html",
            [typeof(SmtpServerDialog)] = "add_edit_smtp_servers.html",
            [typeof(SystemTriggerDialog)] = "system_event_trigger.html",
            [typeof(TagDialog)] = "tags.html",
            [typeof(TagNameDialog)] = "tags.html",
            [typeof(TamperingTriggerDialog)] = "tampering_trigger.html",
            [typeof(TestSmtpResultDialog)] = "smtp_server_test.html",
            [typeof(UpgradeFirmwareDialog)] = "upgrade_firmware.html",
            [typeof(WebpageViewFrameDialog)] = "add_edit_webpage_view.html",
            [typeof(AcapVmdConfigurationDialog)] = "edit_vmd2.html",
            [typeof(CollectDataDialog)] = "collect_device_data.html"
        };

        /// <summary>
        /// Maps configuration items, identified by their ConfigureItemSortOrder value, to help
        /// pages. An enum value missing here has no entry: reading it with the indexer throws
        /// KeyNotFoundException, while TryGetValue returns false. Several pages are also reached
        /// from Files: cameras.html from CameraConfigurationView, schedules.html from
        /// ScheduleEditorDialog, remote_access.html from RemoteAccessUsageDialog, io_ports.html
        /// from IOMonitoringDialog and add_devices.html from AddWizardView. A page renamed here
        /// therefore has to be renamed there too. RecordingStorage uses manage_storage.html without
        /// the anchor that AddRecordingStorageDialog adds.
        /// </summary>
        internal static readonly IDictionary<ConfigureItemSortOrder, string> ConfigurationPages = new Dictionary<ConfigureItemSortOrder, string>
        {
            [ConfigureItemSortOrder.AdvancedRules] = "action_rules.html",
            [ConfigureItemSortOrder.AudioVideoConfiguration] = "streaming_profiles.html",
            [ConfigureItemSortOrder.AuxDeviceConfiguration] = "other_devices.html",
            [ConfigureItemSortOrder.CameraConfiguration] = "cameras.html",
            [ConfigureItemSortOrder.CameraStorage] = "storage_selection.html",
            [ConfigureItemSortOrder.ClientGeneral] = "client_customize.html",
            [ConfigureItemSortOrder.ClientStreamingSettings] = "client_streaming.html",
            [ConfigureItemSortOrder.DeviceDiscovery] = "add_devices.html",
            [ConfigureItemSortOrder.DeviceLicenseStatus] = "device_license_status.html",
            [ConfigureItemSortOrder.DeviceManagement] = "device_management.html",
            [ConfigureItemSortOrder.HealthMonitoring] = "connected_services.html",
            [ConfigureItemSortOrder.ImageConfiguration] = "image_configuration.html",
            [ConfigureItemSortOrder.LicenseKeys] = "license_keys.html",
            [ConfigureItemSortOrder.LicenseStatus] = "licenses_management.html",
            [ConfigureItemSortOrder.PtzConfiguration] = "ptz_presets.html",
            [ConfigureItemSortOrder.RecordingMethod] = "recording_method.html",
            [ConfigureItemSortOrder.RecordingStorage] = "manage_storage.html",
            [ConfigureItemSortOrder.Schedule] = "schedules.html",
            [ConfigureItemSortOrder.ScheduleExport] = "scheduled_export.html",
            [ConfigureItemSortOrder.SecureRemoteAccess] = "remote_access.html",
            [ConfigureItemSortOrder.ServerGeneral] = "server_general.html",
            [ConfigureItemSortOrder.ServerIOSettings] = "io_ports.html",
            [ConfigureItemSortOrder.UpgradeFirmware] = "firmware_upgrade_settings.html",
            [ConfigureItemSortOrder.UserPermission] = "user_permissions.html"
        };

        /// <summary>
        /// Maps free-form string keys, such as a dialog name or a dialog name plus a suffix, to
        /// help pages. The default string comparer is ordinal and case-sensitive, so a key must
        /// match exactly, including underscores and capitals. For example, "Logon_Credentials"
        /// finds an entry, but "LogonCredentials" and "logon_credentials" do not. The keys follow
        /// no single naming pattern, so a new caller has to use the spelling written here.
        /// </summary>
        internal static readonly IDictionary<string, string> Links = new Dictionary<string, string>
        {
            ["AlarmsAndTasks"] = "alarm_task_tab.html",
            ["Configuration_Methods"] = "configuration_methods.html",
            ["DetailedStatusDialog"] = "connection_status_dialog.html",
            ["EmailActionSelectCameras"] = "select_cameras.html",
            ["PasswordWarningDialog_Cameras"] = "insecure_cameras.html",
            ["PasswordWarningDialog_Devices"] = "insecure_devices.html",
            ["SystemTriggerSelectCameras"] = "system_trigger_select_cameras.html",
            ["TextBlockHelpLinkDecoder"] = "install_decoder.html",
            ["Logon_Credentials"] = "logon_credentials.html"
        };
    }
}
