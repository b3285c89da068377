/*
 * Holds the device-list commands as static, settable ICommand properties that any code can read or
 * replace, shared across the whole application. Nothing here assigns them, so each stays null
 * until set. There is no change notification, so a reader sees whatever value is stored at the
 * moment it reads.
 */
using System.Windows.Input;

namespace Client.Management.DeviceManagement.List.DeviceList;

/// <summary>
/// Because the properties are static, one assignment affects every consumer at once. Replacing a
/// command after consumers have read it does not reach those that kept the earlier instance.
/// </summary>
public static class DeviceListCommands
{
    public static ICommand ReplaceDeviceCommand { get; set; }
    public static ICommand WebHyperlinkCommand { get; set; }
    public static ICommand CredentialsMismatchCommand { get; set; }
    public static ICommand HandleBruteForceProtectionCommand { get; set; }
    public static ICommand IPSettingsCommand { get; set; }
    public static ICommand ReloadCommand { get; set; }
    public static ICommand RestartCommand { get; set; }
    public static ICommand FactoryResetCommand { get; set; }
    public static ICommand SetPasswordCommand { get; set; }
    public static ICommand CreateRootCommand { get; set; }
    public static ICommand AddUserCommand { get; set; }
    public static ICommand RemoveUserCommand { get; set; }
    public static ICommand ListUsersCommand { get; set; }
    /// <summary>
    /// Several entries, such as TagCommand and UntagCommand, have no matching method in
    /// DeviceListCommandProvider.
    /// </summary>
    public static ICommand TagCommand { get; set; }
    public static ICommand UntagCommand { get; set; }
    public static ICommand UpgradeFirmwareCommand { get; set; }
    public static ICommand InstallAcapCommand { get; set; }
    public static ICommand SaveConfigurationCommand { get; set; }
    public static ICommand DeviceConfigurationCommand { get; set; }
    public static ICommand CertificateInventoryCommand { get; set; }
    public static ICommand Dot1XSettingsCommand { get; set; }
    public static ICommand ViewCertificatesCommand { get; set; }
    public static ICommand CollectDataCommand { get; set; }
    public static ICommand HttpsEnableOrDisableCommand { get; set; }
    public static ICommand SetHttpsConfigurationCommand { get; set; }
    public static ICommand AllowHttpCommand { get; set; }
    public static ICommand AllowHttpsCommand { get; set; }
    public static ICommand OverrideEnforceHostnameCommand { get; set; }
    public static ICommand SwitchCommunicationModeToIpCommand { get; set; }
    public static ICommand SwitchCommunicationModeToHostnameCommand { get; set; }
    public static ICommand ChangeConnectionInformationCommand { get; set; }
    public static ICommand ChangeConnectionCredentialsCommand { get; set; }
    public static ICommand SetConfigurationAdvancedCommand { get; set; }
}
