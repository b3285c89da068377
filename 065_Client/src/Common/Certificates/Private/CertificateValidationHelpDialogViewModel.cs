/*
 * Holds a server name and a certificate ID for display in the help dialog, both fixed at
 * construction. A command copies that ID to the clipboard through the injected clipboard service.
 */
using Telvonex.UI.Clipboard;
using Telvonex.UI.Mvvm;
using System.Windows.Input;

namespace Client.Common.Certificates.Private
{
    /// <summary>
    /// Provides additional information on how to validate a certificate
    /// and a button to copy the certificate ID.
    /// </summary>
    public class CertificateValidationHelpDialogViewModel : DialogViewModelBase
    {
        private readonly IClipboardService clipboardService;

        public CertificateValidationHelpDialogViewModel(IClipboardService clipboardService, string serverCertificateId, string serverName)
        {
            this.clipboardService = clipboardService;

            ServerCertificateId = serverCertificateId;
            ServerName = serverName;

            // RelayCommand wraps the private copy method so that a button in the view can bind to
            // it.
            CopyCertificateIdCommand = new RelayCommand(CopyCertificateId);
        }

        public ICommand CopyCertificateIdCommand { get; }

        public string ServerCertificateId { get; }

        public string ServerName { get; }

        private void CopyCertificateId()
        {
            clipboardService.TrySetText(ServerCertificateId);
        }
    }
}
