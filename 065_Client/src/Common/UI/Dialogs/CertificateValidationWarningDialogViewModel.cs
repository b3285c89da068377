/*
 * View model for the certificate warning dialog. It shows the host and offers two commands.
 * Ignoring the warning hands true to the base class's OK command. Asking for help opens the help
 * dialog through the view service, with a new help view model built from the same clipboard
 * service, certificate ID and host.
 */
using Telvonex.UI.Mvvm;
using System.Windows.Input;

namespace Client.Common.UI.Dialogs
{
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

        public string Host
        {
            get => Get<string>();
            private set => Set(value);
        }

        public ICommand IgnoreWarningCommand { get; }

        public ICommand ShowCertificateValidationHelpCommand { get; }

        /// <summary>
        /// The flag is set before the call, so the value passed to OkCommand is always true;
        /// nothing ever resets it.
        /// </summary>
        private void AcceptCertificate()
        {
            isIgnoringWarning = true;
            OkCommand.Execute(isIgnoringWarning);
        }

        private void ShowCertificateValidationHelp()
        {
            var certificateValidationHelpViewModel = new CertificateValidationHelpDialogViewModel(clipboardService, serverCertificateId, Host);
            viewService.ShowDialog<CertificateValidationHelpDialog>(this, certificateValidationHelpViewModel);
        }
    }
}
