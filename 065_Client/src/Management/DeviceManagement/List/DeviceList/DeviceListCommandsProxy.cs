/*
 * Exposes a set of shared WPF commands through an ordinary object: every property getter reads,
 * and every setter writes, the same-named static member of DeviceListCommands, so the proxy stores
 * nothing itself. Because the state lives in those static members, assigning a command through any
 * proxy instance replaces it for every other instance and for any code that reads
 * DeviceListCommands directly. An instance of this class can therefore be handed to places that
 * need an object, such as a WPF binding source, while the commands stay shared across the program.
 * Each property is virtual, so a subclass can substitute its own command for its instances.
 */
using System.Windows.Input;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    /// <summary>
    /// Has no fields, so any number of instances may exist, and all of them are views onto the same
    /// static command slots.
    /// </summary>
    public class DeviceListCommandsProxy
    {
        /// <summary>
        /// Each property name matches its DeviceListCommands member one to one, so renaming either
        /// side means renaming the other, and a binding path written against this proxy uses the
        /// property name shown here.
        /// </summary>
        public virtual ICommand ReplaceDeviceCommand
        {
            // Returns whatever was last assigned to the static slot, whether through this proxy,
            // another instance or DeviceListCommands itself; if nothing was assigned, the result
            // is that member's initial value.
            get { return DeviceListCommands.ReplaceDeviceCommand; }
            // The value, including null, is passed straight through with no validation, and the
            // proxy raises no change notification of its own, so a consumer that already read the
            // old command is not told of the replacement.
            set { DeviceListCommands.ReplaceDeviceCommand = value; }
        }

        /// <summary>
        /// A subclass that overrides this property changes only what its own instances return; the
        /// shared slot and other proxies are unaffected unless the override still calls the base
        /// setter.
        /// </summary>
        public virtual ICommand WebHyperlinkCommand
        {
            get { return DeviceListCommands.WebHyperlinkCommand; }
            set { DeviceListCommands.WebHyperlinkCommand = value; }
        }

        public virtual ICommand CredentialsMismatchCommand
        {
            get { return DeviceListCommands.CredentialsMismatchCommand; }
            set { DeviceListCommands.CredentialsMismatchCommand = value; }
        }

        public virtual ICommand HandleBruteForceProtectionCommand
        {
            get { return DeviceListCommands.HandleBruteForceProtectionCommand; }
            set { DeviceListCommands.HandleBruteForceProtectionCommand = value; }
        }

        public virtual ICommand IPSettingsCommand
        {
            get { return DeviceListCommands.IPSettingsCommand; }
            set { DeviceListCommands.IPSettingsCommand = value; }
        }

        public virtual ICommand ReloadCommand
        {
            get { return DeviceListCommands.ReloadCommand; }
            set { DeviceListCommands.ReloadCommand = value; }
        }

        public virtual ICommand RestartCommand
        {
            get { return DeviceListCommands.RestartCommand; }
            set { DeviceListCommands.RestartCommand = value; }
        }

        public virtual ICommand FactoryResetCommand
        {
            get { return DeviceListCommands.FactoryResetCommand; }
            set { DeviceListCommands.FactoryResetCommand = value; }
        }

        public virtual ICommand SetPasswordCommand
        {
            get { return DeviceListCommands.SetPasswordCommand; }
            set { DeviceListCommands.SetPasswordCommand = value; }
        }

        public virtual ICommand CreateRootCommand
        {
            get { return DeviceListCommands.CreateRootCommand; }
            set { DeviceListCommands.CreateRootCommand = value; }
        }

        public virtual ICommand AddUserCommand
        {
            get { return DeviceListCommands.AddUserCommand; }
            set { DeviceListCommands.AddUserCommand = value; }
        }

        public virtual ICommand RemoveUserCommand
        {
            get { return DeviceListCommands.RemoveUserCommand; }
            set { DeviceListCommands.RemoveUserCommand = value; }
        }

        public virtual ICommand ListUsersCommand
        {
            get { return DeviceListCommands.ListUsersCommand; }
            set { DeviceListCommands.ListUsersCommand = value; }
        }

        public virtual ICommand TagCommand
        {
            get { return DeviceListCommands.TagCommand; }
            set { DeviceListCommands.TagCommand = value; }
        }

        public virtual ICommand UntagCommand
        {
            get { return DeviceListCommands.UntagCommand; }
            set { DeviceListCommands.UntagCommand = value; }
        }

        public virtual ICommand UpgradeFirmwareCommand
        {
            get { return DeviceListCommands.UpgradeFirmwareCommand; }
            set { DeviceListCommands.UpgradeFirmwareCommand = value; }
        }

        public virtual ICommand InstallAcapCommand
        {
            get { return DeviceListCommands.InstallAcapCommand; }
            set { DeviceListCommands.InstallAcapCommand = value; }
        }

        public virtual ICommand SaveConfigurationCommand
        {
            get { return DeviceListCommands.SaveConfigurationCommand; }
            set { DeviceListCommands.SaveConfigurationCommand = value; }
        }

        public virtual ICommand DeviceConfigurationCommand
        {
            get { return DeviceListCommands.DeviceConfigurationCommand; }
            set { DeviceListCommands.DeviceConfigurationCommand = value; }
        }

        public virtual ICommand CertificateInventoryCommand
        {
            get { return DeviceListCommands.CertificateInventoryCommand; }
            set { DeviceListCommands.CertificateInventoryCommand = value; }
        }

        public virtual ICommand Dot1XSettingsCommand
        {
            get { return DeviceListCommands.Dot1XSettingsCommand; }
            set { DeviceListCommands.Dot1XSettingsCommand = value; }
        }

        public virtual ICommand ViewCertificatesCommand
        {
            get { return DeviceListCommands.ViewCertificatesCommand; }
            set { DeviceListCommands.ViewCertificatesCommand = value; }
        }

        /// <summary>
        /// The getter does not cache: each read goes back to DeviceListCommands, so a later
        /// assignment made anywhere is visible on the next read.
        /// </summary>
        public virtual ICommand CollectDataCommand
        {
            get { return DeviceListCommands.CollectDataCommand; }
            set { DeviceListCommands.CollectDataCommand = value; }
        }

        public virtual ICommand HttpsEnableOrDisableCommand
        {
            get { return DeviceListCommands.HttpsEnableOrDisableCommand; }
            set { DeviceListCommands.HttpsEnableOrDisableCommand = value; }
        }

        public virtual ICommand SetHttpsConfigurationCommand
        {
            get { return DeviceListCommands.SetHttpsConfigurationCommand; }
            set { DeviceListCommands.SetHttpsConfigurationCommand = value; }
        }

        public virtual ICommand AllowHttpCommand
        {
            get { return DeviceListCommands.AllowHttpCommand; }
            set { DeviceListCommands.AllowHttpCommand = value; }
        }

        public virtual ICommand AllowHttpsCommand
        {
            get { return DeviceListCommands.AllowHttpsCommand; }
            set { DeviceListCommands.AllowHttpsCommand = value; }
        }

        public virtual ICommand OverrideEnforceHostnameCommand
        {
            get { return DeviceListCommands.OverrideEnforceHostnameCommand; }
            set { DeviceListCommands.OverrideEnforceHostnameCommand = value; }
        }

        /// <summary>
        /// Each property in this pair forwards to its own static member, so assigning one leaves
        /// the other unchanged.
        /// </summary>
        public virtual ICommand SwitchCommunicationModeToIpCommand
        {
            get { return DeviceListCommands.SwitchCommunicationModeToIpCommand; }
            set { DeviceListCommands.SwitchCommunicationModeToIpCommand = value; }
        }

        public virtual ICommand SwitchCommunicationModeToHostnameCommand
        {
            get { return DeviceListCommands.SwitchCommunicationModeToHostnameCommand; }
            set { DeviceListCommands.SwitchCommunicationModeToHostnameCommand = value; }
        }

        public virtual ICommand ChangeConnectionInformationCommand
        {
            get { return DeviceListCommands.ChangeConnectionInformationCommand; }
            set { DeviceListCommands.ChangeConnectionInformationCommand = value; }
        }

        public virtual ICommand ChangeConnectionCredentialsCommand
        {
            get { return DeviceListCommands.ChangeConnectionCredentialsCommand; }
            set { DeviceListCommands.ChangeConnectionCredentialsCommand = value; }
        }

        /// <summary>
        /// Adding a further command follows the same pattern: a static member on DeviceListCommands
        /// plus a virtual property here whose two accessors forward to it.
        /// </summary>
        public virtual ICommand SetConfigurationAdvancedCommand
        {
            get { return DeviceListCommands.SetConfigurationAdvancedCommand; }
            set { DeviceListCommands.SetConfigurationAdvancedCommand = value; }
        }
    }
}
