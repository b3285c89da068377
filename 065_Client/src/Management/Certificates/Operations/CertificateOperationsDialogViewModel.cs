/*
 * Backs the certificate operations dialog with six commands. Each command closes the dialog's turn
 * and hands off to a matching shared device list command. Every handler first executes
 * DialogResultCommand with false. It then queues a Launch method on the application dispatcher and
 * awaits that operation, so the device list command runs in a later dispatcher pass rather than
 * inline. Three handlers forward the command parameter, and the HTTPS and Dot1X ones expect it to
 * be the text of a boolean.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

namespace Client.Management.Certificates.Operations
    {
[SuppressMessage("Maintainability", "CA1506:Avoid excessive class coupling", Justification = "ViewModel will always be coupled to a lot of other classes based on the regular settings services, which is expected.")]
    public class CertificateOperationsDialogViewModel : DialogViewModelBase, IHelpSource
    {
        public CertificateOperationsDialogViewModel()
        {
            // Each command is built once here, and the getter-only properties never change after
            // construction.
            HttpsEnableCommand = new RelayCommandAsync(HttpsEnableAsync);
            Dot1XEnableCommand = new RelayCommandAsync(Dot1XEnableAsync);
            CombinedSettingsCommand = new RelayCommandAsync(CombinedSettingAsync);
            CertificateInventoryCommand = new RelayCommandAsync(CertificateInventoryAsync);
            InstallCSCertificatesCommand = new RelayCommandAsync(InstallCSCertificatesAsync);
            DeleteCertificatesCommand = new RelayCommandAsync(DeleteCertificatesAsync);
        }

        public ICommand HttpsEnableCommand { get; }

        public ICommand Dot1XEnableCommand { get; }

        public ICommand CombinedSettingsCommand { get; }

        public ICommand CertificateInventoryCommand { get; }

        public ICommand InstallCSCertificatesCommand { get; }

        public ICommand DeleteCertificatesCommand { get; }

        /// <summary>
        /// Help page key that this dialog exposes through IHelpSource.
        /// </summary>
        public string HelpIdentifier => "security_menu.html";

        private async Task HttpsEnableAsync(object parameter)
        {
            // The dialog result is set before the follow-up command is queued. Every handler below
            // keeps this order.
            DialogResultCommand.Execute(false);
            // BeginInvoke queues the launcher instead of calling it directly, and parameter
            // becomes the delegate's single argument.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new CommandWithObjectDelegate(LaunchHttpsEnableCommand), parameter);
        }

        private async Task Dot1XEnableAsync(object parameter)
        {
            DialogResultCommand.Execute(false);
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new CommandWithObjectDelegate(LaunchDot1XEnableCommand), parameter);
        }

        private async Task CombinedSettingAsync()
        {
            DialogResultCommand.Execute(false);
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new CommandDelegate(LaunchCombinedSettingsCommand));
        }

        private async Task CertificateInventoryAsync()
        {
            DialogResultCommand.Execute(false);
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new CommandDelegate(LaunchCertificateInventoryCommand));
        }

        private async Task InstallCSCertificatesAsync(object parameter)
        {
            DialogResultCommand.Execute(false);
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new CommandWithObjectDelegate(LaunchInstallCSCertificatesCommand), parameter);
        }

        private async Task DeleteCertificatesAsync()
        {
            DialogResultCommand.Execute(false);
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new CommandDelegate(LaunchDeleteCertificatesCommand));
        }

        private static void LaunchHttpsEnableCommand(object parameter)
        {
            // The parameter must be a string holding "True" or "False", in any letter case. For
            // example, "false" becomes false. A non-string throws on the cast, null or other text
            // throws in bool.Parse, and nothing is executed in those cases.
            string httpsEnableValue = (string)parameter;
            bool httpsValueToSet = bool.Parse(httpsEnableValue);

            // DeviceListCommands is reached through static members, so the dialog needs no
            // reference to the device list itself.
            DeviceListCommands.HttpsEnableCommand.Execute(httpsValueToSet);
        }

        private void LaunchDot1XEnableCommand(object parameter)
        {
            // Uses the same string-to-boolean rules as LaunchHttpsEnableCommand.
            string dot1XEnableValue = (string)parameter;
            bool dot1XEnableValueToSet = bool.Parse(dot1XEnableValue);
            DeviceListCommands.Dot1XSettingsCommand.Execute(dot1XEnableValueToSet);
        }

        private static void LaunchCombinedSettingsCommand()
        {
            // These target commands take no input, so null is passed.
            DeviceListCommands.CombinedSettingsCommand.Execute(null);
        }

        private static void LaunchCertificateInventoryCommand()
        {
            DeviceListCommands.CertificateInventoryCommand.Execute(null);
        }

        private static void LaunchInstallCSCertificatesCommand(object parameter)
        {
            // The parameter is forwarded unparsed, and its meaning is left to the target command.
            DeviceListCommands.InstallCSCertificatesCommand.Execute(parameter);
        }

        private static void LaunchDeleteCertificatesCommand()
        {
            DeviceListCommands.DeleteCertificatesCommand.Execute(null);
        }

        /// <summary>
        /// Dispatcher.BeginInvoke takes a Delegate, and a method group can't be passed as one
        /// directly. These two types give it a concrete delegate for launchers with no argument and
        /// with one argument.
        /// </summary>
        private delegate void CommandDelegate();

        private delegate void CommandWithObjectDelegate(object parameter);
    }
}
