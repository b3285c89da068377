/*
 * Drives the dialog shown for a device whose HTTPS certificate is untrusted or not found. From it
 * the user can trust the presented certificate, repair the certificate, open the camera's web
 * page, or close after confirming. Commands are built once in the constructor and bound to private
 * handlers. Trust and repair run their work inside the progress service and close the dialog
 * through OkCommand only when that work returns true. The two certificate view models are set from
 * outside: which of them is non-null picks the title, and the advanced toggle is passed to
 * whichever ones exist.
 */
namespace Client.Management.Certificates.Https
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using CA.Core.Text;

    using Client.Configuration.Devices.AddEditDevices;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

    using WindowsClientApi.DeviceHandling.DeviceCredentials;

    public class CertificateErrorDialogViewModel : DialogViewModelBase, ICertificateErrorDialogViewModel
    {
        private readonly ICommand advancedCommand;

        private readonly ICommand trustCommand;

        private readonly ICommand repairCommand;

        private readonly ICommand closeCommand;

        private readonly ICommand openCameraWebPageCommand;

        private readonly WindowsClientApi.DeviceHandling.Certificates.Https.IHttpsCertificateFacade certificateFacade;

        private readonly IProgressService progressService;

        private readonly ICredentialsVerifierFacade credentialsVerifierFacade;

        private readonly IViewService viewService;

        private readonly DeviceViewModel device;

        public CertificateErrorDialogViewModel(
            WindowsClientApi.DeviceHandling.Certificates.Https.IHttpsCertificateFacade certificateFacade,
            IProgressService progressService,
            ICredentialsVerifierFacade credentialsVerifierFacade,
            IViewService viewService,
            DeviceViewModel device)
        {
            // Only the device is checked; the other dependencies are stored as given, so a null
            // one fails only when a command that uses it runs.
            Parameter.RequiresNotNull(device);

            this.certificateFacade = certificateFacade;
            this.progressService = progressService;
            this.viewService = viewService;
            this.credentialsVerifierFacade = credentialsVerifierFacade;
            this.device = device;
            // Trust and repair use the async relay command because their handlers await the
            // progress service; the other three handlers are synchronous.
            this.advancedCommand = new RelayCommand(ToggleAdvanced);
            this.trustCommand = new RelayCommandAsync(TrustUnknownCertificateAsync);
            this.repairCommand = new RelayCommandAsync(RepairAsync);
            this.closeCommand = new RelayCommand(CloseDialog);
            this.openCameraWebPageCommand = new RelayCommand(OpenCameraWebPage);
        }

        public string Title
        {
            get
            {
                // The untrusted title is chosen whenever UnknownCertificateViewModel is set,
                // whatever RegisteredCertificateViewModel holds.
                return UnknownCertificateViewModel != null
                           ? Properties.Resources.CertificateErrorDialog_UntrustedCertificateTitle
                           : Properties.Resources.CertificateErrorDialog_CertificateNotFoundTitle;
            }
        }

        public string DisplayAddressString
        {
            get
            {
                // The display text comes from LinkName with argument 80, while OpenCameraWebPage
                // passes the same address through LinkAddress instead.
                return CA.Core.Text.FormattingTools.SecureAddressLinkFormat.LinkName(this.device.Address.ToString(), 80);
            }
        }

        public string MacAddress
        {
            get
            {
                return this.device.MacAddress;
            }
        }

        public bool IsShowingAdvanced
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }

        public CertificateControlViewModel RegisteredCertificateViewModel
        {
            get
            {
                return Get<CertificateControlViewModel>();
            }

            set
            {
                Set(value);
            }
        }

        public CertificateControlViewModel UnknownCertificateViewModel
        {
            get
            {
                return Get<CertificateControlViewModel>();
            }

            set
            {
                Set(value);
            }
        }

        public ICommand AdvancedCommand
        {
            get
            {
                return this.advancedCommand;
            }
        }

        public ICommand TrustCommand
        {
            get
            {
                return this.trustCommand;
            }
        }

        public ICommand RepairCommand
        {
            get
            {
                return this.repairCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
        }

        public ICommand OpenCameraWebPageCommand
        {
            get
            {
                return this.openCameraWebPageCommand;
            }
        }

        private void ToggleAdvanced()
        {
            // The flag is flipped first so both children get the new value; a null child is
            // skipped, so with only the unknown certificate set, just that control expands.
            IsShowingAdvanced = !IsShowingAdvanced;
            if (RegisteredCertificateViewModel != null)
            {
                RegisteredCertificateViewModel.ShowAdvanced(IsShowingAdvanced);
            }

            if (UnknownCertificateViewModel != null)
            {
                UnknownCertificateViewModel.ShowAdvanced(IsShowingAdvanced);
            }
        }

        private async Task TrustUnknownCertificateAsync()
        {
            // The lambda gets a progress model and a cancellation token. The error message is
            // registered before the facade call so that it is already in place if that call
            // throws.
            var status = await progressService.ShowProgressAsync<bool>(
                this, async (model, ct) =>
                    {
                        model.Title = Properties.Resources.TrustCertificate_Title;
                        model.Message = Properties.Resources.TrustCertificate_Updating;
                        model.AddErrorMessage<Exception>(Properties.Resources.TrustCertificate_Failed);
                        await certificateFacade.TrustCertificateAsync(this.device.DeviceId, ct);
                        return true;
                    });

            // Only a true status closes the dialog with OK; otherwise it stays open.
            if (status)
            {
                OkCommand.Execute(true);
            }
        }

        private async Task RepairAsync()
        {
            var status = await progressService.ShowProgressAsync<bool>(
                this, async (model, ct) =>
                    {
                        model.Title = Properties.Resources.CertificateRepairDialog_Title;
                        model.Message = Properties.Resources.CertificateRepairDialog_Description;
                        model.AddErrorMessage<Exception>(Properties.Resources.CertificateRepairDialog_Failed);
                        // Valid stored credentials start the repair job directly; invalid ones
                        // lead to a credentials prompt first.
                        if (!await credentialsVerifierFacade.AreCredentialsValidAsync(this.device.DeviceId, ct))
                        {
                            // showing credential dialog
                            Log.Info("Credentials invalid. Showing credentials dialog.");
                            // The progress display is hidden while the modal credentials dialog is
                            // open. It is shown again only if the user confirms.
                            model.Hide();
                            string userName;
                            string password;
                            if (this.OpenCredentialsDialog(out userName, out password))
                            {
                                model.Show();
                                await certificateFacade.StartCertificateRepairJobWithCredentialsAsync(this.device.DeviceId, userName, password, ct);
                                return true;
                            }
                        }
                        else
                        {
                            await certificateFacade.StartCertificateRepairJobAsync(this.device.DeviceId, ct);
                            return true;
                        }

                        // Reached when the credentials dialog is cancelled. The progress display
                        // stays hidden, no repair starts, and false keeps this dialog open.
                        return false;
                    });

            if (status)
            {
                OkCommand.Execute(true);
            }
        }

        private bool OpenCredentialsDialog(out string userName, out string password)
        {
            var viewModel = new DeviceCredentialsDialogViewModel(false, false);
            // Prefills the device's stored user name so the user may only need to enter a
            // password.
            viewModel.UserName = this.device.Device.UserName;
            // ShowDialog yields a nullable bool, and only an explicit true counts as confirmation.
            // The out values are read even after a cancel, but the caller uses them only when the
            // result is true.
            var result = this.viewService.ShowDialog<DeviceCredentialsDialog>(this, viewModel) == true;
            userName = viewModel.UserName;
            password = viewModel.Password;
            return result;
        }

        private void CloseDialog()
        {
            Log.Info("ControlEvent - Close button clicked");
            // Closing first asks for confirmation. OK closes through OkCommand, the same path as a
            // successful trust or repair; Cancel keeps the dialog open.
            var result = viewService.ShowMessageBox(
                this,
                Properties.Resources.CertificateErrorDialog_CertificateErrorMessage,
                this.Title,
                System.Windows.MessageBoxButton.OKCancel,
                System.Windows.MessageBoxImage.Asterisk);

            if (result == System.Windows.MessageBoxResult.OK)
            {
                OkCommand.Execute(true);
            }
        }

        private void OpenCameraWebPage()
        {
            Log.Info("ControlEvent - Open camera web page");
            // LinkAddress with argument 0 builds the target that is passed to the shared web
            // hyperlink command.
            DeviceListCommands.WebHyperlinkCommand.Execute(CA.Core.Text.FormattingTools.SecureAddressLinkFormat.LinkAddress(this.device.Address.ToString(), 0));
        }
    }
}
