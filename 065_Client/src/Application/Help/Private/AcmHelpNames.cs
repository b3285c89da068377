/*
 * Holds the static tables that map parts of the camera management UI to help page file names.
 * AcmHelpSettings reads them and returns Files and Links through its properties unchanged. Its
 * FindCurrentWorkspaceSection returns LogOnPage when no server is known; otherwise it looks up the
 * selected workspace's identifier in Workspaces and falls back to its intro page. The tables are
 * built once, the first time the class is used, and every reader shares them.
 */
using System;
using System.Collections.Generic;
using CredentialsDialog = Client.Configuration.Cameras.SetupWizard.Private.AddCameras.CredentialsDialog;
using Client.Application.Workspace;
using Client.Common.UI.Dialogs;
using Client.Configuration.Application.MyTelvonex.Private;
using Client.Configuration.Application.ServerLists.UI;
using Client.Configuration.Application.Smtp;
using Client.Configuration.Devices.AddEditDevices;
using Client.Configuration.Devices.AddEditDevices.InvalidResult;
using Client.Configuration.Devices.AddEditDevices.Wizard;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
using Client.Logs.WorkspaceLog.Private.UI;
using Client.Management.Acap.Private.UI;
using Client.Management.AssignIP.UI;
using Client.Management.CollectData.Private.UI;
using Client.Management.DateTimeSettings;
using Client.Management.DevicePassword.Internal;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard;
using Client.Management.Firmware.Private.UI;
using Client.Management.RestorePoint.Private;
using Client.Management.RestorePoint.ReplaceWizard;
using Client.Management.RestorePoint.RestoreWizard;
using Client.Management.Certificates.Delete;
using Client.Management.Certificates.Inventory;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags;
using Client.Application.Tasks.Private.TaskResults;
using Client.Application.DiagnosticsReport.Private.UI;
using Client.Application.LogOn;
using DeviceAddUserDialog = Client.Management.DevicePassword.Internal.AddUserDialog;
using ServerAddUserDialog = Client.Configuration.Server.UserPermission.Private.Add.AddUserDialog;
using AddEditServerDialog = Client.Configuration.Servers.Private.AddEditServer.UI.AddEditServerDialog;
using DeleteDialog = Client.Management.Certificates.Delete.DeleteDialog;
using TagNameDialog = Client.Management.DeviceManagement.List.Tags.TagNameDialog;

namespace Client.Application.Help.Private
{
    internal class AcmHelpNames
    {
        /// <summary>
        /// Returned before any workspace lookup whenever no server is present, so it wins even when
        /// a workspace is selected.
        /// </summary>
        internal const string LogOnPage = "logon.html";

        /// <summary>
        /// Keyed by Type. A Dictionary lookup matches the exact type only, so a subclass of a
        /// listed dialog finds no entry by lookup alone. The using aliases at the top choose which
        /// of two same-named types each key means. A key repeated in this initializer would make
        /// Add throw ArgumentException when the class is first used, so its type initialization
        /// would fail. Several dialogs share a page; for example, CertificateInventoryDialog and
        /// DeleteDialog both open security_menu.html.
        /// </summary>
        internal static readonly IDictionary<Type, string> Files = new Dictionary<Type, string>
        {
            {typeof(AcapWizardDialog), "acap_install_wizard.html"},
            {typeof(AddEditServerDialog), "server_lists_add_edit_server.html"},
            {typeof(ServerAddUserDialog), "add_user.html"},
            {typeof(AlarmProcedureDialog), "alarm_procedure.html"},
            {typeof(AssignIPDialog), "manage_IP_settings.html"},
            {typeof(CertificateInventoryDialog), "security_menu.html"},            
            {typeof(CreateConfigurationWizardDialog), "configuration_file.html"},                       
            {typeof(CreateRestorePointDialog), "create_restore_points.html"},
            {typeof(CredentialsDialog), "enter_device_password.html"},
            {typeof(DateTimeSettingsDialog), "date_time_settings.html"},
            {typeof(DeleteDialog), "security_menu.html"},
            {typeof(DeviceAddUserDialog), "add_device_user.html"},
            {typeof(ListUsersDialog), "list_device_user.html"},
            {typeof(RemoveUserDialog), "remove_device_user.html"},
            {typeof(SetPasswordDialog), "set_password.html"},
            {typeof(DeviceCredentialsDialog), "device_credentials.html"},
            {typeof(DeviceConfigurationWizardDialog), "configure_devices.html"},
            {typeof(DeviceDialog), "edit_device.html"},
            {typeof(DeviceWizardDialog), "device_search.html"},
            {typeof(InvalidResultsDialog), "operation_failed.html"},
            {typeof(NewConnectionDialog), "new_connection.html"},
            {typeof(LogSettingDialog), "log_settings.html"},
            {typeof(MyTelvonexAccountDialog), "my_telvonex_account.html"},
            {typeof(ProxyDialog), "proxy_settings.html"},
            {typeof(ReplaceDeviceWizardDialog), "replace_device.html"},
            {typeof(RestoreDeviceWizardDialog), "restore_device.html"},
            {typeof(ServerCredentialsDialog), "logon_credentials.html"},
            {typeof(ServerListsDialog), "server_lists.html"},
            {typeof(SystemReportDialog), "system_report.html"},
            {typeof(SimpleAssignIPDialog), "edit_IP_address.html"},
            {typeof(SmtpServerDialog), "add_edit_smtp_servers.html"},
            {typeof(TagDialog), "tags.html"},
            {typeof(TagNameDialog), "tags.html"},
            {typeof(TaskResultDialog), "task_result.html"},
            {typeof(TestSmtpResultDialog), "smtp_server_test.html"},
            {typeof(UpgradeFirmwareDialog), "upgrade_firmware.html"},
            {typeof(CollectDataDialog), "collect_device_data.html"}
        };

        /// <summary>
        /// Only these two workspace identifiers have a page. Any other selected workspace gets
        /// DefaultPage from AcmHelpSettings.FindCurrentWorkspaceSection.
        /// </summary>
        internal static readonly IDictionary<WorkspaceIdentifier, string> Workspaces = new Dictionary<WorkspaceIdentifier, string>
        {
            {WorkspaceIdentifier.CameraManagement, "device_management.html"},
            { WorkspaceIdentifier.Log, "log_page.html"}
        };

        /// <summary>
        /// Keys are plain strings compared with the default ordinal, case-sensitive comparer, so a
        /// caller's key must match in spelling and case. Different keys may share a page:
        /// DeviceConfiguration and DeviceConfiguration_Summary both open configure_devices.html,
        /// which Files also uses for DeviceConfigurationWizardDialog.
        /// </summary>
        internal static readonly IDictionary<string, string> Links = new Dictionary<string, string>
        {
            {"AlarmsAndTasks", "alarm_task_tab.html"},
            {"AuxDeviceSearchDialog_AllDevices", "device_search_ip_range.html"},
            {"DetailedStatusDialog", "connection_status_dialog.html"},
            {"DeviceAddressAndPortDialog_Add", "add_device_from_address.html"},
            {"DeviceAddressAndPortDialog_Edit", "enter_device_address.html"},
            {"DeviceConfiguration", "configure_devices.html"},
            {"DeviceConfiguration_HandleActionRules", "configuration_action_rules.html"},
            {"DeviceConfiguration_SelectAnotherDevice", "configuration_methods.html"},
            {"DeviceConfiguration_Summary", "configure_devices.html"},
            {"DeviceWizardDialog_AddDevices", "device_search.html"},
            {"DeviceWizardDialog_AddDevicesFromIP", "add_device_from_ip_range.html"},
            {"Logon_Credentials", "logon_credentials.html"},
            {"ReplaceDevice_SelectDevice", "replace_device.html"}
        };
    }
}
