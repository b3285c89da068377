/*
 * Backs the generic certificate help dialog. The constructor reads the certificate id and endpoint
 * name from the validation details once and formats the help text from them. It also exposes a
 * command that puts the certificate id on the clipboard. Every value is fixed at construction, so
 * it does not follow later changes to the details object.
 */
using System.Globalization;
using System.Windows.Input;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Clipboard;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Common.Certificates.Private.UI.Generic
{
    public class CertificateGenericHelpDialogViewModel : DialogViewModelBase
    {
        private readonly IClipboardService clipboardService;

        public CertificateGenericHelpDialogViewModel(IClipboardService clipboardService, CertificateValidationDetails certificateValidationDetails)
        {
            this.clipboardService = clipboardService;
            
            ServerCertificateId = certificateValidationDetails.ServerCertificateId;
            ServerName = certificateValidationDetails.EndPointName;
            // ServerName must already be set because it is the format argument. InvariantCulture
            // keeps the placeholder formatting independent of the user's locale.
            WarningText = string.Format(CultureInfo.InvariantCulture, Resources.CertificateValidationHelp_Information, ServerName);

            CopyCertificateIdCommand = new RelayCommand(CopyCertificateId);
        }

        public ICommand CopyCertificateIdCommand { get; }
        public string ServerCertificateId { get; }
        public string ServerName { get; }
        public string WarningText { get; }

        private void CopyCertificateId()
        {
            // Nothing checks what TrySetText returns, so a failed copy is not reported to the
            // user.
            clipboardService.TrySetText(ServerCertificateId);
        }
    }
}
