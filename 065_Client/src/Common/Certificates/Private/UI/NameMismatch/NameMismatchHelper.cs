/*
 * Supplies the warning text and the help dialog that both name-mismatch warning view models use.
 * The question is the CertificateWarningNameMismatch_Question resource filled with the host the
 * client connected to. For the help action, the helper asks an injected factory for a help view
 * model built from the same details, then hands it to the view service's ShowDialog as a
 * CertificateNameMismatchHelpDialogView under the given owner.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation;
using Client.Properties;
using System;
using System.Globalization;

namespace Client.Common.Certificates.Private.UI.NameMismatch
{
    internal class NameMismatchHelper : INameMismatchHelper, ICertificateWarningHelper
    {
        private readonly IViewService viewService;
        /// <summary>
        /// Injected factory that turns a details object into a name-mismatch help view model; it is
        /// called again on every help request.
        /// </summary>
        private readonly Func<CertificateValidationDetails, CertificateNameMismatchHelpDialogViewModel> certificateNameMismatchHelpDialogViewModelProvider;

        public NameMismatchHelper(IViewService viewService, Func<CertificateValidationDetails, CertificateNameMismatchHelpDialogViewModel
            > certificateNameMismatchHelpDialogViewModelProvider)
        {
            this.viewService = viewService;
            this.certificateNameMismatchHelpDialogViewModelProvider = certificateNameMismatchHelpDialogViewModelProvider;
        }

        public string GetWarningText(CertificateValidationDetails certificateValidationDetails)
        {
            // Fills the placeholder with DnsEndPoint.Host, the same value the help dialog shows as
            // ServerName, rather than EndPointName as in the generic helper.
            return string.Format(CultureInfo.InvariantCulture, Resources.CertificateWarningNameMismatch_Question, certificateValidationDetails.DnsEndPoint.Host);
        }

        public void ShowCertificateValidationHelp(IViewModelBase owner, CertificateValidationDetails certificateValidationDetails)
        {
            // The help view model computes its own text from the subject names, so the wording it
            // shows depends on how many names the certificate carries.
            var viewModel = certificateNameMismatchHelpDialogViewModelProvider(certificateValidationDetails);

            viewService.ShowDialog<CertificateNameMismatchHelpDialogView>(owner, viewModel);
        }
    }
}
