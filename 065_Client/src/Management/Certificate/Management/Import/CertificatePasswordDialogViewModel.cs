/*
 * Dialog view model that asks for a password and imports the given device certificate files into
 * the currently selected server. On OK it runs the import under a progress display and maps the
 * result to two things: whether the dialog may close, and AreCertificatesImported.
 */
namespace Client.Management.Certificate.Management.Import
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Certificate;

    public class CertificatePasswordDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IReadOnlyList<byte[]> certificateFiles;

        public CertificatePasswordDialogViewModel(
            IViewService viewService,
            IProgressService progressService,
            IDot1XCertificateFacade certificateFacade,
            IServerSelectionService serverSelectionService,
            IReadOnlyList<byte[]> certificateFiles)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.serverSelectionService = serverSelectionService;
            this.certificateFiles = certificateFiles;
            // Starts empty rather than null, so the facade never receives a null password from an
            // untouched field.
            this.Password = string.Empty;
        }

        public string Password { get => this.Get<string>(); set => this.Set(value); }

        /// <summary>
        /// Read by the caller after the dialog closes. It is true only when the last OK ended in
        /// Success.
        /// </summary>
        public bool AreCertificatesImported { get; private set; }

        protected override async Task<bool> OnOkAsync()
        {
            // Reset on every OK, so a failed retry cannot report the result of an earlier attempt.
            this.AreCertificatesImported = false;
            var canCloseDialog = true;

            await this.progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Client.Properties.Resources.CertificateManagement_ImportDeviceCertificatesTitle;
                model.Message = Client.Properties.Resources.CertificateManagement_ImportProgress;

                // Explicit conversion from the selected ServerId to the DTO type the facade
                // expects.
                var serverId = (ServerIdDto)this.serverSelectionService.SelectedServerId;
                switch (await this.certificateFacade.ImportDeviceCertificatesAsync(serverId, this.certificateFiles, this.Password, ct))
                {
                    case ImportResultDto.Success:
                        this.AreCertificatesImported = true;
                        break;

                    // A wrong password keeps the dialog open and clears the field, so the user can
                    // enter it again at once.
                    case ImportResultDto.InvalidPassword:
                        // Hides the progress display before the message box opens, so the two do
                        // not overlap.
                        model.Hide();
                        this.viewService.ShowMessageBox(this, Client.Properties.Resources.CertificateManagement_ImportFailed_InvalidPassword, Client.Properties.Resources.CertificateManagement_ImportDeviceCertificatesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        canCloseDialog = false;
                        this.Password = string.Empty;
                        break;

                    // For a bad file format canCloseDialog stays true: the dialog closes after the
                    // warning, and AreCertificatesImported stays false. Any result not listed here
                    // also closes the dialog without a message.
                    case ImportResultDto.UnsupportedFileFormat:
                        model.Hide();
                        this.viewService.ShowMessageBox(this, Client.Properties.Resources.CertificateManagement_ImportFailed_InvalidFileFormat, Client.Properties.Resources.CertificateManagement_ImportDeviceCertificatesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }
            });

            return canCloseDialog;
        }
    }
}
