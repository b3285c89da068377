using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;

namespace Client.Common.Certificates
{
    /// <summary>
    /// Picks which certificate warning to show.
    /// </summary>
    internal interface ICertificateWarningChooser
    {
        /// <summary>
        /// Returns a view model whose task completes with the user's choice.
        /// </summary>
        ICertificateWarningWaiter GetCertificateWarningViewModel(CertificateValidationDetails certificateValidationDetails);

        /// <summary>
        /// Returns null when the dialog is closed without a choice.
        /// </summary>
        bool? ShowCertificateWarningDialog(IViewService viewService, IViewModelBase parent, CertificateValidationDetails certificateValidationDetails);
    }
}
