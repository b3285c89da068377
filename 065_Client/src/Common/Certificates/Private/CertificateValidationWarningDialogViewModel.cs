/*
 * Backs a modal warning about a server certificate. One command closes the dialog through the base
 * OkCommand, and another opens a child help dialog showing the host and the certificate ID.
 */
using Telvonex.UI.Clipboard;
using Telvonex.UI.Mvvm;
using System.Windows.Input;

namespace Client.Common.Certificates.Private
{
    /// <summary>
    /// Gives the user the option to ignore a certificate error
    /// or show help with how to validate a certificate.
    /// </summary>
    public class CertificateValidationWarningDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        private readonly string serverCertificateId;
        private readonly IClipboardService clipboardService;
        private bool isIgnoringWarning;

        public CertificateValidationWarningDialogViewModel(IViewService viewService, IClipboardService clipboardService, string host, string serverCertificateId)
        {
            this.viewService = viewService;
            this.clipboardService = clipboardService;
            this.serverCertificateId = serverCertificateId;

            Host = host;

            IgnoreWarningCommand = new RelayCommand(AcceptCertificate);
            ShowCertificateValidationHelpCommand = new RelayCommand(ShowCertificateValidationHelp);
        }

        public string Host { get => Get<string>(); private set => Set(value); }

        public ICommand IgnoreWarningCommand { get; }

        public ICommand ShowCertificateValidationHelpCommand { get; }

        private void AcceptCertificate()
        {
            isIgnoringWarning = true;
            // The dialog outcome goes through OkCommand from the base class, with the flag as its
            // parameter. Here that flag is always true.
            OkCommand.Execute(isIgnoringWarning);
        }

        private void ShowCertificateValidationHelp()
        {
            // Host is passed into the help view model's serverName parameter, so the help dialog
            // shows the host string as the server name.
            var certificateValidationHelpDialogViewModel = new CertificateValidationHelpDialogViewModel(clipboardService, serverCertificateId, Host);
            // This view model is passed as the owner of the help dialog, which reuses the
            // clipboard service injected here.
            viewService.ShowDialog<CertificateValidationHelpDialogView>(this, certificateValidationHelpDialogViewModel);
        }
    }
}
