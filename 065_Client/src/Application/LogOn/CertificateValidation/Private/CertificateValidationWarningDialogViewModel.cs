/*
 * Drives the modal certificate warning dialog, holding the host name and the certificate id.
 * Ignoring the warning runs the base dialog's OK command with true, and CertificateUIHelper reads
 * a true result as permission to go on. A second command opens the help dialog on top of this one.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common;

namespace Client.Application.LogOn.CertificateValidation.Private
{
    public class CertificateValidationWarningDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        private readonly string serverCertificateId;
        private readonly IClipboardService clipboardService;
        /// <summary>
        /// Stays false until AcceptCertificate runs; it exists only to carry true into OkCommand.
        /// </summary>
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
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public ICommand IgnoreWarningCommand { get; }

        public ICommand ShowCertificateValidationHelpCommand { get; }

        /// <summary>
        /// The flag is set before OkCommand executes, so the command receives true as its
        /// parameter.
        /// </summary>
        private void AcceptCertificate()
        {
            isIgnoringWarning = true;
            OkCommand.Execute(isIgnoringWarning);
        }

        private void ShowCertificateValidationHelp()
        {
            // The help dialog gets Host as its server name and this view model as its host.
            var viewModel = new CertificateValidationHelpDialogViewModel(clipboardService, serverCertificateId, Host);
            viewService.ShowDialog<CertificateValidationHelpDialogView>(this, viewModel);
        }
    }
}
