using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;

namespace Client.Common.Certificates.Private.UI
{
    /// <summary>
    /// Text and help for certificate validation warnings.
    /// </summary>
    internal interface ICertificateWarningHelper
    {
        /// <summary>
        /// Returns the warning text for these validation details.
        /// </summary>
        string GetWarningText(CertificateValidationDetails certificateValidationDetails);

        /// <summary>
        /// Shows help on certificate validation to the user.
        /// </summary>
        void ShowCertificateValidationHelp(IViewModelBase owner, CertificateValidationDetails certificateValidationDetails);
    }
}
