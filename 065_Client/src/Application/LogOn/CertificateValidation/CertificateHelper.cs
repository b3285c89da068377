/*
 * Asks the user, through a Yes/No message box shown over a host view model, whether to continue
 * despite a certificate mismatch for an endpoint. The answer is turned into a bool.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Windows;
using CA.Core.Extensions.System.Net;
using Client.Common.Telemetering;
using Client.Properties;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

namespace Client.Application.LogOn.CertificateValidation
{
    public static class CertificateHelper
    {
        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="endPoint">End point showed in message for failed validation</param>
        /// <param name="hostViewModel">Host view model under which the messagebox is shown</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "endPoint", Justification = "EndPoint is not null")]
        public static bool ShowCertificateWarningMessageBox(IViewModelBase hostViewModel, IViewService viewService, DnsEndPoint endPoint)
        {
            // The endpoint's address and port fill the question text; with a null endpoint
            // string.Format leaves that slot empty. No is the default button, and the interaction
            // is recorded under the ignore-certificate-warning telemetry resource.
            var userResponse = viewService.ShowMessageBoxWithTelemetry(hostViewModel,
                string.Format(CultureInfo.InvariantCulture, Resources.CertificateMismatchWarning_Question, endPoint?.ToAddressAndPort()),
                Resources.CertificateMismatchWarning_Subject,
                MessageBoxButton.YesNo,
                MessageBoxImage.Exclamation,
                MessageBoxResult.No,
                UserInteractionTelemetryResources.IgnoreCertificateWarning);

           // Only an explicit Yes means the warning is ignored; No or any other result gives
           // false.
           return userResponse == MessageBoxResult.Yes;
        }
    }
}
