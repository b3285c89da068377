/*
 * Backs the dialog shown when a device's HTTPS certificate is untrusted or cannot be found. The
 * caller fills RegisteredCertificateViewModel and, if the device presents a different certificate,
 * UnknownCertificateViewModel; that second model decides the title. The commands toggle the
 * advanced details, trust the unknown certificate, start a repair job, open the camera web page,
 * or close after a confirmation. Trust and repair run through the progress service, and the dialog
 * is closed with OkCommand.Execute(true) only when that step reports success.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Configuration.Devices.AddEditDevices;
using Client.Management.Certificate.Https.Commands;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using CA.Core.Text;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificate.Https;
using WindowsClientApi.DeviceHandling.DeviceCredentials;

namespace Client.Management.Certificate.Https
{
    public class CertificateErrorDialogViewModel : DialogViewModelBase, ICertificateErrorDialogViewModel
    {
        private readonly ICommand advancedCommand;
        private readonly ICommand trustCommand;
        private readonly ICommand repairCommand;
        private readonly IHttpsCertificateFacade certificateFacade;
        private readonly IProgressService progressService;
        private readonly ICommand closeCommand;
        private readonly ICredentialsVerifierFacade credentialsVerifierFacade;
        private readonly IViewService viewService;
        private readonly ICommand openCameraWebPageCommand;
        private readonly DeviceViewModel device;

        public CertificateErrorDialogViewModel(IHttpsCertificateFacade certificateFacade, IProgressService progressService, ICredentialsVerifierFacade credentialsVerifierFacade, IViewService viewService, DeviceViewModel device)
        {
            // Only the device is checked here; the property getters and command handlers
            // dereference it without further checks.
            Parameter.RequiresNotNull(device);

            this.certificateFacade = certificateFacade;
            this.progressService = progressService;
            this.credentialsVerifierFacade = credentialsVerifierFacade;
            this.viewService = viewService;
            this.device = device;

            advancedCommand = new RelayCommand(ToggleAdvanced);
            trustCommand = new RelayCommandAsync(TrustUnknownCertificateAsync);
            repairCommand = new RelayCommandAsync(RepairAsync);
            closeCommand = new RelayCommand(CloseDialog);
            openCameraWebPageCommand = new RelayCommand(OpenCameraWebPage);
        }

        /// <summary>
        /// An unknown certificate means the device presented one that is not trusted; without it,
        /// the registered certificate is treated as not found.
        /// </summary>
        public string Title => UnknownCertificateViewModel != null
            ? Properties.Resources.CertificateErrorDialog_UntrustedCertificateTitle
            : Properties.Resources.CertificateErrorDialog_CertificateNotFoundTitle;

        public string DisplayAddressString => FormattingTools.SecureAddressLinkFormat.LinkName(device.Address.ToString(), 80);

        public string MacAddress => device.MacAddress;

        /// <summary>
        /// Gets or sets if the advanced section is visible.
        /// </summary>
        public bool IsShowingAdvanced
        {
            get { return Get<bool>(nameof(IsShowingAdvanced)); }
            set { Set(value, nameof(IsShowingAdvanced)); }
        }

        public CertificateControlViewModel RegisteredCertificateViewModel
        {
            get { return Get<CertificateControlViewModel>(nameof(RegisteredCertificateViewModel)); }
            set { Set(value, nameof(RegisteredCertificateViewModel)); }
        }

        public CertificateControlViewModel UnknownCertificateViewModel
        {
            get { return Get<CertificateControlViewModel>(nameof(UnknownCertificateViewModel)); }
            set { Set(value, nameof(UnknownCertificateViewModel)); }
        }

        /// <summary>
        /// Gets the Advanced command.
        /// </summary>
        public ICommand AdvancedCommand => advancedCommand;

        public ICommand TrustCommand => trustCommand;
        public ICommand RepairCommand => repairCommand;
        public ICommand CloseCommand => closeCommand;
        public ICommand OpenCameraWebPageCommand => openCameraWebPageCommand;

        /// <summary>
        /// Flips the flag and pushes the new state to whichever child certificate models are set;
        /// the null checks allow either one to be absent.
        /// </summary>
        private void ToggleAdvanced()
        {
            IsShowingAdvanced = !IsShowingAdvanced;

            RegisteredCertificateViewModel?.ShowAdvanced(IsShowingAdvanced);
            UnknownCertificateViewModel?.ShowAdvanced(IsShowingAdvanced);
        }

        /// <summary>
        /// Shows a progress dialog that registers a failure message for any exception, then asks
        /// the facade to trust the device's current certificate. The lambda returns true only after
        /// the facade call completes, and only a true result closes this dialog.
        /// </summary>
        private async Task TrustUnknownCertificateAsync()
        {
            var dialogResult = await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.TrustCertificate_Title;
                model.Message = Properties.Resources.TrustCertificate_Updating;
                model.AddErrorMessage<Exception>(Properties.Resources.TrustCertificate_Failed);
                await certificateFacade.TrustCertificateAsync(device.DeviceId, ct);
                return true;
            });

            if (dialogResult)
            {
                OkCommand.Execute(true);
            }
        }

        /// <summary>
        /// If the stored credentials are valid, the repair job starts directly. Otherwise the
        /// progress view is hidden, the user is asked for credentials, and on confirmation the
        /// progress view is shown again and the job starts with them. A cancelled credentials
        /// prompt makes the lambda return false, which leaves this dialog open.
        /// </summary>
        private async Task RepairAsync()
        {
            var repairResult = await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.CertificateRepairDialog_Title;
                model.Message = Properties.Resources.CertificateRepairDialog_Description;
                model.AddErrorMessage<Exception>(Properties.Resources.CertificateRepairDialog_Failed);

                if (!await credentialsVerifierFacade.AreCredentialsValidAsync(device.DeviceId, ct))
                {
                    Log.Info("Credentials invalid. Showing credentials dialog.");
                    // Hidden before the modal credentials dialog opens, and shown again before the
                    // repair call.
                    model.Hide();

                    string userName;
                    string password;

                    var shouldRepairWithCredentials = OpenCredentialsDialog(out userName, out password);
                    if (shouldRepairWithCredentials)
                    {
                        model.Show();
                        await certificateFacade.StartCertificateRepairJobWithCredentialsAsync(device.DeviceId, userName, password, ct);
                        return true;
                    }
                }
                else
                {
                    await certificateFacade.StartCertificateRepairJobAsync(device.DeviceId, ct);
                    return true;
                }

                // Reached only when the credentials were invalid and the user cancelled the
                // credentials dialog.
                return false;
            });

            if (repairResult)
            {
                OkCommand.Execute(true);
            }
        }

        /// <summary>
        /// Prefills the prompt with the device's stored user name. ShowDialog returns a nullable
        /// bool, so both null and false count as cancel. The out values are filled either way, and
        /// RepairAsync ignores them when this returns false.
        /// </summary>
        private bool OpenCredentialsDialog(out string userName, out string password)
        {
            var credentialsViewModel = new DeviceCredentialsDialogViewModel(false, false)
            {
                UserName = device.Device.UserName,
            };

            bool shouldRepairWithCredentials = viewService.ShowDialog<DeviceCredentialsDialog>(this, credentialsViewModel) == true;

            userName = credentialsViewModel.UserName;
            password = credentialsViewModel.Password;

            return shouldRepairWithCredentials;
        }

        /// <summary>
        /// Asks the user to confirm. Only OK closes the dialog, with a true result; Cancel returns
        /// to it unchanged.
        /// </summary>
        private void CloseDialog()
        {
            Log.Info("ControlEvent - Close button clicked");

            MessageBoxResult result = viewService.ShowMessageBox(
                this,
                Properties.Resources.CertificateErrorDialog_CertificateErrorMessage,
                Title,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Asterisk);

            if (result == MessageBoxResult.OK)
            {
                OkCommand.Execute(true);
            }
        }

        private void OpenCameraWebPage()
        {
            Log.Info("ControlEvent - Open camera web page");

            // Reuses the device list's shared hyperlink command, passing the secure link form of
            // the device address.
            DeviceListCommands.WebHyperlinkCommand.Execute(FormattingTools.SecureAddressLinkFormat.LinkAddress(device.Address.ToString()));
        }
    }
}
