/*
 * View model for the certificate validation help dialog. It holds the server name and certificate
 * ID given at construction and exposes a command that copies that ID to the clipboard through the
 * injected clipboard service.
 */
using Telvonex.UI.Mvvm;
using System.Windows;
using System.Windows.Input;

namespace Client.Common.UI.Dialogs
{
    public class CertificateValidationHelpDialogViewModel : DialogViewModelBase
    {
        private readonly IClipboardService clipboardService;

        public CertificateValidationHelpDialogViewModel(IClipboardService clipboardService, string serverCertificateId, string serverName)
        {
            this.clipboardService = clipboardService;
            ServerCertificateId = serverCertificateId;
            ServerName = serverName;
            CopyCertificateIdCommand = new RelayCommand(CopyCertificateId);
        }

        public ICommand CopyCertificateIdCommand { get; }

        public string ServerCertificateId { get; }

        public string ServerName { get; }

        /// <summary>
        /// Copies the ID exactly as it was passed to the constructor; nothing here checks it for
        /// null or empty.
        /// </summary>
        private void CopyCertificateId()
        {
            clipboardService.SetText(ServerCertificateId);
        }
    }
}
