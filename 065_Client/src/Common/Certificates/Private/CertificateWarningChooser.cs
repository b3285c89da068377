using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;
using Client.Common.Certificates.Private.UI.Generic;
using Client.Common.Certificates.Private.UI.NameMismatch;
using System.Net.Security;

namespace Client.Common.Certificates.Private
{
    /// <summary>
    /// Provides a way to handle <see cref="CertificateValidationDetails"/> into a relevant UI.
    /// </summary>
    /// <seealso cref="ICertificateWarningChooser" />
    class CertificateWarningChooser : ICertificateWarningChooser
    {
        /// <summary>
        /// Each provider is called once per request with the validation details, and the view model
        /// it returns is what gets shown.
        /// </summary>
        private readonly Func<CertificateValidationDetails, CertificateNameMismatchWarningViewModel> certificateNameMismatchWarningViewModelProvider;
        private readonly Func<CertificateValidationDetails, CertificateNameMismatchWarningDialogViewModel> certificateNameMismatchWarningDialogViewModelProvider;
        private readonly Func<CertificateValidationDetails, CertificateGenericWarningViewModel> certificateValidationWarningViewModelProvider;
        private readonly Func<CertificateValidationDetails, CertificateGenericWarningDialogViewModel> certificateValidationWarningDialogViewModelProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateWarningChooser" /> class.
        /// </summary>
        /// <param name="certificateNameMismatchWarningViewModelProvider">A provider for the view model used when the certificate mismatches, with a backdrop.</param>
        /// <param name="certificateNameMismatchWarningDialogViewModelProvider">A provider for the dialog viewmodel used when the certificate mismatches.</param>
        /// <param name="certificateValidationWarningViewModelProvider">A provider for the view model used when the certificate has generic validation errors, with a backdrop.</param>
        /// <param name="certificateValidationWarningDialogViewModelProvider">A provider for the dialog viewmodel used when the certificate has generic validation errors.</param>
        public CertificateWarningChooser(
            Func<CertificateValidationDetails, CertificateNameMismatchWarningViewModel> certificateNameMismatchWarningViewModelProvider,
            Func<CertificateValidationDetails, CertificateNameMismatchWarningDialogViewModel> certificateNameMismatchWarningDialogViewModelProvider,
            Func<CertificateValidationDetails, CertificateGenericWarningViewModel> certificateValidationWarningViewModelProvider,
            Func<CertificateValidationDetails, CertificateGenericWarningDialogViewModel> certificateValidationWarningDialogViewModelProvider)
        {
            this.certificateNameMismatchWarningViewModelProvider = certificateNameMismatchWarningViewModelProvider;
            this.certificateNameMismatchWarningDialogViewModelProvider = certificateNameMismatchWarningDialogViewModelProvider;
            this.certificateValidationWarningViewModelProvider = certificateValidationWarningViewModelProvider;
            this.certificateValidationWarningDialogViewModelProvider = certificateValidationWarningDialogViewModelProvider;
        }

        public ICertificateWarningWaiter GetCertificateWarningViewModel(CertificateValidationDetails certificateValidationDetails)
        {
            // SslPolicyErrors is a flags enum and this is an exact match. The name-mismatch UI
            // appears only when mismatch is the sole error. Mismatch combined with, for example,
            // chain errors falls through to the generic UI.
            if (certificateValidationDetails.SslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
            {
                // Both provider results are returned as ICertificateWarningWaiter, so both view
                // model types must implement it.
                return certificateNameMismatchWarningViewModelProvider(certificateValidationDetails);
            }

            return certificateValidationWarningViewModelProvider(certificateValidationDetails);
        }

        /// <summary>
        /// Uses the same exact-match rule as GetCertificateWarningViewModel, so the backdrop view
        /// and the dialog always pick the same kind of warning.
        /// </summary>
        public bool? ShowCertificateWarningDialog(IViewService viewService, IViewModelBase parent, CertificateValidationDetails certificateValidationDetails)
        {
            if (certificateValidationDetails.SslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
            {
                var viewModelNameMismatch = certificateNameMismatchWarningDialogViewModelProvider(certificateValidationDetails);
                // The nullable dialog result passes through unchanged. CertificateDialogService
                // treats only true as acceptance.
                return viewService.ShowDialog<CertificateNameMismatchWarningDialogView>(parent, viewModelNameMismatch);
            }

            var viewModelWarning = certificateValidationWarningDialogViewModelProvider(certificateValidationDetails);
            return viewService.ShowDialog<CertificateGenericWarningDialogView>(parent, viewModelWarning);
        }
    }
}
