/*
 * Backs the help dialog with the server name and certificate id it displays. It also offers a
 * command that puts that id on the clipboard through the injected clipboard service.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common;

namespace Client.Application.LogOn.CertificateValidation.Private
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
        /// Copies the id exactly as it was passed to the constructor, because the property is
        /// get-only and never changes.
        /// </summary>
        private void CopyCertificateId()
        {
            clipboardService.SetText(ServerCertificateId);
        }
    }
}
