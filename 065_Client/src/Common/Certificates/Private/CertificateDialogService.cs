/*
 * Shows certificate warning UI and records the user's trust decision. For a first trust, the
 * warning chooser picks the dialog that matches the validation errors. Only an explicit
 * confirmation pins the certificate's SHA-256 hash for its DNS endpoint through the pinning
 * service. Error reports are plain OK message boxes that also carry a telemetry string.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.Certificates.Private.UI.Generic;
using Client.Common.Certificates.Private.UI.NameMismatch;
using System.Net.Security;

namespace Client.Common.Certificates.Private
{
    /// <summary>
    /// Knows how to show and process UI based on certificate validation.
    /// </summary>
    internal class CertificateDialogService : ICertificateDialogService
    {
        private readonly IViewService viewService;
        private readonly ICertificatePinningService certificatePinningService;
        private readonly ICertificateWarningChooser certificateWarningChooser;

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateDialogService"/> class.
        /// </summary>
        /// <param name="viewService">The view service.</param>
        /// <param name="certificatePinningService">The certificate pinning service for adding and replacing certificates.</param>
        /// <param name="certificateWarningChooser">Determines what UI should be shown when Telvonex certificate warning occurs.</param>
        public CertificateDialogService(
            IViewService viewService,
            ICertificatePinningService certificatePinningService,
            ICertificateWarningChooser certificateWarningChooser)
        {
            this.viewService = viewService;
            this.certificatePinningService = certificatePinningService;
            this.certificateWarningChooser = certificateWarningChooser;
        }

        /// <summary>
        /// The endpoint and server certificate ID are required before any UI is shown, but the hash
        /// is checked only inside AddOrReplacePinnedCertificate, after the user has confirmed.
        /// Returns true only for a dialog result of true; false or null leaves pinning untouched.
        /// </summary>
        public bool ShowAndProcessFirstTrustDialog(IViewModelBase viewModelBase,
            CertificateValidationDetails certificateValidationDetails)
        {
            Parameter.RequiresNotNull(certificateValidationDetails);
            Parameter.RequiresNotNull(certificateValidationDetails.DnsEndPoint);
            Parameter.RequiresNotNull(certificateValidationDetails.ServerCertificateId);

            if (ShowCertificateWarningMessageBox(viewModelBase, certificateValidationDetails) is true)
            {
                AddOrReplacePinnedCertificate(certificateValidationDetails);
                return true;
            }

            return false;
        }

        public void ShowErrorDialog(IViewModelBase viewModelBase, string errorMessage, string telemetryString)
        {
            viewService.ShowMessageBoxWithTelemetry(viewModelBase, errorMessage, Properties.Resources.Error,
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, telemetryString);
        }

        /// <summary>
        /// Can be called without any dialog to pin a hash directly; the endpoint and hash are
        /// handed to the pinning service's AddOrReplace.
        /// </summary>
        public void AddOrReplacePinnedCertificate(CertificateValidationDetails certificateValidationDetails)
        {
            Parameter.RequiresNotNull(certificateValidationDetails);
            Parameter.RequiresNotNull(certificateValidationDetails.DnsEndPoint);
            Parameter.RequiresNotNull(certificateValidationDetails.Sha256Hash);

            certificatePinningService.AddOrReplace(certificateValidationDetails.DnsEndPoint, certificateValidationDetails.Sha256Hash);
        }

        /// <summary>
        /// Passes this service's view service to the chooser, which decides between the
        /// name-mismatch and generic warning dialogs and returns that dialog's nullable result.
        /// </summary>
        private bool? ShowCertificateWarningMessageBox(
            IViewModelBase hostViewModel,
            CertificateValidationDetails certificateValidationDetails)
        {
            return certificateWarningChooser.ShowCertificateWarningDialog(viewService, hostViewModel, certificateValidationDetails);
        }
    }
}
