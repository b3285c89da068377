/*
 * Validates the certificate details, builds the warning dialog's view model from the endpoint name
 * and server certificate id, and shows it modally over the host view model through the view
 * service. The nullable dialog result is then reduced to a plain yes or no, where only a true
 * result lets the caller continue.
 */
using System.Windows;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation.Private;
using Client.Common;

namespace Client.Application.LogOn.CertificateValidation
{
    public static class CertificateUIHelper
    {
        /// <summary>
        /// Shows a message box warning about the certificate validation issues.
        /// </summary>
        /// <returns>A value indicating whether the user chooses to continue anyway.</returns>
        public static bool ShowCertificateWarningMessageBox(IViewModelBase hostViewModel, IViewService viewService, IClipboardService clipboardService, CertificateValidationDetails certificateValidationDetails)
        {
            // Runs before the view model is built, so a null details object is rejected here
            // instead of failing on the property reads below.
            ValidateCertificateDetails(certificateValidationDetails);
            var dialogViewModel = new CertificateValidationWarningDialogViewModel(viewService, clipboardService,
                certificateValidationDetails.EndPointName, certificateValidationDetails.ServerCertificateId);

            var result = viewService.ShowDialog<CertificateValidationWarningDialogView>(hostViewModel, dialogViewModel);
            // A false result and a null result both yield false.
            return result == true; //OK button click means to ignore the certificate
        }

        /// <summary>
        /// Requires the details, their DnsEndPoint and their ServerCertificateId to be non-null.
        /// </summary>
        private static void ValidateCertificateDetails(CertificateValidationDetails certificateValidationDetails)
        {
            Parameter.RequiresNotNull(certificateValidationDetails);
            Parameter.RequiresNotNull(certificateValidationDetails.DnsEndPoint);
            Parameter.RequiresNotNull(certificateValidationDetails.ServerCertificateId);
        }
    }
}
