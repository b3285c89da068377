/*
 * Supplies the warning text and the help dialog that both generic warning view models use. The
 * question is the CertificateWarning_Question resource filled with the endpoint name. For the help
 * action, the helper asks an injected factory for a help view model built from the same details,
 * then hands it to the view service's ShowDialog as a CertificateGenericHelpDialogView under the
 * given owner.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation;
using Client.Properties;
using System;
using System.Globalization;

namespace Client.Common.Certificates.Private.UI.Generic
{
    internal class GenericWarningHelper : IGenericWarningHelper, ICertificateWarningHelper
    {
        private readonly IViewService viewService;
        /// <summary>
        /// Injected factory that turns a details object into a help view model; it is called again
        /// on every help request.
        /// </summary>
        private readonly Func<CertificateValidationDetails, CertificateGenericHelpDialogViewModel> certificateGenericHelpDialogViewModelProvider;

        public GenericWarningHelper(IViewService viewService, Func<CertificateValidationDetails, CertificateGenericHelpDialogViewModel> certificateGenericHelpDialogViewModelProvider)
        {
            this.viewService = viewService;
            this.certificateGenericHelpDialogViewModelProvider = certificateGenericHelpDialogViewModelProvider;
        }

        public string GetWarningText(CertificateValidationDetails certificateValidationDetails)
        {
            // Fills the placeholder with EndPointName, whereas the name-mismatch helper uses
            // DnsEndPoint.Host.
            return string.Format(CultureInfo.InvariantCulture, Resources.CertificateWarning_Question, certificateValidationDetails.EndPointName);
        }

        public void ShowCertificateValidationHelp(IViewModelBase owner, CertificateValidationDetails certificateValidationDetails)
        {
            // The view model is built from the same details as the warning, so the help text names
            // the same endpoint.
            var viewModel = certificateGenericHelpDialogViewModelProvider(certificateValidationDetails);

            viewService.ShowDialog<CertificateGenericHelpDialogView>(owner, viewModel);
        }
    }
}
