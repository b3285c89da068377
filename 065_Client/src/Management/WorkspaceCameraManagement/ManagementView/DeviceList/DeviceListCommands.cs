/*
 * Keeps the device list's commands in static settable properties so XAML can reach them through
 * static references, and mirrors them in an instance class whose virtual properties read and write
 * the same static storage. Code that needs the commands can depend on the instance class, which a
 * test can subclass or mock, while the views still bind to the static values. Because the storage
 * is static, all proxy instances and all views share one set of commands, and a value set through
 * any proxy replaces the command everywhere. Each property is null until something assigns it, so
 * nothing is bound to a command before that assignment.
 */
using System.Windows.Input;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList {
	/// <summary>
	/// Set of commands visible from XAML.
	/// </summary>
	public static class DeviceListCommands {
		/// <summary>
		/// These are plain auto-properties with no change notification, so assigning a new command
		/// after a binding has read the value does not by itself make that binding pick it up.
		/// </summary>
		public static ICommand CreateRestorePointCommand { get; set; }
		public static ICommand WebHyperlinkCommand { get; set; }
		public static ICommand EditDevicesEndpointCommand { get; set; }
		public static ICommand EditCredentialsCommand { get; set; }
		public static ICommand CredentialsMismatchCommand { get; set; }
		public static ICommand DateTimeCommand { get; set; }
		public static ICommand IPSettingsCommand { get; set; }
		public static ICommand ReloadCommand { get; set; }
		public static ICommand RemoveCommand { get; set; }
		public static ICommand RestartCommand { get; set; }
		public static ICommand RestoreCommand { get; set; }
		/// <summary>
		/// The three factory reset entries are separate slots that must each be assigned on their
		/// own; setting FactoryResetCommand leaves AcmFactoryResetCommand and
		/// AcsFactoryResetCommand as they were.
		/// </summary>
		public static ICommand FactoryResetCommand { get; set; }
		public static ICommand AcmFactoryResetCommand { get; set; }
		public static ICommand AcsFactoryResetCommand { get; set; }
		public static ICommand SetPasswordCommand { get; set; }
		public static ICommand AddUserCommand { get; set; }
		public static ICommand RemoveUserCommand { get; set; }
		public static ICommand ListUsersCommand { get; set; }
		public static ICommand TagCommand { get; set; }
		public static ICommand UntagCommand { get; set; }
		public static ICommand UpgradeFirmwareCommand { get; set; }
		public static ICommand InstallAcapCommand { get; set; }
		public static ICommand SaveConfigurationCommand { get; set; }
		public static ICommand DeviceConfigurationCommand { get; set; }
		public static ICommand CertificateInventoryCommand { get; set; }
		public static ICommand Dot1XSettingsCommand { get; set; }
		public static ICommand CombinedSettingsCommand { get; set; }
		public static ICommand InstallCSCertificatesCommand { get; set; }
		public static ICommand DeleteCertificatesCommand { get; set; }
		public static ICommand CollectDataCommand { get; set; }
		public static ICommand HttpsEnableCommand { get; set; }
	}

	/// <summary>
	/// Make it possible to mock the properties since the class is static.
	/// </summary>
	public class DeviceListCommandsProxy {
		/// <summary>
		/// No proxy property has a backing field of its own: the getter returns and the setter
		/// writes the static property of the same name, so a value set directly on
		/// DeviceListCommands is visible here, and the other way round. Each of the 31 static
		/// properties has a proxy counterpart, so adding a command means adding it to both classes.
		/// </summary>
		public virtual ICommand CreateRestorePointCommand { get { return DeviceListCommands.CreateRestorePointCommand; } set { DeviceListCommands.CreateRestorePointCommand = value; } }
		public virtual ICommand WebHyperlinkCommand { get { return DeviceListCommands.WebHyperlinkCommand; } set { DeviceListCommands.WebHyperlinkCommand = value; } }
		public virtual ICommand EditDevicesEndpointCommand { get { return DeviceListCommands.EditDevicesEndpointCommand; } set { DeviceListCommands.EditDevicesEndpointCommand = value; } }
		public virtual ICommand EditCredentialsCommand { get { return DeviceListCommands.EditCredentialsCommand; } set { DeviceListCommands.EditCredentialsCommand = value; } }
		public virtual ICommand CredentialsMismatchCommand { get { return DeviceListCommands.CredentialsMismatchCommand; } set { DeviceListCommands.CredentialsMismatchCommand = value; } }
		public virtual ICommand DateTimeCommand { get { return DeviceListCommands.DateTimeCommand; } set { DeviceListCommands.DateTimeCommand = value; } }
		public virtual ICommand IPSettingsCommand { get { return DeviceListCommands.IPSettingsCommand; } set { DeviceListCommands.IPSettingsCommand = value; } }
		public virtual ICommand ReloadCommand { get { return DeviceListCommands.ReloadCommand; } set { DeviceListCommands.ReloadCommand = value; } }
		public virtual ICommand RemoveCommand { get { return DeviceListCommands.RemoveCommand; } set { DeviceListCommands.RemoveCommand = value; } }
		public virtual ICommand RestartCommand { get { return DeviceListCommands.RestartCommand; } set { DeviceListCommands.RestartCommand = value; } }
		/// <summary>
		/// The proxy lists RestoreCommand after the factory reset entries, unlike the static class;
		/// the order has no effect because each property forwards by name.
		/// </summary>
		public virtual ICommand FactoryResetCommand { get { return DeviceListCommands.FactoryResetCommand; } set { DeviceListCommands.FactoryResetCommand = value; } }
		public virtual ICommand AcmFactoryResetCommand { get { return DeviceListCommands.AcmFactoryResetCommand; } set { DeviceListCommands.AcmFactoryResetCommand = value; } }
		public virtual ICommand AcsFactoryResetCommand { get { return DeviceListCommands.AcsFactoryResetCommand; } set { DeviceListCommands.AcsFactoryResetCommand = value; } }
		public virtual ICommand RestoreCommand { get { return DeviceListCommands.RestoreCommand; } set { DeviceListCommands.RestoreCommand = value; } }
		public virtual ICommand SetPasswordCommand { get { return DeviceListCommands.SetPasswordCommand; } set { DeviceListCommands.SetPasswordCommand = value; } }
		public virtual ICommand AddUserCommand { get { return DeviceListCommands.AddUserCommand; } set { DeviceListCommands.AddUserCommand = value; } }
		public virtual ICommand RemoveUserCommand { get { return DeviceListCommands.RemoveUserCommand; } set { DeviceListCommands.RemoveUserCommand = value; } }
		public virtual ICommand ListUsersCommand { get { return DeviceListCommands.ListUsersCommand; } set { DeviceListCommands.ListUsersCommand = value; } }
		public virtual ICommand TagCommand { get { return DeviceListCommands.TagCommand; } set { DeviceListCommands.TagCommand = value; } }
		public virtual ICommand UntagCommand { get { return DeviceListCommands.UntagCommand; } set { DeviceListCommands.UntagCommand = value; } }
		public virtual ICommand UpgradeFirmwareCommand { get { return DeviceListCommands.UpgradeFirmwareCommand; } set { DeviceListCommands.UpgradeFirmwareCommand = value; } }
		public virtual ICommand InstallAcapCommand { get { return DeviceListCommands.InstallAcapCommand; } set { DeviceListCommands.InstallAcapCommand = value; } }
		public virtual ICommand SaveConfigurationCommand { get { return DeviceListCommands.SaveConfigurationCommand; } set { DeviceListCommands.SaveConfigurationCommand = value; } }
		public virtual ICommand DeviceConfigurationCommand { get { return DeviceListCommands.DeviceConfigurationCommand; } set { DeviceListCommands.DeviceConfigurationCommand = value; } }
		public virtual ICommand CertificateInventoryCommand { get { return DeviceListCommands.CertificateInventoryCommand; } set { DeviceListCommands.CertificateInventoryCommand = value; } }
		public virtual ICommand Dot1XSettingsCommand { get { return DeviceListCommands.Dot1XSettingsCommand; } set { DeviceListCommands.Dot1XSettingsCommand = value; } }
		public virtual ICommand CombinedSettingsCommand { get { return DeviceListCommands.CombinedSettingsCommand; } set { DeviceListCommands.CombinedSettingsCommand = value; } }
		public virtual ICommand InstallCSCertificatesCommand { get { return DeviceListCommands.InstallCSCertificatesCommand; } set { DeviceListCommands.InstallCSCertificatesCommand = value; } }
		public virtual ICommand DeleteCertificatesCommand { get { return DeviceListCommands.DeleteCertificatesCommand; } set { DeviceListCommands.DeleteCertificatesCommand = value; } }
		public virtual ICommand CollectDataCommand { get { return DeviceListCommands.CollectDataCommand; } set { DeviceListCommands.CollectDataCommand = value; } }
		/// <summary>
		/// Being virtual, any of these can be overridden by a test double, and an override that
		/// does not call the base accessor leaves the static value, and so what XAML sees,
		/// unchanged.
		/// </summary>
		public virtual ICommand HttpsEnableCommand { get { return DeviceListCommands.HttpsEnableCommand; } set { DeviceListCommands.HttpsEnableCommand = value; } }
	}
}
