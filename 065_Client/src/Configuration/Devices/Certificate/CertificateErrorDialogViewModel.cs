/*
 * Drives the dialog shown for a device whose certificate is untrusted or not found. The user can
 * trust the presented certificate, repair the certificate on the device, toggle advanced details,
 * open the camera web page or close. Trust and repair each run inside a progress view from the
 * progress service, and the dialog closes through OkCommand only when that work returns true.
 * Repair checks the stored credentials first; if they are invalid, it asks for new ones in a
 * credentials dialog before starting the repair job. The two certificate view models are public
 * settable properties that this class never assigns, so every use of them allows null.
 */
namespace Client.Configuration.Devices.Certificate
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Extensions;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using CA.Core.OS;
    using CA.Core.Text;

    using Client.Configuration.Devices.AddEditDevices;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Properties;

    using WindowsClientApi.DeviceHandling.Certificate;
    using WindowsClientApi.DeviceHandling.DeviceCredentials;

    using Log = Telvonex.Core.Logging.Log;

    public class CertificateErrorDialogViewModel : DialogViewModelBase, ICertificateErrorDialogViewModel
    {
        private readonly ICommand advancedCommand;

        private readonly ICommand trustCommand;

        private readonly ICommand repairCommand;

        private readonly ICommand closeCommand;

        private readonly ICommand openCameraWebPageCommand;

        private readonly ICertificateFacade certificateFacade;

        private readonly IProgressService progressService;

        private readonly ICredentialsVerifierFacade credentialsVerifierFacade;

        private readonly IViewService viewService;

        private readonly DeviceViewModel device;

        public CertificateErrorDialogViewModel(
            ICertificateFacade certificateFacade,
            IProgressService progressService,
            ICredentialsVerifierFacade credentialsVerifierFacade,
            IViewService viewService,
            DeviceViewModel device)
        {
            // Only the device is checked here; the display properties and every action dereference
            // it.
            device.RequiresNotNull(nameof(device));

            this.certificateFacade = certificateFacade;
            this.progressService = progressService;
            this.credentialsVerifierFacade = credentialsVerifierFacade;
            this.viewService = viewService;
            this.device = device;

            this.advancedCommand = new RelayCommand(this.ToggleAdvanced);
            // Trust and repair are async commands because both await the progress service and the
            // certificate facade.
            this.trustCommand = new RelayCommandAsync(this.TrustUnknownCertificateAsync);
            this.repairCommand = new RelayCommandAsync(this.RepairAsync);
            this.closeCommand = new RelayCommand(this.CloseDialog);
            this.openCameraWebPageCommand = new RelayCommand(this.OpenCameraWebPage);
        }

        /// <summary>
        /// The presence of an unknown certificate selects the untrusted title; without one the
        /// dialog is treated as certificate not found.
        /// </summary>
        public string Title => this.UnknownCertificateViewModel != null
                                   ? Resources.CertificateErrorDialog_UntrustedCertificateTitle
                                   : Resources.CertificateErrorDialog_CertificateNotFoundTitle;

        public string DisplayAddressString => FormattingTools.SecureAddressLinkFormat.LinkName(this.device.Address.ToString(), 80);

        public string SerialNumber => this.device.SerialNumber;

        public bool IsShowingAdvanced
        {
            get => this.Get<bool>();

            set => this.Set(value);
        }

        public CertificateControlViewModel RegisteredCertificateViewModel
        {
            get => this.Get<CertificateControlViewModel>();

            set => this.Set(value);
        }

        public CertificateControlViewModel UnknownCertificateViewModel
        {
            get => this.Get<CertificateControlViewModel>();

            set => this.Set(value);
        }

        public ICommand AdvancedCommand => this.advancedCommand;

        public ICommand TrustCommand => this.trustCommand;

        public ICommand RepairCommand => this.repairCommand;

        public ICommand CloseCommand => this.closeCommand;

        public ICommand OpenCameraWebPageCommand => this.openCameraWebPageCommand;

        /// <summary>
        /// The new state is pushed to both certificate views so their advanced sections stay in
        /// step with this flag.
        /// </summary>
        private void ToggleAdvanced()
        {
            this.IsShowingAdvanced = !this.IsShowingAdvanced;

            this.RegisteredCertificateViewModel?.ShowAdvanced(this.IsShowingAdvanced);
            this.UnknownCertificateViewModel?.ShowAdvanced(this.IsShowingAdvanced);
        }

        /// <summary>
        /// Runs TrustCertificateAsync under the progress view and closes the dialog only if the
        /// progress service reports true.
        /// </summary>
        private async Task TrustUnknownCertificateAsync()
        {
            var updateCertificateErrorReturned =
                await this.progressService.ShowProgressAsync<
                    bool>(
                    this,
                    this.TrustCertificateAsync);

            if (updateCertificateErrorReturned)
            {
                this.OkCommand.Execute(true);
            }
        }

        private async Task RepairAsync()
        {
            var repairErrorReturned = await this.progressService.ShowProgressAsync<bool>(
                                          this,
                                          async (model, ct) =>
                                              {
                                                  model.Title = Resources.CertificateRepairDialog_Title;
                                                  model.Message = Resources.CertificateRepairDialog_Description;
                                                  // This failure text is registered before any awaited
                                                  // work, so it is in place whatever step throws.
                                                  model.AddErrorMessage<Exception>(Resources.CertificateRepairDialog_Failed);

                                                  // The stored credentials for the device are verified
                                                  // first, which decides whether the repair can start
                                                  // directly or needs new credentials.
                                                  var credentialsValid =
                                                      await this.credentialsVerifierFacade.AreCredentialsValidAsync(
                                                          this.device.DeviceId,
                                                          ct);

                                                  if (!credentialsValid)
                                                  {
                                                      Log.Info(
                                                          "Credentials invalid. Showing credentials dialog.");

                                                      string username;
                                                      string password;
                                                      // The progress view is hidden while the modal
                                                      // credentials dialog is open and shown again only
                                                      // after the user confirms it.
                                                      model.Hide();

                                                      var opened = this.OpenCredentialsDialog(
                                                          out username,
                                                          out password);

                                                      // When the user cancels the credentials dialog, the
                                                      // closure returns false, so the progress view stays
                                                      // hidden and this dialog stays open.
                                                      if (!opened)
                                                      {
                                                          return false;
                                                      }

                                                      model.Show();

                                                      // The newly entered credentials go straight into the
                                                      // repair job without a second validity check.
                                                      await this.certificateFacade
                                                          .StartCertificateRepairJobWithCredentialsAsync(
                                                              this.device.DeviceId,
                                                              username,
                                                              password,
                                                              ct);

                                                      return true;
                                                  }

                                                  // Credentials are valid, so the repair starts with
                                                  // the credentials already stored for the device.
                                                  await this.certificateFacade
                                                      .StartCertificateRepairJobAsync(this.device.DeviceId, ct);

                                                  return true;
                                              });

            if (repairErrorReturned)
            {
                this.OkCommand.Execute(true);
            }
        }

        /// <summary>
        /// Sets the progress texts and failure message, then trusts the device's current
        /// certificate; it returns true once the facade call completes, and any exception
        /// propagates to the progress service.
        /// </summary>
        private async Task<bool> TrustCertificateAsync(IProgressViewModel model, CancellationToken ct)
        {
            model.Title = Resources.TrustCertificate_Title;
            model.Message = Resources.TrustCertificate_Updating;
            model.AddErrorMessage<Exception>(Resources.TrustCertificate_Failed);

            await this.certificateFacade.TrustCertificateAsync(this.device.DeviceId, ct);

            return true;
        }

        /// <summary>
        /// Prefills the user name from the device and returns true only when ShowDialog returns
        /// true, so false and null both count as cancelled. The out values are read from the dialog
        /// model whatever the result.
        /// </summary>
        private bool OpenCredentialsDialog(out string userName, out string password)
        {
            var dialogViewModel = new DeviceCredentialsDialogViewModel(false, false);
            dialogViewModel.UserName = this.device.Device.UserName;

            var opened = this.viewService
                             .ShowDialog<DeviceCredentialsDialog>(this, dialogViewModel) == true;

            userName = dialogViewModel.UserName;
            password = dialogViewModel.Password;

            return opened;
        }

        /// <summary>
        /// Asks for confirmation before closing. OK closes the dialog through OkCommand with true,
        /// and Cancel leaves it open.
        /// </summary>
        private void CloseDialog()
        {
            Log.Info("ControlEvent - Close button clicked");

            var result = this.viewService.ShowMessageBox(
                this,
                Resources.CertificateErrorDialog_CertificateErrorMessage,
                this.Title,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Asterisk);

            if (result == MessageBoxResult.OK)
            {
                this.OkCommand.Execute(true);
            }
        }

        /// <summary>
        /// Opens the link address built from the device address through the shared device list
        /// hyperlink command.
        /// </summary>
        private void OpenCameraWebPage()
        {
            Log.Info("ControlEvent - Open camera web page");

            DeviceListCommands.WebHyperlinkCommand.Execute(
                FormattingTools.SecureAddressLinkFormat.LinkAddress(this.device.Address.ToString()));
        }
    }
}
