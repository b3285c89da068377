using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;

namespace Client.Common.Certificates
{
    /// <summary>
    /// Dialogs that decide whether a server certificate is trusted.
    /// </summary>
    internal interface ICertificateDialogService
    {
        /// <summary>
        /// Returns true when the user trusts the certificate the first time it is seen.
        /// </summary>
        bool ShowAndProcessFirstTrustDialog(IViewModelBase viewModelBase, CertificateValidationDetails certificateValidationDetails);

        /// <summary>
        /// Pins the certificate, replacing any certificate already pinned for the same server.
        /// </summary>
        void AddOrReplacePinnedCertificate(CertificateValidationDetails certificateValidationDetails);

        /// <summary>
        /// Shows an error, and the telemetry string is sent with it.
        /// </summary>
        void ShowErrorDialog(IViewModelBase viewModelBase, string errorMessage, string telemetryString);
    }
}
