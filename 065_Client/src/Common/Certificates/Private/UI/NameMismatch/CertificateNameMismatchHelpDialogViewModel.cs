/*
 * Backs the name-mismatch help dialog. It shows the certificate id, the host the client connected
 * to, and a text comparing that host with the certificate's subject names. Unlike the generic help
 * dialog, it offers no clipboard command.
 */
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Common.Certificates.Private.UI.NameMismatch
{
    internal class CertificateNameMismatchHelpDialogViewModel : DialogViewModelBase
    {
        public CertificateNameMismatchHelpDialogViewModel(CertificateValidationDetails certificateValidationDetails)
        {
            ServerCertificateId = certificateValidationDetails.ServerCertificateId;
            // ServerName must be set before WarningText, because both format helpers below read it
            // as their first argument.
            ServerName = certificateValidationDetails.DnsEndPoint.Host;
            // Exactly one subject name selects the single-name template. Any other count, zero
            // included, selects the multiple-name template with the names joined by ", "; for
            // example, a.example and b.example become "a.example, b.example", and zero names give
            // an empty string.
            WarningText = certificateValidationDetails.SubjectNames.Count == 1
                ? GetNameMismatchWithSingleSanText(certificateValidationDetails.SubjectNames.First())
                : GetNameMismatchWithMultipleSanText(string.Join(", ", certificateValidationDetails.SubjectNames));
        }

        public string ServerCertificateId { get; }
        public string ServerName { get; }
        public string WarningText { get; }

        private string GetNameMismatchWithSingleSanText(string subjectName)
        {
            return string.Format(CultureInfo.InvariantCulture, Resources.CertificateWarningNameMismatchSingleSan_Question,
                ServerName, subjectName);
        }

        private string GetNameMismatchWithMultipleSanText(string subjectNames)
        {
            return string.Format(CultureInfo.InvariantCulture, Resources.CertificateWarningNameMismatchMultipleSan_Question,
                ServerName, subjectNames);
        }
    }
}
